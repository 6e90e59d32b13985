/*
 * Plays the big-win celebration popup. ShowBigWinContent dims the background, fires an explosion
 * particle and plays the big-win clip with SFX turned down. After a delay it scales in the title
 * and then the asset, and counts the amount text from the start value to the target. When the
 * count ends, HideBigWinContent waits and then reverses all of this and switches the audio to
 * default or free-spin mode. While the popup runs, the shared spinManager flags inChecking and
 * inBigWin mark it as busy. The nested BurstSprite can spray gem prefabs from a spawn point on a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;

public class CustomBigWinRoom900 : BaseBigWin
{
    [SerializeField]
    protected BurstSprite burstSprite;
    /// <summary>
    /// Not serialized; Start looks it up by name. If no active object called FadeBackground exists,
    /// Find returns null and the alpha tweens have nothing to fade.
    /// </summary>
    protected GameObject fadeBackground;
    [SerializeField]
    protected GameObject bigWinTitleContent;
    [SerializeField]
    protected GameObject bigWinContent;
    [SerializeField]
    protected GameObject textBigWinAmount;
    public GameObject bigWinAsset;
    public GameObject explosionContainer;
    [SerializeField]
    protected ParticleSystem explosion;
    public AudioClip explosionSfx;
    public AudioClip coinSfx;
    public AudioClip bigWinSfx;

    private System.Action finishOnCompleteAction;

    protected SlotAudioCore currentAudioCore;

    private float delayActiveTime = 1.0f;
    private float coinLoopDisplayTime = 12f;
    private float firstAnimateTime = 0.5f;
    private float secondAnimateTime = 0.5f;
    private float delayHideBigWinTime = 2.5f;
    /// <summary>
    /// Holds the SFX volume captured in PlayBigWinSound, so ResumeVolumneAfterBigWin can restore it
    /// after the ducked big-win clip ends.
    /// </summary>
    private float sfxVolumeBeforeBigWin = 1f;

    protected override void Awake()
    {
        base.Awake();
        // ShowBigWinContent calls into this audio core, so one must exist in the scene when the
        // popup is shown.
        currentAudioCore = FindObjectOfType<SlotAudioCore>();
        // Recentres the popup on its parent, whatever offset it was placed at.
        transform.localPosition = Vector3.zero;
    }
    void Start()
    {
        fadeBackground = GameObject.Find("FadeBackground");
        // The popup starts hidden. This also resets inBigWin and raises DoBigWinEvent(false) once
        // at startup.
        DisableBigWinContent();
    }

    #region AnimationMethod
    /// <summary>
    /// Timeline with the default timings: at 0 s the explosion and sound start. At 1 s the title
    /// grows to 0.4 scale over 0.5 s. When that finishes, the amount text appears, the asset
    /// shrinks to 0.5 over 0.5 s, and the 12 s count runs. Its completion queues the 2.5 s hide.
    /// </summary>
    public virtual void ShowBigWinContent(float targetValue, float initialValue = 0f)
    {
        bigWinContent.SetActive(true);
        // Resets the asset to full size so the later tween to 0.5 always starts from 1.
        bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);

        currentAudioCore.RestoreBGMStateAccordingly(true);
        SoundManager.SetVolumeMusic(100f);
        // Set here and cleared only inside HideBigWinContent's delayed callback.
        spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();

        LeanTween.alpha(fadeBackground, 0.5f, 0.5f);
        // Stops effects that are already sounding, so the explosion clip is not layered on top of
        // them.
        SoundManager.StopSFX();
        SoundManager.PlaySFX(explosionSfx);

        // Each call creates its own particle instance. The delayed call destroys it after the
        // system's main duration.
        ParticleSystem pSObject = Instantiate(explosion);
        pSObject.gameObject.transform.SetParent(explosionContainer.transform);
        pSObject.transform.localPosition = Vector3.zero;
        pSObject.Play();
        Debug.Log("particle burst duration" + pSObject.main.duration);
        LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
        {
            Destroy(pSObject.gameObject);
        });


        PlayBigWinSound();

        LeanTween.delayedCall(gameObject, delayActiveTime, () =>
        {
            bigWinTitleContent.SetActive(true);
            // StopBigWinAnimation leaves the title at scale (0,0,1), so this grows it from
            // nothing.
            LeanTween.scale(bigWinTitleContent, new Vector3(0.4f, 0.4f, 1f), firstAnimateTime).setOnComplete(() =>
            {
                textBigWinAmount.SetActive(true);
                LeanTween.scale(bigWinAsset, new Vector3(0.5f, 0.5f, 0.5f), secondAnimateTime);
                // The counter starts at the same moment as the asset shrink, not after it.
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        });


    }

    private void PlayBigWinSound()
    {
        AudioClip au = bigWinSfx;
        // Drops SFX volume to 30% of its current value; the completion callback restores the
        // earlier value.
        sfxVolumeBeforeBigWin = SoundManager.GetVolumeSFX();
        SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin * 0.3f);
        SoundManager.StopMusic();
        SoundManager.Play(au, true, ResumeVolumneAfterBigWin);
    }

    private void ResumeVolumneAfterBigWin()
    {
        SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin);
    }

    private void PlayCoinLoop()
    {
        SoundManager.PlaySFX(coinSfx);
    }

    public void EnableCommonAsset(bool active)
    {
        textBigWinAmount.SetActive(active);
    }

    /// <summary>
    /// The sum of all five timings. With the defaults: 1 + 12 + 0.5 + 0.5 + 2.5 = 16.5 seconds.
    /// </summary>
    public float BigWinDisplayTime()
    {
        return delayActiveTime + coinLoopDisplayTime + firstAnimateTime + secondAnimateTime + delayHideBigWinTime;
    }

    /// <summary>
    /// Resets the popup at once, with no delay, unlike HideBigWinContent.
    /// </summary>
    private void DisableBigWinContent()
    {
        StopBigWinAnimation();

        bigWinTitleContent.SetActive(false);
        textBigWinAmount.SetActive(false);
        bigWinContent.SetActive(false);
        spinManager.inBigWin = false;

        SlotMachineEvent.DoBigWinEvent(false);

    }

    private void StopBigWinAnimation()
    {
        // Zeroes only x and y, which is the scale the title grows from on the next show.
        bigWinTitleContent.transform.localScale = new Vector3(0, 0, 1);
        textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = "0";
        // Fades the background back to fully transparent over 0.5 s.
        LeanTween.alpha(fadeBackground, 0.0f, 0.5f);
    }

    /// <summary>
    /// Tweens a float from initialValue to targetValue over coinLoopDisplayTime. Each update
    /// truncates it to a long and formats it with digit grouping. For example, 1234567.8 becomes
    /// 1234567 and shows as "1,234,567", and 0 shows as "0". The method returns the count duration.
    /// </summary>
    protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0f)
    {

        float _coinLoopDisplayTime = coinLoopDisplayTime;


        LeanTween.value(bigWinContent, initialValue, targetValue, _coinLoopDisplayTime).setOnUpdate((float val) =>
        {
            long tempVal = (long)val;

            textBigWinAmount
            .GetComponent<EasyFontTextMesh>()
            .Text = tempVal.ToString("###,###,###,##0");
        })
            .setOnComplete(HideBigWinContent);

        return _coinLoopDisplayTime;
    }

    /// <summary>
    /// After delayHideBigWinTime, undoes what ShowBigWinContent set up. It clears inChecking and
    /// inBigWin, raises DoBigWinEvent(false), re-enables the settings and help buttons, and hides
    /// the content.
    /// </summary>
    private void HideBigWinContent()
    {
        LeanTween.delayedCall(gameObject, delayHideBigWinTime, () =>
        {
            StopBigWinAnimation();

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            spinManager.inChecking = false;
            bigWinContent.SetActive(false);
            SlotMachineEvent.DoBigWinEvent(false);
            EnableCommonAsset(false);
            spinManager.inBigWin = false;

            // Audio goes back to the free-spin state only when the spin manager is in FREESPIN
            // mode; every other mode gets the default state.
            if (spinManager.currentMode != (int)SMConstants.MODE_STATUS.FREESPIN)
            {
                SM_AudioManager.Instance.EnterDefault();
            }
            else
            {
                SM_AudioManager.Instance.EnterFreeSpin();
            }
        });
    }
    #endregion

    /// <summary>
    /// A plain serializable class, so its prefabs and spawn point are set in the inspector. It is
    /// not a MonoBehaviour, so StartBursting borrows one to run its coroutine.
    /// </summary>
    [System.Serializable]
    public class BurstSprite
    {
        [SerializeField]
        private GameObject[] prefabGemObject;
        [SerializeField]
        private GameObject spawnPoint;

        [SerializeField]
        private float forcePower = 10f;

        /// <summary>
        /// The coroutine belongs to mono, so disabling or destroying that object stops further
        /// spawning.
        /// </summary>
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }

        void BurstObject(GameObject targetObj)
        {
            // Sideways force in [-0.1, 0.1] × forcePower, which is [-1, 1] with the default of 10.
            float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;

            // The upward force is not scaled by forcePower; it is always between 1.5 and 3.5.
            float yforce = UnityEngine.Random.Range(1.5f, 3.5f);

            // Tweens the vertical force from +yforce to -yforce over 2 s. For example, 2.5 falls
            // to -2.5, so a gem rises, then gets pulled down. Each gem prefab needs a
            // ConstantForce component.
            LeanTween.value(targetObj, yforce, -yforce, 2f)
                .setOnUpdate((float val) =>
                {
                    Vector3 insertedForce = new Vector3(xforce, val, 0f);
                    targetObj.GetComponent<ConstantForce>().force = insertedForce;
                });

            // Each gem is destroyed 4 s after it spawns, however it moved.
            LeanTween.delayedCall(targetObj, 4f, () =>
            {
                Destroy(targetObj);
            });
        }

        /// <summary>
        /// Each round spawns `repetition` gems, then waits the gap. With 3 s, 2 gems per round and
        /// a 0.1 s gap, that is roughly 31 rounds, or about 62 gems; float accumulation in
        /// tempDuration decides the last round.
        /// </summary>
        IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0f;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    // The integer Random.Range excludes its maximum, so this picks indices 0 to
                    // gemVariation-1. gemVariation must not exceed the prefab array length.
                    GameObject pickedPrefab = prefabGemObject[UnityEngine.Random.Range(0, gemVariation)];
                    GameObject newBurstObject = Instantiate(
                        original: pickedPrefab,
                        position: spawnPoint.transform.position,
                        rotation: Quaternion.identity);
                    // Spawned at the spawn point's world position, then parented to it.
                    newBurstObject.transform.SetParent(spawnPoint.transform);
                    BurstObject(newBurstObject);
                }
                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }
}
