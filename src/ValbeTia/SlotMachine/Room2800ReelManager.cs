/*
 * Drives one reel strip whose symbols alternate with Empty gaps. Visible rows 1 through Rows() are
 * filled from the result queue. Slots 0, 4 and everything past them are buffers holding gaps or
 * random icons. ReelCompleteSpinning writes the result, resets the position, plays a stop sound,
 * restarts the bounce-back coroutine and raises the spin-complete event. Stop sounds depend on
 * static counters shared by every reel instance, which keep growing until ResetStats clears them.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2800ReelManager : ReelManagerV3
    {
        public static int scatterCounter = 0;
        public static int jackpotCounter;
        public static int bonusCounter;
        public static int wildCounter;

        protected override void Awake ()
        {
            base.Awake ();
            // The scroll distance is the number of strip slots beyond the visible rows and the two
            // buffer slots, times the symbol spacing; for example, 10 slots and 3 rows give 5 ×
            // symbolYDistance.
            reelLength = (slotReels.Length - currentSlotMachine.Rows () - 2) * symbolYDistance;
            reelEndsPositionY = originalReelsPosition - reelLength;
        }

        // random icon for non winning spin
        protected override void SetRandomIcons ()
        {
            int rowIndex = 0;
            // Each pass fills one slot with a random icon and the next with Empty, so slots 0, 2,
            // 4… hold symbols and 1, 3, 5… are gaps.
            for (int i = rowIndex; i < symbolArray.Length; i++) {
                symbolArray [i].RandomizeIcon (randomSlotIconPool);
                // put empty space in between
                if (i + 1 < symbolArray.Length) {
                    i++;
                    symbolArray [i].Icon = (int)SymbolList.Empty;
                }
            }
        }
        //Make play sound for single reel
        public override void PlayReelStopSoundScheme (int reelNumber)
        {
            AudioClip stopSfx = audioManager.clip.reelStopSfx[0];

            if (IsReelContains ((int)SymbolList.bonus)) {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, bonusCounter, 1, ReelPattern.R3_123)) {
                    // The clip index follows the running bonus count, so the first reel showing a
                    // bonus uses clip 0 and the second uses clip 1.
                    stopSfx = audioManager.clip.reelScatterSFX[bonusCounter - 1];
                }
            }
            // This is checked after the bonus case, so when a reel shows both symbols, the wild
            // clip replaces the bonus clip.
            if (IsReelContains ((int)SymbolList.wild)) {
                wildCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, wildCounter, 1, ReelPattern.R3_123)) {
                    stopSfx = audioManager.clip.reelWildSFX[0];
                }                
            }

            audioManager.PlaySfx (stopSfx, audioManager.asReels[reelNumber]);
        }
        public override void ResetStats ()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        public override void StartReelAnimation (string label = null)
        {
            base.StartReelAnimation (label);
        }

        protected override void ReelCompleteSpinning ()
        {
            _isSpinning = false;
            isSetStopSpining = false;
            reelOption.reelSpeed = 0f;
            // set the result on 2nd to 4th asset
            SetAllIconsFromTheQueue();
            // need to reset position of reel after over spin
            transform.localPosition = new Vector3 (transform.localPosition.x, (originalReelsPosition - reelOption.overSpinDeltaY), transform.localPosition.z);
            // reposition high symbol cover at complete spin
            RepositionHighSymbol (repositionSymbolArray, coverFromUp);
            (currentSlotMachine as ValbeTia.SlotMachine.Extra.ICustomEffect).customReelClimax[reelNumber].SetActive (false);
            if (stopReelParams.playStopReelSfx) {
                PlayReelStopSoundScheme (stopReelParams.reelNumber);
            }

            // Any running bounce-back is stopped first so only one such coroutine moves the reel
            // at a time.
            if (bounceBackCo != null) {
                StopCoroutine (bounceBackCo);
            }

            bounceBackCo = ReelBounceBack ();
            StartCoroutine (bounceBackCo);

            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoReelSpinComplete (reelNumber);
        }

        public override void SetAllIconsFromTheQueue ()
        {
            ///Reel from 2nd to 4th
            SetAllIconsFromTheQueue (1);
        }

        protected override void SetAllIconsFromTheQueue (int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows (); i++) {
                // The queue is written in reverse; with 3 rows, slot 1 gets queue[2], slot 2 gets
                // queue[1] and slot 3 gets queue[0].
                SetIconOnRow (reelStartingIndex + i, queueIconResult[(currentSlotMachine.Rows () - 1) - i]);
            }
            //Set empty Icon at first asset
            if (queueIconResult[0] != (int)SymbolList.Empty) {
                symbolArray [0].Icon = (int)SymbolList.Empty;
                symbolArray [4].Icon = (int)SymbolList.Empty;
            } else {
                symbolArray [0].RandomizeIcon(randomSlotIconPool);
                symbolArray [4].RandomizeIcon(randomSlotIconPool);
            }
        }

        /// <summary>
        /// randomize icon that not display on the screen
        /// </summary>
        protected override void RandomizeNonVisibleIcons ()
        {
            int iconIndex = 5;
            // This keeps the alternation going past slot 4: a symbol there forces slot 5 to Empty
            // and makes randomizing start at 6.
            if (symbolArray [4].Icon != (int)SymbolList.Empty) {
                symbolArray [5].Icon = (int)SymbolList.Empty;
                iconIndex = 6;
            }
            for (int i = iconIndex; i < symbolArray.Length; i++) {
                symbolArray [i].RandomizeIcon (randomSlotIconPool);
                // put empty space in between
                if (i + 1 < symbolArray.Length) {
                    i++;
                    symbolArray [i].Icon = (int)SymbolList.Empty;
                }
            }
        }

        protected override void CopyPartToBeginSection ()
        {
            // Everything after the visible rows and the two buffer slots is copied; with 3 rows
            // the copy starts at slot 5 and covers Length − 5 slots.
            int startCopyIndex = currentSlotMachine.Rows () + 2;
            int noOfCopy = symbolArray.Length - currentSlotMachine.Rows () - 2;
            CopyPartToBeginSection (noOfCopy, startCopyIndex);
        }

        public override void StartFreeSpinsReelAnimation ()
        {
            for (int i = 1; i < currentSlotMachine.Rows () + 1; i++) {
                slotReels [i].GetComponent<SlotIconManager> ().AnimateFreeSpinIcon ();
            }
        }

        public override void ZoomSymbolOfType (int symbol)
        {
            for (int i = 0; i < queueIconResult.Length; i++) {
                if (queueIconResult [i] == symbol)
                    ZoomSymbolInRow (currentSlotMachine.Rows () - i);
            }
        }
    }
}
