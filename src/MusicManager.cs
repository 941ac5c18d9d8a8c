/*
 * Persistent singleton that owns the looping music tracks and the ambient sounds of bonus events.
 * Each RunSound method makes one of the background, in-game, fortune or result tracks the only one
 * playing, and starts it only when it is stopped. OffSound and OnSound mute or unmute most
 * sources, then save the music flag to the player profile. That flag gates three of the RunSound
 * methods, and the sound-effects flag gates the result track. Callers reach this class through the
 * static instance, so Awake must have run first.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [Header("Sound duy trì, sẽ loop liên tục trong thời gian có Tsunami")]
    public AudioSource tsunamiSound;
    [Header("Sound khi khè lửa")]
    public AudioSource fireGiantSound;
    [Header("Sound khi đang có sự kiện bay lên")]
    public AudioSource balloonExistSound;
    [Header("Sound khi xuất hiện đĩa bay")]
    public AudioSource ufoExistSound;
    [Header("Sound chạy xe")]
    public AudioSource riderExistSound;
    [Header("Sound khi Dragon buoc di")]
    public AudioSource GaintMovingSound;
    [Header("Sound background")]
    public AudioSource bgMusic;
    [Header("Sound ingame")]
    public AudioSource igMusic;
    [Header("Sound fortune")]
    public AudioSource fortuneMusic;
    [Header("Sound result")]
    public AudioSource resultMusic;
    [Header("Sound timer")]
    public AudioSource timerMusic;
    /// <summary>
    /// Awake overwrites it every time, so the latest copy to wake becomes the reference.
    /// </summary>
    public static MusicManager instance;

    private void Awake()
    {
        instance = this;
        // Keeps the whole object alive across scene loads.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Null sources are skipped, and a playing source is left alone rather than restarted.
    /// </summary>
    public void PlaySound(AudioSource audioSource)
    {
        if (audioSource != null && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void StopSound(AudioSource audioSource)
    {
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }

    }

    public void RunSoundBG()
    {
        // When music is off nothing changes; tracks already playing keep playing.
        if (LocalPlayerProfile.Instance.gameData.BGMStatus)
        {
            if (!bgMusic.isPlaying)
            {
                bgMusic.Play();
            }

            igMusic.Stop();
            fortuneMusic.Stop();
            resultMusic.Stop();
        }
    }

    public void RunSoundIG()
    {
        if (LocalPlayerProfile.Instance.gameData.BGMStatus)
        {
            bgMusic.Stop();

            if (!igMusic.isPlaying)
            {
                igMusic.Play();
            }
            fortuneMusic.Stop();
            resultMusic.Stop();
        }
    }

    public void RunSoundFortune()
    {
        if (LocalPlayerProfile.Instance.gameData.BGMStatus)
        {
            bgMusic.Stop();
            igMusic.Stop();

            if (!fortuneMusic.isPlaying)
            {
                fortuneMusic.Play();
            }
            resultMusic.Stop();
        }
    }

    public void RunSoundResult()
    {
        // Gated by the sound-effects flag, the same flag SFXManager flips when it mutes
        // resultMusic.
        if (LocalPlayerProfile.Instance.gameData.SoundStatus)
        {
            bgMusic.Stop();
            igMusic.Stop();
            fortuneMusic.Stop();

            if (!resultMusic.isPlaying)
            {
                resultMusic.Play();
            }
        }
    }

    /// <summary>
    /// Stops only the four music tracks; bonus sounds, timerMusic and mute states are untouched.
    /// </summary>
    public void MuteAll()
    {
        bgMusic.Stop();
        igMusic.Stop();
        fortuneMusic.Stop();
        resultMusic.Stop();
    }

    public void OffSound()
    {
        // resultMusic and timerMusic are not muted here; SFXManager.OffSound handles those two.
        tsunamiSound.mute = true;
        fireGiantSound.mute = true;
        balloonExistSound.mute = true;
        ufoExistSound.mute = true;
        riderExistSound.mute = true;


        GaintMovingSound.mute = true;
        bgMusic.mute = true;
        igMusic.mute = true;
        fortuneMusic.mute = true;

        // Saving the flag keeps RunSoundBG, RunSoundIG and RunSoundFortune silent afterwards.
        LocalPlayerProfile.Instance.gameData.BGMStatus = false;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    public void OnSound()
    {
        tsunamiSound.mute = false;
        fireGiantSound.mute = false;
        balloonExistSound.mute = false;
        ufoExistSound.mute = false;
        riderExistSound.mute = false;


        GaintMovingSound.mute = false;
        bgMusic.mute = false;
        igMusic.mute = false;
        fortuneMusic.mute = false;

        LocalPlayerProfile.Instance.gameData.BGMStatus = true;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    public void StopSoundBonus()
    {
        // Stops all six bonus-event sounds and leaves the music tracks running.
        tsunamiSound.Stop();
        fireGiantSound.Stop();
        balloonExistSound.Stop();
        ufoExistSound.Stop();
        riderExistSound.Stop();
        GaintMovingSound.Stop();
    }
}
