/*
 * Sets Configuration.SwitchToPortrait on Execute and clears it through SwitchBack, which acts only
 * once per Execute.
 */
using UnityEngine;
using BriveMex;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class VerticalScreenSwitcher : MonoBehaviour
	{
        /// <summary>
        /// Makes SwitchBack a one-time action until Execute runs again.
        /// </summary>
        bool switchedBack;
        public void Execute()
		{
            //landscape to potrait
            Configuration.SwitchToPortrait = true;
            switchedBack = false;
		}

        public void SwitchBack()
        {
            if(!switchedBack)
            {
                switchedBack = true;
                Configuration.SwitchToPortrait = false;
            }

        }
    }
}
