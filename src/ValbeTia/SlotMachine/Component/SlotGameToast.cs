// Project class (was missing): the message strip under the reels of the old slot rooms (idle hint, free spin hint, spinning hint, in the player's language).
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// Shows the room's toast text for what the machine does: the normal hint at rest, the
    /// spinning hint while reels run, the free spin hint in free spins. The texts come from the
    /// room's language data (UpdateLocaleData).
    /// </summary>
    public class SlotGameToast : MonoBehaviour
    {
        [Tooltip("Text, EasyFontTextMesh or tk2dTextMesh showing the toast")]
        public GameObject toastText;

        protected string normalToast = string.Empty;
        protected string freeSpinToast = string.Empty;
        protected string spinningToast = string.Empty;
        protected SlotMachineCore currentMachine;

        protected virtual void Awake()
        {
            currentMachine = FindObjectOfType<SlotMachineCore>();
        }

        protected virtual void OnEnable()
        {
            SlotMachineEvent.OnReelStatusChange += OnReelStatusChange;
            SlotMachineEvent.ReadyToSpin += ShowIdleToast;
        }

        protected virtual void OnDisable()
        {
            SlotMachineEvent.OnReelStatusChange -= OnReelStatusChange;
            SlotMachineEvent.ReadyToSpin -= ShowIdleToast;
        }

        public void UpdateLocaleData(string normal, string freeSpin, string spinning)
        {
            normalToast = normal ?? string.Empty;
            freeSpinToast = freeSpin ?? string.Empty;
            spinningToast = spinning ?? string.Empty;
            ShowIdleToast();
        }

        private void OnReelStatusChange(bool startSpin, int reelIndex)
        {
            if (startSpin && reelIndex == 0)
            {
                ShowToast(spinningToast);
            }
        }

        protected void ShowIdleToast()
        {
            bool freeSpin = currentMachine != null && currentMachine.spinManager != null && currentMachine.spinManager.enterFreeSpinMode;
            ShowToast(freeSpin ? freeSpinToast : normalToast);
        }

        protected virtual void ShowToast(string message)
        {
            SlotUI.SetText(toastText, message);
        }
    }
}
