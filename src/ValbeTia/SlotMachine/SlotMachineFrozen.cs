// Project class (was missing): base of the rooms served by the Frozen slot server (its protocol version comes from the connection book by this name).
using System.Collections.Generic;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Frozen rooms keep, per spin, the icons that played their feature animation, by symbol id;
    /// FrozenReelSpinManager clears them when a new spin reply arrives.
    /// </summary>
    public class SlotMachineFrozen : SlotMachineCore
    {
        protected Dictionary<int, List<SlotIconManager>> featuredIconDictionary = new Dictionary<int, List<SlotIconManager>>();

        public void ClearFeaturedIconDictionary()
        {
            featuredIconDictionary.Clear();
        }
    }
}
