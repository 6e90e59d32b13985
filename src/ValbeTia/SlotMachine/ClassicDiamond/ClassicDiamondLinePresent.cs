/*
 * Runs the line-by-line win presentation with symbol highlights unbound from each line: Awake
 * clears that flag after base setup, and HighlightAllLineWinSymbols(0) follows the base handling
 * of generated lines.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;


namespace ValbeTia.SlotMachine.ClassicDiamond
{
	public class ClassicDiamondLinePresent : LineByLinePresentExecutor
	{
		protected override void Awake ()
		{
			base.Awake ();
			bindSymbolHighlightWithLine = false;
		}

		protected override void HandleGeneratedLines (List<LineRenderer>[] generatedLineRenderers, LinePresentVariant variant)
		{
			base.HandleGeneratedLines (generatedLineRenderers, variant);
			HighlightAllLineWinSymbols (0);
		}

		protected override void StopExecutePresentResult ()
		{
			base.StopExecutePresentResult ();
		}
	}
}
