// Project class (was missing): root of the reel components of the old slot framework; feature animations hooks.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A reel (or drop-down cell) that can play the feature animations of its symbols.
    /// </summary>
    public class BaseReelManager : MonoBehaviour
    {
        public virtual void StartFreeSpinsReelAnimation()
        {
        }

        public virtual void StartBonusReelAnimation()
        {
        }

        public virtual void StartJackpotReelAnimation()
        {
        }
    }
}
