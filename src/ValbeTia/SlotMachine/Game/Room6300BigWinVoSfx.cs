/*
 * Forwards big-win and mega-win voice-over requests to the Room6300AudioManager found in the
 * scene, and restarts the zorro armature's appear animation when one is assigned.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
	public class Room6300BigWinVoSfx : MonoBehaviour {
		private Room6300AudioManager room6300AudioManager;
		public DragonBones.UnityArmatureComponent zorro;

		private void Awake() {
			// Looked up once, so the manager must already exist in the scene at Awake.
			room6300AudioManager = FindObjectOfType<Room6300AudioManager> ();
		}

		public void PlayBigWinVOSfx() {
            room6300AudioManager.PlaySfx (room6300AudioManager.bigWinVO);
		}

		public void PlayMegaWinVO() {
            room6300AudioManager.PlaySfx (room6300AudioManager.megaWinVO);
		}

		public void PlayZorroAppear()
		{
			if (zorro != null) {
				zorro.animation.GotoAndPlayByFrame("zorro_appear", 1, 1);
			}
		}
	}
}
