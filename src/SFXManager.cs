/*
 * Persistent singleton that keeps a list of SoundSingle entries, all sharing the one effects
 * AudioSource. PlaySound finds an entry by TypeSound or by string id and plays it, and only logs
 * when no entry matches. AddSoundSingle and ClearAllSound build and empty that list as child
 * objects. OffSound and OnSound mute or unmute effects together with MusicManager's result and
 * timer tracks, then save the sound flag. Because of this, MusicManager.instance must already
 * exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    public static SFXManager instance;
    public AudioSource sfxAudio;
    public int maxMultiSoundJump;
    public List<SoundSingle> sounds;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    public void OffSound()
    {
        sfxAudio.mute = true;
        MusicManager.instance.timerMusic.mute = true;
        MusicManager.instance.resultMusic.mute = true;
        LocalPlayerProfile.Instance.gameData.SoundStatus = false;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    public void OnSound()
    {
        sfxAudio.mute = false;
        MusicManager.instance.timerMusic.mute = false;
        MusicManager.instance.resultMusic.mute = false;
        LocalPlayerProfile.Instance.gameData.SoundStatus = true;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    public void AddSoundSingle()
    {
        if (sounds == null)
        {
            sounds = new List<SoundSingle>();
        }

        // Each entry is a child object named after its list position, e.g. the third added is
        // Sound_2, and it is wired to sfxAudio.
        GameObject newGO = new GameObject();
        SoundSingle singleSound = newGO.AddComponent<SoundSingle>();
        singleSound.audioSource = sfxAudio;
        newGO.name = "Sound_" + sounds.Count;
        newGO.transform.SetParent(transform);
        newGO.transform.localPosition = Vector3.zero;

        sounds.Add(singleSound);
    }

    public void ClearAllSound()
    {
        for(int i=0;i<sounds.Count;i++)
        {
                // DestroyImmediate removes each object at once, which also works outside play
                // mode.
                DestroyImmediate (sounds[i].gameObject);
        }
        sounds.Clear();
    }

    public void PlaySound(TypeSound soundIndex)
    {
        // FindSound returns null for an unknown type, so the null call on the next line lands in
        // the catch and only the type is logged.
        try
        {
            SoundSingle sound = FindSound(soundIndex);
            sound.PlaySound();

        }
        catch
        {
            Debug.Log("Sound Index:" + soundIndex);
        }
    }

    /// <summary>
    /// Same lookup by string id; a miss is logged as an error instead.
    /// </summary>
    public void PlaySound(string soundID)
    {
        try
        {
            SoundSingle sound = FindSound(soundID);
            sound.PlaySound();
        }
        catch
        {
            Debug.LogError("Missing sound: " + soundID);
        }
    }

    /// <summary>
    /// Returns the first match in list order, so with duplicate types only the earliest entry
    /// plays.
    /// </summary>
    private SoundSingle FindSound(TypeSound soundIndex)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].typeSound == soundIndex)
            {
                return sounds[i];
            }
        }
        return null;
    }

    private SoundSingle FindSound(string soundID)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].id == soundID)
            {
                return sounds[i];
            }
        }
        return null;
    }
}
