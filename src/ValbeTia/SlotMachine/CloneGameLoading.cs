using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// use to config clone game.
    /// </summary>
    public class CloneGameLoading : MonoBehaviour
    {
        /// <summary>
        /// Defaults to true, so a non-clone object must untick it in the inspector.
        /// </summary>
        public bool isClone = true;

        /// <summary>
        /// Don't use Singlton here !!!
        /// Used for check the current slot machine object is a clone or the parent object
        /// </summary>
        /// <returns>boolean</returns>
        public bool IsCloneGame()
        {
            // Read from this component rather than a singleton, so each slot machine object
            // answers for itself.
            return isClone;
        }
    }
}
