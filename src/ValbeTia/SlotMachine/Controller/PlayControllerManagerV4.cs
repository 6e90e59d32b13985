// Project class (was missing): the play bar of the P-server rooms 1900-4100: tk2d spin/stop/max bet buttons, auto spin count list, button art per language, win counter.
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Play bar with a max bet button and an auto spin button that opens a list of counts
    /// (autoSpinValues, one option object each; -1 spins until stopped). Button sprites follow the
    /// language (spinPanelLangEN/CN: 0 auto, 1 max bet, 2 spin, 3 stop, 7 auto stop; "_down" is
    /// the pressed sprite).
    /// </summary>
    public class PlayControllerManagerV4 : SM_PlayControllerManager, ILanguageManager
    {
        [Header("Buttons")]
        public GameObject slotMachineMaxButton;
        public tk2dUIItem startUiButton;
        public tk2dUIItem stopUiButton;
        public tk2dUIItem maxBetUiButton;
        public tk2dUIItem startAutoUiButton;
        public tk2dUIItem stopAutoUiButton;
        public GameObject SpinBtnText;
        public GameObject StopBtnText;
        public GameObject winTxtImg;

        [Header("Auto spin")]
        public int[] autoSpinValues = new int[] { 10, 25, 50, 100, -1 };
        public GameObject[] autoSpinOptions = new GameObject[0];
        public GameObject autoSpinHolder;
        public bool useHolderToMove;
        /// <summary>
        /// Vertical step between options in local units, used by both the per-option tween and the
        /// holder slide.
        /// </summary>
        public float optionButtonHeight = 0.3f;

        [Header("Language sprites")]
        public string[] spinPanelLangEN = new string[0];
        public string[] spinPanelLangCN = new string[0];

        [Header("Sounds")]
        public AudioClip coinCollectedSfx;

        /// <summary>
        /// True while the count list is out; every toggle flips it.
        /// </summary>
        protected bool isOptionOpened;
        protected IEnumerator autoSpinCo;
        protected LocaleCode currentLanguage = LocaleCode.EN;

        /// <summary>
        /// Recorded in Awake and used as the closed position of every slide, so the holder must
        /// start closed.
        /// </summary>
        private Vector3 holderClosedPosition;

        protected override void Awake()
        {
            base.Awake();
            if (autoSpinHolder != null)
            {
                holderClosedPosition = autoSpinHolder.transform.localPosition;
            }
        }

        protected override void Start()
        {
            base.Start();
            LanguageManager.Register(this);
            SlotUI.AddClick(slotMachineMaxButton, MaximumBet);
            for (int i = 0; i < autoSpinOptions.Length && i < autoSpinValues.Length; i++)
            {
                int count = autoSpinValues[i];
                // count is copied per pass because the loop variable i is shared by all the
                // lambdas.
                SlotUI.AddClick(autoSpinOptions[i], () => OnAutoSpinOptionSelected(count));
            }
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
        /// The auto button opens (or closes) the list of counts.
        /// </summary>
        protected override void OnAutoStartButtonClicked()
        {
            // No list while a spin or free spin is running.
            if (spinManager == null || spinManager.inSpinning || spinManager.enterFreeSpinMode)
            {
                return;
            }

            // With no option objects, falls back to the base auto spin behaviour.
            if (autoSpinOptions.Length == 0)
            {
                base.OnAutoStartButtonClicked();
                return;
            }

            ToggleAutoSpinSelection();
        }

        protected virtual void OnAutoSpinOptionSelected(int count)
        {
            // Picking a count closes the list first.
            if (isOptionOpened)
            {
                ToggleAutoSpinSelection();
            }

            if (spinManager != null && !spinManager.inSpinning)
            {
                // Starts with the option's count, e.g. 25 or -1; nothing starts if a spin began
                // meanwhile.
                spinManager.StartSpining(count, true);
            }
        }

        /// <summary>
        /// Slides the count options out above the auto button, or back in.
        /// </summary>
        protected virtual void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if (useHolderToMove)
            {
                // Stops a running slide so only one moves the holder; the new one starts from
                // wherever the holder was left.
                if (autoSpinCo != null)
                {
                    StopCoroutine(autoSpinCo);
                }

                // isOptionOpened still holds the old state here, so an open list slides closed and
                // a closed one opens.
                autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                StartCoroutine(autoSpinCo);
            }
            else
            {
                for (int i = 0; i < autoSpinOptions.Length; i++)
                {
                    LeanTween.cancel(autoSpinOptions[i]);
                    // Each option gets its own height: at 0.3 the third option goes to 0.9;
                    // closing sends all of them to 0.
                    float optionY = isOptionOpened ? 0f : optionButtonHeight * (i + 1);
                    LeanTween.moveLocal(autoSpinOptions[i], new Vector3(0f, optionY, 0f), 0.5f)
                        .setEase(isOptionOpened ? LeanTweenType.easeInBack : LeanTweenType.easeOutBack);
                }
            }

            // Flipped at once while the slide still runs, so a second tap reverses it midway.
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// Moves the holder of the options up (open) or back down (close).
        /// </summary>
        protected IEnumerator AutoSpinMoveHolder(bool close)
        {
            if (autoSpinHolder == null)
            {
                autoSpinCo = null;
                yield break;
            }

            Vector3 from = autoSpinHolder.transform.localPosition;
            // Opening lifts the holder by all options' height: 5 options at 0.3 lift it 1.5.
            Vector3 to = close ? holderClosedPosition : holderClosedPosition + new Vector3(0f, optionButtonHeight * autoSpinOptions.Length, 0f);
            float time = 0f;
            while (time < 0.3f)
            {
                time += Time.deltaTime;
                autoSpinHolder.transform.localPosition = Vector3.Lerp(from, to, time / 0.3f);
                yield return null;
            }

            autoSpinHolder.transform.localPosition = to;
            autoSpinCo = null;
        }

        protected void PlayAutoSpinButtonSFX()
        {
            if (audioManager != null && audioManager.clip != null && audioManager.clip.autoSpinBtnSfx != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.autoSpinBtnSfx);
            }
        }

        /// <summary>
        /// Sets the highest line bet on all lines.
        /// </summary>
        public virtual void MaximumBet()
        {
            // Refused during a spin, a result check or auto spin, or with no machine.
            if (spinManager == null || spinManager.inSpinning || spinManager.inChecking || spinManager.IsAutoSpinAvailable() || currentSlotMachine == null)
            {
                return;
            }

            StartCoroutine(PressEffect(slotMachineMaxButton));
            int[] lineBets = currentSlotMachine.LineBetValues();
            if (lineBets.Length > 0)
            {
                // Takes the last entry as the highest, so LineBetValues must be in ascending
                // order; an empty list keeps the current line bet.
                spinManager.slotdata.lineBet = lineBets[lineBets.Length - 1];
            }

            spinManager.slotdata.totalLines = currentSlotMachine.TotalLines();
            // The total is recomputed from line bet and line count before the bet manager's index
            // and the display follow it.
            spinManager.CalTotalBet();
            if (SM_BetManager.Instance != null)
            {
                SM_BetManager.Instance.UpdateTotalBetIndex(spinManager.slotdata.totalBet);
            }

            spinManager.DispatchUpdateDisplayEvent();
            // Subclass hook, empty here.
            MaxBetExtraFeature();
        }

        protected virtual void MaxBetExtraFeature()
        {
        }

        protected override void OnStopButtonClicked()
        {
            // Acts only during a spin and when instant stop is allowed.
            if (spinManager == null || !spinManager.inSpinning || disableInstantStop)
            {
                return;
            }

            InstantStopNormalSpin();
        }

        protected virtual void InstantStopNormalSpin()
        {
            StopSpinInstantly(SpinManager.Type.Spin);
        }

        /// <summary>
        /// Grows the win text with the size of the win against the bet.
        /// </summary>
        protected void AnimateWinCoinTxt(long totalWin, int currentBet)
        {
            GameObject target = controlPanel.textTotalWin;
            if (target == null || currentBet <= 0)
            {
                return;
            }

            // With a bet of 100, wins of 1000 or more scale to 1.4, 300 to 999 to 1.2, less to 1;
            // the long multiply keeps a large bet from overflowing int.
            float scale = totalWin >= currentBet * 10L ? 1.4f : totalWin >= currentBet * 3L ? 1.2f : 1f;
            LeanTween.cancel(target);
            LeanTween.scale(target, new Vector3(scale, scale, 1f), 0.3f).setEase(LeanTweenType.easeOutBack);
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
            currentLanguage = data.localeCode;
            // Every language other than CN uses the English names.
            string[] sprites = currentLanguage == LocaleCode.CN ? spinPanelLangCN : spinPanelLangEN;
            SetSprite(slotMachineAutoStartButton, sprites, 0);
            SetSprite(slotMachineMaxButton, sprites, 1);
            SetSprite(slotMachineStartButton, sprites, 2);
            SetSprite(slotMachineStopButton, sprites, 3);
            // Index 7 is the auto stop sprite; entries 4 to 6 are not read here.
            SetSprite(slotMachineAutoStopButton, sprites, 7);
        }

        private static void SetSprite(GameObject target, string[] sprites, int index)
        {
            // A missing object, a short array or an empty name leaves the current sprite.
            if (target == null || sprites == null || index >= sprites.Length || string.IsNullOrEmpty(sprites[index]))
            {
                return;
            }

            tk2dSprite sprite = target.GetComponent<tk2dSprite>();
            if (sprite != null)
            {
                sprite.SetSprite(sprites[index]);
            }
        }

        public override void ShowPanel(bool boolean)
        {
            base.ShowPanel(boolean);
            // Hiding the panel closes an open count list so it is not left out when the panel
            // returns.
            if (!boolean && isOptionOpened)
            {
                ToggleAutoSpinSelection();
            }
        }
    }
}
