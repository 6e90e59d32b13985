/*
 * Displays winning lines for the room. It dims the line entries in reelsSymbols to half alpha,
 * restores and shows the winning ones, and frames winning icons. It also shows a five-of-a-kind
 * banner when the spin data reports 5. reelsSymbols and reelsLine are indexed by line number in
 * parallel. DisableAllLines and StopAllAdditionalIconAnimation undo what ShowCurrentWinLine,
 * DisplayAllWinLine and AdditionalIconAnimation apply.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3200LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Counts ShowCurrentWinLine calls since the last DisplayAllWinLine reset it to 0.
        /// </summary>
        int winLineCount;

        /// <summary>
        /// OnCleanUp runs before the restore. The loop reads reelsLine with the reelsSymbols bound,
        /// so reelsLine must be at least as long.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color oriColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(oriColor.r, oriColor.g, oriColor.b, 1);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The banner starts hidden and pushed back to z = -500; FiveOfKindAnimation re-enables
            // it.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, -500);
            LanguageManager.Register(this);
        }


        /// <summary>
        /// Every entry except i is set to alpha 0.5, while entry i keeps its current alpha.
        /// reelsLine[i] is activated on every pass of the loop.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            winLineCount++;
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null)
                {
                    if (j != i)
                    {
                        Color oriColor = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                        reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(oriColor.r, oriColor.g, oriColor.b, 0.5f);
                    }
                }
                if (reelsLine != null && reelsLine.Length > 0)
                {
                    reelsLine[i].SetActive(true);
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            winLineCount = 0;
			// With no of-a-kind win, it returns before any dimming, leaving winLineCount at 0.
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
			{
				return;
			}

            List<SlotIconManager> HitSymbolsIM = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color oriColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(oriColor.r, oriColor.g, oriColor.b, 0.5f);
                }
            }

            foreach (WinningLine curWin in winningLineList)
            {

                HitSymbolsIM.Clear();

                int iLine = curWin.Line;

                // Only with UseNumberGlow is the winning line's entry restored to alpha 1 and its
                // line shown; otherwise it stays at 0.5 like the rest.
                if (UseNumberGlow)
                {
                    if (reelsSymbols.Length > 0 && reelsSymbols[iLine] != null)
                    {
                        Color oriColor = reelsSymbols[iLine].GetComponent<tk2dSprite>().color;
                        reelsSymbols[iLine].GetComponent<tk2dSprite>().color = new Color(oriColor.r, oriColor.g, oriColor.b, 1);
                        reelsLine[iLine].SetActive(true);
                    }
                }

                HitSymbolsIM = GetHitSymbolsToAnimate(iLine, curWin.NumberOfSymbol, curWin.Direction);

                AdditionalIconAnimation(HitSymbolsIM, iLine, true);
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager s in iconList)
            {
                float val = -0.5f;
                s.transform.localPosition = s.OriginalPosition + (Vector3.forward * val);
                // Only icon ids strictly between 100 and 200 get a frame; for example, 150 does,
                // while 100 and 200 do not. Those icons must have a "symbol_frame" child, because
                // the lookup is not null-checked here.
                if (s.Icon < 200 && s.Icon > 100)
                {
                    Transform symbolFrame = s.transform.Find("symbol_frame");
                    symbolFrame.gameObject.SetActive(true);
                }
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Resets every active SlotIconManager in the scene, not only the ones that were moved.
            // It restores each original position and hides the frame where one exists.
            var symbols = FindObjectsOfType<SlotIconManager>();
            foreach (var symbol in symbols)
            {
                symbol.transform.localPosition = symbol.OriginalPosition;
                Transform symbolFrame = symbol.transform.Find("symbol_frame");
                if (symbolFrame != null)
                    symbolFrame.gameObject.SetActive(false);
            }
        }
		public override void ResetWinningSymbols()
		{
			// Walks every column and row of the machine; each reel cell must have a "symbol_frame"
			// child, since the lookup result is used unchecked.
			for (int j = 0; j < currentSlotMachine.Cols(); j++)
			{
				for (int k = 0; k < currentSlotMachine.Rows(); k++)
				{
					Transform symbolFrame = reels[j][k].transform.Find("symbol_frame");
					symbolFrame.gameObject.SetActive(false);
				}
			}
		}

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);

            // Draws the payout text for the line after the base line animation.
            payout.DisplayPayoutAt(lineReference, winningLine, (string)null);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
			// The symbol list is ignored; the result is the banner duration of 2 when the spin
			// data's totalWinOfAKind is 5 and the banner exists, otherwise 0.
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
			{
				return FiveOfKindAnimation();
			}

            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind+"</b></color>");
            DisplayAllWinLine(winningLineList);
            // Returns 0, so showing all lines adds no wait time.
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // Reports 2 seconds to the caller while the banner itself is hidden after 1.5 seconds.
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }
		// language
		public void ChangeLanguage(LanguageData data)
		{
			
		}
    }
}
