/*
 * Drives the win-line display for this room on top of the shared line manager. Lines are shown
 * either all at once, by dimming every line's reelsSymbols sprite to half alpha and restoring the
 * winners, or one by one in a repeating coroutine. The coroutine raises each winning icon, shows
 * the line and paytable, plays a symbol sound on the first pass and waits a delay that depends on
 * the icons. Free-spin mode shortens the waits, treats unidentified wins as the special symbol and
 * keeps win frames visible. A five-of-a-kind banner shows for 1.5 s, and ChangeLanguage toggles
 * the EN and CN objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class Room3700LineManager : LineManagerV3, ILanguageManager
	{
		[Space(10)]
		public GameObject[] englishObject;
		public GameObject[] chineseObject;

		[Space(10)]
		public GameObject[] payLineIdleObject;
		public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Restores full alpha on every reelsSymbols sprite and hides each reelsLine. reelsLine is
        /// indexed with the reelsSymbols bound, so it must be at least as long.
        /// </summary>
        protected override void DisableAllLines()
		{
			OnCleanUp();

			for(int row = 0; row < reelsSymbols.Length; row++)
			{
				if(reelsSymbols.Length > 0 && reelsSymbols[row] != null)
				{
					Color tempColor = reelsSymbols[row].GetComponent<tk2dSprite>().color;
					reelsSymbols[row].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1f);
				}
				if(reelsLine[row] != null)
				{
					reelsLine[row].SetActive(false);
				}
			}
		}

		private void ResetLineNumber()
		{
			foreach(GameObject obj in payLineIdleObject)
			{
				obj.SetActive(true);
			}

			foreach(GameObject obj in payLineWinObject)
			{
				obj.SetActive(false);
			}
		}

		protected override  void Awake()
		{
			base.Awake();
			LanguageManager.Register(this);
			// The banner starts hidden at local z 60 until FiveOfKindAnimation turns it on.
			fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);

			ResetLineNumber();
		}

		protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
		{
			// Nothing is drawn when no of-a-kind win was counted or while a big win is playing.
			if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin== true)
				return;

			var slotIconList = new List<SlotIconManager>();

			Debug.Log("Total Win line count: " + winLines.Count);

			// Everything dims to 0.5 alpha first, so only the winning lines below return to full
			// alpha.
			for(int row = 0; row < reelsSymbols.Length; row++)
			{
				if(reelsSymbols.Length > 0 && reelsSymbols[row] != null)
				{
					Color tempColor = reelsSymbols[row].GetComponent<tk2dSprite>().color;
					reelsSymbols[row].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
				}
			}

			foreach(var winningLineObj in winningLineList)
			{
				slotIconList.Clear();

				int line = winningLineObj.Line;

				SetAllWinLineStatus(line);
				// Enable the corresponding win lights; if nobody won then all winning lights will turn off
				if(UseNumberGlow)
				{
					// The line number from each winning line indexes reelsSymbols and reelsLine
					// directly.
					if(reelsSymbols.Length > 0 && reelsSymbols[line] != null)
					{
						Color tempColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
						reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1f);
						reelsLine[line].SetActive(true);
					}
				}

				slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

				AdditionalIconAnimation(slotIconList, line, true);
			}
		}

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{
			Debug.Log("show pay out text");
			base.AdditionalLineAnimation(lineReference, winningLine);
			// The payout text is placed after the base animation for the same line.
			payout.DisplayPayoutAt(lineReference, winningLine);
		}

		protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
		{
			var slotIconList = new List<SlotIconManager>();
			Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

			// This checks the winLines field, not the list passed in.
			if(winLines.Count == 0)
				yield break;

			// Declared outside the loop, so a line with null Metadata reuses the previous line's
			// value.
			var metadata = string.Empty;
			bool isFirstIteration = true;

			do
			{
				foreach(var winningLineObj in winningLineList)
				{
					int line = winningLineObj.Line;
					int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

					// Get the file name of the reel symbol
					if(winningLineObj.Metadata != null)
					{
						metadata = winningLineObj.Metadata;
					}

					DisableAllLines();
					StopAllAdditionalIconAnimation();
					// Normal play pauses 0.5 s between lines, and free spin only 0.01 s.
					if(currentSlotMachine.spinManager.enterFreeSpinMode == false)
					{
						yield return new WaitForSeconds(0.5f);
					}
					else
					{
						yield return new WaitForSeconds(0.01f);
					}

					slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

					// Apply the hit animation to the symbols on the line
					AdditionalIconAnimation(slotIconList, line);

					// Determine the icon that is winning
					int winIconCode = DetermineWinningIcon(slotIconList);

                    // In free spin, a line made only of SELECT, 8211 or SPECIAL icons is shown as
                    // the special symbol.
                    if (currentSlotMachine.spinManager.enterFreeSpinMode == true && winIconCode == -1)
                    {
						winIconCode = (int)SlotIconEnum.Room3700Var.SPECIAL;
                    }

					// Codes 6201 to 6203 are mapped onto the room's wild enum values before the
					// paytable event.
					switch(winIconCode)
					{
						case 6201:
							winIconCode = (int)SlotIconEnum.Room3700.WILD_1;
							break;

						case 6202:
							winIconCode = (int)SlotIconEnum.Room3700.WILD_1_2;
							break;

						case 6203:
							winIconCode = (int)SlotIconEnum.Room3700.WILD_1_5;
							break;
					}

						// Display the paytable imagery
						ShowCurrentWinLine(line);
						PaytableEvent(winningLineObj, winIconCode);

					// Additional animation based on the winning icon
					AdditionalLineAnimation(lineReference, winningLineObj);

					// Symbol sounds play on the first pass only.
					if(isFirstIteration)
					{
						int sfxIconCode = -1;

						// A wild in [WILD_1, WILD_2), or a code from 6201 to 6203, ends the
						// search. SELECT sets 3 but the search goes on, so a later wild replaces
						// it. For example, icon 6202 gives sound 1.
						foreach(var iconCode in slotIconList)
						{
							if(iconCode.Icon >= (int)SlotIconEnum.Room3700.WILD_1 && iconCode.Icon < (int)SlotIconEnum.Room3700.WILD_2)
							{
								sfxIconCode = iconCode.Icon - 201;
								break;
							}

							if(iconCode.Icon > 6200 && iconCode.Icon < 6204)
							{
								sfxIconCode = iconCode.Icon - 6201;
								break;
							}

							if(iconCode.Icon == (int)SlotIconEnum.Room3700.SELECT)
							{
								sfxIconCode = 3;
							}
						}

						if(sfxIconCode != -1)
						{
							GameAudioManager.GetInstance<Room3700AudioManager>().PlaySymbolSfx(sfxIconCode);
						}
					}

					// Wait until the hit sound is over before switching to the next icon
					yield return new WaitForSeconds(WinLineDelay(slotIconList));

					// Stop all symbols animations/ remove animation icons
					StopIconOnTheLine(slotIconList);
				}

                // This runs after each full pass, and the callback runs after each pass too.
                // Without playOnceOnly, the lines keep cycling for as long as the coroutine runs.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if(callback != null)
					callback();
			}while(!playOnceOnly);
		}

		/// <summary>
		/// Returns the first icon that is not SELECT, 8211 or SPECIAL. It returns -1 when there is
		/// none, including for an empty list.
		/// </summary>
		protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
		{
			foreach(var slotIconObj in slotIcons)
			{
				if(slotIconObj.Icon != (int)SlotIconEnum.Room3700.SELECT && slotIconObj.Icon != 8211 && slotIconObj.Icon != (int)SlotIconEnum.Room3700Var.SPECIAL)
				{
					return slotIconObj.Icon;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns the banner's wait time of 1 only when the of-a-kind count equals FIVE_OF_A_KIND
		/// and the banner exists, otherwise 0.
		/// </summary>
		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{
			if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == (int)CHECK_HIT_NUMBER.FIVE_OF_A_KIND)
			{
				if(fiveOfKind != null)
					return FiveOfKindAnimation();
			}
			return 0f;
		}

		/// <summary>
		/// Returns 0, so the caller adds no wait for the all-lines display.
		/// </summary>
		public override float ShowAllWinLines(List<WinningLine> winningLineList)
		{
			Debug.Log("Show All Win Lines ONLY" + "\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
			DisplayAllWinLine(winningLineList);
			return 0f;
		}

		/// <summary>
		/// Starts at 1.5 s. Each WILD_1 sets 3 s and each WILD_1_2 or WILD_1_5 sets 2.5 s, so the
		/// last such icon in the list decides: [WILD_1, WILD_1_5] gives 2.5. Free spin overrides
		/// all of these with 0.15 s.
		/// </summary>
		protected float WinLineDelay(List<SlotIconManager> slotIcons)
		{
			float time = 1.5f;

			for(int i = 0; i < slotIcons.Count; i++)
			{
				if(slotIcons[i].Icon == (int)SlotIconEnum.Room3700.WILD_1)
				{
					time = 3f;
				}
				else if(slotIcons[i].Icon == (int)SlotIconEnum.Room3700.WILD_1_2 || slotIcons[i].Icon == (int)SlotIconEnum.Room3700.WILD_1_5)
				{
					time = 2.5f;
				}
			}

            if(currentSlotMachine.spinManager.enterFreeSpinMode == true)
            {
				time = 0.15f;
            }

			return time;
        }

		/// <summary>
		/// Shows the banner at full scale and hides it after 1.5 s, while reporting 1 s to the
		/// caller.
		/// </summary>
		protected override float FiveOfKindAnimation()
		{
			fiveOfKind.SetActive(true);
			fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

			StartCoroutine(StopFiveAnimation(1.5f));

			return 1f;
		}

		IEnumerator StopFiveAnimation(float time)
		{
			yield return new WaitForSeconds(time);
			fiveOfKind.SetActive(false);
		}

		/// <summary>
		/// Returns true for the room's wild, select, free-spin and special codes, and false for
		/// every other code.
		/// </summary>
		private bool NoFrameSymbols(int symbol)
		{
			var result = false;

			switch(symbol)
			{
				case (int)SlotIconEnum.Room3700.WILD_1:
				case (int)SlotIconEnum.Room3700.WILD_1_2:
				case (int)SlotIconEnum.Room3700.WILD_1_5:
				case (int)SlotIconEnum.Room3700.WILD_2:
				case (int)SlotIconEnum.Room3700.SELECT:
				case (int)SlotIconEnum.Room3700.FREESPIN:
				case (int)SlotIconEnum.Room3700.SPECIAL:
					result = true;
					break;

				default:
					result = false;
					break;
			}

			return result;
		}

		/// <summary>
		/// Moves each icon 0.6 lower in local z. StopAllAdditionalIconAnimation undoes this by
		/// restoring OriginalPosition. Nothing moves during a big win.
		/// </summary>
		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			if(currentSlotMachine.spinManager.inBigWin == true)
			{
				return;
			}

			foreach(var slotIcon in iconList)
			{
				slotIcon.transform.localPosition += new Vector3(0, 0, -0.6f);
			}
		}

		/// <summary>
		/// Walks each position row across at most Cols() reels and flips the row index with Rows()
		/// - 1 - index, so with 3 rows, index 0 becomes 2. Returns true at the first Common.WILD
		/// found.
		/// </summary>
		bool HaveWildInWinningSymbol(int[][] position)
		{
			for(int j = 0; j < position.Length; j++)
			{
				var output = new StringBuilder();

				for(int i = 0; i < Mathf.Min(position[j].Length, currentSlotMachine.Cols()); i++)
				{
					var index = position[j][i];
					output.Append(index);
					var reelIndex = currentSlotMachine.Rows() - 1 - index;
					if(reels[i][reelIndex].GetComponent<SymbolManager>().Icon == (int)SlotIconEnum.Common.WILD)
					{
						return true;
					}
				}
			}

			return false;
		}

		protected override void StopAllAdditionalIconAnimation()
		{
			// Scans every active SlotIconManager in the scene, not only the ones on the current
			// line.
			var iconList = FindObjectsOfType<SlotIconManager>();

			foreach(var iconObj in iconList)
			{
				iconObj.transform.localPosition = iconObj.OriginalPosition;

				var winFrame = iconObj.transform.Find("WinFrame");

				// Win frames stay visible in free-spin mode.
				if(winFrame != null && currentSlotMachine.spinManager.enterFreeSpinMode == false)
				{
					winFrame.gameObject.SetActive(false);
				}
					
				iconObj.StopAnimateIcon();
			}
		}

		/// <summary>
		/// Only hides the reelsLine objects. Unlike DisableAllLines, it leaves the symbol alpha and
		/// the icon animations alone.
		/// </summary>
		public override void ClearLine()
		{
			for(int row = 0; row < reelsSymbols.Length; row++)
			{
				if(reelsLine[row] != null)
				{
					reelsLine[row].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Any locale other than EN or CN hides both sets.
		/// </summary>
		public void ChangeLanguage(LanguageData data)
		{
			foreach(GameObject go in englishObject)
			{
				if(data.localeCode == LocaleCode.EN)
					go.SetActive(true);
				else
					go.SetActive(false);
			}

			foreach(GameObject go in chineseObject)
			{
				if(data.localeCode == LocaleCode.CN)
					go.SetActive(true);
				else
					go.SetActive(false);
			}
        }
	}
}
