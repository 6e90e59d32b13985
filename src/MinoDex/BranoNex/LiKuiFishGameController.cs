/*
 * Subclasses FishGameController and overrides CallFishInit so that it fills the shared static
 * FishGameInfo.groupInfo with a fixed table mapping keys 1 through 9 to set integers.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
namespace MinoDex.BranoNex
{
    public class LiKuiFishGameController:FishGameController
    {
        public LiKuiFishGameController():base()
        { }
        public override void CallFishInit()
        {
            // Replacing the dictionary drops earlier entries, so calling this again does not make
            // the Add calls below throw on duplicate keys.
            FishGameInfo.groupInfo = new Dictionary<int, int>();
            FishGameInfo.groupInfo.Add(1, 1);
            FishGameInfo.groupInfo.Add(2, 4);
            FishGameInfo.groupInfo.Add(3, 4);
            FishGameInfo.groupInfo.Add(4, 4);
            FishGameInfo.groupInfo.Add(5, 6);
            FishGameInfo.groupInfo.Add(6, 157);
            FishGameInfo.groupInfo.Add(7, 164);
            FishGameInfo.groupInfo.Add(8, 192);
            FishGameInfo.groupInfo.Add(9, 111);
        }
    }
}
