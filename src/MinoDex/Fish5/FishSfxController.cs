/*
 * Plays the game's sound effects at the effects volume read from the scene's GameImpl. Most
 * effects get a new AudioSource added to this object, which is removed once the clip's length has
 * passed, so overlapping sounds do not cut each other off. The ice and boss3 sounds instead use
 * AudioSources assigned in the Inspector, so they can be stopped later. Some effects are
 * rate-limited by countdown timers that Update lowers every frame. The indexed methods pick clips
 * from Inspector arrays, so every index must lie inside its array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MinoDex.Fish5;

namespace MinoDex.Fish5{
public class FishSfxController : MonoBehaviour
{
    [SerializeField] private AudioClip shootSfx;
    [SerializeField] private AudioClip laserSfx;
    [SerializeField] private AudioClip coinSfx;
    [SerializeField] private AudioClip coinGetSfx;
    [SerializeField] private AudioClip moveSfx;
    [SerializeField] private AudioClip buttonSfx;
    [SerializeField] private AudioClip hitfishSfx;
    [SerializeField] private AudioClip[] fishSfx;
    [SerializeField] private AudioClip[] fishVOSfx;
    [SerializeField] private AudioClip[] bossSfx;
    [SerializeField] private AudioClip bossMessage; 
    [SerializeField] private AudioClip specialFishSfx;
    [SerializeField] private AudioClip specialFishSfx2;
    [SerializeField] private AudioClip specialFishWinSfx;
    [SerializeField] private AudioClip[] boomFishSfx;
    [SerializeField] private AudioClip[] boomFishExp;
    [SerializeField] private AudioClip[] boomBossSfx;
    [SerializeField] private AudioClip[] boomBossDestroyExp;
    [SerializeField] private AudioClip[] boomBossExp;
    [SerializeField] private AudioClip stunSfx;
    [SerializeField] private AudioClip bigcreepExp;

    [SerializeField] private AudioClip[] titleExp;
    [SerializeField] private AudioClip pointBtnSfx;

    [SerializeField] private AudioClip gunChangeSfx;

    /// <summary>
    /// Holds the last effects volume read from GameImpl and keeps it when no GameImpl is found.
    /// </summary>
    private float sfxVolume;
    private bool mute;

    /// <summary>
    /// Long-running sounds on fixed sources, so the matching Stop methods can halt the same
    /// playback.
    /// </summary>
    public AudioSource iceSource;
    public AudioSource boss3Source;

    /// <summary>
    /// Countdown timers in seconds. A gated sound plays only after its timer has fallen below zero,
    /// and playing it sets the timer again.
    /// </summary>
    float sfxCount;
    float coinCount;
    float moveCount;
    float laserCount;
    float coinGetCount;
    public void PlayGun()
    {
        this.StartCoroutine(PlaySfx(gunChangeSfx));
    }

    public void PlayPoint()
    {
        this.StartCoroutine(PlaySfx(pointBtnSfx));
    }

    public void PlayTitle(int i)
    {
        this.StartCoroutine(PlaySfx(titleExp[i]));
        // Plays bossMessage on its own source two seconds after the title clip starts.
        this.StartCoroutine(PlaySfxDelay(bossMessage,2f));
    }
    // Start is called before the first frame update
    void Start()
    {
        CheckSfxStatus();
    }

    public void CheckSfxStatus()
    {
        GameImpl g = FindObjectOfType<GameImpl>();
        this.sfxVolume = g.sfxVolume;
    }

    /// <summary>
    /// Same as PlaySfx, but waits the given number of seconds before adding the source.
    /// </summary>
    IEnumerator PlaySfxDelay(AudioClip a, float time)
    {
        yield return new WaitForSeconds(time);
        AudioSource source = this.gameObject.AddComponent<AudioSource>();
        source.clip = a;
        source.ignoreListenerVolume = true;
        GameImpl g = FindObjectOfType<GameImpl>();
        if(g != null)
        {
            this.sfxVolume = g.sfxVolume;
        }
        source.volume = this.sfxVolume;
        source.Play();
        // Keeps the source alive for the clip's full length before destroying it.
        yield return new WaitForSeconds(a.length);
        Destroy(source);
    }

    /// <summary>
    /// Each call adds its own AudioSource and destroys it after a.length seconds. The volume is
    /// read at the start and is not updated while the clip plays.
    /// </summary>
    IEnumerator PlaySfx(AudioClip a)
    {
        AudioSource source = this.gameObject.AddComponent<AudioSource>();
        source.clip = a;
        source.ignoreListenerVolume = true;
        // Refreshes the volume on every play, so a setting change applies to the next sound.
        GameImpl g = FindObjectOfType<GameImpl>();
        if(g != null)
        {
            this.sfxVolume = g.sfxVolume;
        }
        source.volume = this.sfxVolume;
        source.Play();
        yield return new WaitForSeconds(a.length);
        Destroy(source);
    }
    /// <summary>
    /// Unlike the one-shot effects, this plays on the shared iceSource, so StopIce can halt it.
    /// </summary>
    public void PlayIce()
    {
        GameImpl g = FindObjectOfType<GameImpl>();
        if(g != null)
        {
            this.sfxVolume = g.sfxVolume;
        }
        iceSource.volume = this.sfxVolume;
        iceSource.Play();
    }
    public void StopIce()
    {
        iceSource.Stop();
    }

    public void PlayBoss3()
    {
        GameImpl g = FindObjectOfType<GameImpl>();
        if(g != null)
        {
            // The stored effects volume is used as is for this source.
            this.sfxVolume = g.sfxVolume;
        }
        boss3Source.volume = this.sfxVolume;
        boss3Source.Play();
    }

    public void StopBoss3()
    {
        boss3Source.Stop();
    }

    public void PlayButton()
    {
        this.StartCoroutine(PlaySfx(buttonSfx));
    }

    

    /// <summary>
    /// Each of these indexed methods uses i directly, so an out-of-range i throws before any sound
    /// starts.
    /// </summary>
    public void PlayBoom(int i)
    {
        this.StartCoroutine(PlaySfx(boomFishSfx[i]));
    }

    public void PlayBoomExp(int i)
    {
        this.StartCoroutine(PlaySfx(boomFishExp[i]));
    }

    public void PlayBoomBoss(int i)
    {
        this.StartCoroutine(PlaySfx(boomBossSfx[i]));
    }

    public void PlayBoomBossExp(int i)
    {
        this.StartCoroutine(PlaySfx(boomBossExp[i]));
    }

    public void PlayBoomBossDestroy(int i)
    {
        this.StartCoroutine(PlaySfx(boomBossDestroyExp[i]));
    }

    public void PlaySpecialFish()
    {
        this.StartCoroutine(PlaySfx(specialFishSfx));
    }

    public void PlaySpecialFish2()
    {
        this.StartCoroutine(PlaySfx(specialFishSfx2));
    }

    public void PlaySpecialFishWin()
    {
        this.StartCoroutine(PlaySfx(specialFishWinSfx));
    }

    public void PlayShoot()
    {
        this.StartCoroutine(PlaySfx(shootSfx));
    }

    /// <summary>
    /// Example: a call plays the clip and sets laserCount to 1, so further calls are ignored until
    /// about one second of frames has passed.
    /// </summary>
    public void PlayLaser()
    {
        if(laserCount < 0)
        {
            laserCount = 1f;
            this.StartCoroutine(PlaySfx(laserSfx));
        }

        
    }

    /// <summary>
    /// The timers keep going below zero with no floor. They are only ever compared with zero.
    /// </summary>
    void Update()
    {
        laserCount -= Time.deltaTime;
        sfxCount -= Time.deltaTime;
        coinCount -= Time.deltaTime;
        moveCount -= Time.deltaTime;
        coinGetCount -= Time.deltaTime;
    }

    /// <summary>
    /// Plays the same clip as PlayHitFish but has no timer check.
    /// </summary>
    public void PlayButtonPoint()
    {
        this.StartCoroutine(PlaySfx(hitfishSfx));
    }

    /// <summary>
    /// The clip plays on every call. sfxCount is reset to 15 only when it has run below zero.
    /// </summary>
    public void PlayHitFish()
    {
        if(sfxCount < 0)
        {
            sfxCount = 15f;
        }
        this.StartCoroutine(PlaySfx(hitfishSfx));
    }

    /// <summary>
    /// targetType values of 16 and above also play bigcreepExp. The index used is targetType minus 16 for those,
    /// and targetType itself for a targetType below 16.
    /// </summary>
    public void PlayFish(int targetType)
    {
        if(targetType >= 16)
        {
            this.StartCoroutine(PlaySfx(bigcreepExp));
            targetType -= 16;
        }
        // Example: targetType 18 plays bigcreepExp and also fishSfx[2], while targetType 3 plays
        // only fishSfx[3].
        this.StartCoroutine(PlaySfx(fishSfx[targetType]));
    }

    public void PlayFishVO()
    {
        // The int overload of Random.Range excludes its upper bound, so i runs from 0 to Length
        // minus 1.
        int i = UnityEngine.Random.Range(0, fishVOSfx.Length);
        this.StartCoroutine(PlaySfx(fishVOSfx[i]));
    }

    public void PlayBoss(int random)
    {
        // The value is used as given as the index into bossSfx.
        this.StartCoroutine(PlaySfx(bossSfx[random]));
    }

    public void PlayCoin()
    {
        // With a 2-second reset, the coin clip plays at most about once every two seconds, however
        // often this is called.
        if(coinCount < 0)
        {
            coinCount = 2f;
            this.StartCoroutine(PlaySfx(coinSfx));
        }
    }

    public void PlayCoinGet()
    {
        // Uses the same gating as PlayCoin, but with a 1-second reset.
        if(coinGetCount < 0)
        {
            coinGetCount = 1f;
            this.StartCoroutine(PlaySfx(coinGetSfx));
        }
    }

    /// <summary>
    /// Only resets moveCount. No clip is started here.
    /// </summary>
    public void PlayMove()
    { 
        if(moveCount < 0)
        {
            moveCount = 2f;
        }
    }

    public void PlayStun()
    {
        this.StartCoroutine(PlaySfx(stunSfx));
    }
}
}
