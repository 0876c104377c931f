/*
 * On its first Use, plays a sound, attaches a RotateAroundCenter, hides and disables the named
 * door object, turns on the light, swaps child materials and starts a self-rescheduling loop that
 * speeds the spin up while lifting the object.
 */
using UnityEngine;

class RotatingDrumDevice : MonoBehaviour, IPlayerUsable {

    const float MaxSpeed = 1000;
    const float SpeedIncrement = 5;
    const float SpeedIncrementDelay = 0.01f;

    public Material RotatingMaterial;

    public string DoucheBoxName;

    public AudioClip SoundEffect; 

    RotateAroundCenter rotateAroundCenter;

    void Start()
    {
        
    }

    void Update()
    {

    }

    public void Use(GameObject user) {
        // The added rotator doubles as the used flag, so later Use calls do nothing.
        if (rotateAroundCenter != null)
            return;

        AudioHelper.PlayClip(SoundEffect);

        rotateAroundCenter = gameObject.AddComponent<RotateAroundCenter>();

        GameObject door = GameObject.Find(DoucheBoxName);
        if (door != null) {
            door.GetComponent<Renderer>().enabled = false;
            door.GetComponent<Collider>().enabled = false;
        }
        GetComponent<Light>().enabled = true;

        foreach (var childMesh in GameObjectHelper.GetChildren(gameObject)) {
            childMesh.GetComponent<Renderer>().material = RotatingMaterial;
        }

        Invoke("IncreaseSpeed", 0f);
    }

    void IncreaseSpeed() {
        if (rotateAroundCenter.Speed >= MaxSpeed)
            return;

        rotateAroundCenter.Speed += SpeedIncrement;
        // The lift grows with speed: near speed 500 each step raises the object about 0.0025
        // units, and once Speed reaches 1000 or more the loop ends.
        transform.position += new Vector3(0, 0.005f * (rotateAroundCenter.Speed / MaxSpeed), 0);

        Invoke("IncreaseSpeed", SpeedIncrementDelay);
    }
}
