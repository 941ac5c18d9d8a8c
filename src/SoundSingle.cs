/*
 * One effect entry: PlaySound applies this entry's volume to the shared AudioSource and plays the
 * clip once if sound is on.
 */
using UnityEngine;


public class SoundSingle : MonoBehaviour
{
    public string name;
    public string id;
    public Sprite icon;
    public AudioClip audioClip;
    public AudioSource audioSource;
    public TypeSound typeSound;
    public float volumn = 1;

    public void PlaySound()
    {
        // The volume is set even when nothing plays, and later one-shots on the shared source use
        // it.
        audioSource.volume = volumn;
        if (audioClip != null && LocalPlayerProfile.Instance.gameData.SoundStatus)
        {
                audioSource.PlayOneShot(audioClip);
          
        }
    }
}
