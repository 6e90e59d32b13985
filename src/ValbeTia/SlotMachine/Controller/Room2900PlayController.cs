/*
 * Handles the base-game control panel for room 2900. UpdateTotalWinTxt counts the total-win text
 * up over CoinLoopTime while Room2900SpinManager updates its own total for the same duration. The
 * completion handler then refreshes the balance, settles the coin sound and starts the win-coin
 * animation. CancelCoinTween cuts this short and also stops the SlotRoom2900WhiteSnake coin music
 * and the spin manager's update. The balance refresh only happens when GetNextRespin returns zero,
 * and the other methods toggle the auto-spin list and swap button sprites per locale.
 */
using UnityEngine;

using ValbeTia.Utils;

using LocalizationManager = ValbeTia.Localization.LocalizationManager;

using ValbeTia.SlotMachine.UI.TopBar;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2900PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;

        /// <summary>
        /// SlotRoom2900WhiteSnake instance found in Start; CancelCoinTween calls it without a null
        /// check.
        /// </summary>
        private SlotRoom2900WhiteSnake slotMachine;

        /// <summary>
        /// Found in Start, separately from the inherited spinManager. UpdatePlayerBalance reads
        /// GetNextRespin through this field, while the other methods cast spinManager instead.
        /// </summary>
        private Room2900SpinManager spinManagerRoom2900;

        // Start is called before the first frame update
        protected override void Start()
        {
            base.Start();
            slotMachine = FindObjectOfType<SlotRoom2900WhiteSnake>();
            spinManagerRoom2900 = FindObjectOfType<Room2900SpinManager>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// The count-up starts from 0 every time, not from the previously shown value.
        /// </summary>
        public override void UpdateTotalWinTxt(long totalWin)
        {
            // Clearing tweens on the text before starting lets a new win replace a running count.
            // The cast below requires spinManager to be a Room2900SpinManager, and its
            // UpdateTotalWin gets the same duration as the text tween.
            LeanTween.cancel(controlPanel.textTotalWin);
            ((Room2900SpinManager)spinManager).UpdateTotalWin(CoinLoopTime());

            // Read before the tween, so the win animation uses the bet in force at the start of
            // the count.
            int currentBet = spinManager.slotdata.totalBet;
            float coinTweenTime = 0f;

            coinTweenTime = CoinLoopTime();

            // The coin sound is skipped entirely in free-spin mode; only the looping branch sets
            // counterForCoinCollectedSfx.
            if (spinManager.enterFreeSpinMode == false && audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            coinTween = LeanTween.value(controlPanel.textTotalWin, 0, 1, coinTweenTime)
                .setOnUpdate((float modifier) =>
                {
                    // Example: totalWin 12000 at modifier 0.25 shows 3,000.
                    controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = ((double)modifier * totalWin).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    // On completion the balance is refreshed first. The coin sound is then stopped
                    // or replaced by the collected clip, and AnimateWinCoinTxt starts last with
                    // the captured bet.
                    UpdatePlayerBalance();
                    if (audioManager != null)
                    {
                        if (audioManager.asCoinSfx != null)
                        {
                            // The flag is set only when this call started the looping clip. It is
                            // cleared after the single collected clip plays, so a later cancel
                            // does not play it again.
                            if (counterForCoinCollectedSfx)
                            {
                                audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                                counterForCoinCollectedSfx = false;
                            }
                            else
                            {
                                audioManager.StopCoinSourceSfx();
                            }
                        }
                        else
                        {
                            audioManager.StopMultiSourceSfx();
                        }
                    }

                    AnimateWinCoinTxt(totalWin, currentBet);


                }).id;
            
        }

        /// <summary>
        /// Opens or closes the auto-spin options, reading isOptionOpened before flipping it at the
        /// end.
        /// </summary>
        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            // Holder mode stops and replaces any running move coroutine, so repeated presses
            // restart the move from the current state.
            if (useHolderToMove)
            {
                if (autoSpinCo == null)
                {
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    StartCoroutine(autoSpinCo);
                }
                else
                {
                    StopCoroutine(autoSpinCo);
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                    StartCoroutine(autoSpinCo);
                }
            }
            else
            {
                float tweenTime = 0.5f;
                float newX = 0;
                float newY_helper = 0.215f;
                float newY = 0;

                // The loop bound is autoSpinValues.Length while autoSpinOptions is indexed, so
                // both arrays must line up. Each option's tween is cancelled before it gets a new
                // target.
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    LeanTween.cancel(autoSpinOptions[i]);
                    LeanTweenType easingType;
                    // Closing returns every option to local Y 0 with easeInBack. Opening sends
                    // option i to optionButtonHeight * i + 0.215 with easeOutBack: at height 0.3,
                    // option 0 lands at 0.215 and option 1 at 0.515.
                    if (isOptionOpened == true)
                    {
                        newY = 0f;
                        easingType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        if (i > 0)
                        {
                            newY = optionButtonHeight * i + newY_helper;
                        }
                        else
                        {
                            newY = newY_helper;
                        }
                        easingType = LeanTweenType.easeOutBack;
                    }

                    Vector3 newPos = new Vector3(newX, newY, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], newPos, tweenTime).setEase(easingType);
                }
            }
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// The start button's sprite comes from index 2 of spinPanelLangEN or spinPanelLangCN.
        /// pressDown appends _down, and other locales leave it untouched.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
                }
                else
                {
                    slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                }
            }

        }

        /// <summary>
        /// Stop button, from index 3.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
                }
                else
                {
                    slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
                }
            }

        }

        /// <summary>
        /// Max-bet button, from index 1.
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
        /// Auto-start button, from index 0.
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
        /// Auto-stop button, from index 7.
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
        /// The bet buttons ignore the locale; addBet selects which of the two buttons changes.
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

        /// <summary>
        /// Refreshes the top bar, passing null and long.MinValue + 1, but only if the singleton
        /// exists and GetNextRespin returns zero. It is called from the count-up completion in
        /// UpdateTotalWinTxt.
        /// </summary>
        protected override void UpdatePlayerBalance()
        {
            if (SM_TopUIBarManager.Instance != null && spinManagerRoom2900.GetNextRespin() == 0)
            {
                SM_TopUIBarManager.Instance.TopInfoIntegration(null, long.MinValue + 1);
            }
        }

        /// <summary>
        /// Runs the base cancellation, then stops the room's coin music and the spin manager's
        /// total-win update that was started alongside the count-up.
        /// </summary>
        protected override void CancelCoinTween(long amount)
        {
            base.CancelCoinTween(amount);

            slotMachine.CancelCoinBgm();
            ((Room2900SpinManager)spinManager).StopUpdateTotalWin();
        }
    }
}
