/*
 * Drives one slot room's win-line presentation on top of LineManagerV3: it highlights winning
 * symbols, drives line-number effects through a scene Room6000_WinLineGenerator, picks and times
 * sound effects, and swaps language-specific objects. ShowAllWinLines dims every reel marker,
 * restores the winning ones and starts a coroutine that lights each line number together.
 * LineSlotAnimation then cycles through the lines one at a time. Before each line it calls
 * DisableAllLines and StopAllAdditionalIconAnimation to undo the previous highlight. Icons are
 * lifted by AdditionalIconAnimation and returned to OriginalPosition by
 * StopAllAdditionalIconAnimation, so those two calls must stay paired.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using System.Text;
using System.Linq;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
	public class Room6000LineManager : LineManagerV3, ILanguageManager {
		[Space (10f)]
		public GameObject[] englishObject;
		public GameObject[] chineseObject;

		[Space (10f)]
		public GameObject[] payLineIdleObject;
		public GameObject[] payLineWinObject;
		public tk2dTextMesh[] payLineNumberText;

		Room6000_WinLineGenerator lineGenerator;

		private Coroutine coShowAll;

		/// <summary>
		/// Restores full alpha on every reel marker sprite and hides its line object. The index
		/// runs over reelsSymbols, so reelsLine is expected to have at least as many entries.
		/// </summary>
		protected override void DisableAllLines () {
			OnCleanUp ();
			for (int i = 0; i < reelsSymbols.Length; i++) {
				if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
					Color originalColor = reelsSymbols[i].GetComponent<tk2dSprite> ().color;
					reelsSymbols[i].GetComponent<tk2dSprite> ().color = new Color (originalColor.r, originalColor.g, originalColor.b, 1f);
				}
				if (reelsLine[i] != null) {
					reelsLine[i].SetActive (false);
				}
			}
		}

		/// <summary>
		/// Shows every idle pay-line object and hides every win object; it is called only from
		/// Awake.
		/// </summary>
		private void ResetLineNumber () {
			foreach (GameObject payline in payLineIdleObject) {
				payline.SetActive (true);
			}
			foreach (GameObject payline in payLineWinObject) {
				payline.SetActive (false);
			}
		}

		/// <summary>
		/// The line generator is looked up once in the scene here, so it must exist before this
		/// Awake runs or later line-number calls have no target.
		/// </summary>
		protected override void Awake () {
			base.Awake ();
			lineGenerator = GameObject.FindObjectOfType<Room6000_WinLineGenerator> ();
			LanguageManager.Register (this);
			fiveOfKind.SetActive (false);
			ResetLineNumber ();
		}

		/// <summary>
		/// Returns the symbol sound length so the caller can wait on it, or 0 when there is no win
		/// of a kind or a big win is playing.
		/// </summary>
		protected float DisplayAllWinLineForRoom6000 (List<WinningLine> winningLineList) {
			if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) {
				return 0f;
			}
			List<SlotIconManager> tempIconList = new List<SlotIconManager>();
			
			Debug.Log ("Total Win line count: " + winLines.Count);
			// Dims every marker to half alpha first, so only the winning lines restored below
			// stand out.
			for (int i = 0; i < reelsSymbols.Length; i++) {
				if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
					Color originalColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color (originalColor.r, originalColor.g, originalColor.b, 0.5f);
				}
			}
			foreach (WinningLine winningLine in winningLineList) {
				tempIconList.Clear ();
				int line = winningLine.Line;
				if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null) {
					Color originalColor = reelsSymbols[line].GetComponent<tk2dSprite> ().color;
					reelsSymbols[line].GetComponent<tk2dSprite> ().color = new Color (originalColor.r, originalColor.g, originalColor.b, 1f);
					reelsLine [line].SetActive (true);
				}

				tempIconList = GetHitSymbolsToAnimateRoom6000 (line, winningLine.NumberOfSymbol, winningLine.Direction);

				AdditionalIconAnimation (tempIconList, line, true);
			}
			
			int sfx = -1;

			// Sound 9 plays for wins under five times the bet and sound 10 otherwise; with a bet
			// of 10, a win of 30 picks 9 and a win of 50 picks 10.
			if (currentSlotMachine.spinManager.slotdata.totalWin >= 0 && currentSlotMachine.spinManager.slotdata.totalWin < currentSlotMachine.spinManager.slotdata.totalBet * 5) {
				sfx = 9;
			} else {
				sfx = 10;
			}
			
			float SFXlength = 1f;
			if(sfx != -1) {
				SFXlength = GameAudioManager.GetInstance<Room6000AudioManager> ().PlaySymbolSfx (sfx);
			}
			// StartCoroutine runs AllWinLineAnimation up to its first yield at once, so
			// DimLine(true) there follows this DimLine(false) in the same frame.
			lineGenerator.StopLineNumberAnimation ();
			lineGenerator.DimLine (false);
			StartCoroutine (AllWinLineAnimation (winningLineList));

			return SFXlength;
		}

		/// <summary>
		/// Walks the won columns from the left edge when direction is 1, or from the right edge
		/// when it is -1. With 5 columns and 3 symbols from the right, start is 4, end is 2 and the
		/// loop visits 4, 3, 2, stopping when col reaches 1.
		/// </summary>
		protected List<SlotIconManager> GetHitSymbolsToAnimateRoom6000 (int line, int numberOfSymbolWon, int direction = 1) {
			if (direction == -1) {
				Debug.Log ("winning direction from the right");
			}
			List<SlotIconManager> list = new List<SlotIconManager> ();
			list.Clear ();

			var start = direction == 1 ? 0 : currentSlotMachine.Cols () - 1;
			var end = start + (numberOfSymbolWon - 1) * direction;
			Debug.Log ("Winning Symbols On Line, from :" + start + " -- " + end + ", number of symbol won: " + numberOfSymbolWon);
			for (int col = start; col != end + direction; col += direction) {
				int row = GetRowFromWinningLine (line, col);
				SlotIconManager anim = reels [col] [row].GetComponent<SlotIconManager> ();
				PlayCurrentSymbolAnimation (anim);
				AssignAllLineWinFrameColor (anim);
				list.Add (anim);
			}

			return list;
		}

		/// <summary>
		/// Waits a very short time before each line so their number animations start one after
		/// another.
		/// </summary>
		private IEnumerator AllWinLineAnimation (List<WinningLine> winningLineList) {
			lineGenerator.DimLine (true);
			foreach (WinningLine winningLineObj in winningLineList) {
				yield return new WaitForSeconds (0.001f);
				int line = winningLineObj.Line;
				int tempLine = line;
				lineGenerator.PlayLineNumberAnimation (tempLine);
			}
		}

		protected override void AdditionalLineAnimation (int[][] lineReference, WinningLine winningLine) {
			Debug.Log ("show pay out text");
			base.AdditionalLineAnimation (lineReference, winningLine);
			payout.DisplayPayoutAt (lineReference, winningLine);
		}
		
		/// <summary>
		/// Loops over all lines until playOnceOnly is true and invokes callback after each full
		/// pass. The first pass waits for each line's symbol sound; later passes play sound 11 and
		/// wait WinlineShowDelay.
		/// </summary>
		protected override IEnumerator LineSlotAnimation (List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null) {
			List<SlotIconManager> tempIconList = new List<SlotIconManager> ();
			
			Debug.Log ("<color=cyan>Total winlines: </color>" + winLines.Count);
			if (winLines.Count == 0) {
				yield break;
			}
			string metadata = string.Empty;
			var isFirstIteration = true;
			int lineSfxCount = 0;
			do {
				foreach (WinningLine winningLineObj in winningLineList) {
					int line = winningLineObj.Line;
					int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
					// A line without metadata reuses the last non-null metadata seen.
					if (winningLineObj.Metadata != null) {
						metadata = winningLineObj.Metadata;
					}
					Debug.Log ("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
					DisableAllLines ();
					StopAllAdditionalIconAnimation ();
					lineGenerator.DimLine (true);
					if(!currentSlotMachine.spinManager.enterFreeSpinMode) {
						yield return new WaitForSeconds (0.5f);
					} else {
						yield return new WaitForSeconds (0.01f);
					}
					tempIconList = GetHitSymbolsToAnimate (line, numberOfSymbolWon, metadata, winningLineObj.Direction);
					
					AdditionalIconAnimation (tempIconList, line);
					
					lineGenerator.PlayLineNumberAnimation (line);

					// Line-win sounds cycle through sfxLineWin; with three clips the indices go 0,
					// 1, 2, 0.
					if(lineSfxCount < GameAudioManager.GetInstance<Room6000AudioManager>().sfxLineWin.Length) {
						GameAudioManager.GetInstance<Room6000AudioManager>().PlayLineWinSfx(lineSfxCount);
					}
					lineSfxCount++;
					if(lineSfxCount >= GameAudioManager.GetInstance<Room6000AudioManager>().sfxLineWin.Length) {
						lineSfxCount = 0;
					}

					int winIconCode = DetermineWinningIcon (tempIconList);
					ShowCurrentWinLine (line);

					// DetermineWinningIcon returns -1 when every icon is 8201 or the list is
					// empty, so the paytable event then receives 8201.
					if (winIconCode == -1) {
						winIconCode = 8201;
					}
					
					PaytableEvent (winningLineObj, winIconCode);
					AdditionalLineAnimation (lineReference, winningLineObj);
					
					float audioLength = 2f;
					if(isFirstIteration) {
						int symbolSoundIndex = -1;
						int highPaySymSoundIndex = -1;
						bool isHighPayInvolve = false;
						// Icons 201 to 299 map to index icon minus 201 and mark a high-pay hit.
						// Icon 25 maps to 4, icon 5 to 6, and other icons to 8 unless the index is
						// already 5. Icon 8201 always ends at 5. For icons 203, 8201, 8201 the
						// index goes 2, 5, 5, and the high-pay rule below turns it back to 2.
						foreach(SlotIconManager icon in tempIconList) {
							if(icon.Icon > 200 && icon.Icon < 300) {
								symbolSoundIndex = icon.Icon - 201;
								highPaySymSoundIndex = symbolSoundIndex;
								isHighPayInvolve = true;
							} else if(icon.Icon == 25) {
								symbolSoundIndex = 4;
							} else if(icon.Icon == 5) {
								symbolSoundIndex = 6;
							} else if(symbolSoundIndex != 5) {
								symbolSoundIndex = 8;
							}
							if(icon.Icon == 8201) {
								symbolSoundIndex = 5;
							}
						}
						if(symbolSoundIndex == 5 && isHighPayInvolve){
							symbolSoundIndex = highPaySymSoundIndex;
						}
						
						if(symbolSoundIndex != -1) {
							audioLength = GameAudioManager.GetInstance<Room6000AudioManager> ().PlaySymbolSfx (symbolSoundIndex);
							// Sound index 8 always waits a fixed 2 seconds, whatever its clip
							// length.
							if(symbolSoundIndex == 8) {
								audioLength = 2f;
							}
						}
						
						yield return new WaitForSeconds (audioLength);
					}
					if (!isFirstIteration) {
						GameAudioManager.GetInstance<Room6000AudioManager> ().PlaySymbolSfx (11);
						yield return new WaitForSeconds (WinlineShowDelay ());
					}
				}
				hasPlayFeaturedIcon = true;
				isFirstIteration = false;
				if(callback != null) {
					callback();
				}
			} while (!playOnceOnly);
		}

		/// <summary>
		/// The cast requires the icon to be a Room6000SymbolManager and throws InvalidCastException
		/// otherwise.
		/// </summary>
		protected void AssignAllLineWinFrameColor (SlotIconManager tempIcon) {
			var winframe6000 = (Room6000SymbolManager) tempIcon;
			winframe6000.SetAllFrameColor();
		}
		
		protected override void AssignLineForSymbolWinFrameColor(int line, SlotIconManager tempIcon) {
			var winframe6000 = (Room6000SymbolManager) tempIcon;
			winframe6000.SetFrameColor(line);
		}

		/// <summary>
		/// Plays the five-of-a-kind effect only when the spin reports exactly five of a kind; the
		/// return value is the time the caller should wait.
		/// </summary>
		override public float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
			if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
				return FiveOfKindAnimation ();
			}
			return 0f;
		}

		override public float ShowAllWinLines(List<WinningLine> winningLineList) {
			Debug.Log ("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
			return DisplayAllWinLineForRoom6000 (winningLineList);
		}

		public void CancelShowAllWinLineCoroutine() {
		}

		protected override float WinlineShowDelay() {
			return 1f;
		}

		/// <summary>
		/// When the custom option skips the effect, its configured wait time is returned instead.
		/// Otherwise the object hides after 1.5 seconds but 2 is returned, leaving a short pause
		/// after it.
		/// </summary>
		protected override float FiveOfKindAnimation() {
			if(currentSlotMachine.customOption.noFiveOfKindAnimation) {
				return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
			}
			fiveOfKind.SetActive (true);
			fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

			StartCoroutine (StopFiveAnimation (1.5f));
			return 2f;
		}

		private IEnumerator StopFiveAnimation (float time) {
			yield return new WaitForSeconds (time);

			fiveOfKind.SetActive (false);
		}

		/// <summary>
		/// Returns the first icon code other than 8201.
		/// </summary>
		protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons) {
			foreach(SlotIconManager icon in slotIcons) {
				if(icon.Icon != 8201) {
					return icon.Icon;
				}
			}
			return -1;
		}

		/// <summary>
		/// The z offset is added to the current position, so it builds up unless
		/// StopAllAdditionalIconAnimation resets OriginalPosition between calls.
		/// </summary>
		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
			if(currentSlotMachine.spinManager.inBigWin) {
				return;
			}
			foreach (SlotIconManager icon in iconList) {
				icon.transform.localPosition += new Vector3 (0f, 0f, -0.6f);
			}
		}

		private bool HaveWildInWinningSymbol (int[][] position) {
			for (int i = 0; i < position.Length; i++) {
				StringBuilder stringBuilder = new StringBuilder ();
				// Line entries count rows from the bottom, so they are flipped against Rows() to
				// index reels; icon 1 ends the search with true.
				for (int j = 0; j < Mathf.Min (position [i].Length, currentSlotMachine.Cols ()); j++) {
					int index = position [i] [j];
					stringBuilder.Append (index);
					int row = currentSlotMachine.Rows () - 1 - index;
					if (reels [j] [row].GetComponent<SymbolManager> ().Icon == 1) {
						return true;
					}
				}
			}
			return false;
		}

		protected override void StopAllAdditionalIconAnimation() {
			lineGenerator.StopLineNumberAnimation ();
			lineGenerator.DimLine (false);
			// Resets every SlotIconManager in the scene, not only the current line's icons, and
			// hides each child named WinFrame.
			SlotIconManager[] icons = GameObject.FindObjectsOfType<SlotIconManager> ();
			foreach(SlotIconManager icon in icons) {
				icon.transform.localPosition = icon.OriginalPosition;
				Transform winFrame = icon.transform.Find ("WinFrame");
				if(winFrame != null) {
					winFrame.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Locales other than EN and CN hide both groups.
		/// </summary>
		public void ChangeLanguage(LanguageData data){
			foreach (GameObject obj in englishObject) {
				obj.SetActive (data.localeCode == LocaleCode.EN);
			}
			foreach (GameObject obj in chineseObject) {
				obj.SetActive (data.localeCode == LocaleCode.CN);
			}
		}
	}
}
