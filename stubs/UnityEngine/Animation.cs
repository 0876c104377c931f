// Part of a stand-in for the Unity engine: legacy Animation with named clips whose states advance
// each frame. Placeholder clips last one second.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode { get; set; }
        public float length { get { return 1f; } }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        internal float time;
        internal bool enabled;

        public float normalizedTime { get { return time / clip.length; } }

        internal void Start()
        {
            if (!enabled)
                time = 0;
            enabled = true;
        }

        internal void End()
        {
            enabled = false;
            time = 0;
        }
    }

    /// <summary>
    /// Play, Blend and CrossFade start a clip (Play ends the others); Blend(name, 0) and Stop end
    /// it. A clip that plays Once stops at its end; a disabled Animation does not advance.
    /// </summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip, name = newName };
        }

        public AnimationClip GetClip(string name)
        {
            var state = this[name];
            return state == null ? null : state.clip;
        }

        public bool IsPlaying(string name)
        {
            var state = this[name];
            return state != null && state.enabled;
        }

        public bool Play(string name)
        {
            foreach (var other in states.Values.Where(s => s.name != name))
                other.End();
            this[name].End();
            this[name].Start();
            return true;
        }

        public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f)
        {
            if (targetWeight > 0)
                this[name].Start();
            else
                this[name].End();
        }

        public void CrossFade(string name, float fadeLength = 0.3f)
        {
            this[name].Start();
        }

        public void Stop()
        {
            foreach (var state in states.Values)
                state.End();
        }

        internal override void EngineUpdate()
        {
            if (!enabled)
                return;
            foreach (var state in states.Values.Where(s => s.enabled))
            {
                state.time += Time.deltaTime * state.speed;
                var wrapMode = state.wrapMode != WrapMode.Default ? state.wrapMode : state.clip.wrapMode;
                if (wrapMode != WrapMode.Loop && state.time >= state.clip.length)
                    state.End();
            }
        }

        internal override void OnCloned()
        {
            states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, name = p.Key, speed = p.Value.speed, wrapMode = p.Value.wrapMode });
        }
    }
}
