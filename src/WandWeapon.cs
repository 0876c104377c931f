/*
 * Player weapon that fires wand projectiles in bursts: StartShooting rate-limits, starts recoil
 * and runs a coroutine that spawns one projectile, reports it through the callback and chains the
 * next after 0.02 seconds. Start caches the hands and model animation controls, and Initialize
 * supplies the level controller that shots and the expander visibility poll read.
 */
using UnityEngine;
using System.Collections;
using System;

class WandWeapon : MonoBehaviour, IPlayerWeapon
{
    const int BulletsPerShot = 1;
    const int PelletDamage = 5;
    const float BulletSpread = 0.1f;
    const float MaxDistance = 20f;
    const float ShootingSpeedMultiplier = 1.5f;
    const float TimeBetweenShots = 0.2f;

    float lastShotTime;

    public Transform ShootPoint;
    public GameObject DoucheExpander;

    AnimationControl wandAnimationControl;
    AnimationControl playerHandsAnimationControl;

    GameObject weaponModel;
    GameObject playerHands;

    AudioSource reloadAudioSource;

    PlayerWeapons playerWeapons;
    ILevelController levelController;

    public void Initialize(PlayerWeapons playerWeapons)
    {
        this.playerWeapons = playerWeapons;
        
        // The level controller fetched here is read on every shot, so Initialize must run before
        // shooting.
        levelController = LevelManagementService.GetLevelController();

        // polls regularly whether DoucheExpander shall be visible
        InvokeRepeating("UpdateExpanderVisibility", 0, 0.1f);
    }

    void UpdateExpanderVisibility() {
        DoucheExpander.SetActive(levelController.PlayerHasExpander);
    }

    GameObject CheckIfEnemyCloserThanWeapon()
    {
        GameObject player = PlayerControl.GetPlayer();   

        if (player == null)
            return null;

        var weaponDist = (ShootPoint.position - player.transform.position).magnitude;

        // closer then then weapon distance to weapons pointer...
        RaycastHit hit;
        // The ray reaches only as far as the shooting point is from the player, catching an enemy
        // that stands between the player and the projectile spawn point.
        if (Physics.Raycast(new Ray(player.transform.position, player.transform.forward), out hit, weaponDist))
        {
            if (hit.transform.gameObject.CompareTag("Enemy"))
            {
                return hit.transform.gameObject;
            }
        }

        //not close
        return null;
    }

    public void StartShooting(int availableAmmo, Action<int> onShotsFired)
    {
        // The minimum gap is 0.2 / 1.5 ≈ 0.133 seconds, measured from the last projectile of the
        // previous burst.
        if ((Time.time - lastShotTime) < TimeBetweenShots / ShootingSpeedMultiplier)
            return;

        GetComponent<Recoil>().StartRecoil(TimeBetweenShots,3,30);

        // Six projectiles per shot with the expander, otherwise one, but no more than the ammo left.
        StartCoroutine(ShootOne(Math.Min(levelController.PlayerHasExpander ? 6 : 1, availableAmmo), availableAmmo, onShotsFired));
    }

    IEnumerator ShootOne(int burstShotsLeft, int availableAmmo, Action<int> onShotsFired)
    {
        // With no ammo, Math.Min gives a count of 0 and nothing fires.
        if (burstShotsLeft == 0)
            yield break;

        // A blocking enemy takes 50 direct damage per projectile, and that projectile is then
        // given 0 damage.
        GameObject closeEnemy = CheckIfEnemyCloserThanWeapon();
        if (closeEnemy != null)
            closeEnemy.GetComponent<Health>().DamageHealth(50,null);

        wandAnimationControl.PlayOnce("Shoot", null, 15);
        playerHandsAnimationControl.PlayOnce("HandsWandShoot", null, 15);

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Effects/Weapons/WandProjectile");
        GameObject particleSystemObject = Instantiate(
            prefab,
            ShootPoint.position,
            ShootPoint.rotation);

        WeaponProjectile projectile = particleSystemObject.GetComponent<WeaponProjectile>();

        float Inaccuracy = levelController.PlayerHasExpander ? 0.05f: 0.02f;
        float randomX = UnityEngine.Random.Range(-Inaccuracy, Inaccuracy);
        float randomY = UnityEngine.Random.Range(-Inaccuracy, Inaccuracy);
        float randomZ = UnityEngine.Random.Range(-Inaccuracy, Inaccuracy);

        // Aims along the model's local up axis with a fixed -0.02 tilt in x and z plus random
        // jitter of ±0.05 with the expander or ±0.02 without, normalized before converting to
        // world space.
        Vector3 shootDirection = weaponModel.transform.TransformDirection((new Vector3(-0.02f + randomX, 1 + randomY, -0.02f + randomZ)).normalized);

        projectile.Shoot(
            shootDirection,
            150,
            1000,
            closeEnemy == null ? 50 : 0,
            "Player"
            );

        // Each projectile reports one shot, so a six-projectile expander burst reports six times.
        onShotsFired(1);

        lastShotTime = Time.time;

        yield return new WaitForSeconds(0.02f);

        // The next projectile runs in a new coroutine with the count reduced by one, so six
        // projectiles span about 0.1 seconds.
        StartCoroutine(ShootOne(burstShotsLeft - 1, availableAmmo, onShotsFired));
    }

    void Reload()
    {
        wandAnimationControl.PlayOnce("ShotgunReload");
        reloadAudioSource.Play();
    }
 
    public void EndShooting() { }

    void Start()
    {
        playerHands = GameObjectHelper.FindChildWithTag(gameObject, "PlayerHands");
        reloadAudioSource = playerHands.GetComponent<AudioSource>();
        playerHandsAnimationControl = playerHands.GetComponent<AnimationControl>();

        weaponModel = GameObjectHelper.FindChildWithTag(gameObject, "WeaponModel");
        wandAnimationControl = weaponModel.GetComponent<AnimationControl>();
    }

    void Update()
    {
    }
}
