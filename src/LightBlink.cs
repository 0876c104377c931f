/*
 * Toggles this object's Light on and off, waiting a random DelayFrom–DelayTo seconds between
 * toggles and rescheduling itself through Invoke.
 */
using UnityEngine;

class LightBlink : MonoBehaviour
{
    Light light;

    public float DelayFrom = 0.02f;
    public float DelayTo = 0.1f;

    void Start()
    {
        light = GetComponent<Light>();
        Blink();
    }

    void Update()
    {

    }

    void Blink()
    {
        light.enabled = !light.enabled;
        Invoke("Blink", Random.Range(DelayFrom, DelayTo));
    }
}
