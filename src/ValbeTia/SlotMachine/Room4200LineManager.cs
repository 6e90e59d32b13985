/*
 * Shows slot wins for this room. It dims the reel-line markers, pushes winning icons forward on z,
 * cycles through each winning line with pauses and a symbol sound, shows a five-of-a-kind banner,
 * and switches objects between English and Chinese. LineSlotAnimation is the main coroutine: for
 * each line it clears every line and icon effect, waits, animates the hit icons, shows the line,
 * raises the paytable event and payout text, then holds before stopping the icons.
 * DisplayAllWinLine shows every line at once instead. Both index reelsSymbols and reelsLine by
 * line number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace ValbeTia.SlotMachine
{
	using Model;
	using Sound;
	using UnityEngine;
	using ValbeTia.Utils;
	public class Room4200LineManager : LineManagerV3, ILanguageManager
	{
		[Space(10f)]
		public GameObject[] englishObject;

		public GameObject[] chineseObject;

		[Space(10f)]
		public GameObject[] payLineIdleObject;

		public GameObject[] payLineWinObject;

		public tk2dTextMesh[] payLineNumberText;
		/// <summary>
		/// Restores every marker sprite to full alpha and hides its line object; reelsLine is read
		/// with the same index, so it must be at least as long as reelsSymbols.
		/// </summary>
		protected override void DisableAllLines()
		{
			OnCleanUp();
			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null)
				{
					var color = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
					this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
				}
				if (this.reelsLine [i] != null) 
				{
					this.reelsLine [i].SetActive (false);
				}
			}

		}

		/// <summary>
		/// Puts the payline number markers in their idle look, with idle objects shown and win
		/// objects hidden.
		/// </summary>
		void ResetLineNumber()
		{
			foreach (var item in payLineIdleObject) 
			{
				item.SetActive (true);
			}
			foreach (var item in payLineWinObject)
			{
				item.SetActive (false);
			}

		}

		protected override void Awake()
		{
			base.Awake();
			LanguageManager.Register(this);
			this.fiveOfKind.SetActive (false);
			this.fiveOfKind.transform.localPosition = new Vector3 (0f, 0f, 60f);
			ResetLineNumber();
		}

		protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
		{
			// Nothing is shown when no of-a-kind count was recorded or while a big win plays.
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
			{
				return;
			}
			List<SlotIconManager> _slotIconList = new List<SlotIconManager>();
			Debug.Log("Total Win line count: " + winLines.Count);

			// Dims all markers to half alpha so the winning ones, set back to 1 below, stand out.
			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null)
				{
					var color = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
					this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
				}
			}

			foreach (var winningline in winningLineList)
			{
				_slotIconList.Clear();

				int line = winningline.Line;
				SetAllWinLineStatus(line);

				if (UseNumberGlow && this.reelsSymbols.Length > 0 && this.reelsSymbols[line] != null)
				{
					var color = this.reelsSymbols[line].GetComponent<tk2dSprite>().color;
					this.reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
					this.reelsLine[line].SetActive(true);
				}

				// Unlike LineSlotAnimation, this lookup passes no metadata.
				_slotIconList = GetHitSymbolsToAnimate(line, winningline.NumberOfSymbol, winningline.Direction);
				AdditionalIconAnimation(_slotIconList, line, true);
			}
		}

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{
			Debug.Log ("show pay out text");
			base.AdditionalLineAnimation (lineReference, winningLine);
			payout.DisplayPayoutAt(lineReference, winningLine, null);
		}

		protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
		{
			List<SlotIconManager> slotIconList = new List<SlotIconManager>();
			Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
			// The guard checks the winLines field, while the loop walks the winningLineList
			// argument.
			if (winLines.Count == 0) { yield break; }
			string _metadata = string.Empty;
			var __isFirstIteration = true;
			// Unless playOnceOnly is set, the whole list repeats for as long as the coroutine
			// runs, and the callback fires after every pass.
			do
			{
				foreach (var winningLineObj in winningLineList) {
					int line = winningLineObj.Line;
					int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
					// A null Metadata keeps the previous line's value, so metadata carries forward
					// to later lines.
					if (winningLineObj.Metadata != null) {
						_metadata = winningLineObj.Metadata;
					}
					Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
					DisableAllLines ();
					StopAllAdditionalIconAnimation ();
					// Free spins cut the pause between lines from 0.5 s to 0.01 s.
					if (!currentSlotMachine.spinManager.enterFreeSpinMode) {
						yield return new WaitForSeconds(0.5f);
					} else {
						yield return new WaitForSeconds(0.01f);
					}

					slotIconList = GetHitSymbolsToAnimate (line, numberOfSymbolWon, _metadata, winningLineObj.Direction);
					AdditionalIconAnimation (slotIconList, line);

					var iconCode = DetermineWinningIcon (slotIconList);
					// DetermineWinningIcon returns -1 when every icon is 8201, so 8201 is reported
					// then.
					if (iconCode == -1) {
						iconCode = 8201;
					}
					ShowCurrentWinLine (line);
					PaytableEvent(winningLineObj,iconCode);
					AdditionalLineAnimation(lineReference, winningLineObj);

					#region "play sound effects for winning symbol"
					// Sounds play only on the first pass, once per line. An icon from 201 to 299
					// maps to Icon minus 201 (203 gives 1) and ends the search. Icon 8201 sets
					// type 2 but the search goes on, so a later 2xx icon wins.
					if (__isFirstIteration)
					{
						int __symbolType = -1;
						foreach (var iconMgr in slotIconList)
						{
							if (iconMgr.Icon > 200 && iconMgr.Icon < 300)
							{
								__symbolType = iconMgr.Icon - 201;
								break;
							}
							if (iconMgr.Icon == 8201)
							{
								__symbolType = 2;
							}
						}
						if (__symbolType != -1)
						{
							GameAudioManager.GetInstance<Room4200AudioManager>().PlaySymbolSfx(__symbolType);
						}
					}
					#endregion


					// Outside free spins each line takes 0.5 + 2.1 = 2.6 s.
					yield return new WaitForSeconds(WinlineShowDelay());
					StopIconOnTheLine (slotIconList);
				}
				this.hasPlayFeaturedIcon = true;
				__isFirstIteration = false;
				if (callback != null)
				{
					callback();
				}
			} while (!playOnceOnly);
		}

		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{
			// Only a count of exactly 5 triggers the banner.
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && this.fiveOfKind != null )
			{
				return FiveOfKindAnimation();
			}
			return 0f;
		}
		public override float ShowAllWinLines(List<WinningLine> winningLineList)
		{
			Debug.Log ("Show All Win Lines ONLY" + 
				"\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind+"</b></color>");
			DisplayAllWinLine(winningLineList);
			return 0f;
		}

		protected override float WinlineShowDelay()
		{
			return 2.1f;
		}
		/// <summary>
		/// The banner hides after 1.5 s; the returned 2 is half a second longer than it stays
		/// visible.
		/// </summary>
		protected override float FiveOfKindAnimation()
		{
			this.fiveOfKind.SetActive (true);
			this.fiveOfKind.transform.localScale = new Vector3 (1f, 1f, 1f);
			StartCoroutine (StopFiveAnimation (1.5f));

			return 2f;
		}

		IEnumerator StopFiveAnimation(float time)
		{
			yield return new WaitForSeconds (time);
			this.fiveOfKind.SetActive (false);
		}

		/// <summary>
		/// Gives the first icon that is not 8201, or -1 for an empty list or one holding only 8201.
		/// </summary>
		protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
		{
			foreach (var icon in slotIcons)
			{
				if (icon.Icon != 8201)
				{
					return icon.Icon;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gives 8201 if any icon has it, otherwise -1.
		/// </summary>
		protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
		{
			foreach (var icon in slotIcons)
			{
				if (icon.Icon == 8201)
				{
					return icon.Icon;
				}
			}
			return -1;
		}

		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			if (currentSlotMachine.spinManager.inBigWin)
			{ return; }
			foreach (var slot in iconList)
			{
				// The shift adds to the current position, so repeated calls stack;
				// StopAllAdditionalIconAnimation undoes it by restoring OriginalPosition.
				slot.transform.localPosition += new Vector3(0f, 0f, -0.6f);
			}
		}

		/// <summary>
		/// Each position row holds one bottom-counted row index per column, read only up to the
		/// machine's column count. Icon 1 counts as a hit.
		/// </summary>
		private bool HaveWildInWinningSymbol(int[][] position)
		{
			for (int i = 0; i < position.Length; i++)
			{
				var reference = new System.Text.StringBuilder();
				for (int col = 0; col < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); col++)
				{
					var posIndex = position[i][col];
					reference.Append(posIndex);
					// Flips to a top-counted reel index, e.g. with 3 rows posIndex 0 becomes row
					// 2.
					int row = currentSlotMachine.Rows() - 1 - posIndex;
					//check wild symbol
					if (reels[col][row].GetComponent<SymbolManager>().Icon == 1)
					{
						return true;
					}
				}
			}
			return false;
		}

		protected override void StopAllAdditionalIconAnimation()
		{
			// Resets every SlotIconManager in the scene, not only those on this machine's reels.
			var slots = GameObject.FindObjectsOfType<SlotIconManager>();
			foreach (var slot in slots)
			{
				slot.transform.localPosition = slot.OriginalPosition;
				var iconFrame = slot.transform.Find("WinFrame");
				if (iconFrame != null)
				{
					iconFrame.gameObject.SetActive(false);
				}
				slot.StopAnimateIcon();
			}
		}

		/// <summary>
		/// Hides the line objects but leaves marker alpha alone and skips OnCleanUp.
		/// </summary>
		public override void ClearLine()
		{
			for (int i = 0; i < reelsSymbols.Length; i++)
			{

				if (this.reelsLine[i] != null)
				{
					this.reelsLine[i].SetActive(false);
				}
			}

		}
        /// <summary>
        /// Any locale other than EN or CN hides both groups.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in englishObject)
            {
                item.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (var item in chineseObject)
            {
                item.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
