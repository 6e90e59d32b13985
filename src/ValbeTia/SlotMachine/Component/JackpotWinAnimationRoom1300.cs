using UnityEngine;

#if true // UNITY
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
#endif

namespace ValbeTia.SlotMachine.Component
{
    public class JackpotWinAnimationRoom1300 : MonoBehaviour, ILanguageManager
    {
        [System.Serializable]
        public class BurstSprite
        {
            [SerializeField]
            private GameObject[] prefabGemObject;
            [SerializeField]
            private GameObject spawnPoint;
            [SerializeField]
            private float forcePower = 10f;

            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration, 2, 0.1f));
            }

            private void BurstObject(GameObject targetObj)
            {

                float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                float randomMaxYForce = UnityEngine.Random.Range(1.5f, 3.5f);


                LeanTween.value(targetObj, randomMaxYForce, -randomMaxYForce, 2.0f).
                    setOnUpdate((float val) =>
                    {
                        Vector3 newForce = new Vector3(xforce, val, 0);
                        targetObj.GetComponent<ConstantForce>().force = newForce;
                    });

                LeanTween.delayedCall(targetObj, 4.0f, () =>
                {
                    Destroy(targetObj);
                });
            }

            private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0f;
                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; i++)
                    {
                        GameObject prefab = prefabGemObject[UnityEngine.Random.Range(0, gemVariation)];
                        GameObject obj = Instantiate(prefab, spawnPoint.transform.position, Quaternion.identity);
                        obj.transform.SetParent(spawnPoint.transform);
                        BurstObject(obj);
                    }
                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }
            }

        } // end class: BurstSprite

        [SerializeField]
        private BurstSprite burstSprite;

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

        private System.Action callBackOnExit;

        private long finalJackpotWinAmount;
        private int jackpotWinAmountTween;
        private System.Action onFinishAnimateAction;

        protected GameAudioManager audioManager;

        SpinManager spinManager;

        void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
            spinManager = FindObjectOfType<SpinManager>();
            ExitJackpotWinAnimation();
            closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }

        void OnEnable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        }

        void OnDisable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        }

        private void SpeedUpJackpotWinAnimation()
        {
            Debug.Log("Button clicked!!!!!!!!! ");
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            LeanTween.cancel(this.jackpotWinAmountTween);
            LeanTween.cancel(this.gameObject);
            closeButtonObject.SetActive(false);
            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
            // Finally show the win amount
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
            audioManager.StopAudioSourceSFX();
            LeanTween.delayedCall(this.gameObject, 1.5f, DoHideJackpot);
        }

        void DoHideJackpot()
        {
            audioManager.PlaySfx(jackpotExitSfx);
            FadeOutJackpot(onFinishAnimateAction);
        }

        void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;

            float displayJackpotAnimationTime = DisplayTime(jackpotType);
            SwitchJackpotSpriteAsset(jackpotType);

            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
            LeanTween.scale(crown, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce);
            LeanTween.scale(jackpotWinTxt, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
            {
                LeanTween.scale(jackpotTitle, new Vector3(1, 1, 1), 1).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                {
                    audioManager.PlayJackpotWinAnimationBGM();

                    audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                    jackpotAmountTxt.SetActive(true);
                    this.jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1f, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
                    {
                        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
                    }).
                    setOnComplete(() =>
                    {
                        audioManager.StopAudioSourceSFX();
                        Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                        LeanTween.delayedCall(gameObject, 6f, () =>
                        {
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        });
                    }).id;
                });
            });

            LeanTween.delayedCall(this.gameObject, 5, ShowJackpotWinButton);

            this.burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3f);

        }

        private void ShowTotalAmount(float value)
        {
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
        }

        private void PlayCoinLoopSfx()
        {
            audioManager.PlaySfx(coinLoopSfx, null, false);
        }

        private float DisplayTime(int jackpotType)
        {
            float displayTime = 10.0f;
            if (jackpotType == 0)
            {
                displayTime = 35.0f;
            }
            else if (jackpotType == 1)
            {
                displayTime = 25.0f;
            }
            else if (jackpotType == 2)
            {
                displayTime = 20.0f;
            }
            else if (jackpotType == 3)
            {
                displayTime = 15.0f;
            }
            else
            {
                displayTime = 10.0f;
            }

            Debug.Log("Jackpot type: " + jackpotType);
            return displayTime;
        }

        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
        {

            jackpotAnimationPanel.SetActive(true);
            Handheld.Vibrate();
            SM_TopUIBarManager.Instance.HideAllPopUp();

            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        private void FadeOutJackpot(System.Action onFinishedAction = null)
        {
            LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
            LeanTween.moveY(jackpotAnimationPanel, 3, 0.5f).
                setEase(LeanTweenType.easeInBack).
                setOnComplete(() =>
                {
                    SlotMachineEvent.DoJackpotEvent(false);
                    Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
                    if (AudioManager.IsAvailable)
                    {
                        audioManager.StopAudioSourceBGM();
                        audioManager.EnterDefault();
                        Debug.Log("<color=red>Play Back Normal BGM</color>");
                    }
                    ExitJackpotWinAnimation();
                    onFinishedAction?.Invoke();
                });
        }

        public void SetCallBackOnExit(System.Action callBackAction)
        {
            callBackOnExit = callBackAction;
        }

        private void ExitJackpotWinAnimation()
        {
            jackpotAnimationPanel.SetActive(false);
            jackpotAmountTxt.SetActive(false);

            jackpotAnimationPanel.transform.localPosition = new Vector3(0f, 0f, -3f);
            LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);
            jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
            crown.transform.localScale = new Vector3(0, 0, 0);
            jackpotTitle.transform.localScale = new Vector3(0, 0, 0);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (callBackOnExit != null)
            {
                callBackOnExit();
            }

            closeButtonObject.SetActive(false);
        }

        private void ShowJackpotWinButton()
        {
            closeButtonObject.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
            }
        }

        /// <summary>
        /// Switch Jackpot sprite asset on the de facto 'JackpotWin' prefab based on the language settings & enum type.
        /// </summary>
        private void SwitchJackpotSpriteAsset(int jackpotType)
        {
            Debug.Log("languageType: " + LanguageManager.Locale);

            if (LanguageManager.Locale == LocaleCode.EN)
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");

                switch (jackpotType)
                {
                    case 0:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                        break;

                    case 1:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                        break;

                    case 2:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                        break;

                    case 3:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                        break;

                    default:
                        break;
                }
            }
            else
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");

                switch (jackpotType)
                {
                    case 0:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                        break;

                    case 1:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                        break;

                    case 2:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                        break;

                    case 3:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                        break;

                    default:
                        break;

                }
            }
        }


    } // end class: JackpotWinAnimationRoom1300

} // end namespace:  ValbeTia.SlotMachine.Component
