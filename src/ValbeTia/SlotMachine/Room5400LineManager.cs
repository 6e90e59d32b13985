/*
 * Drives win-line presentation for this slot room on top of LineManagerV3. It dims reel symbols,
 * highlights the symbols and line objects of winning lines, plays line-number animations through a
 * WinLineGenerator found in the scene, and picks which symbol sound to play. DisplayAllWinLine
 * shows every winning line at once, while LineSlotAnimation cycles through them one by one and
 * repeats unless playOnceOnly is set. Icons lifted by AdditionalIconAnimation go back to
 * OriginalPosition in StopAllAdditionalIconAnimation, which also stops the number animations. The
 * object registers with LanguageManager in Awake and toggles English and Chinese objects in
 * ChangeLanguage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
public class Room5400LineManager : LineManagerV3, ILanguageManager
{
	[Space(10)]
	public GameObject[] englishObject;
	public GameObject[] chineseObject;

	[Space(10)]
	public GameObject[] payLineIdleObject;
	public GameObject[] payLineWinObject;
	public tk2dTextMesh[] payLineNumberText;

	/// <summary>
	/// Found once in Awake with FindObjectOfType and then used without a null check, so a
	/// WinLineGenerator must exist in the scene.
	/// </summary>
	private WinLineGenerator lineGenerator;

	/// <summary>
	/// Restores every reel symbol to full alpha and hides every reel line; reelsLine is indexed
	/// over the same range as reelsSymbols.
	/// </summary>
	protected override void DisableAllLines ()
	{
		OnCleanUp();
		for(int i = 0; i < reelsSymbols.Length; i++)
		{
			if(reelsSymbols.Length > 0 && reelsSymbols[i] != null)
			{
				Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
				reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
			}

			if(reelsLine[i] != null)
				reelsLine[i].SetActive(false);
		}
	}

	/// <summary>
	/// Puts every pay-line number in its idle state by showing the idle objects and hiding the win
	/// objects.
	/// </summary>
	private void ResetLineNumber()
	{
		foreach(var obj in payLineIdleObject)
		{
			obj.SetActive(true);
		}
		foreach(var obj in payLineWinObject)
		{
			obj.SetActive(false);
		}
	}

	protected override void Awake ()
	{
		base.Awake();

		lineGenerator = FindObjectOfType<WinLineGenerator>();
		// Registration makes this object receive ChangeLanguage calls; fiveOfKind starts hidden
		// until FiveOfKindAnimation shows it.
		LanguageManager.Register(this);
		fiveOfKind.SetActive(false);
		ResetLineNumber();
	}

	protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
	{
		// Nothing is shown when no of-a-kind win is recorded or while a big win presentation is
		// running.
		if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
			return;

		List<SlotIconManager> slotIconList = new List<SlotIconManager>();

		Debug.Log("Total Win line count: " + winLines.Count);

		//将里面数字设置为0.5（有灰色效果）
		for(int i = 0; i < reelsSymbols.Length; i++)
		{
			if(reelsSymbols.Length > 0 && reelsSymbols[i] != null)
			{
				Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
				reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
			}
		}

		// Ranking list for the sound symbol. FindIndex gives -1 for unlisted symbols, and a later
		// line replaces the pick whenever its index is equal or higher. Example: symbol 104 (index
		// 0) then 201 (index 7) leaves 201 picked; in the reverse order, 104 fails 0 >= 7 and 201
		// stays.
		List<int> featuredIconsOrder = new List<int> { 104, 103, 102, 101, 204, 203, 202, 201, 1 };
		int highestValueIndex = -1;
		int highestValueSymbol = featuredIconsOrder[0];
		int maxMatch = 0;

		foreach (var winningLineObj in winningLineList)
		{
			slotIconList.Clear();

			int line = winningLineObj.Line;

			#region Set Pay Line to Bright

			//数字设置为1（无灰色效果）
			if(UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
			{
				Color color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
				reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
				reelsLine[line].SetActive(true);
			}

			#endregion
			slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

			int index = featuredIconsOrder.FindIndex(x => x == winningLineObj.Symbol); // the bigger will become the icon to be played
			if (index >= highestValueIndex)
			{
				highestValueIndex = index;
				highestValueSymbol = winningLineObj.Symbol;

				// maxMatch changes only on lines that pass the ranking test and keeps the largest
				// count among them, which need not be the picked symbol's own count.
				int match = winningLineObj.NumberOfSymbol;
				if (match > maxMatch)
				{
					maxMatch = match;
				}
			}
			// isDisplayingAll is passed as true, but this override ignores it and only lifts the
			// icons.
			AdditionalIconAnimation(slotIconList, line, true);
		}
		// Stops any running number animations before AllWinLineAnimation starts one for each
		// winning line.
		lineGenerator.StopLineNumberAnimation();
		StartCoroutine(AllWinLineAnimation(winningLineList));
		if(highestValueSymbol != -1)
		{
			GameAudioManager.GetInstance<Room5400AudioManager>().PlaySymbolSfx(highestValueSymbol, maxMatch);
		}
	}

	private IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
	{
		foreach (var winningLineObj in winningLineList)
		{
			// A tiny wait for each line spreads the PlayLineNumberAnimation calls over successive
			// frames.
			yield return new WaitForSeconds(0.001f);
			int line = winningLineObj.Line;
			int tempLine = line;
			lineGenerator.PlayLineNumberAnimation(tempLine);
		}
	}

	protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
	{
		Debug.Log("show pay out text");
	base.AdditionalLineAnimation(lineReference, winningLine);
	payout.DisplayPayoutAt(lineReference, winningLine);
	}

	protected override IEnumerator LineSlotAnimation (List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
	{
		List<SlotIconManager> slotIconList = new List<SlotIconManager>();

		Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
		// The guard checks the winLines field, not the winningLineList argument.
		if(winLines.Count == 0)
			yield break; //stop coroutine

		var metadata = string.Empty;

		// Each pass plays every line in order and then invokes callback; without playOnceOnly the
		// coroutine repeats until stopped from outside, calling callback after every pass.
		do
		{
			foreach (var winningLineObj in winningLineList)
			{
				int line = winningLineObj.Line;
				int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

				if(winningLineObj.Metadata != null)
				{
					metadata = winningLineObj.Metadata;
				}

				Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

				// Each line starts from a cleared state. Lines are hidden and alpha restored, then
				// after a short wait the icon offsets and number animations are reset and every
				// icon is dimmed before this line's icons animate.
				DisableAllLines();

				yield return new WaitForSeconds(0.01f);

				StopAllAdditionalIconAnimation();
				//开始line播放时，把所有icon都调暗
				PlayDimSymbol();
				slotIconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, winningLineObj.Direction);
				AdditionalIconAnimation(slotIconList, line);

				//播放每一条line的特效
				lineGenerator.PlayLineNumberAnimation(line);
				//显示高亮线条
				ShowCurrentWinLine(line);

				GameAudioManager.GetInstance<Room5400AudioManager>().PlayLineWinSfx();
				AdditionalLineAnimation(lineReference, winningLineObj);

				// Each line stays up for WinlineShowDelay, which is 0.3 here, so five lines take
				// about 1.55 seconds per pass once the 0.01 waits are added.
				yield return new WaitForSeconds(WinlineShowDelay());

				StopIconOnTheLine(slotIconList);
			}

			hasPlayFeaturedIcon = true;

			if (callback != null)
			{
				callback();
			}

		} while (!playOnceOnly);
	}

	public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
	{
		// The animation needs both a five-of-a-kind total and a fiveOfKind object; otherwise the
		// returned wait is 0.
		if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
		{
			return FiveOfKindAnimation();
		}
		return 0;
	}

	public override float ShowAllWinLines(List<WinningLine> winningLineList)
	{
		Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

		DisableAllLines();
		DisplayAllWinLine(winningLineList);

		return 0;
	}

	protected override float WinlineShowDelay()
	{
		return 0.3f;
	}

	protected override float FiveOfKindAnimation()
	{
		if(currentSlotMachine.customOption.noFiveOfKindAnimation)
			return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;

		fiveOfKind.SetActive(true);
		fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

		// The object is hidden after 2 seconds, but callers are told to wait 2.5, which leaves 0.5
		// seconds after it disappears.
		StartCoroutine(StopFiveAnimation(2f));
		return 2.5f;
	}

	IEnumerator StopFiveAnimation(float time)
	{
		yield return new WaitForSeconds(time);

		fiveOfKind.SetActive(false);
	}

	protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
	{
		if (direction == -1)
		{
			Debug.Log("winning direction from the right");
		}

		List<SlotIconManager> slotIconList = new List<SlotIconManager>();
		slotIconList.Clear();

		// Walks from the left column for direction 1 or the right column for -1, visiting
		// numberOfSymbolWon columns; it assumes at least one symbol and no more than Cols().
		// Example: 5 columns, direction -1 and 3 symbols give startCol 4 and endCol 2, visiting 4,
		// 3, 2 and stopping when col reaches 1.
		int startCol = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
		int endCol = startCol + (numberOfSymbolWon - 1) * direction;

		int col = startCol;
		
		do
		{
			var row = GetRowFromWinningLine(line, col);

			// The cast below requires every reel icon on a winning line to carry a
			// Room5400SymbolManager.
			var symbolManager = reels[col][row].GetComponent<SlotIconManager>();
			symbolManager.isWinningSymbol = true;
			((Room5400SymbolManager)symbolManager).AnimateIdleIcon();

			slotIconList.Add(symbolManager);

			col += direction;
        }
		while (col != endCol + direction);

		return slotIconList;
	}
	
	protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
	{
		if(currentSlotMachine.spinManager.inBigWin)
			return;

		foreach(var symbol in iconList)
		{
			// The offset is added to the current position and is undone only when
			// StopAllAdditionalIconAnimation resets to OriginalPosition; in DisplayAllWinLine an
			// icon on several lines is moved once per line.
			symbol.transform.localPosition += new Vector3(0f, 0f, -0.6f);
		}
	}

	void PlayDimSymbol()
	{
		// Searches the whole scene on each call, so every SlotIconManager is dimmed, and each must
		// be a Room5400SymbolManager for the cast.
		SlotIconManager[] icons = GameObject.FindObjectsOfType<SlotIconManager>();
		foreach (var icon in icons)
		{
			((Room5400SymbolManager)icon).AnimateDimIcon();
		}

	}

	protected override void StopAllAdditionalIconAnimation()
	{
		lineGenerator.StopLineNumberAnimation();
		SlotIconManager[] icons = GameObject.FindObjectsOfType<SlotIconManager>();
		foreach(var icon in icons)
		{
			icon.transform.localPosition = icon.OriginalPosition;
			var winFrame = icon.transform.Find("WinFrame");
			if(winFrame != null)
				winFrame.gameObject.SetActive(false);					
		}
	}

	/// <summary>
	/// Hides the line objects only and, unlike DisableAllLines, leaves symbol alpha untouched.
	/// </summary>
	public override void ClearLine()
	{
		for(int i = 0; i < reelsSymbols.Length; i++)
		{
			if(reelsLine[i] != null)
				reelsLine[i].SetActive(false);
		}
	}

	public void ChangeLanguage(LanguageData data)
	{
		foreach(var go in englishObject)
		{
			// Any locale other than EN and CN hides both object sets.
			go.SetActive(data.localeCode == LocaleCode.EN);
		}
		foreach(var go in chineseObject)
		{
			go.SetActive(data.localeCode == LocaleCode.CN);
		}
	}
}
}
