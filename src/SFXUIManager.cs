/*
 * Plays a given UI clip once on its AudioSource, but only when sound is enabled in the player
 * profile.
 */
using UnityEngine;

public class SFXUIManager : MonoBehaviour
{
    public AudioSource audioSource;

    public void PlaySound(AudioClip sound)
    {
        if (sound != null && LocalPlayerProfile.Instance.gameData.SoundStatus)
        {
            audioSource.PlayOneShot(sound);
        }
    }
}
