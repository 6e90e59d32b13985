/*
 * Plays one of three chicken animations on a DragonBones armature from frame 0, each paired with
 * its own sound from the lobby audio manager found in Awake; PlayIdle passes -1 as the play count,
 * while PlayJump and PlayHead pass 1 and play once.
 */
namespace ValbeTia.Util
{
    using UnityEngine;
    using DragonBones;
    using ValbeTia.SlotMachine.Sound;

    public class ChickyAnimation : MonoBehaviour
    {
        [SerializeField]
        private UnityArmatureComponent chicky;

        private NewLobbyAudioManager audioManager;

        /// <summary>
        /// These are clip names inside the armature, and head and jump refer to the second and
        /// third idle clips.
        /// </summary>
        private string idle = "chicken_idle1";
        private string head = "chicken_idle2";
        private string jump = "chicken_idle3";

        private void Awake()
        {
            audioManager = GameObject.FindObjectOfType<NewLobbyAudioManager>();
        }

        public void PlayIdle()
        {
            chicky.armature.animation.GotoAndPlayByFrame(idle, 0, -1);
            audioManager.PlayChickyIdleSfx();
        }

        public void PlayJump()
        {
            chicky.armature.animation.GotoAndPlayByFrame(jump, 0, 1);
            audioManager.PlayChickyJumpSfx();
        }

        public void PlayHead()
        {
            chicky.armature.animation.GotoAndPlayByFrame(head, 0, 1);
              audioManager.PlayChickyHeadsUpSfx();
        }
    }
}
