/*
 * Starts the zorro armature's appear animation on request and stops the armature's animation again
 * when the click effect is hidden.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Game
{
	public class Room6300JackpotClickController : MonoBehaviour {
		public DragonBones.UnityArmatureComponent zorroAnim;

		public void PlayZorroAnimation(){
			zorroAnim.animation.Play("zorro_appear", -1);
		}
        public void DisableJackpotClickAnimationObj()
        {
            zorroAnim.animation.Stop(null);
        }
	}
}
