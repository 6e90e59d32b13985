// Project class (was missing): base of the rooms served by the Dragon slot server: reel climax frames and sounds, the bonus spin sound.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineDragon : SlotMachineCore
    {
        [Header("Dragon server sounds")]
        public AudioClip[] climaxSoundSet = new AudioClip[0];
        public AudioClip bonusSpinSfx;

        [Header("Reel climax")]
        public GameObject[] reelClimaxFrame = new GameObject[0];

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Lights the climax frame of the reel about to stop (the previous reel's goes off).
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            if (reelClimaxFrame == null || reelIndex >= reelClimaxFrame.Length)
            {
                return;
            }

            if (reelIndex > 0 && reelClimaxFrame[reelIndex - 1] != null)
            {
                reelClimaxFrame[reelIndex - 1].SetActive(false);
            }

            if (reelClimaxFrame[reelIndex] != null)
            {
                reelClimaxFrame[reelIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            foreach (GameObject frame in reelClimaxFrame)
            {
                if (frame != null)
                {
                    frame.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The climax sound of the stage (stages wrap around the set).
        /// </summary>
        public virtual AudioClip GetClimaxSoundSet(int index = 0)
        {
            if (climaxSoundSet == null || climaxSoundSet.Length == 0)
            {
                return null;
            }

            return climaxSoundSet[index % climaxSoundSet.Length];
        }

        /// <summary>
        /// Plays the bonus spin sound; returns its length.
        /// </summary>
        public virtual float PlayBonusSpinSfx()
        {
            if (bonusSpinSfx == null)
            {
                return 0f;
            }

            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }
    }
}
