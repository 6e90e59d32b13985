/*
 * Steps an eagle DragonBones armature through big-win stages by playing one named clip per method,
 * with the two entry clips and the mega-win clip each played once.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class Room4900BigWinRaController : MonoBehaviour
    {
        public DragonBones.UnityArmatureComponent eagleObject;

        public void EnterBigWin()
        {
            this.eagleObject.animation.Play("appear_1", 1);
        }

        public void EnterBigWinComplete()
        {
            this.eagleObject.animation.Play("appear_2", 1);
        }

        public void EagleIdle()
        {
            // A play count of -1 uses the count stored in the clip data.
            this.eagleObject.animation.Play("loop_3", -1);
        }

        public void EnterMegaWin()
        {
            this.eagleObject.animation.Stop("loop_3");
            this.eagleObject.animation.Play("mega_win", 1);
        }
    }
}
