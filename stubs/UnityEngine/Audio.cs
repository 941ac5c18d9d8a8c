// Plain stand-in for part of the Unity engine: AudioSource, AudioClip and AudioListener, which record whether a source is playing.
namespace UnityEngine
{
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { }
    }
    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
