/*
 * Drives the room's control panel buttons: each tk2d button's down and up events swap its sprite
 * between a pressed name ending in _down and the normal name. Most buttons take their names from
 * the language-specific sprite arrays, and the bet buttons use fixed names. The class also slides
 * the auto-spin options open or shut, flipping isOptionOpened on each call. It chooses how long
 * the coin count-up runs from the spin mode and total win, greys the stop button for five seconds,
 * and fades the background music before the coin-collected sound through the audio manager found
 * in Start.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room4000PlayController : PlayControllerManagerV4
    {
        /// <summary>
        /// Bet buttons owned by this subclass; ChangeBetButton gives them fixed sprite names that
        /// do not depend on the current language.
        /// </summary>
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        //this script to attach directly to the room 4 0 0 0 slot machine button
        GameAudioManager audioManager4000;

        /// <summary>
        /// Runs base.Start first, then looks up the room audio manager once. PlayCoinCollectedSfx
        /// depends on it and fails if no GameAudioManager exists in the scene.
        /// </summary>
        protected override void Start()
        {
			base.Start();
			audioManager4000 = FindObjectOfType<GameAudioManager>();
        }

        public override void ShowPanel(bool boolean)
        {
        	// The win text image is collapsed to zero scale on every call, whether the panel is
        	// being shown or hidden, before the base class handles the panel.
        	winTxtImg.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowPanel(boolean);
        }

        protected override void OnEnable()
        {
        	// Subscriptions come after base.OnEnable. Each button gets a down handler and an up
        	// handler, and every += here has a matching -= in OnDisable, so a button added here
        	// must be removed there too.
        	base.OnEnable();

            //mouse down
            startUiButton.OnDown += OnSpinDown;
            stopUiButton.OnDown += OnStopDown;
            maxBetUiButton.OnDown += OnMaxBetDown;
            startAutoUiButton.OnDown += OnStartAutoDown;
            stopAutoUiButton.OnDown += OnStopAutoDown;
            addBetUiButton.OnDown += OnAddBetDown;
            minusBetUiButton.OnDown += OnMinusBetDown;

            //mouse up
            startUiButton.OnUp += OnSpinUp;
            stopUiButton.OnUp += OnStopUp;
            maxBetUiButton.OnUp += OnMaxBetUp;
            startAutoUiButton.OnUp += OnStartAutoUp;
            stopAutoUiButton.OnUp += OnStopAutoUp;
            addBetUiButton.OnUp += OnAddBetUp;
            minusBetUiButton.OnUp += OnMinusBetUp;
        }

        /// <summary>
        /// Removes the same named handlers that OnEnable added, so they do not pile up across
        /// disable and enable cycles.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            
            //mouse down
            startUiButton.OnDown -= OnSpinDown;
            stopUiButton.OnDown -= OnStopDown;
            maxBetUiButton.OnDown -= OnMaxBetDown;
            startAutoUiButton.OnDown -= OnStartAutoDown;
            stopAutoUiButton.OnDown -= OnStopAutoDown;
            addBetUiButton.OnDown -= OnAddBetDown;
            minusBetUiButton.OnDown -= OnMinusBetDown;

            //mouse up
            startUiButton.OnUp -= OnSpinUp;
            stopUiButton.OnUp -= OnStopUp;
            maxBetUiButton.OnUp -= OnMaxBetUp;
            startAutoUiButton.OnUp -= OnStartAutoUp;
            stopAutoUiButton.OnUp -= OnStopAutoUp;
            addBetUiButton.OnUp -= OnAddBetUp;
            minusBetUiButton.OnUp -= OnMinusBetUp;
        }

        /// <summary>
        /// Down handlers pass true and up handlers pass false, so a press shows the _down sprite
        /// and a release restores it. For the bet buttons the second flag picks the button, e.g.
        /// OnMinusBetUp calls ChangeBetButton(false, false) and sets the minus button to totalbet-.
        /// </summary>
        private void OnSpinDown() { SpinButtonDown(true); }
        private void OnStopDown() { StopButtonDown(true); }
        private void OnMaxBetDown() { MaxBetButtonDown(true); }
        private void OnStartAutoDown() { StartAutoButtonDown(true); }
        private void OnStopAutoDown() { StopAutoButtonDown(true); }
        private void OnAddBetDown() { ChangeBetButton(true, true); }
        private void OnMinusBetDown() { ChangeBetButton(true, false); }
        private void OnSpinUp() { SpinButtonDown(false); }
        private void OnStopUp() { StopButtonDown(false); }
        private void OnMaxBetUp() { MaxBetButtonDown(false); }
        private void OnStartAutoUp() { StartAutoButtonDown(false); }
        private void OnStopAutoUp() { StopAutoButtonDown(false); }
        private void OnAddBetUp() { ChangeBetButton(false, true); }
        private void OnMinusBetUp() { ChangeBetButton(false, false); }

        protected override void ToggleAutoSpinSelection()
        {
            // The press effect and the button sound run on every toggle, in both movement modes.
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
			PlayAutoSpinButtonSFX();
			// In holder mode any running holder move is stopped, then a new one is created and started.
			if (useHolderToMove) {
				if (autoSpinCo != null)
					StopCoroutine (autoSpinCo);
				// AutoSpinMoveHolder receives isOptionOpened as it stands before the flip at the
				// end of this method.
				autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
				StartCoroutine (autoSpinCo);
			} else {
				// Without a holder, each option is tweened on its own. When the options are open
				// they all return to y 0 with easeInBack. When they are closed, option i moves to
				// optionButtonHeight * i + 0.215 with easeOutBack, so option 0 lands at 0.215 and,
				// with a height of 0.2, option 2 lands at 0.615.
				float firstYPosition = 0.215f;
				float xPosition = 0f;
				for (int i = 0; i < autoSpinValues.Length; i++) {
					// Cancelling any running tween on this option first keeps a quick second
					// toggle from competing with the one still moving.
					LeanTween.cancel (autoSpinOptions [i]);
					float yPosition;
					LeanTweenType easeType;
					if (isOptionOpened) {
						yPosition = 0;
						easeType = LeanTweenType.easeInBack;
					} else {
						if (i > 0) {
							yPosition = optionButtonHeight * i + firstYPosition;
						} else {
							yPosition = firstYPosition;
						}
						easeType = LeanTweenType.easeOutBack;
					}
					Vector3 deg = new Vector3 (xPosition, yPosition, 0f);
					// Each tween runs 0.5 seconds and keeps the option at x 0.
					LeanTween.moveLocal (autoSpinOptions [i], deg, .5f).setEase (easeType);
				}
			}
			// Flipped after either branch so the next call moves the options the other way.
			isOptionOpened = !isOptionOpened;
        }

        protected override void PlayCoinCollectedSfx()
        {
            // The music fade is requested before the base class plays the coin sound.
            audioManager4000.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

        /// <summary>
        /// Free spins, bonus pick, pending free spins or an available auto spin give 2 seconds.
        /// Otherwise the time grows with totalWin in brackets whose upper bounds are inclusive: 750
        /// falls in 500 to 1000 and gives 2, exactly 100 gives 0.5, and anything above 100000, as
        /// well as a total of 0 or less, gives 15.
        /// </summary>
        public override float CoinLoopTime()
        {
            if (spinManager.currentMode == SpinManager.Mode.FreeSpinMode || spinManager.currentMode == SpinManager.Mode.BonusPick || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2f;
            }
            else
            {
                if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
                    return 0.5f;
                else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
                    return 1f;
                else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
                    return 2f;
                else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
                    return 4f;
                else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
                    return 7f;
                else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
                    return 10f;
                else
                    return 15f;
            }
        }

        /// <summary>
        /// Half-brightness tint on the stop button and its text for five seconds, then full white;
        /// EnterFreeSpinEffect in the spin manager starts this through
        /// SM_PlayControllerManager.Instance.
        /// </summary>
        public override IEnumerator TempPressEffect()
        {
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            yield return new WaitForSeconds(5f);
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }    

        #region Control panel button

        /// <summary>
        /// Uses entry 2 of the language sprite array for the button and entry 8 for its text, with
        /// _down appended while pressed; a language other than EN or CN leaves both sprites
        /// unchanged.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8] +"_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8] +"_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8]);
                }
            }
        }

        /// <summary>
        /// Same pattern as the spin button, with entry 3 for the button and entry 9 for its text.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9] +"_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9] +"_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9]);
                }
            }
        }

        /// <summary>
        /// Only the button sprite changes, from entry 1; the max bet button has no separate text
        /// sprite here.
        /// </summary>
        public void MaxBetButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
                }
                else
                {
                    slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);
                }
            }
        }

        /// <summary>
        /// Uses entry 0, button sprite only.
        /// </summary>
        public void StartAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
                }
                else
                {
                    slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
                }
            }
        }

        /// <summary>
        /// Uses entry 7, button sprite only.
        /// </summary>
        public void StopAutoButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
                }
                else
                {
                    slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
                }
            }
        }

        /// <summary>
        /// Sprite names are fixed literals, so both bet buttons look the same in every language.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet)
            {
                if (pressDown)
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+_down");
                }
                else
                {
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+");
                }
            }
            else
            {
                if (pressDown)
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                }
                else
                {
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
                }
            }
        }
        #endregion
    }
}
