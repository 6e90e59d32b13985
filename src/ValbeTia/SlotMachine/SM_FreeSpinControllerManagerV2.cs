/*
 * Extends the free-spin panel with a stop-spin button, sprite-based localization, a tweened show
 * and hide, and aspect-based placement of the side panels. Awake applies PlayScale when applyScale
 * is set, hides the stop button and disables its input, then runs the base Awake. OnEnable hooks
 * the button's OnDown to StopSpinInstantly. Callers turn the button on and off through
 * EnableStopSpinBtn and DisableStopSpinBtn, and a stop turns it off again. Each display update
 * also refreshes the top UI bar when one exists.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine {

    public class SM_FreeSpinControllerManagerV2: SM_FreeSpinControllerManager {

        /// <summary>
        /// Matched by index with freeSpinPanelLangCN and freeSpinPanelLangEN: element i gets sprite
        /// name i. Those arrays hold 8 names, so a longer panel array makes ChangeLanguage index
        /// past their end.
        /// </summary>
        public tk2dSprite[] freeSpinPanelObject;

        public GameObject freeSpinLeft;
        public GameObject freeSpinRight;
        public GameObject stopSpin;

        protected string[] freeSpinPanelLangCN = { "FreeSpinTotalBetTxt_CN", "FreeSpinStart_CN",
            "FreeSpinWinTxt_CN", "FreeSpinTotalWin_CN","FreeSpinLeft_CN",
            "FreeSpinStart_text_CN", "StopBtn_text_CN","StopBtn_CN"
        };
        protected string[] freeSpinPanelLangEN = { "FreeSpinTotalBetTxt", "FreeSpinStart",
            "FreeSpinWinTxt", "FreeSpinTotalWin","FreeSpinLeft",
            "FreeSpinStart_text" , "StopBtn_text","StopBtn"
        };

        protected SlotMachine.Sound.GameAudioManager audioManager;

        [Header("Options")]
        [Tooltip("this use the scaling in the code..")]
        public bool applyScale = true;

        /// <summary>
        /// Cached in Awake only when stopSpin is assigned, which is why SpaceBarTrigger checks it
        /// for null.
        /// </summary>
        tk2dUIItem tk2dUIButtonStop;

        protected override void OnEnable() {
            if (stopSpin != null) {
                 stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().OnDown += StopSpinInstantly;
            }
            base.OnEnable();
        }

        protected override void OnDisable() {
            if (stopSpin != null) {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().OnDown -= StopSpinInstantly;
            }
            base.OnDisable();
        }

		/// <summary>
		/// The order is PlayScale, hide the stop button, disable its input, then base.Awake. The
		/// base Awake is what caches defaultPositionY, the spin button and spinManager. PlayScale
		/// reads Camera.main, so a main camera must exist at this point.
		/// </summary>
		protected override void Awake() {

            if (applyScale) {
                PlayScale();
            }

            ShowStopBtn(false);

            if (stopSpin != null) {
                tk2dUIButtonStop = stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>();
                tk2dUIButtonStop.enabled = false;
            }

            this.audioManager = FindObjectOfType<Sound.GameAudioManager>();
            base.Awake();
        }

        protected override void Start() {
            LanguageManager.Register(this);
            base.Start();
        }

        /// <summary>
        /// Unlike the base, this adds the spin's win to the running total before writing the
        /// last-spin label. For example, a 250 win after 100 shows 250 and 350.
        /// </summary>
        protected override void FreeSpinInfoIntergration(SlotData data) {

            int betValue = spinManager.slotdata.betValue;
            int lineBet = spinManager.slotdata.lineBet;
            int totalLines = spinManager.slotdata.totalLines;
            long win = spinManager.slotdata.totalWin;
            int totalBet = totalLines * lineBet * betValue;

            textFreeSpinBetValue.GetComponent<EasyFontTextMesh>().Text = betValue.ToString("###,###,###,##0");
            textFreeSpinLineBet.GetComponent<EasyFontTextMesh>().Text = lineBet.ToString("###,###,###,##0");
            textFreeSpinTotalLines.GetComponent<EasyFontTextMesh>().Text = totalLines.ToString();
            textFreeSpinTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");

            freeSpinsTotalCoinsWin += win;
            spinManager.slotdata.freeSpinsTotalCoinsWin = freeSpinsTotalCoinsWin;
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = ( freeSpinsTotalCoinsWin).ToString("###,###,###,##0");

            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = win.ToString("###,###,###,##0");

            // Skipped when no top bar instance exists.
            if (SM_TopUIBarManager.Instance != null) {
                SM_TopUIBarManager.Instance.TopInfoIntegration();
            }
        }
		
        public override void ChangeLanguage(LanguageData data) {

            if (data.localeCode == LocaleCode.CN){
                 for (int i = 0; i < this.freeSpinPanelObject.Length; i += 1) {
                     this.freeSpinPanelObject[i].SetSprite(freeSpinPanelLangCN[i]);
                 }
                if (stopSpin != null) {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN");
                }
        	}
              else {
                  for (int i = 0; i < this.freeSpinPanelObject.Length; i += 1) {
                      this.freeSpinPanelObject[i].SetSprite(freeSpinPanelLangEN[i]);
                  }
                  if (stopSpin != null) {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
                  }
              }

            base.ChangeLanguage(data);
        }

        public override void ShowPanel(bool boolean) {
            SetCurrentActivePanelController(this, boolean);

            // Cancels any tween still running on the panel, so a quick show then hide does not
            // leave two tweens moving it.
            LeanTween.cancel(this.gameObject);
            // Slides the local Y over 0.5 s with an easeOutBack overshoot: to 0 when shown, back
            // to the Y captured in Awake when hidden.
            LeanTween.moveLocalY(this.gameObject, boolean ? 0f: defaultPositionY, 0.5f).setEase(LeanTweenType.easeOutBack);

            FreeSpinStartInfoIntergration();
        }

        /// <summary>
        /// Changes only the world X of the two side panels. Aspects from 1.67 up to 1.7, and below
        /// 1.5, leave them where the scene placed them.
        /// </summary>
        protected virtual void PlayScale() {

            float cameraAspect = Camera.main.aspect;

            // iPad pro
            if (cameraAspect >= 1.7f) {
                freeSpinLeft.transform.position = new Vector3(-1.246f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);
                freeSpinRight.transform.position = new Vector3(1.266f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            } else if (cameraAspect >= 1.67f) {
                // 3=2013:1504


            } else if (cameraAspect >= 1.59f) {
                // Iphone 6 Plus = 736:414
                freeSpinLeft.transform.position = new Vector3(-1.297f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);

                freeSpinRight.transform.position = new Vector3(1.304f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
                
            } else if (cameraAspect >= 1.50f) {
                // Iphone 5 = 1136 : 640
                freeSpinLeft.transform.position = new Vector3(-1.191f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);

                freeSpinRight.transform.position = new Vector3(1.194f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            } else {
            }

        }

        protected virtual void StopSpinInstantly() {
            // Acts only while spinning with a non-negative remaining count. Disabling the button
            // afterwards makes further presses do nothing until EnableStopSpinBtn runs again.
            if (spinManager.inSpinning && spinManager.slotdata.FreeSpinRemains >= 0) {
                SM_PlayControllerManager.Instance.StopSpinInstantly(SpinManager.Type.FreeSpin);
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().enabled = false;
            }
        }

        public override void ShowStopBtn(bool show) {
            if (stopSpin != null) {
                stopSpin.SetActive(show);
            }
        }

        public override void EnableStopSpinBtn() {
            if (stopSpin != null) {
                // A negative remaining count keeps the stop button disabled.
                if (spinManager.slotdata.FreeSpinRemains >= 0) {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().enabled = true;
                }
                else {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().enabled = false;
                }
            }
        }

        public override void DisableStopSpinBtn() {
            if (stopSpin != null) {
                stopSpin.transform.Find("StopButton").GetComponent<tk2dUIItem>().enabled = false;
            }
        }

        /// <summary>
        /// The stop button takes priority over the free-spin button, and neither fires during a big
        /// win. Unlike the base, no Press precedes SimulateClick.
        /// </summary>
        public override void SpaceBarTrigger() {
            if (tk2dUIButtonStop != null && tk2dUIButtonStop.isActiveAndEnabled && !spinManager.inBigWin) {
                tk2dUIButtonStop.SimulateClick();
            } else if (slotMachineFreeSpinButton.isActiveAndEnabled && !spinManager.inBigWin) {
                slotMachineFreeSpinButton.SimulateClick();
            }
        }
    }

}
