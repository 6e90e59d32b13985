/*
 * Component that forwards PlayPopUp to the room audio manager's jackpot pop-up sound; the manager
 * is looked up once in Awake.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5800JackpotWinPopUpSfx : MonoBehaviour
    {
        private Room5800AudioManager audioManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<Room5800AudioManager> ();
        }

        public void PlayPopUp()
        {
            audioManager.PlayJackpotPopUp ();
        }
    }
}
