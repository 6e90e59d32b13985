/*
 * Passes named sounds on to a SlotMachineAudioController but stays silent once the stored win
 * ratio of the latest spin result is 1 or more; the ratio starts at -1, so sounds play until
 * OnRetrieveSponResult has stored a result.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace BriveMex.SlotMachine.UnityUI.Audio
{
    using ValbeTia.SlotMachine.UnityUI.Audio;
    public class HoneyGoldCoinCounterSoundManager : MonoBehaviour
    {
        public SlotMachineAudioController AudioController;

        [VisibleOnly]
        public float CurrentWinRatio = -1.0f;

        private void Awake()
        {
            if (AudioController == null)
            {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }
        }

        public void OnRetrieveSponResult(object[] SlotDataControllerRef)
        {
            // Element 0 must be a SlotDataController, or the cast throws.
            CurrentWinRatio = ((ValbeTia.SlotMachine.UnityUI.SlotDataController)SlotDataControllerRef[0]).WinRatio;
        }

        public void PlayAudio(string AudioToPlay)
        {
            if (CurrentWinRatio >= 1f)
            {
                return;
            }
            AudioController.PlayAudio(AudioToPlay);
        }
    }
}
