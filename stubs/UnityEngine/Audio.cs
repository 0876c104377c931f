// Part of a stand-in for the Unity engine: clips, sources and mixer groups. Nothing is heard; a
// source keeps its state and reports each clip it starts to the outside.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        bool paused;
        float playedFor;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying { get { return playing && !paused; } }

        /// <summary>
        /// As a source that plays on awake: turning it on plays its clip from the start, turning it off stops it.
        /// </summary>
        public override bool enabled
        {
            get { return base.enabled; }
            set
            {
                if (value && !base.enabled)
                    Play();
                else if (!value)
                    Stop();
                base.enabled = value;
            }
        }

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
                return;
            playing = true;
            paused = false;
            playedFor = -delay;
            Engine.Report("sound: " + clip.name);
        }

        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void Stop() { playing = false; }

        /// <summary>
        /// Sound runs in real time, whatever the time scale.
        /// </summary>
        internal override void EngineUpdate()
        {
            if (!isPlaying)
                return;
            playedFor += Time.unscaledDeltaTime;
            if (!loop && playedFor >= clip.length / pitch)
                playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
