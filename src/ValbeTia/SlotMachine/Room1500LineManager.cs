/*
 * Presents wins for this room by showing a child named "frame" on winning symbols and payout text,
 * instead of per-line objects. Awake builds the reels grid [col][row] from the slot machine's
 * size, and ResetWinningSymbols walks that grid to hide frames. ResetLineChecking hides frames
 * before the base reset. StopAllAdditionalIconAnimation resets every SlotIconManager found in the
 * scene, restoring its original position and hiding its frame.
 */
using ValbeTia.SlotMachine;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
public class Room1500LineManager : LineManagerV3
{
	[Space(10)]
	public GameObject masterLine;
	public GameObject reelObject;

	/// <summary>
	/// base.Awake is not called; the fields this class uses are set here instead.
	/// </summary>
	protected override void Awake()
	{
		if (fiveOfKind != null) {
			fiveOfKind.SetActive (false);
		}
		currentSlotMachine = GetComponent<SlotMachineCore>();
		reelSpinManager = GetComponent<ReelSpinManager>();
		lineReference = currentSlotMachine.LineDefinition();

		// Each column gets Rows slots, filled by LinkReelManagerRowsData.
		reels = new GameObject[currentSlotMachine.Cols()][];
		for (int i = 0; i < currentSlotMachine.Cols(); i++)
		{
			reels[i] = new GameObject[currentSlotMachine.Rows()];
			LinkReelManagerRowsData(i, ref reels[i]);
		}
	}

    protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
    {
        Debug.Log("show pay out text");
		// A positive direction anchors the payout text at column 0, otherwise at column 4.
		// lineReference[line][dirIndex] gives the line's row in that column.
		var dirIndex = winningLine.Direction > 0 ? 0 : 4;
        payout.DisplayPayoutAt((int)winningLine.CoinWon, dirIndex, lineReference[winningLine.Line][dirIndex]);
    }

    protected override void DisableAllLines()
	{
		OnCleanUp();
        base.DisableAllLines();
        
    }

	public override void ResetWinningSymbols()
	{
		for (int col = 0; col < currentSlotMachine.Cols(); col++)
		{
			for (int row = 0; row < currentSlotMachine.Rows(); row++)
			{
                // Assumes every icon in the grid has a "frame" child.
                reels[col][row].transform.Find("frame").gameObject.SetActive(false);
            }
		}
	}

	protected override float WinlineShowDelay()
	{
		return 4f;
	}

	public override void ResetLineChecking()
	{
		ResetWinningSymbols();
		base.ResetLineChecking();
	}

	protected override void StopAllAdditionalIconAnimation()
	{
		SlotIconManager[] allSIM = FindObjectsOfType<SlotIconManager> ();
		foreach (SlotIconManager eachSIM in allSIM) {
			eachSIM.transform.localPosition = eachSIM.OriginalPosition;
			var frameOBj = eachSIM.transform.Find ("frame");
			if (frameOBj != null) {
				frameOBj.gameObject.SetActive(false);
			}
		}
	}

    protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
    {
        foreach (SlotIconManager slotIcon in iconList)
		{
			var setIndex = -1;

			// Moves the icon one unit along negative z from its original position.
			slotIcon.transform.localPosition = slotIcon.OriginalPosition + (Vector3.forward * setIndex);

			// Icons 1 and 4 never get a frame. Frames appear only on winning icons with ids 101 to
			// 106.
			if (!(slotIcon.Icon == 1 || slotIcon.Icon == 4))
			{
				var symbolFrame = slotIcon.transform.Find("frame");
				if (symbolFrame != null && slotIcon.isWinningSymbol &&slotIcon.Icon > 100 && slotIcon.Icon <  107){
					symbolFrame.gameObject.SetActive (true);
					var symbolAnim = symbolFrame.GetComponent<tk2dSpriteAnimator> ();
					if (symbolAnim != null) {
						symbolAnim.StopAndResetFrame();
						symbolAnim.Play ();
					}
				}
			}
		}
    }

    public override float CheckFiveOfAKind (List<WinningSymbol> winningSymbolList)
	{
		if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {

            return FiveOfKindAnimation();
        }
		return 0f;
	}

    /// <summary>
    /// Resets scale and position, shows the effect for 1.2s, and returns 1.2 as the caller's wait.
    /// </summary>
    protected override float FiveOfKindAnimation()
    {
        float waitTime = 1.2f;
        fiveOfKind.transform.localScale = Vector3.one;
		fiveOfKind.transform.localPosition = Vector3.zero;
        fiveOfKind.SetActive(true);
        LeanTween.delayedCall(waitTime, () =>
        {
            fiveOfKind.SetActive(false);
        });
        
        return waitTime;
    }
}
}
