// Stand-in for Unity's audio (AudioSource, AudioClip, AudioMixer, AudioMixerSnapshot): not the engine.
// No sound is made: sources keep their settings and a play position on the unscaled clock (audio goes on
// while the game is paused by timeScale), and mixers keep their exposed parameters and current snapshot.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt, offset, pitchValue = 1f, oneShotEnd = float.NegativeInfinity;

        /// <summary>Raised by Play, PlayDelayed and PlayOneShot: source, clip, whether it was a one-shot.</summary>
        public static event Action<AudioSource, AudioClip, bool> Played;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float pitch
        {
            get => pitchValue;
            set { if (playing && !paused) { offset = Raw(); startedAt = Time.unscaledTime; } pitchValue = value; }
        }

        float Raw() => paused ? offset : offset + (Time.unscaledTime - startedAt) * Mathf.Abs(pitchValue);
        float Length => clip != null ? clip.length : 0f;

        /// <summary>True while the clip plays (not paused; a non-looping clip ends after its length) or a one-shot sounds.</summary>
        public bool isPlaying => (playing && !paused && (loop ? Length > 0 : Raw() < Length)) || Time.unscaledTime < oneShotEnd;
        public float time
        {
            get
            {
                float len = Length, r = Raw();
                if (!playing || len <= 0 || r < 0) return 0f;
                return loop ? r % len : r < len ? r : 0f;
            }
            set { offset = value; startedAt = Time.unscaledTime; }
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            playing = true; paused = false; offset = 0f; startedAt = Time.unscaledTime + delay;
            Played?.Invoke(this, clip, false);
        }
        public void Stop() { playing = false; paused = false; offset = 0f; oneShotEnd = float.NegativeInfinity; }
        public void Pause() { if (playing && !paused) { offset = Raw(); paused = true; } }
        public void UnPause() { if (paused) { paused = false; startedAt = Time.unscaledTime; } }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length / Mathf.Max(Mathf.Abs(pitchValue), 1e-3f));
            Played?.Invoke(this, clip, true);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> set = new Dictionary<string, float>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        /// <summary>The snapshot last transitioned to (the first one added until then).</summary>
        public AudioMixerSnapshot currentSnapshot { get; private set; }
        /// <summary>The time given to that transition (it is applied at once).</summary>
        public float lastTransitionTime { get; private set; }

        /// <summary>Host: adds a snapshot (there is no mixer asset); put the parameter values it holds in its values.</summary>
        public AudioMixerSnapshot AddSnapshot(string name)
        {
            var s = new AudioMixerSnapshot { name = name, audioMixer = this };
            snapshots.Add(s);
            currentSnapshot ??= s;
            return s;
        }
        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.FirstOrDefault(s => s.name == name);

        public bool SetFloat(string name, float value) { set[name] = value; return true; }
        public bool ClearFloat(string name) { set.Remove(name); return true; }
        /// <summary>A value set by SetFloat wins; else the current snapshot's; else 0 dB.</summary>
        public bool GetFloat(string name, out float value)
        {
            if (!set.TryGetValue(name, out value) && (currentSnapshot == null || !currentSnapshot.values.TryGetValue(name, out value))) value = 0f;
            return true;
        }

        /// <summary>Ends on the snapshot with the largest weight.</summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            int best = -1;
            for (int i = 0; i < snapshots.Length && i < weights.Length; i++) if (best < 0 || weights[i] >= weights[best]) best = i;
            if (best >= 0 && snapshots[best] != null) Transition(snapshots[best], timeToReach);
        }
        internal void Transition(AudioMixerSnapshot s, float t) { currentSnapshot = s; lastTransitionTime = t; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        /// <summary>Exposed parameter values this snapshot holds (set by the host).</summary>
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public void TransitionTo(float timeToReach) => audioMixer?.Transition(this, timeToReach);
    }
}
