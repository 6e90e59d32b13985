/*
 * Hides and shows two sets of extra win graphics around the toast's win-presentation callbacks by
 * setting their local scale to zero or to a visible size instead of toggling them active. Start
 * collapses both sets. Each single-symbol replay, single-line replay and spin start collapses the
 * win objects again, and a spin start also collapses the amount objects. Only the all-lines
 * callback expands them. Every override except the all-lines one then hands off to the base toast.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Component
{
    public class Room3800Toast : SlotGameToastV2
    {
        /// <summary>
        /// Scaled to 1 only while all winning lines are shown together, and to 0 in every other
        /// callback here.
        /// </summary>
        public GameObject[] winObjects;
        /// <summary>
        /// Shown at a stretched 1.4 by 1.7 scale during the all-lines display and collapsed at spin
        /// start; single-line and symbol replays leave their scale unchanged.
        /// </summary>
        public GameObject[] winAmountObjects;

        protected override void Start()
        {
            base.Start();

            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }

            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
        }

        public override void IsWinSymbolPlay(WinningSymbol symbols)
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
            base.IsWinSymbolPlay(symbols);
        }

        /// <summary>
        /// Does not call the base method. When the machine is not in a big win and the toast is in
        /// winning mode, all toasts are turned off, which leaves these scaled objects as the
        /// visible win display.
        /// </summary>
        public override void IsAllWinLinePlay()
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(1, 1, 1);
            }

            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(1.4f, 1.7f, 1);
            }

            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
            {
                toastAttribute.DisableAllToast();
            }
        }

        public override void IsWinLinePlay(WinningLine line)
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }

            base.IsWinLinePlay(line);

        }

        /// <summary>
        /// Collapses both sets before the base toast reacts, so no win graphics from the previous
        /// round remain during the new spin.
        /// </summary>
        public override void IsSpingningNow(bool starting, int reelIndex)
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }

            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }

            base.IsSpingningNow(starting, reelIndex);
        }
    }
}
