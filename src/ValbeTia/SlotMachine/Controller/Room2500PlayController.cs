/*
 * Extends the play controller so the bet buttons' selected look is refreshed after display updates
 * and after the max-bet action. It lays out the auto-spin options either with a holder coroutine
 * or by tweening each option, and it swaps the bet-value background for CN.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2500PlayController : PlayControllerManagerV4
    {
        Room2500BetMultiplyManager betmanager;

        public GameObject betValueGO;

        protected override void Awake()
        {
            base.Awake();
            // Room2500BetMultiplyManager must sit on the same GameObject; UpdateDisplay and
            // MaximumBet both use it.
            betmanager = GetComponent<Room2500BetMultiplyManager>();
        }

        public override void UpdateDisplay(SlotData data)
        {
            base.UpdateDisplay(data);
            betmanager.UpdateButtonState();
        }

        /// <summary>
        /// isOptionOpened is read before it is flipped at the end: open options collapse to height
        /// 0 with easeInBack, and closed ones spread upward with easeOutBack.
        /// </summary>
        protected override void ToggleAutoSpinSelection()
        {
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if(useHolderToMove)
            {
                // Any running holder coroutine is stopped before a new one is created and started.
                if (autoSpinCo != null)
                    StopCoroutine(autoSpinCo);
                autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                StartCoroutine(autoSpinCo);
            }
            else
            {
                float autoSpinHolderY = 0.215f;
                float autoSpinX = 0.035f;
                float height;
                LeanTweenType easeType;
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    // Cancelling first keeps quick repeated toggles from leaving two moves running
                    // on one option; autoSpinOptions must be at least as long as autoSpinValues.
                    LeanTween.cancel(autoSpinOptions[i]);

                    if (isOptionOpened)
                    {
                        height = 0.00f;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // Options stack upward from 0.215 in steps of optionButtonHeight, so with
                        // a height of 0.2 option 2 goes to 0.615. The i == 0 case gives the same
                        // value as the formula would.
                        if (i > 0) height = (optionButtonHeight * i) + autoSpinHolderY;
                        else height = autoSpinHolderY;

                        easeType = LeanTweenType.easeOutBack;
                    }

                    Vector3 value = new Vector3(autoSpinX, height, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], value, 0.5f).setEase(easeType);
                }
            }
            isOptionOpened = !isOptionOpened;
        }

        /// <summary>
        /// After the base sets the maximum bet, the refresh highlights whichever preset matches it,
        /// if any.
        /// </summary>
        public override void MaximumBet()
        {
            base.MaximumBet();
            betmanager.UpdateButtonState();
        }

        public override void ChangeLanguage(LanguageData data)
        {
            if(data.localeCode == LocaleCode.CN)
            {
                betValueGO.GetComponent<tk2dSprite>().SetSprite("BetValueBg_CN");
            }
            else
            {
                betValueGO.GetComponent<tk2dSprite>().SetSprite("BetValueBg");
            }
            base.ChangeLanguage(data);
        }
    }
}
