// Joined from MinoDex.BranoNex.FishGameInfo (the family copy of the shared fish framework), namespace changed to MinoDex.Fish5.
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish5
{
	/// <summary>
	/// Static lookup tables; Init must run before any read, and calling it again replaces both
	/// dictionaries with fresh ones.
	/// </summary>
	public static class FishGameInfo
	{
		public static Dictionary<int, int> groupInfo;
		public static Dictionary<string, int[]> routeOffsetRange;

		public static void Init()
		{
			groupInfo = new Dictionary<int, int> ();
			routeOffsetRange = new Dictionary<string, int[]> ();

			groupInfo.Add (1, 1);
			groupInfo.Add (2, 4);
			groupInfo.Add (3, 4);
			groupInfo.Add (4, 4);
			groupInfo.Add (5, 6);

			// Groups 6 to 9 map to much larger counts than groups 1 to 5.
			groupInfo.Add (6, 157);
			groupInfo.Add (7, 164);
			groupInfo.Add (8, 192);
			groupInfo.Add (9, 105);

			routeOffsetRange.Add ("r1", new int[]{ -1, 1 });
		}
	}
}
