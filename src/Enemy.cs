/*
 * Moves one enemy, tracks its health and reports its fate to the shared game state. Regular
 * enemies fly straight to flyto; on reaching it they remove themselves and damage the planet
 * through GameLogic. Bombers follow the Waypoints points, pick the nearest Turret-tagged object
 * every half second and drop bombs on it. Each exit path (killed, arriving, or passing the last
 * waypoint) lowers WaveSpawner.EnemiesAlive, and a kill also pays MetalOnDeath into
 * GroundPlacementController. The first enemy of each kind to start shows its local UI once, using
 * flags kept on GameLogic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Enemy : MonoBehaviour, IPointerClickHandler
{
    private GameLogic gameLogic;
    private GroundPlacementController economy;
    
    public float startSpeed = 10f;
    [HideInInspector]
    public float speed;
    public int damageOnDeath = 1;
    public Vector3 flyto;
    public GameObject localUI;

    public bool isBomber;
    public bool isLight;
    public bool isHeavy;
    public bool isNormal;

    //bomber herkomst
    [Header("Bomber Stuff")]
    public float range = 15f;
    private Transform target;
    public float turnSpeed = 0.1f;
    private Vector3 oldTarget;
    private Vector3 smooth;
    private GameObject bombPrefab;
    public float fireRate = 1f;
    private float fireCountdown;
    public string turretTag = "Turret";
    public Transform firePoint;
    public GameObject bomb;
    public Transform turnPart;
    public int MetalOnDeath = 20;

    #region Waypoint movement
    private int wavepointIndex;
    private Transform flyTarget;
    #endregion

    public bool isDisabled;

    [Header("Unity Stuff")]
    public Image healthBar;
    public GameObject explodeEffect;

    [HideInInspector]
    public float health;
    public float startHealth = 100f;
    private bool isDead;


    void Start()
    {
        health = startHealth;
        speed = startSpeed;

        gameLogic = GameObject.Find("GameMaster").GetComponent<GameLogic>();
        economy = GameObject.Find("GameMaster").GetComponent<GroundPlacementController>();

        if (isNormal && gameLogic.firstNormalEnemy == true)
        {
            localUI.SetActive(true);
            gameLogic.firstNormalEnemy = false;
        }
        if(isLight && gameLogic.firstLightEnemy == true)
        {
            localUI.SetActive(true);
            gameLogic.firstLightEnemy = false;
        }
        if (isHeavy && gameLogic.firstHeavyEnemy == true)
        {
            localUI.SetActive(true);
            gameLogic.firstHeavyEnemy = false;
        }

        if(isBomber == true)
        {
            // Seeds the smoothed look point 5 units ahead of the turning part, so the first Slerp
            // starts from the current facing.
            oldTarget = turnPart.position + turnPart.forward * 5f;
            flyTarget = Waypoints.points[0];
            // Bombers begin at the first waypoint wherever they were spawned.
            transform.position = flyTarget.position;

            InvokeRepeating("UpdateTarget", 0f, 0.5f);

            bombPrefab = bomb;

            if (gameLogic.firstBomberEnemy == true)
            {
                localUI.SetActive(true);
                gameLogic.firstBomberEnemy = false;
            } 
        }
    }

    void UpdateTarget()
    {
        GameObject[] turrets = GameObject.FindGameObjectsWithTag(turretTag);
        float shortestDistance = Mathf.Infinity;
        GameObject nearestTurret = null;

        foreach (GameObject turret in turrets)
        {
            float distanceToTurret = Vector3.Distance(transform.position, turret.transform.position);
            if (distanceToTurret < shortestDistance)
            {
                shortestDistance = distanceToTurret;
                nearestTurret = turret;
            }
        }

        // The nearest turret is taken only if it is within range; otherwise target is null and
        // Update stops before aiming.
        if (nearestTurret != null && shortestDistance <= range)
        {
            target = nearestTurret.transform;
        }
        else
        {
            target = null;
        }
    }

    public void TakeDamage(float amount)
    {
        health -= amount;

        // With startHealth 100, a 30-point hit on full health leaves a fill of 0.7.
        healthBar.fillAmount = health / startHealth;

        // isDead stops further hits in the same frame from running Die again, since Destroy is
        // deferred.
        if (health <= 0 && !isDead)
        {
            isDead = true;
            Die();
        }
    }

    private void Die()
    {
        GameObject effectIns = Instantiate(explodeEffect, transform.position, transform.rotation);
        Destroy(effectIns, 2f);

        // Killed enemies are counted off the wave and pay metal; arriving at flyto damages the
        // planet instead.
        WaveSpawner.EnemiesAlive--;
        economy.Metal += MetalOnDeath;

        Destroy(gameObject);
    }

    public void Slow(float pct)
    {
        // Speed is computed from startSpeed, so repeated slows don't compound: pct 0.5 with
        // startSpeed 10 always gives 5.
        speed = startSpeed * (1f - pct);
    }

    void Update()
    {
        if(!isBomber)
        {
            Vector3 dir = flyto - transform.position;
            transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);
            transform.LookAt(flyto, transform.up);

            // Arrival counts within 25 units of flyto, not only at the exact point.
            if (Vector3.Distance(transform.position, flyto) <= 25f)
            {
                Destroy(gameObject);
                WaveSpawner.EnemiesAlive--;
                gameLogic.Damage(damageOnDeath);
            }
        }
        else if(isBomber)
        {
            // Slerping from the last smoothed point makes the facing lag and turn gradually, while
            // the movement itself heads straight at the waypoint.
            smooth = Vector3.Slerp(oldTarget, flyTarget.position, Time.deltaTime * turnSpeed);
            Vector3 dir = flyTarget.position - transform.position;
            transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);
            transform.LookAt(smooth, transform.up);
            oldTarget = smooth;

            if (Vector3.Distance(transform.position, flyTarget.position) <= 0.4f)
            {
                GetNextWaypoint();
            }
        }

        if (isBomber)
        {
            if (target == null)
                return;

            turnPart.LookAt(target);

            // fireRate is shots per second: 1 fires every second and 2 every 0.5 s. The countdown
            // starts at zero, so the first bomb drops as soon as a target exists.
            if (fireCountdown <= 0f)
            {
                Shoot();
                fireCountdown = 1f / fireRate;
            }

            fireCountdown -= Time.deltaTime;
        }
    }

    private void Shoot()
    {
        // Disabled bombers keep aiming and counting down but drop nothing.
        if (isDisabled == true)
            return;

        GameObject bulletGO = Instantiate(bombPrefab, firePoint.position, firePoint.rotation);
        Bullet bullet = bulletGO.GetComponent<Bullet>();

        if (bullet != null)
            bullet.Seek(target);
    }

    void GetNextWaypoint()
    {
        // After the last waypoint the bomber leaves the wave count without damaging the planet.
        if (wavepointIndex >= Waypoints.points.Length - 1)
        {
            Destroy(gameObject);
            WaveSpawner.EnemiesAlive--;
            return;
        }

        wavepointIndex++;
        flyTarget = Waypoints.points[wavepointIndex];
    }

    public void OnPointerClick(PointerEventData pointerEventData)
    {
        localUI.SetActive(true);
    }
}
