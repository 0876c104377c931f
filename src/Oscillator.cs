/*
 * Adds smooth sine or cosine motion to a value that the caller keeps: each call returns the given
 * value shifted by the change in the wave since the previous call, times valueScale. The wave is
 * sampled before time advances, so each result reflects the step before.
 */
using UnityEngine;

class Oscillator
{
    float timeScale;
    float valueScale;
    float time;
    bool useCosine;
    float? lastOscillationValue;

    public Oscillator(float timeScale, float valueScale, bool useCosine)
    {
        this.timeScale = timeScale;
        this.valueScale = valueScale;
        this.useCosine = useCosine;
    }

    public float GetNextValue(float currentValue, float deltaTime)
    {
        var nextValue = currentValue;
        var oscillationValue = useCosine ? Mathf.Cos(time) : Mathf.Sin(time);
        time += deltaTime * timeScale;

        // On the first call the change is zero, for example cosine at time 0 gives 1 - 1, so the
        // value comes back unchanged.
        if (lastOscillationValue == null)
            lastOscillationValue = oscillationValue;

        nextValue += (oscillationValue - lastOscillationValue.Value) * valueScale;
        lastOscillationValue = oscillationValue;

        return nextValue;
    }
}
