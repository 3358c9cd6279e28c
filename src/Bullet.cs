/*
 * Moves a spawned projectile straight toward the transform given to Seek, turning to face it each
 * frame, and on arrival spawns an impact effect and applies damage. With a positive
 * explosionRadius it damages every enemy-tagged collider in that sphere; otherwise it damages only
 * the target. The bullet is removed when it arrives, when its target is gone, or when it collides
 * with the planet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private Transform target;

    public float speed = 70f;
    public string turretTag = "Turret";
    public string enemyTag = "Enemy";
    public float damage;

    public float explosionRadius = 0f;
    public GameObject impactEffect;

    public void Seek (Transform _target)
    {
        target = _target;
    }

    void Update()
    {
        // A destroyed or never-set target ends the bullet, since there is nothing left to steer
        // toward.
        if(target == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 dir = target.position - transform.position;
        float distance = speed * Time.deltaTime;

        // Compares the remaining gap with this frame's step: at speed 70 and a 0.02 s frame the
        // step is 1.4, so a target 1.2 away is hit now instead of being overshot.
        if(dir.magnitude <= distance)
        {
            HitTarget();
            return;
        }

        // Otherwise we move the bullet and make it point towards the target
        transform.Translate(dir.normalized * distance, Space.World);
        transform.LookAt(target);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Planet"))
        {
            Destroy(gameObject);
        }
    }

    void HitTarget ()
    {
        // The effect instance is removed 2 seconds after it is spawned.
        GameObject effectIns = Instantiate(impactEffect, transform.position, transform.rotation);
            Destroy(effectIns, 2f);
        if(explosionRadius > 0f)
        {        
            Explode();
        }
        else
        {
            Damage(target);
        }
        Destroy(gameObject);
    }

    void Explode()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
        foreach (Collider collider in colliders)
        {
            if(collider.tag == enemyTag)
            {
                Damage(collider.transform);
            }
        }
    }

    void Damage(Transform toDamage)
    {

        if (toDamage == null)
            return;

        // The tag decides which component takes the damage, so a bullet aimed at a turret-tagged
        // transform damages that Tower.
        if(toDamage.CompareTag(enemyTag))
        {
            Enemy e = toDamage.GetComponent<Enemy>();

            // These two are the error handling
            if (e == null)
                return;

            e.TakeDamage(damage);
        }
        else if(toDamage.CompareTag(turretTag))
        {
            Tower t = toDamage.GetComponent<Tower>();

            if (t == null)
                return;

            t.TakeDamage(damage);
        }
    }
}
