/*
 * Plays the room's character animations: each public method starts one named animation on the
 * assigned DragonBones armature, with no state kept between calls.
 */
using DragonBones;
using UnityEngine;

namespace ValbeTia.SlotMachine{
    public class Room5401_HotModelControl : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before any of the play methods is called.
        /// </summary>
        public UnityArmatureComponent hotModel;

        public void PlaySexyWinJump()
        {
            hotModel.animation.Play("sexy_win_jump");
        }

        public void PlayWinkEye()
        {
            hotModel.animation.Play("sexy_win_wink");
        }

        public void PlayWinIdle()
        {
            hotModel.animation.Play("sexy_win_idle");
        }

        public void PlayWinkIdleBlink()
        {
            hotModel.animation.Play("sexy_win_idle_blink");
        }
    }
}
