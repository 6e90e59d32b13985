/*
 * Plays a big-win celebration. ShowBigWinContent fades in a backdrop, plays an explosion sound and
 * particle burst, and one second later plays a jingle chosen by the win-to-bet ratio and scales in
 * the title. It then counts the amount up through ShowTextBigWinAmount. When that count tween
 * completes, HideBigWinContent waits 2.5 seconds, resets the visuals, clears the spin manager's
 * inChecking and inBigWin flags and switches audio back to default or free-spin mode. The nested
 * BurstSprite can spray physics gems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
public class CustomBigwinRoom500 : BaseBigWin
{
    [System.Serializable]
    public class BurstSprite
    {
        [SerializeField] private GameObject[] prefabGemObject;
        [SerializeField] private GameObject spawnPoint;
        [SerializeField] private float forcePower = 10.0f;

        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }

        /// <summary>
        /// Each gem gets a sideways force between -1 and 1 (with forcePower 10) and an upward force
        /// tweened from +forceY to -forceY over 2 seconds, so it rises, slows and falls back; the
        /// prefab needs a ConstantForce component, and the gem is destroyed after 4 seconds.
        /// </summary>
        void BurstObject(GameObject targetObj)
        {
            float xforce = Random.Range(-0.1f, 0.1f) * forcePower;
            float forceY = Random.Range(1.5f, 3.5f);
            LeanTween.value(targetObj, forceY, -forceY, 2.0f).setOnUpdate((float val) =>
            {
                Vector3 currVal = new Vector3(xforce, val, 0);
                targetObj.GetComponent<ConstantForce>().force = currVal;
            });
            LeanTween.delayedCall(targetObj, 4.0f, () =>
            {
                Destroy(targetObj);
            });
        }

        /// <summary>
        /// Spawns repetition gems every spawnGapDurationSeconds until the summed waits pass
        /// durationSeconds; the defaults give roughly 30 rounds of 2 gems over 3 seconds. The
        /// integer Random.Range excludes its upper bound, so only the first gemVariation prefabs
        /// are picked and gemVariation must not exceed the array length.
        /// </summary>
        IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3.0f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    var gem = prefabGemObject[Random.Range(0, gemVariation)];
                    GameObject targetObj = Instantiate(gem, spawnPoint.transform.position, Quaternion.identity);
                    targetObj.transform.SetParent(spawnPoint.transform);
                    BurstObject(targetObj);
                }
                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }

    [SerializeField] protected BurstSprite burstSprite;
    protected GameObject fadeBackground;
    [SerializeField] protected GameObject bigWinTitleContent;
    [SerializeField] protected GameObject bigWinContent;
    [SerializeField] protected GameObject textBigWinAmount;
    public GameObject bigWinAsset;
    public GameObject explosionContainer;
    [SerializeField] protected ParticleSystem explosion;
    public AudioClip explosionSfx;
    public AudioClip coinSfx;
    public AudioClip bigWin15;
    public AudioClip bigWin25;

    System.Action finishOnCompleteAction = null;
    protected SlotAudioCore currentAudioCore;

    protected override void Awake()
    {
        base.Awake();

        // ShowBigWinContent calls RestoreBGMStateAccordingly on this before the jingle.
        currentAudioCore = GameObject.FindObjectOfType<SlotAudioCore>();

        transform.localPosition = Vector3.zero;
    }

    void Start()
    {
        // Must be assigned before DisableBigWinContent, because its StopBigWinAnimation tweens
        // this object's alpha.
        fadeBackground = GameObject.Find("FadeBackground");

        DisableBigWinContent();
    }

    /// <summary>
    /// The counter starts about 1.5 seconds after this call: a 1-second delay, then the 0.5-second
    /// title scale whose completion calls ShowTextBigWinAmount.
    /// </summary>
    public virtual void ShowBigWinContent(float targetValue, float initialValue = 0)
    {
        bigWinContent.SetActive(true);

        bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);

        currentAudioCore.RestoreBGMStateAccordingly(true);
        SoundManager.SetVolumeMusic(100);
        spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

        SoundManager.PlaySFX(explosionSfx, false);
        ParticleSystem pSObject = Instantiate(explosion);
        pSObject.gameObject.transform.SetParent(explosionContainer.transform);
        pSObject.transform.localPosition = Vector3.zero;
        pSObject.Play();
        Debug.Log("particle burst duration" + pSObject.main.duration);
        // Removes the explosion instance once its main duration has passed, so repeated wins do
        // not leave particle objects behind.
        LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
        {
            Destroy(pSObject.gameObject);
        });
        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            PlayBigWinSound();

            bigWinTitleContent.SetActive(true);
            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
            {
                textBigWinAmount.SetActive(true);

                LeanTween.scale(bigWinAsset, new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        });
    }
    void PlayBigWinSound()
    {
        // A win from 15x up to, but not including, 25x the bet plays bigWin15; anything else,
        // including below 15x, plays bigWin25. With bet 100, a win of 2000 plays bigWin15 and a
        // win of 2500 plays bigWin25.
        if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet * 15 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 25)
        {
            SoundManager.Play(bigWin15, true);
        }
        else
        {
            SoundManager.Play(bigWin25, true);
        }

    }
    void PlayCoinLoop()
    {
        SoundManager.PlaySFX(coinSfx, false);
    }
    public void EnableCommonAsset(bool active)
    {
        textBigWinAmount.SetActive(active);
    }
    void DisableBigWinContent()
    {
        StopBigWinAnimation();

        bigWinTitleContent.SetActive(false);
        textBigWinAmount.SetActive(false);
        bigWinContent.SetActive(false);
        spinManager.inBigWin = false;
        SlotMachineEvent.DoBigWinEvent(false);
    }
    void StopBigWinAnimation()
    {
        // Zero scale hides the title until the next ShowBigWinContent tweens it back to 1.1.
        bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);
        textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = "0";
        LeanTween.alpha(fadeBackground, 0f, 0.5f);
    }

    /// <summary>
    /// Count-up time grows with the amount counted: up to 1000 takes 9 s, 10000 takes 12 s, 100000
    /// takes 15 s, 1000000 takes 18 s, 10000000 takes 20 s, and anything larger takes 22 s.
    /// Counting 0 to 250000, for example, takes 18 s. Returns that duration.
    /// </summary>
    protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0)
    {
        var diff = targetValue - initialValue;
        float animationDurationSeconds = 10;
        if (diff <= 1000)
        {
            animationDurationSeconds = 9f;
        }
        else if (diff >= 1001 && diff <= 10000)
        {
            animationDurationSeconds = 12f;
        }
        else if (diff >= 10001 && diff <= 100000)
        {
            animationDurationSeconds = 15f;
        }
        else if (diff >= 100001 && diff <= 1000000)
        {
            animationDurationSeconds = 18f;
        }
        else if (diff >= 1000001 && diff <= 10000000)
        {
            animationDurationSeconds = 20f;
        }
        else
        {
            animationDurationSeconds = 22f;
        }

        LeanTween.value(bigWinContent, initialValue, targetValue, animationDurationSeconds).setOnUpdate((float val) =>
        {
            // Truncates to a whole number; the format adds group separators and still prints 0, so
            // 1234567.8 shows as 1,234,567.
            var valLong = (long)val;
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = valLong.ToString("###,###,###,##0");
        }).setOnComplete(HideBigWinContent);

        return animationDurationSeconds;
    }

    void HideBigWinContent()
    {
        // Keeps the final amount on screen for 2.5 seconds before the reset.
        LeanTween.delayedCall(gameObject, 2.5f, () =>
        {
            StopBigWinAnimation();

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            spinManager.inChecking = false;


            bigWinContent.SetActive(false);
            SlotMachineEvent.DoBigWinEvent(false);

            EnableCommonAsset(false);

            spinManager.inBigWin = false;
            // Mode 1 goes back to free-spin audio; every other mode goes back to default audio.
            if (spinManager.currentMode != 1)
            {
                SM_AudioManager.Instance.EnterDefault();
            }
            else
            {
                SM_AudioManager.Instance.EnterFreeSpin();
            }
        });
    }
}
