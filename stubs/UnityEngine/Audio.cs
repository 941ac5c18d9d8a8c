// Plain stand-in for part of the Unity engine: AudioSource, AudioClip and AudioListener, which record what is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency, frequency = frequency };
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time, spatialBlend, panStereo;
        public bool loop, mute, playOnAwake = true, ignoreListenerPause, ignoreListenerVolume;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() { isPlaying = true; time = 0; }
        public void Play(ulong delay) => Play();
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => oneShots.Add(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => oneShots.Add(c);
    }
    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1;
    }
}
