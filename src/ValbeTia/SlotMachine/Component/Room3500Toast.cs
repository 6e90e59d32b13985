/*
 * Toggles two sets of scene objects by scale on top of the base toast's behaviour. Both sets start
 * at zero scale and return to it when the reels spin. They appear only when all win lines play
 * together, while a single-line play hides just the win objects.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Component
{
	public class Room3500Toast : SlotGameToastV2 {

        public GameObject[] winObjects;
        public GameObject[] winAmountObjects;
        protected override void Start()
        {
            base.Start();
            foreach (var winObject in winObjects)
            {
                winObject.transform.localScale = new Vector3(0, 0, 0);
            }

            foreach (var winAmountObject in winAmountObjects)
            {
                winAmountObject.transform.localScale = new Vector3(0, 0, 0);
            }
        }

        public override void IsAllWinLinePlay()
        {
            foreach (var winObject in winObjects)
            {
                winObject.transform.localScale = new Vector3(1,1,1);
            }

            foreach (var winAmountObject in winAmountObjects)
            {
                // Amount objects use a non-uniform 1.4 by 1.7 scale instead of unit scale, and
                // this is their shown size.
                winAmountObject.transform.localScale = new Vector3(1.4f, 1.7f, 1f);
            }

            // Every toast in toastAttribute is disabled only when there is no big win and the mode
            // is WINING; during a big win the toasts are left as they are.
            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
            {
                toastAttribute.DisableAllToast();
            }
        }
        public override void IsWinLinePlay(WinningLine line)
        {
            foreach (var winObject in winObjects)
            {
                winObject.transform.localScale = new Vector3(0, 0, 0);
            }
            base.IsWinLinePlay(line);
        }
        public override void IsSpingningNow(bool starting, int reelIndex)
        {            
            foreach (var winObject in winObjects)
            {
                winObject.transform.localScale = new Vector3(0, 0, 0);
            }

        
            foreach (var winAmountObject in winAmountObjects)
            {
                winAmountObject.transform.localScale = new Vector3(0, 0, 0);
            }
            base.IsSpingningNow(starting, reelIndex);
        }
    }
}
