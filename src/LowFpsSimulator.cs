/*
 * Holds the frame rate near 15 fps. It removes the frame-rate target and vsync, then busy-waits in
 * each Update until 1/15 s (about 67 ms) has passed since that Update began.
 */
using UnityEngine;
using System;

class LowFpsSimulator: MonoBehaviour
{
    const int DesiredFPS = 15;

    void Awake()
    {
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 0;
    }

    void Update()
    {
        var marker = System.DateTime.Now.Ticks;
        var nextTick = marker;
        var delta = 1f / DesiredFPS;

        while (true)
        {
            nextTick = System.DateTime.Now.Ticks;
            var s = (float)TimeSpan.FromTicks(nextTick - marker).TotalSeconds;
            if (s >= delta)
            {
                break;
            }
        }
    }
}
