/*
 * Reel manager for this room. It picks the sound played when a reel stops, using static jackpot
 * and scatter counters that build up across the reels of a spin until ResetStats zeroes them. When
 * it fills the icons that are not visible, each wild it draws becomes a stack of four wilds
 * followed by a non-wild. After a reel stops, BrushBtm and BrushTop look at the wilds at each edge
 * of the queued result. They fill the strip beside that edge so the stack reaches four, then clear
 * any wilds just past it so the stack stops there.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Thune;

namespace ValbeTia.SlotMachine {
    public class Room3600ReelManager : ReelManagerV3 {
        /// <summary>
        /// These counters are static, so every instance shares them.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        int[] wildSymbolArray = new int[] { 1 };

        int[] otherSymbolArray = new int[] { 201, 202, 203, 204
                                             ,101, 102, 103, 104, 105, 106};

        protected override void Awake() {
            // The spacing is set before base.Awake runs, so anything the base Awake derives from
            // it uses 4.
            slotResultSpacing = 4;

            base.Awake();
        }

        public override void PlayReelStopSoundScheme(int reelNumber) {
            AudioClip reelSoundEffect = audioManager.clip.reelStopSfx[0]; 

            if (IsReelContains((int)ThuneEnum.Icon.WILD)) {
                reelSoundEffect = audioManager.clip.reelWildSFX[0];
            }

            // Jackpot is checked after wild and before scatter, so a jackpot sound replaces a wild
            // sound, and a reel holding both jackpot and scatter only counts the jackpot.
            if (IsReelContains((int)ThuneEnum.Icon.JACKPOT)) {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_234, false)) {
                    // The clip is chosen by counter - 1, so the second reel with a jackpot plays
                    // reelJackpotSFX[1], and so on.
                    reelSoundEffect = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            } else if (IsReelContains((int)ThuneEnum.Icon.SCATTER)) {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_234, false)) {
                    reelSoundEffect = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }

                 // Scatter icons among the first Rows() entries of symbolArray play their stop
                 // animation.
                 for (int i = 0; i < currentSlotMachine.Rows(); i++) {
                        if (symbolArray[i].Icon == (int)ThuneEnum.Icon.SCATTER) {
                            symbolArray[i].GetSymbolObject().GetComponent<tk2dSpriteAnimator>().Play("2-StopAnimate");

                        }
                    }
            }

            audioManager.PlaySfx(reelSoundEffect, audioManager.asReels[reelNumber], false);
        }

        public override void ResetStats() {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override void RandomizeNonVisibleIcons() {
            // Normal mode draws from the normal pool; any other mode draws from the free-spin
            // pool.
            int[] randomPool = spinManager.currentMode == SpinManager.Mode.Normal ?
                              randomSlotIconPool : randomFSIconPool;

            int startingIndex = currentSlotMachine.Rows() + 1;
            // If the first hidden slot, at index Rows(), is wild, filling starts only past the run
            // of wilds that follows it, so an existing stack is not cut short.
            if (symbolArray[currentSlotMachine.Rows()].Icon == (int)ThuneEnum.Icon.WILD) {
                for (; symbolArray[startingIndex].Icon == (int)ThuneEnum.Icon.WILD; startingIndex++) ;
            }

            for (int i = startingIndex; i < symbolArray.Length; i++) {
                symbolArray[i].RandomizeIcon(randomPool);

                // A drawn wild becomes a stack of four wilds plus a closing non-wild, and the loop
                // jumps past them. For example, with a length of 20, a wild at 10 makes 11 to 13
                // wild and 14 non-wild, and filling goes on at 15.
                if (symbolArray[i].Icon == (int)ThuneEnum.Icon.WILD) {
                    //if overlength
                    if (i + 4 >= symbolArray.Length) {
                        if (symbolArray[i].Icon == (int)ThuneEnum.Icon.WILD)
                            symbolArray[i].RandomizeIcon(otherSymbolArray);
                    } else {
                        symbolArray[i + 1].RandomizeIcon(wildSymbolArray);
                        symbolArray[i + 2].RandomizeIcon(wildSymbolArray);
                        symbolArray[i + 3].RandomizeIcon(wildSymbolArray);
                        symbolArray[i + 4].RandomizeIcon(otherSymbolArray);
                        i += 4;
                    }
                }
            }
        }

        protected override void CopyPartToBeginSection(int startingIndex, int copyLength) {
            // Icons from startingIndex to the end move to the front. For example, startingIndex 8
            // in a 20-slot array copies slots 8 to 19 into 0 to 11.
            for (int i = startingIndex; i < symbolArray.Length; i++) {
                symbolArray[i - startingIndex].Icon = symbolArray[i].Icon;
            }
        }

        void BrushBtm() {
            int queuedWildCount = 0;

            // Wilds are counted upward from the last result row, Rows() - 1, stopping at the first
            // non-wild.
            for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--) {
                if (GetQueuedIconResult(i) == (int)ThuneEnum.Icon.WILD) {
                    queuedWildCount++;
                } else {
                    break;
                }
            }

            int j = 0;
            // The wilds at this edge plus the ones added here make four: 1 needs 3, 2 needs 2, 3
            // needs 1, and 0 or 4 need none. For example, with a count of 2, slots Rows()+3 and
            // Rows()+2 become wild, and checking starts at Rows()+1.
            switch (queuedWildCount) {
                case 0:
                case 4:
                    j = currentSlotMachine.Rows() + slotResultSpacing - 1;
                    break;
                case 1:
                    symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 1].RandomizeIcon(wildSymbolArray);
                    symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 2].RandomizeIcon(wildSymbolArray);
                    symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 3].RandomizeIcon(wildSymbolArray);
                    j = currentSlotMachine.Rows() + slotResultSpacing - 4;
                    break;
                case 2:
                    symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 1].RandomizeIcon(wildSymbolArray);
                    symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 2].RandomizeIcon(wildSymbolArray);
                    j = currentSlotMachine.Rows() + slotResultSpacing - 3;
                    break;
                case 3:
                    symbolArray[currentSlotMachine.Rows() + slotResultSpacing - 1].RandomizeIcon(wildSymbolArray);
                    j = currentSlotMachine.Rows() + slotResultSpacing - 2;
                    break;
            }
            // From j down, each wild is redrawn as a non-wild until a non-wild is reached, so the
            // stack ends right after the added wilds.
            for (; symbolArray[j].Icon == (int)ThuneEnum.Icon.WILD; j--) {
                symbolArray[j].RandomizeIcon(otherSymbolArray);
            }

        }

        void BrushTop() {
            int queuedWildCount = 0;

            // Wilds are counted from result row 0 upward, stopping at the first non-wild.
            for (int i = 0; i < currentSlotMachine.Rows(); i++) {
                if (GetQueuedIconResult(i) == (int)ThuneEnum.Icon.WILD) {
                    queuedWildCount++;
                } else {
                    break;
                }
            }

            int j = 0;
            switch (queuedWildCount) {
                case 0:
                case 4:
                    // The strip on this side starts at Rows()*2 + slotResultSpacing. Wilds are
                    // added there with the same 4-minus-count rule, and j then moves upward from
                    // the slot after them.
                    j = currentSlotMachine.Rows() * 2 + slotResultSpacing;
                    break;
                case 1:
                    symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].RandomizeIcon(wildSymbolArray);
                    symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing + 1].RandomizeIcon(wildSymbolArray);
                    symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing + 2].RandomizeIcon(wildSymbolArray);
                    j = currentSlotMachine.Rows() * 2 + slotResultSpacing + 3;
                    break;
                case 2:
                    symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].RandomizeIcon(wildSymbolArray);
                    symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing + 1].RandomizeIcon(wildSymbolArray);
                    j = currentSlotMachine.Rows() * 2 + slotResultSpacing + 2;
                    break;
                case 3:
                    symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].RandomizeIcon(wildSymbolArray);
                    j = currentSlotMachine.Rows() * 2 + slotResultSpacing + 1;
                    break;
            }
            for (; symbolArray[j].Icon == (int)ThuneEnum.Icon.WILD; j++) {
                symbolArray[j].RandomizeIcon(otherSymbolArray);
            }
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true) {
            base.StopSpinningReel(reelNumber, isImmediately, isLastReel, playStopReelSfx);

            // Both edges are adjusted only after the base has stopped the reel, the bottom edge
            // first and then the top.
            BrushBtm();
            BrushTop();
        }
    }
}
