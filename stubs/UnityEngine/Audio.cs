// Plain stand-in for part of the Unity engine: AudioSource, AudioClip and AudioListener, which record what is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public float volume = 1, time, spatialBlend, panStereo;
        public bool mute, playOnAwake = true, ignoreListenerPause, ignoreListenerVolume;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() { isPlaying = true; time = 0; }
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
