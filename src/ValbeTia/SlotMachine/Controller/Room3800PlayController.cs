/*
 * Extends the shared play controller for one slot room. On start it finds a bet-multiply manager
 * and an audio manager in the scene, and later overrides call both. Toggling auto-spin options
 * either restarts a holder-move coroutine or tweens each option button, and then flips the opened
 * flag. Max bet picks the last multiply index, and coin collection fades the music before the base
 * sound plays. Coin loop time is chosen from the game mode and the total win.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;


namespace ValbeTia.SlotMachine.Controller
{
    public class Room3800PlayController : PlayControllerManagerV4
    {
        public tk2dUIItem addBetUiButton;
        public tk2dUIItem minusBetUiButton;
        private Room3800BetMultiplyManager betManager3800;
        private Room3800AudioManager audioManager3800;
        protected override void Start()
        {
            base.Start();
            // Start must run before MaxBetExtraFeature or PlayCoinCollectedSfx, because both use
            // these fields without checking them.
            betManager3800 = FindObjectOfType<Room3800BetMultiplyManager>();
            audioManager3800 = FindObjectOfType<Room3800AudioManager>();
        }
        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if (useHolderToMove)
            {
                if (autoSpinCo == null)
                {
                    // Each toggle stores a fresh move coroutine for the current opened state and
                    // starts it.
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                else
                {
                    // Stopping the previous move first means only one holder move runs at a time.
                    StopCoroutine(autoSpinCo);
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                StartCoroutine(autoSpinCo);
                
            }
            else
            {
                float localOpenPositionY = 0.215f;
                float localXPositionByAutoSpin = 0;
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling the option's running tween lets a quick second toggle reverse it
                    // mid-flight instead of stacking moves.
                    LeanTween.cancel(autoSpinOptions[i]);
                    float positionYValue;
                    LeanTweenType easeType;
                    // isOptionOpened still holds the state from before this toggle, so true closes
                    // the options by sliding every one to y 0.
                    if (isOptionOpened)
                    {
                        positionYValue = 0f;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        if (i > 0)
                        {
                            // Option i sits i button heights above the first one at 0.215. For
                            // example, with a height of 0.3, option 2 goes to 0.815.
                            positionYValue = (optionButtonHeight * i) + localOpenPositionY;
                        }
                        else
                        {
                            positionYValue = localOpenPositionY;
                        }
                        easeType = LeanTweenType.easeOutBack;
                    }
                    Vector3 newPosition = new Vector3(localXPositionByAutoSpin, positionYValue, 0f);
                    LeanTween.moveLocal(autoSpinOptions[i], newPosition, 0.5f).setEase(easeType);
                }
            }
            // The flag flips last, so the branches above read the pre-toggle state.
            isOptionOpened = !isOptionOpened;

        }
        protected override void MaxBetExtraFeature()
        {
            // Passes the last index of this room's multiply amounts, which is the highest
            // multiplier step.
            betManager3800.GameMultiply(currentSlotMachine.customOption.multiplyAmount.Length - 1, false);
        }
        /// <summary>
        /// addBet chooses which button changes, and pressDown chooses its pressed or released
        /// sprite.
        /// </summary>
        public void ChangeBetButton(bool pressDown, bool addBet)
        {
            if (addBet)
            {
                if (pressDown)
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+_down");
                else
                    addBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet+");
            }
            else
            {
                if (pressDown)
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-_down");
                else
                    minusBetUiButton.GetComponent<tk2dSprite>().SetSprite("totalbet-");
            }
        }

        //Play Sfx when coin collect
        protected override void PlayCoinCollectedSfx()
        {
            // Fades the room's background music before the base class plays its coin sound.
            audioManager3800.PlayBGMFadeOut();
            base.PlayCoinCollectedSfx();
        }

        public override float CoinLoopTime()
        {
            // A bonus, a respin, any remaining free spins or available auto spin fixes the loop at
            // 2 seconds whatever the win.
            if (spinManager.currentMode == GameMode.Bonus || spinManager.currentMode == GameMode.Respin 
                || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
            {
                // Each band excludes its lower bound and includes its upper bound, so a win of 100
                // gives 0.5 and 101 gives 1.
                return 0.5f;
            }
            else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
            {
                return 1f;
            }
            else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
            {
                return 4f;
            }
            else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
            {
                return 7f;
            }
            else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
            {
                return 10f;
            }
            else
            {
                // Reached for wins above 100000, and also when totalWin is zero or less.
                return 15f;
            }
        }
    }
}
