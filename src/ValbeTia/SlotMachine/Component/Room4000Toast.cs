/*
 * Shows and hides two groups of win graphics on a slot toast by changing their local scale instead
 * of toggling them active. Both groups start collapsed to zero scale, grow when all win lines are
 * shown, and collapse again whenever a spin starts. Showing one win line collapses only
 * winObjects, so winAmountObjects keep the size they had.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.SpinManager;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Component
{
    public class Room4000Toast : SlotGameToastV2
    {
        public GameObject[] winObjects;
        public GameObject[] winAmountObjects;
        protected override void Start()
        {
            base.Start();

            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }

            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }
        }

        public override void IsAllWinLinePlay()
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(1f, 1f, 1f);
            }

            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                // The amount objects are stretched unevenly, 1.4 wide by 1.7 tall, rather than set
                // back to unit scale.
                winAmountObjects[i].transform.localScale = new Vector3(1.4f, 1.7f, 1f);
            }

            // The toast set is cleared only in winning mode and outside a big win; during a big
            // win the toasts are left as they are.
            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
                toastAttribute.DisableAllToast();
        }

        public override void IsWinLinePlay(WinningLine line)
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }
            base.IsWinLinePlay(line);
        }

        public override void IsSpingningNow(bool starting, int reelIndex)
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }

            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }

            base.IsSpingningNow(starting, reelIndex);
        }
    }
}
