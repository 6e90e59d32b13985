/*
 * Drives the spin panel buttons of a slot room. tk2d press and release events are wired on enable
 * and unwired on disable, and each handler swaps the button and label sprites to a pressed or
 * normal variant for the active language. It also animates the auto-spin option list open or
 * closed. It picks how long the win coin count loops from the machine mode and total win, and adds
 * background music fades around the base coin tween handling.
 */
using UnityEngine;
using ValbeTia.Sound;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Button references, language sprite tables, spin manager and audio manager come from
    /// PlayControllerManagerV4. Only the two bet step buttons are declared here.
    /// </summary>
    public class Room4100PlayController : PlayControllerManagerV4 
    {
        /// <summary>
        /// Set in the inspector and used by OnEnable without null checks. Their sprites use fixed
        /// names and do not switch by language, unlike the other panel buttons.
        /// </summary>
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        public override void ShowPanel(bool boolean)
        {
            // The win text image is collapsed to zero scale before the base panel is shown, so it
            // stays invisible until something scales it back up.
            winTxtImg.transform.localScale = new Vector3(0, 0, 0);
            base.ShowPanel(boolean);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Handlers are named methods rather than lambdas so that OnDisable can remove exactly
            // the same delegates; re-enabling therefore never stacks duplicate subscriptions.
            startUiButton.OnDown += OnSpinDown;
            stopUiButton.OnDown += OnStopDown;
            maxBetUiButton.OnDown += OnMaxBetDown;
            startAutoUiButton.OnDown += OnStartAutoDown;
            stopAutoUiButton.OnDown += OnStopAutoDown;
            addBetUiButton.OnDown += OnAddBetDown;
            minusBetUiButton.OnDown += OnMinusBetDown;

            // Release events call the same sprite methods with false, which restores the unpressed
            // sprite.
            startUiButton.OnUp += OnSpinUp;
            stopUiButton.OnUp += OnStopUp;
            maxBetUiButton.OnUp += OnMaxBetUp;
            startAutoUiButton.OnUp += OnStartAutoUp;
            stopAutoUiButton.OnUp += OnStopAutoUp;
            addBetUiButton.OnUp += OnAddBetUp;
            minusBetUiButton.OnUp += OnMinusBetUp;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Must mirror the subscriptions in OnEnable one for one, or a handler would stay
            // attached to the button after the controller is disabled.
            startUiButton.OnDown -= OnSpinDown;
            stopUiButton.OnDown -= OnStopDown;
            maxBetUiButton.OnDown -= OnMaxBetDown;
            startAutoUiButton.OnDown -= OnStartAutoDown;
            stopAutoUiButton.OnDown -= OnStopAutoDown;
            addBetUiButton.OnDown -= OnAddBetDown;
            minusBetUiButton.OnDown -= OnMinusBetDown;

            startUiButton.OnUp -= OnSpinUp;
            stopUiButton.OnUp -= OnStopUp;
            maxBetUiButton.OnUp -= OnMaxBetUp;
            startAutoUiButton.OnUp -= OnStartAutoUp;
            stopAutoUiButton.OnUp -= OnStopAutoUp;
            addBetUiButton.OnUp -= OnAddBetUp;
            minusBetUiButton.OnUp -= OnMinusBetUp;
        }

        /// <summary>
        /// Each Down handler passes true and each Up handler passes false. The two bet handlers
        /// share ChangeBetButton and differ only in its addBet flag.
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
            // The press effect and sound play on every toggle, whether the list is opening or
            // closing.
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();

            // With useHolderToMove a single coroutine moves the whole list; otherwise each option
            // is tweened separately.
            if (useHolderToMove)
            {
                // Any running holder coroutine is stopped before a new one is started.
                if (autoSpinCo != null) StopCoroutine(autoSpinCo);
                // The coroutine receives isOptionOpened as it was before this call, because the
                // flag is only flipped at the end.
                autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                StartCoroutine(autoSpinCo);
            }
            else
            {
                float firstYpos = 0.215f;
                float xpos_pos = 0;
                float btnYpos;

                LeanTweenType leanTweenType;

                // The loop runs over autoSpinValues but indexes autoSpinOptions, so
                // autoSpinOptions needs at least as many entries.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first stops a half-finished tween from an earlier toggle from
                    // fighting the new one when the button is tapped quickly.
                    LeanTween.cancel(autoSpinOptions[i]);
                    if (isOptionOpened)
                    {
                        // Closing pulls every option back to y 0 with a back-ease.
                        btnYpos = 0;
                        leanTweenType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // Opening stacks option i at optionButtonHeight * i + 0.215. With a height
                        // of 0.3, for example, options 0, 1 and 2 land at 0.215, 0.515 and 0.815.
                        // The i > 0 split gives the same value the formula would give at i = 0.
                        if (i>0) btnYpos = (optionButtonHeight) * i + firstYpos;
                        else btnYpos = firstYpos;
                        leanTweenType = LeanTweenType.easeOutBack;
                    }
                    Vector3 toPos = new Vector3(xpos_pos, btnYpos, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], toPos, 0.5f).setEase(leanTweenType);
                }
            }
            // Flipped last so that the next call takes the opposite branch.
            isOptionOpened = !isOptionOpened;
        }

        protected override void PlayCoinCollectedSfx()
        {
            // Background music starts fading out before the base collect sound plays.
            audioManager.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

        protected override void CancelCoinTween(long amount)
        {
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            base.CancelCoinTween(amount);
        }

        public override float CoinLoopTime()
        {
            // Any free-spin state, a remaining free-spin count or an available auto spin forces 2,
            // whatever the win size.
            if (spinManager.currentMode == MachineState.FREE || spinManager.currentMode == MachineState.PreFreeSpin || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2;
            }
            // Otherwise the time grows in steps with totalWin, and each band includes its upper
            // bound. For example, 100 gives 0.5, 101 gives 1, 750 gives 2, 5000 gives 4 and 80000
            // gives 10.
            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
            {
                return 0.5f;
            }
            if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
            {
                return 1;
            }
            if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
            {
                return 2;
            }
            if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
            {
                return 4;
            }
            if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
            {
                return 7;
            }
            if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
            {
                return 10;
            }
            // Reached for wins above 100000, and also when totalWin is 0 or less, since none of
            // the bands above covers those values.
            return 15;
        }

        public override System.Collections.IEnumerator TempPressEffect()
        {
            // Tints the stop button and its label half grey for five seconds, then back to white.
            // Unity stops a coroutine when its object is disabled, so in that case the restore
            // step would not run.
            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);

            yield return new WaitForSeconds(5);

            slotMachineStopButton.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            StopBtnText.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        }

        public void SpinButtonDown(bool pressDown)
        {
            // Sprite names come from the per-language tables. The indexes used across these
            // methods are 0 auto start, 1 max bet, 2 spin, 3 stop, 7 auto stop, 8 spin label and 9
            // stop label. A pressed sprite is the same name with _down appended. Any language
            // other than EN or CN leaves the sprites unchanged.
            if(currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8] + "_down");

                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8]);
                }
            }
            else if(currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8] + "_down");

                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8]);
                }
            }
        }

        /// <summary>
        /// Same pattern as SpinButtonDown, swapping both the stop button and its label.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9] + "_down");

                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9]);
                }
            }
            else if(currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9] + "_down");

                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9]);
                }
            }
        }

        /// <summary>
        /// Only the button sprite changes here, because no label sprite is swapped for max bet.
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
            else if(currentLanguage == LocaleCode.CN)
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
            else if(currentLanguage == LocaleCode.CN)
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
            else if(currentLanguage == LocaleCode.CN)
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

        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            // The bet step buttons use fixed sprite names regardless of currentLanguage, with the
            // same _down suffix for the pressed state.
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
    }
}
