/*
 * Plays a jackpot-win sequence on a panel. ActivateJackpotAnimation shows the panel, then chained
 * LeanTween callbacks scale in the crown, win text and title, count the amount up for a time set
 * by jackpot type, hold for six seconds and slide the panel out. The nested BurstSprite spawns
 * gems alongside and borrows this component to run its coroutine. ExitJackpotWinAnimation is the
 * shared reset: Awake calls it so the panel starts collapsed, and the fade-out calls it again so
 * the next activation tweens from zero scale and a zero count.
 */
using System;
using System.Collections;

using UnityEngine;

using ValbeTia.Utils;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;


public class JackpotWinAnimationRoom700 : MonoBehaviour
{

    [SerializeField] BurstSprite burstSprite;

    public GameObject jackpotAnimationPanel;
    public GameObject crown;
    public GameObject jackpotWinTxt;
    public GameObject jackpotTitle;
    public GameObject jackpotAmountTxt;

    public GameObject closeButtonObject;

    public GameObject jackpotFadeBG;

    public AudioClip coinLoopSfx;
    public AudioClip jackpotEndCountSfx;
    public AudioClip jackpotExitSfx;

    [Serializable]
	public class BurstSprite
	{
        [SerializeField] GameObject[] prefabGemObject;

        [SerializeField] GameObject spawnPoint;

        [SerializeField] float forcePower = 10f;

        /// <summary>
        /// BurstSprite is not a MonoBehaviour, so the coroutine runs on the passed host and ends
        /// when that host's GameObject is deactivated or destroyed.
        /// </summary>
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }
        private void BurstObject(GameObject targetObj)
        {
            // Sideways force is a random fraction of forcePower. With the default 10 it falls
            // between -1 and 1, so gems drift only slightly left or right.
            float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
            float upForce = UnityEngine.Random.Range(1.5f, 3.5f);

            // Vertical force is tweened from +upForce to -upForce over 2 seconds, so each gem is
            // pushed up first and then pulled down. The prefab must carry a ConstantForce
            // component.
            LeanTween.value(targetObj, upForce, -upForce, 2f).setOnUpdate((float val) =>
            {
                Vector3 force = new Vector3(xforce, val, 0);
                targetObj.GetComponent<ConstantForce>().force = force;
            });
                      
            LeanTween.delayedCall(targetObj, 4f, () =>
            {
                Destroy(targetObj);
            });
        }

        /// <summary>
        /// Spawns repetition gems, waits the gap, and repeats until the accumulated time passes
        /// durationSeconds. With 32 seconds, 0.1 s gaps and 2 gems per step, that is about 320
        /// steps and 640 gems. Float rounding can add or drop one step, and a negative duration
        /// spawns nothing.
        /// </summary>
        private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition= 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    // The integer Random.Range excludes its upper bound, so gemVariation 2 picks
                    // prefab 0 or 1. The array needs at least gemVariation entries.
                    var selectedPrefabGem = prefabGemObject[UnityEngine.Random.Range(0, gemVariation)];
                    var gemObj = Instantiate(selectedPrefabGem, spawnPoint.transform.position, Quaternion.identity);
                    gemObj.transform.SetParent(spawnPoint.transform);
                    BurstObject(gemObj);
                }
                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }

    /// <summary>
    /// Start value of the count-up. It is only ever set to 0 here, so each count starts from zero.
    /// </summary>
    long tempAmountTxt;
    Action callBackOnExit;

    SpinManager spinManager;

    void Awake()
    {
        spinManager = FindObjectOfType<SpinManager>();
        ExitJackpotWinAnimation();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Timeline for a Grand win: 0.5 s win text, 1 s title punch, 35 s count, 6 s hold and a 0.5 s
    /// slide out, about 43 s in all.
    /// </summary>
    void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[1]);
        SoundManager.SetVolumeMusic(100);

        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);

        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.scale(crown, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBack);

        LeanTween.scale(jackpotWinTxt, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            LeanTween.scale(jackpotTitle, new Vector3(1, 1, 1), 1).setEase(LeanTweenType.punch).setOnComplete(() => {
                SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true);
                jackpotAmountTxt.SetActive(true);

                SoundManager.PlaySFX(coinLoopSfx, true);
                // The long amount is tweened as a float, so amounts above 16,777,216 are shown at
                // float precision.
                LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete(()=> {
                    SoundManager.StopSFX();
                    SoundManager.PlaySFX(jackpotEndCountSfx);

                    LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);

                        SoundManager.StopSFX();
                        SoundManager.PlaySFX(jackpotExitSfx);

                        FadeOutJackpot(onFinishedAction);
                    });
                });
            });
        });

        // Gems stop about 3 seconds before the count does. In the default 10-second case they run
        // for 7 seconds.
        burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3f);
    }

    /// <summary>
    /// The format inserts group separators and rounds to whole units, so 1234567.6 shows as
    /// 1,234,568 and 0 shows as 0.
    /// </summary>
    void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    void PlayCoinLoopSfx()
    {
        SoundManager.PlaySFX(coinLoopSfx);
    }

    /// <summary>
    /// Maps jackpot type 0 to 35 seconds, 1 to 25, 2 to 20, 3 to 15, and any other value to 10.
    /// </summary>
    private float DisplayTime(int jackpotType)
    {
        float timeDuration = 10;

        if (jackpotType == 0)
        {
            //Grand
            timeDuration = 35;
        }
        else if (jackpotType == 1)
        {
            //Major
            timeDuration = 25;
        }
        else if (jackpotType == 2)
        {
            //Minor
            timeDuration = 20;
        }
        else if (jackpotType == 3)
        {
            //Mini
            timeDuration = 15;
        }
        else
        {
            timeDuration = 10;
        }

        Debug.Log("Jackpot type: " + jackpotType);

        return timeDuration;
    }
    
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        jackpotAnimationPanel.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    /// <summary>
    /// Fades the background and slides the panel up, then fires the jackpot event with false and
    /// resets. Only after that does onFinishedAction run, so it sees the panel already hidden and
    /// runs after callBackOnExit.
    /// </summary>
    void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0, 0.5f);
        LeanTween.moveY(jackpotAnimationPanel, 3, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            SlotMachineEvent.DoJackpotEvent(false);
            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
            {
                onFinishedAction();
            }
        });


    }

    public void SetCallBackOnExit(Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    /// <summary>
    /// Undoes what AnimateWIn changes: it restores the positions moved by the slide-out, zeroes the
    /// scales, clears the count start, stops sound and re-enables the settings and help buttons.
    /// </summary>
    void ExitJackpotWinAnimation()
    {
        jackpotAnimationPanel.SetActive(false);

        jackpotAmountTxt.SetActive(false);
        jackpotAnimationPanel.transform.localPosition = new Vector3(0, 0, -3);
        jackpotFadeBG.transform.localPosition = new Vector3(0, 0.13f, -3);

        LeanTween.alpha(jackpotFadeBG, 0, 0.1f);

        jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
        crown.transform.localScale = new Vector3(0, 0, 0);
        jackpotTitle.transform.localScale = new Vector3(0, 0, 0);

        tempAmountTxt = 0;

        SoundManager.Stop();
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
    }

    /// <summary>
    /// Any locale other than EN gets the CN sprites. A jackpotType outside 0 to 3 leaves the title
    /// sprite unchanged.
    /// </summary>
    void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);

        if (LanguageManager.Locale == LocaleCode.EN)
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");

            switch (jackpotType)
            {
                //Grand
                case 0: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand"); break;
                //Major
                case 1: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major"); break;
                //Minor
                case 2: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor"); break;
                //Mini
                case 3: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini"); break;
            }
        }
        else
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");

            switch (jackpotType)
            {
                //Grand
                case 0: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN"); break;
                //Major
                case 1: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN"); break;
                //Minor
                case 2: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN"); break;
                //Mini
                case 3: jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN"); break;
            }
        }
    }
}
