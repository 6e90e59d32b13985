/*
 * Converts the WinResult array of a spin response into one WinScatterSetFormat per entry. Each set
 * holds one WinScatterFormat built from each pipe-separated item of the entry's SResult text,
 * tagged with the entry's Set.
 */
using System;
using ValbeTia.Utils;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
	/// <summary>
	/// Default <see cref="CustomWinScatterResultResolver"/> for 2dx module.
	/// </summary>
	public class WinScatterResultResolverV2 : CustomWinScatterResultResolver {

		public override NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[] ExecuteResolverWinScatterData(JSONNode response, string overrideResponseKey = "")
		{
			JSONArray winContainer = response["WinResult"].AsArray;

			// A missing or empty SResult on the first entry yields an empty array, and later
			// entries are not checked here.
			if (winContainer.Count == 0 || winContainer[0]["SResult"] == string.Empty || winContainer[0]["SResult"] == null) {
				return new NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[0];
			}

			NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[] winScatterSets = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[winContainer.Count];

			for (int setIter = 0; setIter < winContainer.Count; setIter++) {
				// Quotes from the JSON text are stripped before splitting on '|'.
				string[] winScatterArray = winContainer[setIter]["SResult"].ToString().Replace("\"", string.Empty).Split('|');
				int setIndex = int.Parse(winContainer [setIter] ["Set"]);

				NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterFormat[] winScatterFormats = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterFormat[winScatterArray.Length];

				for (int winScatterIter = 0; winScatterIter < winScatterArray.Length; winScatterIter++) {
					// For "2,9,50", the format gets {9} as a one-element array, then 50, then 2
					// twice, then 0. Item parts beyond the third are ignored.
					string[] winStrings = winScatterArray [winScatterIter].Split (',');

					winScatterFormats [winScatterIter] = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterFormat (
						new int[]{int.Parse (winStrings [1])},
						int.Parse (winStrings [2]),
						int.Parse (winStrings [0]),
						int.Parse (winStrings [0]),
						0
					);
				}

				winScatterSets [setIter] = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat (setIndex, winScatterFormats);
			}

			return winScatterSets;
		}
	}
}
