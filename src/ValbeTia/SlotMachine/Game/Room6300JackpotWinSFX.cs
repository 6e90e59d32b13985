/*
 * Plays the first and second jackpot_Win_Sword clips through the Room6300AudioManager found at
 * Awake, and switches the optional background shake Animator between its Play and Idle states; the
 * sword array needs at least two clips.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
	public class Room6300JackpotWinSFX : MonoBehaviour {
        private Room6300AudioManager room6300AudioManager;
        public GameObject backgroundshake;

		private void Awake() {
            room6300AudioManager = FindObjectOfType<Room6300AudioManager>();
		}

        public void playSword1Sfx() {
            room6300AudioManager.PlaySfx (room6300AudioManager.jackpot_Win_Sword [0]);
        }

        public void playSword2Sfx() {
            room6300AudioManager.PlaySfx (room6300AudioManager.jackpot_Win_Sword [1]);
        }

        public void PlayShakeEffect() {
            // Does nothing when no shake object is assigned.
            if (backgroundshake != null) {
				backgroundshake.GetComponent<Animator>().Play("Play");
            }
		}

		public void StopShakeEffect() {
            if (backgroundshake != null) {
				backgroundshake.GetComponent<Animator>().Play("Idle");
            }
		}
	}
}
