using UnityEngine;
using UnityEngine.Audio;

/**
  Generic convenience class to play back one-shots in scene.
*/
class AudioHelper : MonoBehaviour {
    public AudioMixerGroup MixerGroup;
    static AudioMixerGroup commonMixerGroup;

    public void Start() {
        // Static value comes from whichever AudioHelper ran Start last; before any has, calls
        // without mixerGroup get no group.
        commonMixerGroup = MixerGroup;
    }

    /// <summary>
    /// clip must be non-null when loop is false, since clip.length is read.
    /// </summary>
    public static AudioSource PlayClip(AudioClip clip, float volume = 1.0f, AudioMixerGroup mixerGroup = null, bool loop = false) {
        var gameObject = new GameObject("TempAudio");
        var source = gameObject.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = mixerGroup ?? commonMixerGroup;
        // Fully 2D, so the temporary object's position has no effect.
        source.spatialBlend = 0;
        source.volume = volume;
        source.loop = loop;
        source.clip = clip;
        source.Play();
        
        // Destroyed 1 s after the clip ends (3 s clip, 4 s); looping sources stay until the caller
        // removes them.
        if (!loop) {
            // we're going to get rid of the game object for full player control on looping
            Object.Destroy(gameObject, clip.length + 1);
        }

        return source;
    }
}
