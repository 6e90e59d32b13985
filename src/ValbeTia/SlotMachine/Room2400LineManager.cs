/*
 * Room-specific line display on LineManagerV3. Showing win lines dims every line-number sprite to
 * half alpha and restores full alpha on winning ones. Winning icons are pushed along z with a
 * WinFrame child enabled, and clearing reverses all of this. The line-number texts normally show
 * the total line count. When one line is highlighted they move to a fixed y and show that line's
 * number; their default positions are captured in Awake. The class also registers with
 * LanguageManager to swap line label sprites by locale, and shows a five-of-a-kind object for a
 * fixed time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine{
public class Room2400LineManager: LineManagerV3, ILanguageManager
{
	private Vector3 defaultLineCanvasPos;
	private SlotMachineCore slotMachine;
	private Vector3 defaultLinePos1, defaultLinePos2;
	public GameObject[] lineNumberObject;
	public SpriteRenderer[] lineLanguageObject;
	public Sprite[] lineLangSprite;
	public SpriteRenderer[] fslineLanguageObject;
	public Sprite[] fslineLangSprite;

	protected override void DisableAllLines()
    {
		// Reset order: base cleanup, then the line-number labels, then every line-number sprite
		// back to full alpha.
		OnCleanUp();

		ResetLineNumber();

		for(int i = 0; i < reelsSymbols.Length; i++)
        {
			if (reelsSymbols.Length > 0 && reelsSymbols [i] != null) {
				Color col = reelsSymbols [i].GetComponent<tk2dSprite> ().color;
				reelsSymbols [i].GetComponent<tk2dSprite>().color = new Color(col.r, col.g, col.b, 1);
			}
        }
    }

	void ResetLineNumber()
	{
		// Needs at least two lineNumberObject entries. Only the first two positions are restored,
		// but every entry's text is reset.
		lineNumberObject[0].transform.localPosition = defaultLinePos1;
		lineNumberObject[1].transform.localPosition = defaultLinePos2;

		foreach(var lnObject in lineNumberObject){
			// Shows the total line count reported by SlotMachineCore.
			lnObject.GetComponent<EasyFontTextMesh> ().Text = slotMachine.TotalLines ().ToString();
		}

		foreach (var lnObject in lineLanguageObject) {
			lnObject.gameObject.SetActive (true);
		}
	}

	protected override void Awake()
	{
		slotMachine = FindObjectOfType<SlotMachineCore>();

		// Default positions are read before base.Awake and reused by ResetLineNumber.
		defaultLinePos1 = lineNumberObject[0].transform.localPosition;
		defaultLinePos2 = lineNumberObject[1].transform.localPosition;

		base.Awake ();

		LanguageManager.Register (this);

		// The five-of-a-kind object starts hidden at z 60.
		fiveOfKind.SetActive(false);
		fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
	}

	protected override void ShowCurrentWinLine(int i)
	{
		Debug.Log("Show Current Win Line "+i);

		for(int j =0; j < reelsSymbols.Length; j++)
		{
			if (reelsSymbols.Length > 0 && reelsSymbols [j] != null) {
				// Every sprite except line i is dimmed to 0.5; line i keeps its current alpha.
				if (j != i) {
					Color col = reelsSymbols[j].GetComponent<tk2dSprite>().color;
					reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(col.r, col.g, col.b, 0.5f);
				}
			}

			// This block runs on each pass of the sprite loop, with the same result each time. The
			// number labels move to y -0.162 and show i + 1, so index 0 displays 1. The locale
			// labels are hidden.
			if (reelsLine != null && reelsLine.Length > 0) {
				foreach(var lnObject in lineNumberObject){
					lnObject.transform.localPosition = new Vector3 (lnObject.transform.localPosition.x, -0.162f, lnObject.transform.localPosition.z);
					lnObject.GetComponent<EasyFontTextMesh>().Text = (i + 1).ToString();
				}
				foreach (var lnObject in lineLanguageObject) {
					lnObject.gameObject.SetActive (false);
				}
			}
		}
	}

	protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
    {
		// Nothing is shown when no of-a-kind win is recorded or during a big win.
		if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
			return;

		List<SlotIconManager> listOfWinSymbols = new List<SlotIconManager>();

		Debug.Log("Total Win line count: " + winLines.Count);

		for(int i = 0; i < reelsSymbols.Length; i++)
        {
			if (reelsSymbols.Length > 0 && reelsSymbols [i] != null) {
				Color col = reelsSymbols [i].GetComponent<tk2dSprite> ().color;
				reelsSymbols [i].GetComponent<tk2dSprite> ().color = new Color (col.r, col.g, col.b, 0.5f);
			}
        }

		foreach (var winline in winningLineList) {
			listOfWinSymbols.Clear ();

			int index = winline.Line;
			SetAllWinLineStatus (index);

			// winline.Line indexes reelsSymbols directly, so line indices and sprite order must
			// match.
			if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols [index] != null) {
				Color col = reelsSymbols [index].GetComponent<tk2dSprite> ().color;
				reelsSymbols [index].GetComponent<tk2dSprite> ().color = new Color (col.r, col.g, col.b, 1);
			}

			// Icons are raised and framed per line, so an icon on several lines is processed once
			// for each line.
			listOfWinSymbols = GetHitSymbolsToAnimate (index, winline.NumberOfSymbol, winline.Direction);

			AdditionalIconAnimation(listOfWinSymbols, index, true);
		}
    }

	protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
	{
		Debug.Log ("show pay out text");

		base.AdditionalLineAnimation (lineReference, winningLine);

		payout.DisplayPayoutAt (lineReference, winningLine, null);
	}

	public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
	{
		// Triggers only when totalWinOfAKind is exactly 5. It returns the animation length so the
		// caller can wait; otherwise it returns 0.
		if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
		{
			return FiveOfKindAnimation();
		}

		return 0;
	}

	public override float ShowAllWinLines(List<WinningLine> winningLineList)
	{
		Debug.Log("Show All Win Lines ONLY\n"+
			"<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>"
		);

		DisplayAllWinLine(winningLineList);

		// Returns 0, so no extra wait follows showing all lines.
		return 0;
	}

	protected override float WinlineShowDelay(){
		// Fixed 3.2s delay between win-line displays.
		return 3.2f;
	}

	protected override float FiveOfKindAnimation()
	{
		fiveOfKind.SetActive(true);
		fiveOfKind.transform.localScale = new Vector3(1, 1, 1);

		// The object hides after 1.5s, while callers are told 2s.
		StartCoroutine(StopFiveAnimation(1.5f));

		return 2f;
	}

	IEnumerator StopFiveAnimation(float time)
	{
		yield return new WaitForSeconds(time);
		fiveOfKind.SetActive(false);
	}

	/// <summary>
	/// Symbol ids listed here play the "Room2400_WinFrame_NoStar" state on their win frame instead
	/// of its default.
	/// </summary>
	bool NoFrameSymbols(int symbol)
	{
		bool isNoFrame = false;

		switch(symbol)
		{
		case 201:
		case 202:
		case 203:
		case 204:
		case 1:
		case 2:
		case 5:
			isNoFrame = true;
			break;
		default:
			isNoFrame = false;
			break;
		}

		return isNoFrame;
	}

	protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
	{
		if (currentSlotMachine.spinManager.inBigWin)
			return;

		foreach (var icon in iconList)
		{
			float offset = -1f;
			// Moves the icon -1 on z from OriginalPosition; StopAllAdditionalIconAnimation puts it
			// back.
			icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * offset;

			Transform frameGroup = icon.transform.Find ("WinFrame");
			if(frameGroup != null)
			{
				frameGroup.gameObject.SetActive(true);

				if(NoFrameSymbols(icon.Icon))
				{
					frameGroup.GetComponent<Animator>().Play("Room2400_WinFrame_NoStar");
				}
			}
		}
	}

	protected override void StopAllAdditionalIconAnimation()
	{
		// Resets every SlotIconManager in the scene, not only the animated ones, so icons from
		// earlier lines are restored too.
		List<SlotIconManager> allSlotIcon = GameObject.FindObjectsOfType<SlotIconManager>().ToList();

		foreach (var icon in allSlotIcon)
		{
			icon.gameObject.transform.localPosition = icon.OriginalPosition;

			Transform frameGroup = icon.transform.Find("WinFrame");
			if (frameGroup != null)
			{
				frameGroup.gameObject.SetActive (false);
			}
		}
	}
		
	public void ChangeLanguage (LanguageData data)
	{
		foreach(var language in lineLanguageObject){
			// localeCode cast to int indexes the sprite arrays, so their order must follow the
			// LocaleCode values.
			language.sprite = lineLangSprite [(int)data.localeCode];
		}
		foreach(var language in fslineLanguageObject){
			language.sprite = fslineLangSprite [(int)data.localeCode];
		}
	}
}
}
