/*
 * Extends the shared line manager with this room's win presentation. Winning symbols are pulled
 * forward and animated, the highest multiplier is shown with a sound, and a five-of-a-kind banner
 * plays for a fixed time. ShowWinningSymbolsBySequence cycles through the wins endlessly, playing
 * per-symbol sounds on the first pass and a line sound after each pass. DisableAllLines and
 * StopAllAdditionalIconAnimation undo the highlighting. Grid positions count from the bottom and
 * are flipped to reel rows with Rows().
 */
namespace ValbeTia.SlotMachine
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using ValbeTia.SlotMachine.Controller;
    using ValbeTia.SlotMachine.Logic.Response;
    using ValbeTia.SlotMachine.Model;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class Room3901LineManager : LineManagerV3
    {
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        public GameObject multiplierObj;
        public GameObject multiplierText;

        public float fiveOfKindStopTime = 2f;

        protected override void DisableAllLines()
        {
            OnCleanUp();
            // reelsLine is indexed with reelsSymbols' count, so it needs at least as many entries;
            // each symbol sprite is restored to full opacity.
            for (int i = 0; i < this.reelsSymbols.Length; i++)
            {
                if (this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null)
                {
                    Color c = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                }
                if (this.reelsLine[i] != null)
                {
                    this.reelsLine[i].SetActive(false);
                }
            }
            this.multiplierObj.SetActive(false);
        }

        public override void ResetWinInfo()
        {
            multiplierText.GetComponent<TMPro.TextMeshProUGUI>().text = string.Empty;

            base.ResetWinInfo();
        }

        void ResetLineNumber()
        {
            foreach (GameObject obj in payLineIdleObject)
            {
                obj.SetActive(true);
            }

            foreach (GameObject obj in payLineWinObject)
            {
                obj.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.fiveOfKind.SetActive(false);
            this.fiveOfKind.transform.localPosition = new Vector3(0, 0, 60f);
            this.multiplierObj.SetActive(false);
            this.ResetLineNumber();
        }

        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            // Tracks the largest HighestMultiplier across all entries, starting from 1: entries
            // reporting 2 and 5 show 5.
            int highestMultiplier = 1;
            for (int j = 0; j < winningSymbolList.Count; j++)
            {
                for (int i = 0; i < winningSymbolList[j].Position.Length; i++)
                {
                    StringBuilder sb = new StringBuilder();
                    // Only the first Cols() entries of a position are used, one per reel, so a
                    // longer array can't index past the last reel.
                    for (int u = 0; u < Mathf.Min(winningSymbolList[j].Position[i].Length, this.currentSlotMachine.Cols()); u++)
                    {
                        int tempNum = winningSymbolList[j].Position[i][u];
                        sb.Append(tempNum);
                        // Position values count rows from the bottom: with 3 rows, value 0 maps to
                        // reels[u][2] and value 2 to reels[u][0].
                        int row = this.currentSlotMachine.Rows() - 1 - tempNum;
                        Slot3901SymbolManager sm = this.reels[u][row].GetComponent<Slot3901SymbolManager>();
                        // Moves the symbol's object to z -0.6 and flags it as winning before its
                        // animation starts.
                        sm.transform.localPosition = new Vector3(sm.transform.localPosition.x, sm.transform.localPosition.y, -0.6f);
                        sm.isWinningSymbol = true;
                        sm.AnimateIcon();
                    }
                }

                if (highestMultiplier < winningSymbolList[j].HighestMultiplier)
                {
                    highestMultiplier = winningSymbolList[j].HighestMultiplier;
                }
            }

            if (highestMultiplier > 0)
            {
                this.multiplierObj.SetActive(true);
                TMPro.TextMeshProUGUI multText = multiplierText.GetComponent<TMPro.TextMeshProUGUI>();
                // The TextMesh Pro sprite tag draws the x icon ahead of the number text.
                multText.text = "<sprite name=x>" + highestMultiplier.TranslateNumberToText();
                GameAudioManager.GetInstance<Room3901AudioManager>().PlaySfx(
                    GameAudioManager.GetInstance<Room3901AudioManager>().multiplySfx);
            }

            return 0;
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);

            //show payout
            this.payout.DisplayPayoutAt(lineReference, winningLine);
        }


        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            for (int j = 0; j < winningSymbolList.Count; j++)
            {
                // Only the first five-of-a-kind entry matters: it records FIVE_OF_KIND on the slot
                // data and returns the banner time. With no such entry, or no banner object, the
                // method returns 0.
                if (winningSymbolList[j].TotalWinOfAKind == SlotMachineParam.FIVE_OF_KIND && fiveOfKind != null)
                {
                    this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind = SlotMachineParam.FIVE_OF_KIND;
                    if (this.fiveOfKind != null)
                    {
                        return this.FiveOfKindAnimation();
                    }
                }
            }

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        protected override float FiveOfKindAnimation()
        {
            this.fiveOfKind.SetActive(true);
            this.fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            // The banner hides after a fixed 2.0 s, while the returned wait is fiveOfKindStopTime
            // + 0.5, which is 2.5 s with the default.
            StartCoroutine(this.StopFiveAnimation(2.0f));
            return this.fiveOfKindStopTime + 0.5f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            this.fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // Skipped during a big win. Otherwise each icon moves 0.6 further toward negative z
            // relative to where it is, so repeated calls add up until
            // StopAllAdditionalIconAnimation resets OriginalPosition.
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            foreach (var item in iconList)
            {
                item.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, not only this manager's reels, and resets every icon's
            // position, WinFrame child and animation.
            SlotIconManager[] svm = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager obj in svm)
            {
                obj.transform.localPosition = obj.OriginalPosition;
                Transform temp = obj.transform.Find("WinFrame");
                if (temp != null)
                {
                    temp.gameObject.SetActive(false);
                }
                obj.StopAnimateIcon();
            }
        }

        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<WinningSymbol> winningSymbolList)
        {
            bool isFirstTime = true;
            // Never ends on its own, so the caller must stop the coroutine. Each pass shows every
            // win for delayTime seconds.
            while (true)
            {
                for (int i = 0; i < winningSymbolList.Count; i++)
                {
                    this.StopIconAnimate();

                    this.ShowWinAtPosition(winningSymbolList[i].Position);
                    if (winningSymbolList[i].TotalWinOfAKind == SlotMachineParam.FIVE_OF_KIND && fiveOfKind != null)
                    {
                        this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind = SlotMachineParam.FIVE_OF_KIND;
                    }
                    if (isFirstTime)
                    {
                        int soundIndex = -1;
                        // First pass only: symbols 201 to 205 play sounds 0 to 4 (203 plays 2).
                        // Other symbols play sound 5 when a wild sits on their positions, and
                        // otherwise no sound.
                        if (winningSymbolList[i].Symbol > 200 && winningSymbolList[i].Symbol < 206)
                        {
                            soundIndex = winningSymbolList[i].Symbol - 201;
                        }
                        else if (HaveWildInWinningSymbol(winningSymbolList[i].Position))
                        {
                            soundIndex = 5;
                        }

                        if (soundIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room3901AudioManager>().PlaySymbolSfx(soundIndex);
                        }
                    }

                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);
                    yield return new WaitForSeconds(delayTime);
                }
                // After each full pass, the first line sound restarts on the win-line source.
                AudioClip targetClip = GameAudioManager.GetInstance<Room3901AudioManager>().clip.lineSfx[0];
                GameAudioManager.GetInstance<Room3901AudioManager>().asWinLine.clip = targetClip;
                GameAudioManager.GetInstance<Room3901AudioManager>().asWinLine.Play();
                isFirstTime = false;
            }
        }

        bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder sb = new StringBuilder();
                for (int u = 0; u < Mathf.Min(position[i].Length, this.currentSlotMachine.Cols()); u++)
                {
                    int tempNum = position[i][u];
                    sb.Append(tempNum);
                    int row = this.currentSlotMachine.Rows() - 1 - tempNum;
                    // Icon 1 and icons 10 to 19 count as wild; the first match found ends the
                    // search.
                    if (reels[u][row].GetComponent<SymbolManager>().Icon == 1 ||
                        (reels[u][row].GetComponent<SymbolManager>().Icon >= 10 &&
                        reels[u][row].GetComponent<SymbolManager>().Icon < 20))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
