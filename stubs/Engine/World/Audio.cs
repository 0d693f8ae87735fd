// Stand-in for the Unity engine: audio sources and mixers (timed play state, no sound), the Animator with view-given events, and Analytics.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always true and stores any name, unlike Unity, which returns false when the name is not
        /// an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }

    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Every custom event given, in order.
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    // Plays for clip.length / |pitch| seconds of unscaled time, or until stopped when looping.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float left;
        public bool isPlaying => playing && !paused;
        public void Play()
        {
            paused = false;
            playing = clip != null;
            left = clip != null ? clip.length : 0;
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = playing;
        public void UnPause() => paused = false;
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
        void Update()
        {
            if (!playing || paused || loop) return;
            left -= Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (left <= 0) playing = false;
        }
    }

    // One animation event of a view: after SetTrigger(trigger), wait delay seconds of game time, then SendMessage(function).
    [Serializable]
    public class AnimatorEventSpec
    {
        public string trigger, function;
        public float delay;
    }

    public class Animator : Behaviour
    {
        // View field, e.g. "events":[{"trigger":"CinematicTrigger","function":"EndOfCinematicAnimation","delay":3}]
        public List<AnimatorEventSpec> events = new List<AnimatorEventSpec>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] List<(AnimatorEventSpec e, float t)> pending = new List<(AnimatorEventSpec, float)>();
        [NonSerialized] bool initialized;
        public bool isInitialized => initialized;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name)
        {
            // A trigger set while disabled is dropped, and no trigger state is kept, so nothing is
            // reset or consumed as in Unity.
            if (initialized) foreach (var e in events) if (e.trigger == name) pending.Add((e, e.delay));
        }
        void OnEnable() => initialized = true;
        void OnDisable() { initialized = false; pending.Clear(); bools.Clear(); }
        void Update()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var (e, t) = pending[i];
                t -= Time.deltaTime;
                if (t > 0) { pending[i] = (e, t); continue; }
                pending.RemoveAt(i--);
                gameObject.SendMessage(e.function, null);
                if (!initialized) return;
            }
        }
    }
}
