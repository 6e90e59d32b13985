// Project class (was missing): room 300's big win overlay, written from its caller (SlotRoom300GoBanana.ShowBigWin).
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    /// <summary>
    /// Big-win overlay: shows the content, counts the amount up, then hides after a pause and
    /// lets the spin flow go on in the default or free-spin state.
    /// </summary>
    public class CustomBigWinRoom300 : BaseBigWin
    {
        /// <summary>
        /// bigWinContent is the whole overlay, hidden in Start and shown only while a big win
        /// plays; textBigWinAmount must carry a tk2dTextMesh, since every text write looks it up
        /// with GetComponent.
        /// </summary>
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;
        public AudioClip bigWinSfx;
        /// <summary>
        /// Seconds the count-up takes to go from initialValue to targetValue.
        /// </summary>
        public float animationDurationSeconds = 8f;
        /// <summary>
        /// Seconds the final amount stays on screen after the count-up, before the overlay hides.
        /// </summary>
        public float delayHideBigWinTime = 2.5f;

        protected override void Awake()
        {
            base.Awake();
            // Centres the overlay on its parent, wherever it was placed.
            transform.localPosition = Vector3.zero;
        }

        private void Start()
        {
            bigWinContent.SetActive(false);
        }

        public void ShowBigWinContent(long targetValue, float initialValue = 0)
        {
            bigWinContent.SetActive(true);
            // inChecking stays true from here until HideBigWinContent clears it, so it covers both
            // the count-up and the pause after it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            SoundManager.PlaySFX(bigWinSfx, false);

            // The format groups digits in threes and keeps a final 0 digit, so 1234567 shows as
            // 1,234,567 in a comma-grouping culture and 0 shows as 0 rather than as an empty
            // string.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = ((long)initialValue).ToString("###,###,###,##0");
            LeanTween.value(bigWinContent, initialValue, targetValue, animationDurationSeconds).setOnUpdate((float val) =>
            {
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = ((long)val).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // Writes the exact long target, because each update casts the float tween value
                // down with truncation.
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = targetValue.ToString("###,###,###,##0");
                LeanTween.delayedCall(gameObject, delayHideBigWinTime, HideBigWinContent);
            });
        }

        void HideBigWinContent()
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            spinManager.inChecking = false;
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
            // Mode 1 goes back to free-spin audio, and every other mode goes back to the default.
            if (spinManager.currentMode != 1)
            {
                SM_AudioManager.Instance.EnterDefault();
            }
            else
            {
                SM_AudioManager.Instance.EnterFreeSpin();
            }
        }
    }
}
