using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/**
  Support for mixing looped and one-shot animations and playing/stopping them on demand,
  as well as replaying one-shot animations.
  Requires that every single animation is alreay defined on the aimation clip.
*/
class AnimationControl : MonoBehaviour {
    Animation animation;
    /// <summary>
    /// One-shot clips whose completion is still to be reported.
    /// </summary>
    List<ClipData> activeClips = new List<ClipData>();

    string loopedClip;

    private class ClipData {
        public AnimationState Clip { get; set; }
        public System.Action OnCompleted { get; set; }
    }

    public void PlayLooped(string clipName) {
        var state = animation[clipName];
        state.wrapMode = WrapMode.Loop;
        animation.Blend(clipName);
        if (loopedClip != null) {
          // Target weight 0 fades the previous loop out instead of cutting it off.
          animation.Blend(loopedClip, 0);
        }
        loopedClip = clipName;
    }

     public void StopLooped() {
        if (loopedClip != null) {
          animation.Blend(loopedClip, 0);
        }
        loopedClip = null;
    }

    public void StopAll() {
        StopLooped();
        // Clearing loopedClip first keeps later one-shots from restoring a stale loop.
        animation.Stop();
    }

    public void Pause() {
        animation.enabled = false;
    }

    public void Resume() {
        animation.enabled = true;
    }

    public bool IsPlaying(string clipName) {
        return animation.IsPlaying(clipName);
    }

    /// <summary>
    /// The loop is faded to weight 0 while the one-shot plays; onCompleted runs from Update once
    /// Animation no longer plays the clip.
    /// </summary>
    public void PlayOnce(string clipName, System.Action onCompleted = null, float speed = 1.0f) {
        var state = animation[clipName];
        state.wrapMode = WrapMode.Once;
        state.speed = speed;

        animation.Blend(clipName);

        if (loopedClip != null) {
          animation.Blend(loopedClip, 0);
        }

        var data = new ClipData{ Clip = state, OnCompleted = onCompleted };

        activeClips.Add(data);
    }

    public bool ClipExists(string clipName) {
        // Before Start runs there is no Animation yet, so this answers false instead of throwing.
        if (animation == null) {
            return false;
        }
        return animation.GetClip(clipName) != null;
    }

    public void SetClipSpeed(string clipName, float speed) {
        var state = animation[clipName];

        state.speed = speed;
    }

	// Use this for initialization
	void Start () {
        animation = GetComponent<Animation>();
	}
	
    /**
      Check if we have finished playing a non-looped clip and report this to caller.
    */
    void CheckForCompletedClips() {
        var toRemove = new List<ClipData>();

        // Iterates a copy because an OnCompleted callback may call PlayOnce and add to
        // activeClips.
        foreach(var playingClip in activeClips.ToArray()) {
            if (!animation.IsPlaying(playingClip.Clip.name)) {
                // complete current clip

                if (playingClip.OnCompleted != null) {
                    playingClip.OnCompleted();
                }

                toRemove.Add(playingClip);
                
            }
        }

        foreach(var removeClip in toRemove) {
            activeClips.Remove(removeClip);
        }

        // With a single one-shot past 60% of its length (1.2 s into a 2 s clip), the loop is faded
        // back in early; this check repeats every frame the condition holds.
        if (activeClips.Count == 1) {
            var clip = activeClips.First();

            if (clip.Clip.normalizedTime > 0.6f) {
                // switch back to a looped version
                // bit of a hack
                if (loopedClip != null) {
                    animation.CrossFade(loopedClip);
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
        CheckForCompletedClips();
	}
}
