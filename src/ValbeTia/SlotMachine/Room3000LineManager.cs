/*
 * Highlights winning pay lines for this room by dimming line markers, raising and framing the
 * symbols that hit, playing per-symbol sounds and showing a five-of-a-kind banner.
 * DisplayAllWinLine resets winLineCount and ShowCurrentWinLine raises it. AdditionalIconAnimation
 * compares that count with the spin data's win line count to decide whether to play sounds.
 * StopAllAdditionalIconAnimation and ResetWinningSymbols undo the raise and the frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
	public class Room3000LineManager : LineManagerV3, ILanguageManager {
        /// <summary>
        /// Lines shown so far in the current round; AdditionalIconAnimation uses it to gate sounds.
        /// </summary>
        private int winLineCount;

		protected override void DisableAllLines ()
		{
			// After OnCleanUp, every line marker is restored to full alpha.
			OnCleanUp();

			for(int i = 0; i < reelsSymbols.Length; i++)
			{
				if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) 
				{
					var temp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color =  new Color(temp.r, temp.g, temp.b, 1.0f);
				}
			}
		}

        protected override void Awake()
        {
            base.Awake();
            //disable five of a a kind image
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, -500); //design tweak

            //register language
            ValbeTia.Utils.LanguageManager.Register(this);
        }

		protected override void ShowCurrentWinLine(int i)
		{
            winLineCount++;
            Debug.Log("Show Current Win Line " + i);
		    // Dims every marker except line i to half alpha; marker i keeps whatever alpha it
		    // already had.
		    for(int j = 0; j < reelsSymbols.Length; j++)
		    {
				if (reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i) 
				{
					var temp = reelsSymbols[j].GetComponent<tk2dSprite>().color;
					reelsSymbols[j].GetComponent<tk2dSprite>().color =  new Color(temp.r, temp.g, temp.b, 0.5f);
				}

		        if (reelsLine != null && reelsLine.Length > 0) 
		        {
		        }
		    }
		}

		protected override void DisplayAllWinLine (List<WinningLine> winningLineList)
		{
            winLineCount = 0;
            // A totalWinOfAKind of 0 skips all highlighting and leaves the counter at zero.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0) {
                return;
            }
            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
		    for(int i = 0; i < reelsSymbols.Length; i++)
		    {
				if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) 
				{
					var temp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color =  new Color(temp.r, temp.g, temp.b, 0.5f);
				}
            }

		    foreach (var line in winningLineList)
            {
                iconList.Clear();

                var globalLineIndex = line.Line;
                
                // line.Line indexes reelsSymbols directly, so every winning line number must fall
                // inside that array. The marker is brought back to full alpha only when
                // UseNumberGlow is set.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[globalLineIndex] != null)
                {
					var temp = reelsSymbols[globalLineIndex].GetComponent<tk2dSprite>().color;
					reelsSymbols[globalLineIndex].GetComponent<tk2dSprite>().color =  new Color(temp.r, temp.g, temp.b, 1.0f);
                }
                iconList = GetHitSymbolsToAnimate(globalLineIndex, line.NumberOfSymbol, line.Direction);

                AdditionalIconAnimation(iconList, globalLineIndex, true);
                
            }

		}
        
		protected override void AdditionalIconAnimation (List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
            // Logic for the counter
            bool isWild = false;
			foreach (var iconManager in iconList) 
			{
				// Each hit icon moves 0.5 toward negative z from its original position;
				// StopAllAdditionalIconAnimation puts it back.
				var offsetZ = -0.5f;
				iconManager.transform.localPosition = iconManager.OriginalPosition + Vector3.forward*offsetZ;
				// Icons above 100 show their frame child, except 201, 202 and 801301; such icons
				// must have a child named frame.
				if (iconManager.Icon > 100 && iconManager.Icon != 201 && iconManager.Icon != 202 && iconManager.Icon != 801301) 
				{
					Transform frame = iconManager.transform.Find("frame");
					frame.gameObject.SetActive(true);
				}
			}
            
            //Show Winning symbls - Sound
            if (winLineCount < currentSlotMachine.spinManager.slotdata.winLineCount)
            {
                int winSymbol = -1;
                for (int x = 0; x < iconList.Count; x++) {
                    if (iconList[x].Icon == 801301 || iconList[x].Icon == 1) {
                        isWild = true;
                    }
                    // The sound index comes from the first icon above 200 other than 801301, e.g.
                    // icon 204 gives index 3. Icons 1 and 801301 also add sound 5.
                    if (winSymbol == -1 && iconList[x].Icon > 200 && iconList[x].Icon != 801301) {
                        winSymbol = iconList[x].Icon - 201;
                    }
                }
                if (winSymbol != -1) {
					Sound.GameAudioManager.GetInstance<Sound.Room3000AudioManager>().PlaySymbolSfx(winSymbol);
                }
                if (isWild) {
					Sound.GameAudioManager.GetInstance<Sound.Room3000AudioManager>().PlaySymbolSfx(5);
                }
            }

		}

		protected override void StopAllAdditionalIconAnimation ()
		{
			// Searches the whole scene, not just this machine's reels, and skips icons that have
			// no frame child.
			SlotIconManager[] iconList = GameObject.FindObjectsOfType<SlotIconManager> ();
            foreach (SlotIconManager iconManager in iconList)
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition;
                Transform frame = iconManager.transform.Find("frame");
                if (frame != null)
                    frame.gameObject.SetActive(false);
            }
		}

        public override void ResetWinningSymbols()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {               
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					// Unlike StopAllAdditionalIconAnimation, this needs a frame child on every
					// cell of the Cols by Rows grid.
					reels[i][j].transform.Find("frame").gameObject.SetActive(false);
				}
            }
        }

		protected override void AdditionalLineAnimation (int[][] lineReference, WinningLine winningLine)
		{
            //show paytout
            Debug.Log("show pay out text");
		    base.AdditionalLineAnimation(lineReference, winningLine);
		    payout.DisplayPayoutAt(lineReference, winningLine);
		}

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{
            // Only a totalWinOfAKind of exactly 6 plays the banner. The return value is how long
            // the caller should wait, or 0 when nothing plays.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 6 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            // Fixed 2.2 s delay for showing win lines in this room.
            return 2.2f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            // The banner hides after 1.5 s while the caller is told to wait 2 s, so it is gone for
            // the last half second.
            StartCoroutine(StopFiveAnimation(2 - 0.5f)); //DESIGN TWEAK JAN 11 2021 2 - .5f
            return 2;  //DESIGN TWEAK JAN 11 2021
        }

        IEnumerator StopFiveAnimation(float time) {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Required by ILanguageManager, which Awake registers with; this manager has no
        /// language-dependent content.
        /// </summary>
        public void ChangeLanguage(ValbeTia.Utils.LanguageData data) {
        }
	}
}
