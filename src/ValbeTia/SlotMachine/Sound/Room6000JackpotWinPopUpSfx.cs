/*
 * Looks up the Room6000AudioManager once in Start and plays the jackpot pop-up sound through it
 * whenever PlayPopUp is called.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6000JackpotWinPopUpSfx : MonoBehaviour
    {
        private Room6000AudioManager audioManager;

        private void Start()
        {
            audioManager = FindObjectOfType<Room6000AudioManager>();
        }

        public void PlayPopUp()
        {
            audioManager.PlayJackpotPopUp();
        }

    }
}
