/*
 * Subclass of SM_FreeSpinControllerManagerV3 that overrides each method shown here with an empty
 * body. Calls made through these members return at once and touch no buttons, panels, tweens or
 * coin displays.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using TMPro;
using ValbeTia.SlotMachine.Model;


namespace ValbeTia.SlotMachine
{
    public class FreeSpinControllerManager_Disabled : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// No base call here or in OnDisable, so the base class's enable and disable code does not
        /// run for this component.
        /// </summary>
        protected override void OnEnable()
        {
        }

        protected override void OnDisable()
        {
        }

        /// <summary>
        /// Awake and Start skip the base setup as well.
        /// </summary>
        protected override void Awake()
        {
        }
        protected override void Start()
        {
        }

        public override void ChangeLanguage(LanguageData data)
        {
        }

        protected override void PlayScale()
        {
        }

        public override void EnableStopSpinBtn()
        {
        }

        public override void DisableStopSpinBtn()
        {
        }

        public override void ShowSpinButton(bool boolean)
        {
        }

        public override void CancelCoinLoopTween()
        {
        }

        public override void FreeSpinButton(bool boolean)
        {
        }

        /// <summary>
        /// The slot data passed in is ignored.
        /// </summary>
        protected override void FreeSpinInfoIntergration(SlotData data)
        {
        }

        protected override void FreeSpinRemaining(int remainingFreeSpin)
        {
        }

        public override void ShowPanel(bool boolean)
        {
        }

        public override void ShowStopBtn(bool show) { }

        protected override void StopSpinInstantly()
        {
        }

        protected override void UpdateCoinWin()
        {
        }

        public override void CleanFreeSpinCoinWin()
        {
        }
    }
}
