// Project class (was missing): base of the rooms served by the Egghead slot server: reel climax sounds.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineEgghead : SlotMachineCore
    {
        [Header("Egghead server sounds")]
        public AudioClip[] climaxSoundSet = new AudioClip[0];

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
    }
}
