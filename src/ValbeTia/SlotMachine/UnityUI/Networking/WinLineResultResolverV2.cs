/*
 * Converts the WinResult array of a spin response into one WinLineSetformat per entry. Each set
 * holds one WinLineFormat per pipe-separated item of the entry's Result text, tagged with the
 * entry's Set.
 */
using System;
using SimpleJSON;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
	/// <summary>
	/// Default <see cref="CustomWinLineResultResolver"/> for 2dx module.
	/// </summary>
	public class WinLineResultResolverV2 : CustomWinLineResultResolver
	{
		public override NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat[] ExecuteResolveWinLineData(JSONNode response, string overrideResponseKey = "")
		{
			JSONArray winLineContainers = response["WinResult"].AsArray;

			// Only the first entry's Result is checked. If it is empty, an empty array is returned
			// even when later entries hold data.
			if (winLineContainers.Count == 0 || winLineContainers[0]["Result"] == string.Empty) {
				return new NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat[0];
			}

			NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat [] winLineSets = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat[winLineContainers.Count];

			for (int setIter = 0; setIter < winLineContainers.Count; setIter++) {
				string[] winLineArray = winLineContainers[setIter]["Result"].ToString().Replace("\"", string.Empty).Split('|');
				int setIndex = int.Parse(winLineContainers[setIter]["Set"]);

				NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineFormat[] winLineFormats = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineFormat[winLineArray.Length];

				for (int winLineIter = 0; winLineIter < winLineArray.Length; winLineIter++) {
					// Each item needs at least three comma-separated ints. For example, "3,5,120"
					// passes 3, 5 and 120 as the first, third and fourth constructor arguments,
					// with zeros and null for the rest. Fewer parts throw
					// IndexOutOfRangeException.
					string[] winStrings = winLineArray[winLineIter].Split(',');

					winLineFormats[winLineIter] = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineFormat(
						int.Parse(winStrings[0])
						,0,
						int.Parse(winStrings[1]),
						int.Parse(winStrings[2])
						,0, null
					);
				}

				winLineSets[setIter] = new NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat(setIndex,winLineFormats);
			}

			return winLineSets;
		}

	}
}
