/*
 * Adds voice-over hooks to the base big-win display. The room audio manager is looked up once in
 * Start, before base setup runs. Each play method forwards only when both the manager and its clip
 * exist, so a scene without them stays silent.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class Room6100CustomBigWin : CustomBigWinV2
    {
        public string BigWinAnimationName;

        private Room6100AudioManager room6100AudioManager;

        // Start is called before the first frame update
        protected override void Start()
        {
            // Found by type in the scene, so this is null when no Room6100AudioManager is present;
            // the play methods check for that.
            room6100AudioManager = FindObjectOfType<Room6100AudioManager>();
            base.Start();
        }

        private void PlayMegaWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.megaWinVO != null)
            {
                room6100AudioManager.PlayMegaWinVO();
            }
        }

        private void PlayBigWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.bigWinVO != null)
            {
                room6100AudioManager.PlayBigWinVO();
            }
        }

    }
}
