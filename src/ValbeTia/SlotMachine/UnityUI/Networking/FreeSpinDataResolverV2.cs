/*
 * Builds FreeSpinData from a spin response. Top-level fields fill the mode, type and spin counts.
 * The FSState node may be an object or a JSON string, and it is walked after those fields. Known
 * keys in it override the counts or set the average line bet, and all other keys go into a string
 * dictionary. If FSState is empty or cannot be read, only the top-level fields are returned.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public class FreeSpinDataResolverV2 : CustomFreeSpinDataResolver
    {
        public override SlotDataController.FreeSpinData ExecuteResolveFreeSpinData(JSONNode response, string overrideResponseKey = "")
        {
            SlotDataController.FreeSpinData freeSpinData = new SlotDataController.FreeSpinData();
            Dictionary<string, string> fsStateDataDict = new Dictionary<string, string>();

            freeSpinData.mode              = response["CurrentMode"].AsInt;
            freeSpinData.freeType          = response["FreeType"].AsInt;
            freeSpinData.freeSpinTotalCount   = response["TotalFreeSpins"].AsInt;
            freeSpinData.freeSpinExecutedCount = response["CurrentFreeSpins"].AsInt;
            var fsState = response["FSState"];
            // An empty non-string node holds no state. A string is let through because it may hold
            // encoded JSON.
            if (fsState.Count == 0 && !fsState.IsString) return freeSpinData;

            // Parses the node's string content so that it can be walked as key/value pairs.
            if(!fsState.IsObject)
                fsState = JSONNode.Parse(fsState.Value.ToString());
            if (fsState == null) return freeSpinData;
            
            foreach (var stateData in fsState)
            {
                // These keys are assigned after the top-level reads, so values inside FSState win
                // over the top-level counts.
                if(stateData.Key == "TotalFreeSpins")
                    freeSpinData.freeSpinTotalCount = stateData.Value.AsInt;
                else if (stateData.Key == "CurrentFreeSpins")
                    freeSpinData.freeSpinExecutedCount = stateData.Value.AsInt;
                else if (stateData.Key == "AvgLineBet")
                    freeSpinData.averageLineBet = stateData.Value.AsInt;
                else
                {
                    // Values are stored as their JSON text, so nested objects are kept whole.
                    fsStateDataDict.Add(stateData.Key, stateData.Value.ToString());
                }
            }

            // Both early returns skip this assignment and leave freeSpinStateData unset.
            freeSpinData.freeSpinStateData = fsStateDataDict;
            return freeSpinData;
        }
    }
}
