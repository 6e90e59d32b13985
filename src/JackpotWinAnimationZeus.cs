/*
 * Plays a jackpot-win sequence. ActivateJackpotAnimation shows the panel, chained tweens scale in
 * the crown, win text and title, and the amount counts up for a time set by jackpot type. After a
 * six-second hold the panel slides out and ExitJackpotWinAnimation resets it. Sound goes through a
 * GameAudioManager found in Awake when one exists, otherwise through SoundManager and
 * SM_AudioManager. PlayJackpotBGSound, ShowTotalAmount and ResetJackpotAmount are virtual, so
 * subclasses can change the music and the text component that shows the count.
 */
using System;
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class JackpotWinAnimationZeus : MonoBehaviour
{
    [SerializeField] BurstSprite burstSprite;

    public GameObject jackpotAnimationPanel;
    public GameObject crown;
    public GameObject jackpotWinTxt;
    public GameObject jackpotTitle;
    public GameObject jackpotAmountTxt;

    public GameObject closeButtonObject;

    public GameObject jackpotFadeBG;

    [Serializable]
	public class BurstSprite
	{
        [SerializeField] GameObject[] prefabGemObject;

        [SerializeField] GameObject spawnPoint;

        [SerializeField] float forcePower = 10f;

        /// <summary>
        /// Runs on the passed host because BurstSprite is a plain serializable class. The coroutine
        /// ends when the host's GameObject is deactivated or destroyed.
        /// </summary>
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }
        private void BurstObject(GameObject targetObj)
        {
            float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
            float upForce = UnityEngine.Random.Range(1.5f, 3.5f);

            // Force goes from +upForce to -upForce over 2 s, lifting and then pulling down each
            // gem. GetComponent<ConstantForce> runs on every update, so the prefab must have one.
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
        /// For Grand the duration passed in is 32, so about 321 steps of 2 gems spawn at 0.1 s
        /// gaps. Float accumulation can shift that by one step.
        /// </summary>
        private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition= 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    // The index is between 0 and gemVariation-1, because the integer Random.Range
                    // excludes the top.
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
    /// Count start value. It is only ever reset to 0, so the count-up always starts from zero.
    /// </summary>
    long tempAmountTxt;
    Action callBackOnExit;

    /// <summary>
    /// Null when no GameAudioManager is in the scene; every sound call branches on it.
    /// </summary>
    protected GameAudioManager audioManager;
    SpinManager spinManager;

    /// <summary>
    /// The audio manager is looked up before the reset because the reset's sound-stop branch reads
    /// it.
    /// </summary>
    void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
        spinManager = FindObjectOfType<SpinManager>();
        ExitJackpotWinAnimation();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        if (audioManager != null)
        {
            audioManager.PlaySfx(audioManager.clip.customJackpotSound[1]);
        }
        else
        {
            SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[1]);
            SoundManager.SetVolumeMusic(100);
        }
        
        // 35, 25, 20 or 15 seconds for types 0 to 3, and 10 otherwise.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);

        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.scale(crown, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBack);

        // Each step starts in the previous tween's completion callback: 0.5 s text, 1 s title, the
        // count, then a 6 s hold.
        LeanTween.scale(jackpotWinTxt, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            LeanTween.scale(jackpotTitle, new Vector3(1, 1, 1), 1).setEase(LeanTweenType.punch).setOnComplete(() => {
                PlayJackpotBGSound ();
                jackpotAmountTxt.SetActive(true);

                // The long amount is tweened as a float, so above 16,777,216 the shown digits
                // follow float precision.
                LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete(()=> {

                    if (audioManager != null)
                    {
                        audioManager.StopAudioSourceSFX();
                    }
                    else
                    {
                        SoundManager.StopSFX();
                    }

                    LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        // The machine's total-win text is refreshed only after the count and the
                        // hold.
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        FadeOutJackpot(onFinishedAction);
                    });
                });
            });
        });
        // Gems run 3 s shorter than the count; a result below zero skips spawning.
        burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3f);
    }

    /// <summary>
    /// Override point. The base plays the manager's jackpot BGM and a jackpot clip, or uses the
    /// SoundManager fallback.
    /// </summary>
    public virtual void PlayJackpotBGSound()
    {
        if (audioManager != null)
        {
            audioManager.PlayJackpotWinAnimationBGM ();
            audioManager.PlaySfx(audioManager.clip.customJackpotSound[2], null, true);
        }
        else
        {
            SoundManager.SetVolumeMusic(100);
            SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true);
        }
    }

    /// <summary>
    /// Writes the count with group separators and no decimals, so 9876.7 shows as 9,877. Subclasses
    /// can target another text component.
    /// </summary>
    protected virtual void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = value.ToString("###,###,###,##0");
    }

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

    /// <summary>
    /// The panel is activated before the tweens start so their targets are visible.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        jackpotAnimationPanel.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    /// <summary>
    /// On completion the reset runs before onFinishedAction, and default audio is restored last,
    /// after both callbacks.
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

            if (audioManager != null)
            {
                audioManager.EnterDefault ();
            }
            else
            {
                SM_AudioManager.Instance.EnterDefault();
            }
        });
    }

    public void SetCallBackOnExit(Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    /// <summary>
    /// Virtual so a subclass can write the zero to a different text component.
    /// </summary>
    protected virtual void ResetJackpotAmount ()
    {
        jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = "0";
    }

    /// <summary>
    /// Reverses AnimateWIn: it hides the panel, zeroes the shown amount and the scales, restores
    /// the positions moved by the slide-out, stops audio, re-enables the settings and help buttons,
    /// then runs callBackOnExit.
    /// </summary>
    void ExitJackpotWinAnimation()
    {
        jackpotAnimationPanel.SetActive(false);
        ResetJackpotAmount();
        jackpotAmountTxt.SetActive(false);
        jackpotAnimationPanel.transform.localPosition = new Vector3(0, 0, -3);
        jackpotFadeBG.transform.localPosition = new Vector3(0, 0.13f, -3);

        LeanTween.alpha(jackpotFadeBG, 0, 0.1f);

        jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
        crown.transform.localScale = new Vector3(0, 0, 0);
        jackpotTitle.transform.localScale = new Vector3(0, 0, 0);

        tempAmountTxt = 0;

        if (audioManager != null)
        {
            audioManager.StopAudioSourceBGM();
            audioManager.StopAudioSourceSFX();
        }
        else
        {
            SoundManager.Stop();
        }

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
    }

    /// <summary>
    /// Non-EN locales get the CN sprites. Types outside 0 to 3 keep the previous title sprite.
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
