/*
 * Drives one defensive tower: every half second it picks the nearest enemy within range, and each
 * frame it aims a rotating part at that target and either fires bullets on a countdown or, for a
 * laser tower, damages the target continuously along a drawn beam. Shield towers skip targeting
 * and aiming. Upgrade calls change range, fire rate, bullet prefab or laser effects, or replace
 * the tower with another prefab. TakeDamage lowers health and destroys the tower with an explosion
 * effect once it reaches zero or below.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tower : MonoBehaviour, IPointerClickHandler
{

    [Header("Attributes")]
    public bool IAmAShield;
    public bool IAmALaserBeamer;

    public float range = 15f;
    public float startHealth = 100f;
    public float turnSpeed = 10f;
    /// <summary>
    /// Seconds until the next shot; it only counts down while a target is inside the aiming arc, so
    /// a shot is ready on the first aimed frame.
    /// </summary>
    private float fireCountdown = 0f;

    public GameObject localUI;
    public Transform rotatingPart;
    
    public GroundPlacementController economy;
    public GameObject explodeEffect;
    public GameObject bullet;

    // Upgranded turret

    public GameObject bulletUpgraded;
    /// <summary>
    /// Prefab used by Shoot; Start sets it to bullet and upgrade 1 swaps it for bulletUpgraded.
    /// </summary>
    private GameObject bulletPrefab;

    public string enemyTag = "Enemy";

    public Transform firePoint;

    public GameObject Sniper;
    public GameObject MissleLauncer;
    public GameObject Minigun;

    private SelectionManager selectionManager;

    [Header("Basic Turret")]
    public float fireRate = 1f;

    [Header("Laser Tower")]
    public LineRenderer lineRenderer;
    public ParticleSystem impactEffect;

    public float baseDamage = 1f;
    private Enemy targetEnemy;

    /// <summary>
    /// Per-second laser damage that grows while the accumulative upgrade is on; it starts at 1 and
    /// is not reset in this class.
    /// </summary>
    private float damageOverTime = 1f;

    public float slowAmount = 0.5f;

    private bool hasSlow = false;

    private bool hasAcumulativeDamage = false;

    private bool hasRefract = false;

    private bool hasEMP = false;

    [Header("Tower Upgrades")]

    public int TowerUpgradeBaselineMetal = 1;
    public int TowerUpgradeBaselineEnergy = 1;

    [HideInInspector]
    public float health;
    [HideInInspector]
    public bool turretDied;

    private Transform target;

    /// <summary>
    /// Last smoothed aim point, fed into the next frame's Lerp so the aim eases toward the target.
    /// </summary>
    private Vector3 oldTarget;

    private Vector3 smooth;

    void Start()
    {
        if(IAmAShield)
        {
            return;
        }
        health = startHealth;

        if (!IAmALaserBeamer)
        {
            // Targeting runs twice a second rather than every frame; between runs Update keeps
            // using the stored target.
            InvokeRepeating("UpdateTarget", 0f, 0.5f);
        }
        else
        {
            InvokeRepeating("UpdateLaserTarget", 0f, 0.5f);

        }

        bulletPrefab = bullet;

        // Needs an object named GameMaster carrying a SelectionManager; UpgradeTurret uses it to
        // clear the turret selection.
        selectionManager = GameObject.Find("GameMaster").GetComponent<SelectionManager>();

    }

    void UpdateTarget()
    {
        if (IAmAShield)
        {
            return;
        }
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

            // The nearest enemy is kept only if it lies within range: with range 15, an enemy 16
            // away clears the target.
            if (nearestEnemy != null && shortestDistance <= range)
            {
                // We set the target transform to the target enemy
                target = nearestEnemy.transform;
            }
            else
            {
                target = null;
            }
    }

    void UpdateLaserTarget()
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

        // Unlike the bullet tower, a laser keeps its current target while it stays in range and
        // only picks a new one when it has none.
        if (target == null)
        {
            if (nearestEnemy != null && shortestDistance <= range)
            {
                // We set the target transform to the target enemy
                target = nearestEnemy.transform;
                // And we use that enemeny to constantly update it with this:
                targetEnemy = nearestEnemy.GetComponent<Enemy>();
            }
        }

        if (target != null)
        {
            float distanceToTarget = Vector3.Distance(transform.position, target.position);

            // Switches to the nearest enemy only when the held target is at or past the range edge
            // while some enemy is still inside it; e.g. range 15, held target at 16, nearest at 9
            // gives a switch.
            if (nearestEnemy != null && distanceToTarget >= range && shortestDistance <= range)
            {
                // We set the target transform to the target enemy
                target = nearestEnemy.transform;
                // And we use that enemeny to constantly update it with this:
                targetEnemy = nearestEnemy.GetComponent<Enemy>();
                return;
            }

            // If even the nearest enemy is at or beyond range, the target is dropped; an empty
            // enemy list leaves shortestDistance at infinity and clears it too.
            if (shortestDistance >= range)
            {
                target = null;
            }
        }
    }

    void Update()
    {
        if(IAmAShield)
        {
            return;
        }

        // With no target a laser hides its beam and stops the spark; a bullet tower just idles.
        if (target == null)
        {
            // Turns off the line renderer
            if (IAmALaserBeamer)
            {
                if (lineRenderer.enabled == true)
                {
                    lineRenderer.enabled = false;
                    impactEffect.Stop();
                }
            }

            return;
        }
        // Sets up just the direction in our transform
        Vector3 dir = target.position - transform.position;

        // Only targets at most 90 degrees from the tower's up axis, on its side of the mounting
        // plane, are aimed at and fired on.
        float angle = Vector3.Angle(transform.up, dir);

        if (angle <= 90)
        {
            // Closes a fraction of the remaining gap each frame: turnSpeed 10 and a 0.02 s frame
            // give t = 0.2, so 20% of the gap per frame.
            smooth = Vector3.Lerp(oldTarget, target.position, Time.deltaTime * turnSpeed);

            // Using the smooted we apply the rotation:
            rotatingPart.LookAt(smooth, transform.up);
            oldTarget = smooth;

            if (!IAmALaserBeamer)
            {
                if (fireCountdown <= 0f)
                {
                    Shoot();
                    // Shots are spaced 1/fireRate seconds apart: fireRate 1 gives 1 s, and after
                    // upgrade 3 (1 + 1.5 = 2.5) 0.4 s.
                    fireCountdown = 1f / fireRate;
                }
            }
            else
            {
                Laser();
            }

            // Runs in the same frame as a shot, so a fresh countdown already loses this frame's
            // time.
            fireCountdown -= Time.deltaTime;
        }
        // A held target below the mounting plane turns the beam off until it is back in the arc.
        else if (IAmALaserBeamer && lineRenderer.enabled == true)
        {
            lineRenderer.enabled = false;
            impactEffect.Stop();
        }
    }

    void Shoot ()
    {
        GameObject bulletgameObject = Instantiate(bulletPrefab, firePoint.position, firePoint.rotation);


        Bullet bullet = bulletgameObject.GetComponent<Bullet>();

        if (bullet != null)
            bullet.Seek(target);

    }

    /// <summary>
    /// Runs every aimed frame while a laser has a target, using the targetEnemy that
    /// UpdateLaserTarget set together with target.
    /// </summary>
    void Laser()
    {
        if(hasAcumulativeDamage)
        {
            // Makes the more damage the more longer you shot
            damageOverTime += damageOverTime * Time.deltaTime;
            // The rate grows by its own size times the frame time: at 60 frames per second it
            // multiplies by about 1.0167 per frame, reaching about 2.7 after one second. This
            // frame's damage is that rate times the frame time.
            targetEnemy.TakeDamage(damageOverTime * Time.deltaTime);
        }

        else
        {
            // Normal more constant damage over time
            targetEnemy.TakeDamage(baseDamage * Time.deltaTime);
        }

        // Logic for slow
        // if the slow upgrade is upgraded we do slow
        if (hasSlow == true)
        {
            targetEnemy.Slow(slowAmount);
        }

        
        if (hasEMP == true)
        {
            // Set again on every beam frame; nothing here clears the flag.
            targetEnemy.isDisabled = true;
        }
        

        // The line and spark are switched on only on the first beam frame, so the particle system
        // is not restarted every frame.
        if(lineRenderer.enabled == false)
        {
            // Enables the line
            lineRenderer.enabled = true;
            // enables the spark
            impactEffect.Play();
        }

        // Sets position at which the line is going from
        lineRenderer.SetPosition(0, firePoint.position);
        // As well as going to
        lineRenderer.SetPosition(1, target.position);

        // Does the same thing as before, but needed to show the spark loactation
        Vector3 dir = firePoint.position - target.position;

        // First we set the location of the impact
        impactEffect.transform.position = target.position + dir.normalized;

        // Then we set the rotation so the particle system rotates with the line
        impactEffect.transform.rotation = Quaternion.LookRotation(dir);
    }

    void OnDrawGizmosSelected ()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, range);
    }

    /// <summary>
    /// Applies one bullet-tower upgrade by index: 1 swaps the bullet prefab, 2 multiplies range by
    /// 1.5 (15 becomes 22.5), 3 adds 1.5 to fire rate, and 4 to 6 replace the tower with another
    /// prefab. Any other index changes nothing, except that every index above 3 clears the turret
    /// selection.
    /// </summary>
    public void UpgradeTurret(int i)
    {
        if (i == 1)
        {
            bulletPrefab = bulletUpgraded;
        }

        if (i == 2)
        {
            range *= 1.5f;
        }
        if (i == 3)
        {
            fireRate += 1.5f;
        }

        if (i > 3)
        {
            selectionManager.turretSelected = false;
        }

        if (i == 4)
        {
            // The replacement takes this tower's position, rotation and parent; Destroy removes
            // this object at the end of the frame.
            var instance = Instantiate(Sniper, this.gameObject.transform.position, this.gameObject.transform.rotation);
            instance.transform.parent = this.gameObject.transform.parent;
            Destroy(this.gameObject);
        }

        if (i == 5)
        {
            var instance = Instantiate(MissleLauncer, this.gameObject.transform.position, this.gameObject.transform.rotation);
            instance.transform.parent = this.gameObject.transform.parent;
            Destroy(this.gameObject);
        }

        if (i == 6)
        {
            var instance = Instantiate(Minigun, this.gameObject.transform.position, this.gameObject.transform.rotation);
            instance.transform.parent = this.gameObject.transform.parent;
            Destroy(this.gameObject);
        }

    }

    /// <summary>
    /// Applies one laser upgrade by index: 1 multiplies range by 1.5, 2 turns on EMP, 3 multiplies
    /// base damage by 1.5, 4 turns on slow, 5 sets the refract flag and 6 turns on accumulating
    /// damage. Repeated calls of 1 or 3 compound.
    /// </summary>
    public void UpgradeLaser(int i)
    {
        if (i == 1)
        {
            range *= 1.5f;
        }

        if (i == 2)
        {
            hasEMP = true;
        }

        if (i == 3)
        {
            baseDamage *= 1.5f;
        }
        if (i == 4)
        {
            hasSlow = true;
        }

        if (i == 5)
        {
            hasRefract = true;
        }

        if (i == 6)
        {
            hasAcumulativeDamage = true;
        }

    }

    public void TakeDamage(float amount)
    {

        this.health -= amount;


        // The turretDied flag stops several hits in one frame from calling Die again before the
        // object is gone.
        if (health <= 0 && !turretDied)
        {
            turretDied = true;
            Die();
        }
    }

    void Die()
    {
        turretDied = true;

        // Destroy takes effect at the end of the frame, so the transform is still readable for the
        // explosion below.
        Destroy(gameObject);

        Debug.Log("Rip");

        // We create a variable, because it doesnt automatically destroy it. We wanna destroy it after 2 Sec.
        GameObject effectIns = Instantiate(explodeEffect, transform.position, transform.rotation);
        Destroy(effectIns, 2f);

    }

    /// <summary>
    /// Opens this tower's panel on click; for a 3D object the event only arrives when the camera
    /// has a physics raycaster and the scene has an EventSystem.
    /// </summary>
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        localUI.SetActive(true);

    }
}
