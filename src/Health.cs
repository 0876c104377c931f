/*
 * Tracks an object's hit points and turns damage into death. DamageHealth pushes back non-player
 * characters, tells the IHealthChangeListener found in Start about the hit, subtracts the damage
 * and runs Die at zero or below. Die lets the listener choose a destroy delay, notifies
 * IDeathListener components, then destroys the object and reports the death to the level
 * controller. Awake fills health before any Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Health : MonoBehaviour
{
    public int MaxHealth = 100;
    public int MaxMegaHealth = 150;
    public int HealthValue { get; private set; }
    public int KillScore = 100;

    IHealthChangeListener changeListener;
    AnimationControl characterAnimationControl;
    CharacterControl characterControl;
    Vector3? hitMakerPosition;

    public Func<Quaternion> GetDeathRotationFunc { get; set; }

    /// <summary>
    /// Relative to MaxHealth, so mega health gives more than 1: 150 / 100 = 1.5.
    /// </summary>
    public float Percentage { get { return (float)HealthValue / MaxHealth; } }

    void Awake()
    {
        FullyRestoreHealth();
    }

    /// <summary>
    /// Uses the supplied death rotation if one is set, otherwise the current rotation, and reports
    /// the death together with the hit-maker position that Die stored.
    /// </summary>
    void DestroySelf()
    {
        var name = gameObject.name;
        var position = transform.position;
        var rotation = GetDeathRotationFunc == null ? transform.rotation : GetDeathRotationFunc();
        var tag = gameObject.tag;
        var score = KillScore;
        Destroy(gameObject);
        LevelManagementService.GetLevelController().OnDead(tag, name, position, rotation, hitMakerPosition, score);
    }

    /// <summary>
    /// For hits without geometry: the hit point is this object's position and both slams are zero.
    /// </summary>
    public void DamageHealth(int value, Vector3? hitMakerPosition)
    {
        DamageHealth(value, transform.position, Vector3.zero, Vector3.zero, hitMakerPosition);
    }

    /// <summary>
    /// Hits at zero health or below are ignored, so a death runs at most once. The listener sees
    /// the hit before health drops, so a killing hit reaches OnHitTaken first and then Die.
    /// </summary>
    public void DamageHealth(int value, Vector3 hitPointWorld, Vector3 hitSlam, Vector3 deathSlam, Vector3? hitMakerPosition)
    {
        if (HealthValue <= 0)
            return;

        // Only characters other than the player that have a CharacterControl are pushed back.
        if (!gameObject.CompareTag("Player") && characterControl != null)
        {
            characterControl.SlamBack(hitSlam);
        }

        if (changeListener != null)
        {
            // The share passed on is value/MaxHealth: 20 damage with MaxHealth 100 gives 0.2.
            changeListener.OnHitTaken(hitSlam.normalized, (float)value / MaxHealth);
        }

        // No lower bound: 30 health minus 50 damage gives -20, which still counts as dead.
        HealthValue -= value;

        if (HealthValue <= 0)
            Die(deathSlam, hitMakerPosition);
    }

    /// <summary>
    /// Without a listener destroyAfter stays 0 and the object is destroyed at once; a positive
    /// value from the listener delays DestroySelf by that many seconds.
    /// </summary>
    void Die(Vector3 slam, Vector3? hitMakerPosition)
    {
        float destroyAfter = 0f;
        if (changeListener != null)
            changeListener.OnDead(slam, out destroyAfter);

        foreach (var listener in GetComponents<IDeathListener>())
        {
            listener.OnDead();
        }

        // Kept in a field because a delayed DestroySelf takes no arguments.
        this.hitMakerPosition = hitMakerPosition;

        if (destroyAfter == 0f)
        {
            DestroySelf();
        }
        else
        {
            Invoke("DestroySelf", destroyAfter);
        }
    }

    public void FullyRestoreHealth()
    {
        HealthValue = MaxHealth;
    }

    public void FullyRestoreMegaHealth()
    {
        HealthValue = MaxMegaHealth;
    }

    /// <summary>
    /// Skips OnHitTaken and any slam; setting 0 first makes later damage return early.
    /// </summary>
    public void Kill()
    {
        HealthValue = 0;
        Die(new Vector3(), null);
    }

    /// <summary>
    /// Does nothing at or above MaxHealth, so it never lowers mega health; otherwise it caps at
    /// MaxHealth, for example 80 + 40 gives 100.
    /// </summary>
    public void RestoreHealth(int value)
    {
        if (HealthValue < MaxHealth)
            HealthValue = Math.Min(HealthValue + value, MaxHealth);
    }

    IEnumerator PlayHitEffect(Vector3 hitPointWorld, Vector3 hitNormal)
    {
        var prefabPath = "Prefabs/Effects/BloodShot";
        var prefab = Resources.Load<GameObject>(prefabPath);

        if (prefab == null)
            throw new Exception("Failed to load prefab: " + prefabPath);

        Quaternion rotation = Quaternion.FromToRotation(Vector3.back, hitNormal);

        var newObject = Instantiate(prefab, hitPointWorld, rotation);
        newObject.transform.parent = transform;
        newObject.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(5f);
        Destroy(newObject);
        yield break;
    }

    /// <summary>
    /// These look-ups happen in Start, so damage dealt before this runs finds no listener and no
    /// CharacterControl.
    /// </summary>
    public void Start()
    {
        characterControl = GetComponent<CharacterControl>();
        characterAnimationControl = GetComponent<AnimationControl>();
        changeListener = GetComponent<IHealthChangeListener>();
    }

    /// <summary>
    /// A player below y = -35 takes 1000 damage, enough to kill from mega health; after death the
    /// damage call returns early.
    /// </summary>
    public void Update()
    {
        if (gameObject.CompareTag("Player"))
        {
            if (transform.position.y < -35f)
            {
                DamageHealth(1000, null);
            }
        }
    }
}
