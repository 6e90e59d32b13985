// Project class (was missing): the music and effect set of the fruit-server rooms (played through SoundManager).
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;

/// <summary>
/// Holds the room's clips and switches the music with the game mode (base, free spins,
/// bonus); after the reels stop on no win the music fades down and back up.
/// </summary>
public class SM_AudioManager : MonoBehaviour
{
    private static SM_AudioManager instance;

    public static SM_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SM_AudioManager>();
            }

            return instance;
        }
    }

    [Header("Music")]
    public AudioClip defaultBgm;
    public AudioClip freeSpinBgm;
    public AudioClip bonusBgm;

    [Header("Effects")]
    public AudioClip winLineSfx;
    public AudioClip coinSfx;
    public AudioClip stopReelSfx;
    public AudioClip jackpotIconSfx;
    public AudioClip bonusSlotSfx;
    public AudioClip freeSpinSlotSfx;
    public AudioClip[] customJackpotSound = new AudioClip[0];

    private Coroutine fadeCo;

    protected virtual void Awake()
    {
        instance = this;
    }

    protected virtual void Start()
    {
        EnterDefault();
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void EnterDefault()
    {
        PlayMusic(defaultBgm);
    }

    public void EnterFreeSpin()
    {
        PlayMusic(freeSpinBgm != null ? freeSpinBgm : defaultBgm);
    }

    public void EnterBonus()
    {
        PlayMusic(bonusBgm != null ? bonusBgm : defaultBgm);
    }

    private void PlayMusic(AudioClip clip)
    {
        if (fadeCo != null)
        {
            StopCoroutine(fadeCo);
            fadeCo = null;
        }

        SoundManager.Play(clip, true);
    }

    /// <summary>
    /// Lowers the music over fadeTime, keeps it low for holdTime, then brings it back.
    /// </summary>
    public void PlayBGMFadeOut(float fadeTime, float holdTime)
    {
        if (fadeCo != null)
        {
            StopCoroutine(fadeCo);
        }

        fadeCo = StartCoroutine(FadeMusic(fadeTime, holdTime));
    }

    private IEnumerator FadeMusic(float fadeTime, float holdTime)
    {
        AudioSource music = SoundManager.GetCurrentAudioSource();
        float full = SoundManager.GetVolumeMusic();
        float timer = 0f;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            music.volume = Mathf.Lerp(full, full * 0.3f, timer / fadeTime);
            yield return null;
        }

        yield return new WaitForSeconds(holdTime);
        music.volume = SoundManager.GetVolumeMusic();
        fadeCo = null;
    }

    public void WinLineSfx()
    {
        SoundManager.PlaySFX(winLineSfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
    }

    public void CoinSfx()
    {
        SoundManager.PlaySFX(coinSfx);
    }

    public void PlayStopReelSound()
    {
        SoundManager.PlaySFX(stopReelSfx, true);
    }

    public void JackpotIconSfx()
    {
        SoundManager.PlaySFX(jackpotIconSfx);
    }
}
