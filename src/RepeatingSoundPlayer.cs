/*
 * Plays clips from an array over and over with a gap between them, in order or at random, through
 * the given AudioSource or through AudioHelper when none is set. Turning SoundEnabled on starts an
 * Invoke chain in which each PlayNextClip schedules the next one after the clip's length plus an
 * interval; PlayOnce plays one clip outside that chain.
 */
using System;
using UnityEngine;

class RepeatingSoundPlayer : MonoBehaviour
{
    public AudioClip[] Clips;
    public AudioSource Source;
    public float IntervalMin;
    public float IntervalMax;
    public bool RandomClip;
    public bool UseRandomStartDelay;
    public float MaxStartDelay = 0.5f;

    /// <summary>
    /// Starts at 0, so in order the first clip played is index 1, or index 0 when there is only one
    /// clip.
    /// </summary>
    int lastPlayedClipIndex;

    bool soundEnabled;
    public bool SoundEnabled
    {
        get
        {
            return soundEnabled;
        }

        set
        {
            if (soundEnabled == value)
                return;

            // A new start delay is drawn on every change, on or off, and the next clip played
            // through the source uses it.
            soundStartDelay = 0f;
            if (UseRandomStartDelay)
            {
                soundStartDelay = UnityEngine.Random.Range(0f, MaxStartDelay);
            }

            // Turning the sound off only clears the flag; a play already scheduled still runs once
            // but schedules no more, unless turning it on again replaces it.
            if (value == true)
            {
                CancelInvoke("PlayNextClip");
                ScheduleNextPlay(0f);
            }
            soundEnabled = value;
        }
    }

    /// <summary>
    /// The delay counts from this call: a 1.5 second clip with an interval of 2 to 6 seconds gives
    /// 3.5 to 7.5 seconds. Turning the sound on passes 0, so the first clip waits only the
    /// interval.
    /// </summary>
    void ScheduleNextPlay(float delay)
    {
        Invoke("PlayNextClip", delay + GetInterval());
    }

    /// <summary>
    /// Equal bounds skip the random draw; both 0 means the next clip is due right as the previous
    /// one ends.
    /// </summary>
    float GetInterval()
    {
        if (IntervalMin == IntervalMax)
            return IntervalMin;

        return UnityEngine.Random.Range(IntervalMin, IntervalMax);
    }

    /// <summary>
    /// Without a Source the start delay is not applied.
    /// </summary>
    void PlayClip(AudioClip clip)
    {
        if (Source == null)
            AudioHelper.PlayClip(clip);
        else
        {
            Source.clip = clip;
            Source.PlayDelayed(soundStartDelay);
        }
    }

    float soundStartDelay;
    void PlayNextClip()
    {
        // An empty array ends the chain, since nothing is scheduled again.
        if (Clips.Length == 0)
            return;

        int nextClipIndex;

        if (RandomClip)
        {
            nextClipIndex = UnityEngine.Random.Range(0, Clips.Length);
        }
        else
        {
            nextClipIndex= lastPlayedClipIndex + 1;
            if (nextClipIndex >= Clips.Length)
                nextClipIndex= 0;
        }

        var nextClip = Clips[nextClipIndex];
        PlayClip(nextClip);

        lastPlayedClipIndex= nextClipIndex;

        // The next play waits for the clip to finish, after this clip's start delay, plus the
        // interval.
        if (soundEnabled)
            ScheduleNextPlay(nextClip.length + soundStartDelay);

        // The start delay thus applies only to the first clip after a toggle.
        soundStartDelay = 0f;
    }

    /// <summary>
    /// Leaves the chain and lastPlayedClipIndex untouched; with random false it always plays the
    /// first clip.
    /// </summary>
    public void PlayOnce(bool random = true)
    {
        if (Clips.Length == 0)
            return;

        int clipIndex = 0;

        if (random)
        {
            clipIndex = UnityEngine.Random.Range(0, Clips.Length);
        }

        PlayClip(Clips[clipIndex]);
    }
}
