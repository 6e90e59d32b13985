/*
 * Turns the GameResult array of a spin response into ReelResultData. Each entry's pipe- and
 * comma-separated Result text becomes a jagged int grid, and an optional Hit text is parsed the
 * same way. Both grids pass through CommonFunction.ReverseArrayDirection, and each pair is stored
 * with that entry's Set and State.
 */
using System;
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using SimpleJSON;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
	/// <summary>
	/// Default <see cref="CustomReelResultResolver"/> for 2dx module.
	/// </summary>
	public class ReelResultResolverV2 : CustomReelResultResolver {

		public override ReelResultData ExecuteResolveReelData(JSONNode response, string overrideResponseKey = "")
		{
			JSONArray reelResultContainer = response["GameResult"].AsArray;
			ReelResultData.ReelData[] reelDatas = new ReelResultData.ReelData[reelResultContainer.Count];
			
			for (int reelIter = 0; reelIter < reelResultContainer.Count; reelIter++) {
				// ToString returns the node as JSON text, so the quotes are stripped before
				// splitting. For example, "1,2,3|4,5,6" becomes [[1,2,3],[4,5,6]], and any
				// non-numeric piece makes int.Parse throw.
				string[] symbolSetArray = reelResultContainer[reelIter]["Result"].ToString().Replace("\"", string.Empty).Split('|');
				int[][] rawReelResult = new int[symbolSetArray.Length][];

				for(int symbolSetIter = 0 ; symbolSetIter < symbolSetArray.Length ; symbolSetIter++)
				{
					string[] symbolResult = symbolSetArray[symbolSetIter].Split(',');
					rawReelResult[symbolSetIter] = new int[symbolResult.Length];

					for(int symbolIter = 0 ; symbolIter < symbolResult.Length ; symbolIter++)
					{
						rawReelResult[symbolSetIter][symbolIter] = int.Parse(symbolResult[symbolIter]);
					}
				}

				// Stays null when an entry has no Hit text, and the ReelData is then built with a
				// null hit grid.
				int[][] rawReelHit = null;

				if(!String.IsNullOrEmpty(reelResultContainer[reelIter]["Hit"]))
				{
					symbolSetArray = reelResultContainer[reelIter]["Hit"].ToString().Replace("\"", string.Empty).Split('|');
					rawReelHit = new int[symbolSetArray.Length][];
					
					for(int symbolSetIter = 0 ; symbolSetIter < symbolSetArray.Length ; symbolSetIter++)
					{
						string[] symbolHit = symbolSetArray[symbolSetIter].Split(',');
						rawReelHit[symbolSetIter] = new int[symbolHit.Length];
						
						for(int symbolIter = 0 ; symbolIter < symbolHit.Length ; symbolIter++)
						{
							rawReelHit[symbolSetIter][symbolIter] = int.Parse(symbolHit[symbolIter]);
						}
					}

					rawReelHit = CommonFunction.ReverseArrayDirection(rawReelHit);
				}

				// The hit grid already went through ReverseArrayDirection above, so only the
				// result grid is passed through it here.
				reelDatas[reelIter] = new ReelResultData.ReelData((int)reelResultContainer[reelIter]["Set"], (int)reelResultContainer[reelIter]["State"], CommonFunction.ReverseArrayDirection(rawReelResult),rawReelHit);
			}
			
			return new ReelResultData(reelDatas);
		}
	}
}
