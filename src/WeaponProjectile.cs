/*
 * Flies a spawned projectile in a straight line once Shoot sets its direction, speed, range and
 * damage. On hitting a non-trigger collider not tagged ignoreDamageToTag, it damages any Health
 * there, spawns an explosion and destroys itself; a projectile that travels past its range is
 * destroyed without exploding.
 */
using UnityEngine;

class WeaponProjectile : MonoBehaviour
{
    const float slamStrength = 2;

    ParticleSystem particleSystem;

    public GameObject ExplosionPrefab;

    Vector3 direction;
    float speed;
    float maxDistanceSquared;
    string ignoreDamageToTag;
    Vector3 startPosition;
    int healthDamage;

    public void Shoot(Vector3 direction, float speed, float maxDistance, int healthDamage = 20, string ignoreDamageToTag = null)
    {
        this.healthDamage = healthDamage;
        
        particleSystem = GetComponent<ParticleSystem>();

        this.direction = direction;
        this.speed = speed;
        // Range is kept squared for comparison with sqrMagnitude: 1000 becomes 1,000,000, and 0
        // disables the limit.
        this.maxDistanceSquared = maxDistance * maxDistance;
        this.startPosition = transform.position;
        this.ignoreDamageToTag = ignoreDamageToTag;

        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource != null)
        {
            AudioHelper.PlayClip(audioSource.clip, 0.85f);
        }

        particleSystem.Play();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
            return;

        if (ignoreDamageToTag != null && other.gameObject.CompareTag(ignoreDamageToTag))
        {
            return;
        }

        speed = 0;

        Health health = other.gameObject.GetComponent<Health>();
        if (health != null) {
            // The same slam vector, direction scaled by 2, fills both push arguments, and the
            // shot's start position is passed along.
            Vector3 slam = direction * slamStrength;

            health.DamageHealth(
                healthDamage,
                other.transform.position,
                slam,
                slam,
                startPosition);
        }

        PlayExplosion(ExplosionPrefab);
    }

    void PlayExplosion(GameObject explosionPrefab)
    {
        GameObject explosionObject = Instantiate(
            explosionPrefab,
            transform.position,
            Quaternion.identity);

        ParticleSystem explosionParticles = explosionObject.GetComponent<ParticleSystem>();
        AudioSource audioSource = explosionObject.GetComponent<AudioSource>();
        if (audioSource != null)
        {
            audioSource.Play();
        }
        explosionParticles.Play();

        // The explosion lives for its particle duration, while the projectile is removed right
        // away.
        Destroy(explosionObject, explosionParticles.duration);
        Destroy(gameObject);
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;

        // With a range of 20, the projectile is removed once its squared distance from the start
        // exceeds 400.
        if ((maxDistanceSquared != 0) && (maxDistanceSquared < (transform.position - startPosition).sqrMagnitude))
        {
            Destroy(gameObject);
        }
    }
}
