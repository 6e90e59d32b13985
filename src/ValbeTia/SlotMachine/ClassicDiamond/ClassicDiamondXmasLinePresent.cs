/*
 * Behaves like ClassicDiamondLinePresent: Awake unbinds symbol highlights from lines after base
 * setup, and once the base class has handled the generated line renderers,
 * HighlightAllLineWinSymbols(0) is called.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;


namespace ValbeTia.SlotMachine.ClassicDiamond
{
	public class ClassicDiamondXmasLinePresent : LineByLinePresentExecutor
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
