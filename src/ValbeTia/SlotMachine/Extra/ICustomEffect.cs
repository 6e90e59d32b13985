// Project class (was missing): a room with its own reel climax frames and climax sounds (the build-up on the reels after a second feature symbol).
using UnityEngine;

namespace ValbeTia.SlotMachine.Extra
{
    public interface ICustomEffect
    {
        /// <summary>
        /// One climax frame per reel.
        /// </summary>
        GameObject[] customReelClimax { get; }

        void PlayCustomReelClimax(int reelIndex);

        void ResetCustomReelClimax();

        AudioClip GetClimaxSoundSet(int index = 0);
    }
}
