/*
 * Finds the room's audio manager once in Awake, and whenever PlayPopUp runs, plays the jackpot
 * pop-up sound if a manager was found.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5500JackpotWinPopUpSfx : MonoBehaviour
    {
        private Room5500AudioManager audioManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<Room5500AudioManager>();
        }

        public void PlayPopUp()
        {
            if(audioManager != null)
            {
                audioManager.PlayJackpotPopUp();
            }
        }
    }
}
