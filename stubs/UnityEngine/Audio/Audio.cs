// Stand-in for Unity's audio (UnityEngine.AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer): no sound output; values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    // Playback ends after the clip's length in real time (or never when looping); nothing is heard. A source set to play on awake
    // starts its clip when it is enabled (the frame loop sends it OnEnable as to a script) and stops when disabled.
    public class AudioSource : MonoBehaviour
    {
        private bool playing;
        private float startTime, offset;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float reverbZoneMix = 1f;

        private float elapsed => offset + (Time.unscaledTime - startTime) * System.Math.Abs(pitch);
        public bool isPlaying => playing && clip != null && (loop || elapsed < clip.length);
        public float time
        {
            get => !isPlaying ? offset : loop && clip.length > 0f ? elapsed % clip.length : elapsed;
            set { offset = value; startTime = Time.unscaledTime; }
        }

        public void Play() { playing = true; startTime = Time.unscaledTime; }
        public void PlayDelayed(float delay) { Play(); startTime += delay; }
        public void Stop() { playing = false; offset = 0f; }

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() => Stop();
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
