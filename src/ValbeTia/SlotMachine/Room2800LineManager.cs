/*
 * Plays this room's win-line presentation. LineSlotAnimation walks the winning lines, and for each
 * one it picks the symbols to animate and settles on one icon code with DetermineWinningIcon for
 * the paytable. It then shows the line and payout and waits longer when a wild is on the line.
 * Rows from the base class are offset by one, and ShowAllWinLines draws every line at once and
 * returns no wait.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using System.Collections;
using Array = System.Array;

namespace ValbeTia.SlotMachine
{
	public class Room2800LineManager : LineManagerV3
	{


		Vector3 defaultLinePos1;
		Vector3 defaultLinePos2;

		public GameObject[] paylineObj;

		public Room2800LineManager():base()
		{

		}
		protected override void Awake()
		{
			base.Awake ();

		}


		/// <summary>
		/// Each of the six codes counts how often it appears, and a wild (8201) adds one to every
		/// code, itself included. The first code in highestPriority order with a count of exactly 3
		/// wins, so wild, 70101, 70101 gives 70101 a count of 3 and returns it. Three icons with no
		/// such match return 70000, and anything else returns 8201. A non-wild icon outside the six
		/// codes throws KeyNotFoundException from the indexer.
		/// </summary>
		protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
		{
			const int five = 70000;
			int[] highestPriority = new int[]{70101,70102, 70103,8201,201,202};
			Dictionary<String,int> wildWinMatch = new Dictionary<string, int>();
			for(int i = 0 ; i < highestPriority.Length ;  i++)
			{
				wildWinMatch.Add( highestPriority[i].ToString() , 0);
			}
			for(int i = 0 ; i < slotIcons.Count ; i++)
			{
				if(slotIcons[i].Icon == 8201)
				{
					for(int counter2 = 0 ; counter2 < highestPriority.Length ;  counter2++)
					{
						wildWinMatch[highestPriority[counter2].ToString()]++;
					}
				}
				else
				{
					wildWinMatch[slotIcons[i].Icon.ToString()]++;
				}

			}

			// wildWinMatch has one key per highestPriority entry, so i walks the priority order.
			for(int i = 0 ; i < wildWinMatch.Count ; i++)
			{
				int value;
				if( wildWinMatch.TryGetValue(highestPriority[i].ToString() , out value) == true )
				{
					if( value == 3 )
						return highestPriority[i];
				}
			}

			if(slotIcons.Count == 3)
			{
				return five;
			}


			return 8201;
		}

		/// <summary>
		/// Waits 1.2 s per line, or 2.2 s if any icon on the line is a wild.
		/// </summary>
		protected float WinLineDelay(List<SlotIconManager> slotIcons)
		{
			float delayTimer = 1.2f;

			for( int i = 0 ; i < slotIcons.Count ; i++ )
			{
				switch( slotIcons[i].Icon )
				{
					case 8201:
						{
							delayTimer = 2.2f;
						}
					break ;
				}
			}

			return delayTimer;

		}

		protected override void AdditionalLineAnimation (int[][] lineReference,WinningLine winningLine)
		{
			int origIndex = 0;
			int paylineIndex = 0;


			string winLine = winningLine.Metadata;
			if (winLine == null) {
				base.AdditionalLineAnimation (lineReference, winningLine);
				return;
			}

			// Metadata is a list of comma-separated integers with -1 for an empty slot, and it
			// needs at least two entries. Column 1 is preferred, then 0, then 2, so "-1,-1,3"
			// gives origIndex 2.
			List<int> winLineY = new List<int> (Array.ConvertAll (winLine.Split(',')  , (string s) => Convert.ToInt32(s) ));

			if (winLineY [1] != -1) {
				origIndex = 1;
			} else if (winLineY [0] != -1) {
				origIndex = 0;
			} else {
				origIndex = 2;
			}
			// paylineIndex is the row that lineReference gives for this line at the chosen column,
			// and the payout is drawn there.
			paylineIndex = lineReference [winningLine.Line] [origIndex];
			base.AdditionalLineAnimation (lineReference, winningLine);
			payout.DisplayPayoutAt ((int)winningLine.CoinWon, origIndex, paylineIndex);
		}

		public override float ShowAllWinLines(List<WinningLine> winningLineList)
		{
			Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

			DisplayAllWinLine(winningLineList);
			return 0f;

		}

		IEnumerator StopFiveAnimation(float time)
		{
			yield return new WaitForSeconds(time);
			if (fiveOfKind != null) {
				fiveOfKind.SetActive( false );
			}
		}

		protected override int GetRowFromWinningLine(int line, int col)
		{
			return base.GetRowFromWinningLine(line, col) + 1;
		}

		protected override void AdditionalIconAnimation( List<SlotIconManager> iconList , int line, bool isDisplayingAll = false )
		{
		}

		protected override void StopAllAdditionalIconAnimation() 
		{
		}

		protected override IEnumerator LineSlotAnimation (List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
		{
			List<SlotIconManager> slotIconList = new List<SlotIconManager>();

			Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

			// The early exit checks winLines, and also an empty winningLineList when the animation
			// would otherwise repeat.
			if (winLines.Count == 0 || (winningLineList.Count == 0 && !playOnceOnly))
				yield break;

			// metadata keeps the last non-null value, so a line without metadata uses the previous
			// line's.
			string metadata = string.Empty;
			// With playOnceOnly false, the list repeats until the coroutine is stopped, and the
			// callback runs after each pass.
			do
			{
				foreach (WinningLine winningLineObj in winningLineList)
				{
					// Line winner
					int line = winningLineObj.Line;
					int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
					if (winningLineObj.Metadata != null) {
						metadata = winningLineObj.Metadata;
					}
					Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

					// deactivate all win lines
					DisableAllLines();
					StopAllAdditionalIconAnimation();



					yield return new WaitForSeconds(0.5f);

					// get the list of icons on the line
					slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon , metadata, winningLineObj.Direction );

					// animate the icons only on the line
					AdditionalIconAnimation(slotIconList, line);
					int winIconCode = DetermineWinningIcon(slotIconList);


					// Show win line
					ShowCurrentWinLine(line);
					PaytableEvent(winningLineObj , winIconCode);
					AdditionalLineAnimation(lineReference , winningLineObj);
					yield return new WaitForSeconds(this.WinLineDelay(slotIconList));
					StopIconOnTheLine(slotIconList);



				}

				hasPlayFeaturedIcon = true;
				if (callback != null)
					callback();

			}while (!playOnceOnly);

		}
	}
}
