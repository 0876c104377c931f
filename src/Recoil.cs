using UnityEngine;

/// <summary>
/// Kicks the weapon back and tips it up when it fires, then brings it back to its rest pose.
/// </summary>
class Recoil : MonoBehaviour
{
    Vector3 restPosition;
    Quaternion restRotation;

    float recoilTime;
    float recoilDuration;
    float kickBack;
    float tipUp;
    bool recoiling;

    /// <summary>
    /// From the next frame on, kicks back by kickBackCentimetres and tips up by tipUpDegrees, and
    /// returns to rest within duration seconds. The pose is left alone until then, so the shot
    /// that starts the recoil leaves along the weapon's aim. A new shot restarts the recoil.
    /// </summary>
    public void StartRecoil(float duration, float kickBackCentimetres, float tipUpDegrees)
    {
        recoilDuration = duration;
        kickBack = kickBackCentimetres / 100f;
        tipUp = tipUpDegrees;
        recoilTime = 0;
        recoiling = true;
    }

    void SetPose(float strength)
    {
        transform.localPosition = restPosition + Vector3.back * kickBack * strength;
        transform.localRotation = Quaternion.Euler(-tipUp * strength, 0, 0) * restRotation;
    }

    void Start()
    {
        // The rest pose is where the weapon was placed before it first fired.
        restPosition = transform.localPosition;
        restRotation = transform.localRotation;
    }

    void Update()
    {
        if (!recoiling)
            return;

        recoilTime += Time.deltaTime;
        // Mathf.Lerp clamps, so the pose lands exactly on rest once the duration has passed.
        SetPose(Mathf.Lerp(1, 0, recoilTime / recoilDuration));
        if (recoilTime >= recoilDuration)
            recoiling = false;
    }
}
