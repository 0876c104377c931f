/*
 * On each Fire1 press, fires a burst of three projectiles from ShootPoint along the holder's
 * forward direction, replaying the Shoot animation at five times speed for each shot.
 */
using UnityEngine;

class Wand : MonoBehaviour
{
    Animation shootAnimation;

    public GameObject Holder;
    public GameObject ProjectilePrefab;
    public Transform ShootPoint;

    int burstShotsLeft;

    void Start()
    {
        shootAnimation = GetComponent<Animation>();
        shootAnimation["Shoot"].speed = 5;
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            Shoot();
        }
    }

    void Shoot()
    {
        burstShotsLeft = 3;
        ShootOne();
    }

    void ShootOne()
    {
        GameObject projectile = Instantiate(ProjectilePrefab, ShootPoint.position, ShootPoint.rotation);
        WeaponProjectile projectileScript = projectile.GetComponent<WeaponProjectile>();
        projectileScript.Shoot(Holder.transform.forward, 80, 1000);

        shootAnimation.Play("Shoot");

        // With the pre-decrement, shots fire at counts 3, 2 and 1, spaced 0.6 seconds apart.
        if (--burstShotsLeft > 0)
            Invoke("ShootOne", 60f / 100f);
    }
}
