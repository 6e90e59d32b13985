/*
 * Holds two static lookup tables that stay null until Init fills them with fixed values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
  public static class FishGameInfo
  {
    public static Dictionary<int, int> groupInfo { get; private set; }
    public static Dictionary<string, int[]> routeOffsetRange { get; private set; }

    /// <summary>
    /// Builds fresh dictionaries on each call, so calling it again replaces the tables instead of
    /// failing on duplicate keys.
    /// </summary>
    public static void Init()
    {
      groupInfo = new Dictionary<int, int>();
      routeOffsetRange = new Dictionary<string, int[]>();

      groupInfo.Add(1, 1);
      groupInfo.Add(2, 4);
      groupInfo.Add(3, 4);
      groupInfo.Add(4, 4);
      groupInfo.Add(5, 10);
      groupInfo.Add(6, 2);
      groupInfo.Add(21, 68);
      groupInfo.Add(22, 118);

      routeOffsetRange.Add("r1", new int[] { -1, 1 });
    }
  }
}
