// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, AudioSettings, UnityEngine.Audio mixers): written from the game's calls, not the engine.
// Nothing is heard; sources record what they play.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A placeholder clip lasts one second.
        public float length { get; private set; } = 1;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Play/PlayOneShot record what is played; playback follows unscaled time like real audio: isPlaying turns
    // false clip.length seconds after the start unless the clip loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public AudioClip LastOneShot;
        public List<AudioClip> OneShots = new List<AudioClip>();
        bool playing, paused;
        double start, pausedAt, oneShotEnd;

        static double Now { get { return Time.unscaledTime; } }
        public bool isPlaying { get { return Now < oneShotEnd || playing && !paused && clip != null && (loop || Now - start < clip.length); } }
        public float time
        {
            get
            {
                if (!playing || clip == null) return 0;
                double t = System.Math.Max(0, (paused ? pausedAt : Now) - start);
                return (float)(loop ? t % clip.length : System.Math.Min(t, clip.length));
            }
            set { start = (paused ? pausedAt : Now) - value; }
        }

        public void Play() { PlayScheduled(Now); }
        public void PlayScheduled(double time) { playing = true; paused = false; start = time; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; OneShots.Add(clip); if (clip != null) oneShotEnd = System.Math.Max(oneShotEnd, Now + clip.length); }
        public void Stop() { playing = paused = false; oneShotEnd = 0; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
        public void UnPause() { if (paused) { paused = false; start += Now - pausedAt; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.unscaledTime; } }
    }
}

namespace UnityEngine.Audio
{
    // Keeps its float parameters; an unknown one reads 0 (dB) and GetFloat answers false.
    public class AudioMixer : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Object> parts = new Dictionary<string, Object>();
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
        T Part<T>(string name) where T : Object, new()
        {
            Object o;
            if (!parts.TryGetValue(typeof(T).Name + name, out o)) parts[typeof(T).Name + name] = o = new T { name = name };
            return (T)o;
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) { var g = Part<AudioMixerGroup>(subPath); g.mixer = this; return new[] { g }; }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixer mixer;
        public AudioMixer audioMixer { get { return mixer ?? (mixer = new AudioMixer()); } }
    }
}
