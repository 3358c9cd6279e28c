/*
 * Aims a beam at one enemy and damages it every frame through Enemy.TakeDamage and, once upgraded,
 * Enemy.Slow. UpdateTarget picks targets twice a second. Update turns the rotating part toward the
 * target and fires only when the target lies within 90 degrees of the tower's up axis. Laser
 * applies damage scaled by frame time and positions the line renderer and impact effects. The beam
 * effects are turned off whenever there is no target or the target is outside that arc.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LaserTower : MonoBehaviour
{
    [Header("Attributes")]
    public float range = 50f;
    public float fireRate = 1f;
    public string enemyTag = "Enemy";

    public float baseDamage = 1f;
    private float damageOverTime = 1f;
    public float slowAmount = 0.5f;

    private bool hasSlow;
    private bool hasAcumulativeDamage;
    private bool hasRefract;

    private Transform target;
    private Enemy targetEnemy;
    public float turnSpeed = 10f;


    private Vector3 oldTarget;
    private Vector3 smooth;

    [Header("Laser Tower")]
    public Transform rotatingPart;

    public float startHealth = 100f;
    public float health;

    public GameObject localUI;
    public LineRenderer lineRenderer;
    public ParticleSystem impactEffect;
    public Light impactLight;
    public Transform firePoint;

    void Start()
    {
        oldTarget = rotatingPart.position + rotatingPart.forward * 5f;

        InvokeRepeating("UpdateTarget", 0f, 0.5f);

        health = startHealth;
    }

    /// <summary>
    /// The target is sticky: it is kept while inside range even if another enemy is nearer. It
    /// moves to the nearest enemy only when the current one is at or beyond range and the nearest
    /// is within it, and it clears when even the nearest is at or beyond range.
    /// </summary>
    void UpdateTarget()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);
        float shortestDistance = Mathf.Infinity;
        GameObject nearestEnemy = null;

        foreach (GameObject enemy in enemies)
        {
            float distanceToEnemy = Vector3.Distance(transform.position, enemy.transform.position);

            if (distanceToEnemy < shortestDistance)
            {
                shortestDistance = distanceToEnemy;
                nearestEnemy = enemy;
            }
        }

        // A destroyed enemy compares equal to null in Unity, so a killed target is replaced here
        // on the next pass.
        if (target == null)
        {
            if (nearestEnemy != null && shortestDistance <= range)
            {
                target = nearestEnemy.transform;
                targetEnemy = nearestEnemy.GetComponent<Enemy>();
            }
        }

        if(target != null)
        {
            float distToTarget = Vector3.Distance(transform.position, target.position);

            if(nearestEnemy != null && distToTarget >= range && shortestDistance <= range)
            {
                target = nearestEnemy.transform;
                targetEnemy = nearestEnemy.GetComponent<Enemy>();
            }
            else if(shortestDistance >= range)
            {
                target = null;
            }
        }
    }

    void Update()
    {
        if (target == null)
        {
            if (lineRenderer.enabled)
            {
                lineRenderer.enabled = false;
                impactEffect.Stop();
                impactLight.enabled = false;
            }
            return;
        }

            Vector3 dir = target.position - transform.position;

        // Targets more than 90 degrees from the tower's up, below its local horizon, are neither
        // turned to nor fired on.
        if (Vector3.Angle(transform.up, dir) <= 90)
        {
            // Lerps toward the target from the last smoothed point; with turnSpeed 10 at 60 frames
            // per second, each frame covers about a sixth of the gap.
            smooth = Vector3.Lerp(oldTarget, target.position, Time.deltaTime * turnSpeed);
            rotatingPart.LookAt(smooth, transform.up);
            oldTarget = smooth;

            Laser();
        }
        else if (lineRenderer.enabled)
        {
            lineRenderer.enabled = false;
            impactEffect.Stop();
            impactLight.enabled = false;
        }
    }

    void Laser()
    {
        if (hasAcumulativeDamage)
        {
            // Each frame the damage rate grows by its own value times the frame time, which is
            // about 2.7 times per second of firing. It is not reset when the target changes.
            damageOverTime = damageOverTime + (damageOverTime * Time.deltaTime);
            targetEnemy.TakeDamage(damageOverTime * Time.deltaTime);
        }
        else
            targetEnemy.TakeDamage(baseDamage * Time.deltaTime);

        if (hasSlow)
        {
            // Slow is reapplied with the same amount on every firing frame; Enemy computes it from
            // startSpeed, so it does not stack.
            targetEnemy.Slow(slowAmount);
        }

        //shooting fx
        if (!lineRenderer.enabled)
        {
            lineRenderer.enabled = true;
            impactEffect.Play();
            impactLight.enabled = true;
        }
        lineRenderer.SetPosition(0, firePoint.position);
        lineRenderer.SetPosition(1, target.position);

        Vector3 dir = firePoint.position - target.position;

        // The impact effect sits one unit from the target toward the fire point and faces back
        // along the beam.
        impactEffect.transform.position = target.position + dir.normalized;

        impactEffect.transform.rotation = Quaternion.LookRotation(dir);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, range);
    }

    /// <summary>
    /// Code 1 scales range by 1.5 (50 becomes 75) and code 3 scales baseDamage by 1.5; repeating
    /// either compounds. Codes 4 to 6 set flags, and code 2 only logs.
    /// </summary>
    public void Upgrade(int i)
    { 
        if (i == 1)
            range *= 1.5f;

        if (i == 2)
            print("ION upgrade");

        if (i == 3)
            baseDamage = baseDamage * 1.5f;

        if (i == 4)
            hasSlow = true;

        if (i == 5)
            hasRefract = true;

        if (i == 6)
            hasAcumulativeDamage = true;
    }

    public void OnPointerClick(PointerEventData pointerEventData)
    {
        localUI.SetActive(true);
    }
}
