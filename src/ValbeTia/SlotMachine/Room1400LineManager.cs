/*
 * Drives win-line display for this room. Each index of reelsSymbols and reelsLine stands for one
 * payline: a marker sprite, plus a line object that is switched on or off. A marker is dimmed to
 * half alpha when it is not highlighted and restored to full alpha when its line is shown.
 * DisplayAllWinLine dims every marker, lights only the winning lines, and passes each line's hit
 * symbols to the icon animation. The five-of-a-kind check and the early exit both read
 * totalWinOfAKind from the spin manager's slot data.
 */
using ValbeTia.SlotMachine;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
public class Room1400LineManager : LineManagerV3
{
	/// <summary>
	/// Runs the base cleanup, then restores every marker to full alpha and hides each line object.
	/// reelsLine is read with the same index as reelsSymbols, so it must be at least as long.
	/// </summary>
	protected override void DisableAllLines()
	{
		OnCleanUp();
		for (int i = 0; i < reelsSymbols.Length; i++)
		{
			if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
            {
                // Only alpha changes; the sprite's RGB tint is carried over unchanged.
                Color Yellow = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(Yellow.r, Yellow.g, Yellow.b, 1f);
            }
                
            if (reelsLine[i] != null)
            {
                reelsLine[i].SetActive(false);
            }
                
		}
	}

	/// <summary>
	/// Dims every marker except index i to half alpha, leaving marker i as it is, and activates
	/// line object i.
	/// </summary>
	protected override void ShowCurrentWinLine(int i)
	{
		Debug.Log("Show Current Win Line " + i);
		for (int j = 0; j < reelsSymbols.Length; j++)
		{
			if (reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i)
			{
				Color Yellow = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(Yellow.r, Yellow.g, Yellow.b, 0.5f);
			}
			
            if (reelsLine!= null && reelsLine.Length > 0)
            {
                reelsLine[i].SetActive(true);
            }
		}
	}

	protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
	{
		// A zero of-a-kind count leaves all markers untouched and animates nothing.
		if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0) {
			return;
		}
		List<SlotIconManager> hitSymbolsToAnimate = new List<SlotIconManager> ();
		Debug.Log ("Total Win line count: " +  winLines.Count);
		for (int i = 0; i < reelsSymbols.Length; i++)
		{
			if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
				Color yellow = reelsSymbols[i].GetComponent<tk2dSprite> ().color;
				reelsSymbols [i].GetComponent<tk2dSprite> ().color = new Color (yellow.r, yellow.g, yellow.b, 0.5f);
			}
		}
		foreach (WinningLine wLine in winningLineList)
		{
			hitSymbolsToAnimate.Clear();
			int line = wLine.Line;

			// Marker highlighting and the line object depend on UseNumberGlow, but the hit symbols
			// below are animated either way.
			if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null) {
				Color yellow = reelsSymbols[line].GetComponent<tk2dSprite> ().color;
				reelsSymbols[line].GetComponent<tk2dSprite> ().color = new Color (yellow.r, yellow.g, yellow.b, 1f);
                reelsLine[line].SetActive(true);
			}

			// The line index, symbol count and direction pick the hit symbols, which are animated
			// in display-all mode.
			hitSymbolsToAnimate = GetHitSymbolsToAnimate(line, wLine.NumberOfSymbol, wLine.Direction);
			AdditionalIconAnimation(hitSymbolsToAnimate, line, true);
		}
	}

    protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
    {
        payout.DisplayPayoutAt(lineReference, winningLine);
    }

	public override float CheckFiveOfAKind (List<WinningSymbol> winningSymbolList)
	{
		// Plays the animation only for an exact count of 5 when a fiveOfKind object exists. The
		// returned duration becomes the caller's wait; otherwise the wait is 0.
		if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
			return FiveOfKindAnimation();
		}
		return 0f;
	}

    protected override float WinlineShowDelay()
    {
        return 3.1f;
    }

}
}
