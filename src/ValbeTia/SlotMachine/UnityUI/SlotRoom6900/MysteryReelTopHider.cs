/*
 * Each time the reel applies foreground symbols, checks the background slot just past the last
 * applied symbol. If that slot holds the mystery symbol id, it is regenerated as id 101 in the
 * spinning state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class MysteryReelTopHider : MonoBehaviour
    {
        [SerializeField] ReelObject reelObject;
        [SerializeField] int mysterySymbolId = 2;

        private void Awake()
        {
            reelObject.foregroundSymbolsAppliedCallback += DoMysterySymbolReplacementChecking;
        }

        private void DoMysterySymbolReplacementChecking(List<ReelObjectSymbol> symbolList)
        {
            int backgroundPosIndex = reelObject.GetSymbolBackgroundPosIndex(symbolList[symbolList.Count - 1]) + 1;
            // A position index of -1 becomes 0 here and ends the check. For example, index 3
            // checks slot 4, which is skipped when 4 is not below the background count.
            if (backgroundPosIndex == 0)
            {
                return;
            }
            if (backgroundPosIndex < reelObject.GetBackgroundSymbolObjectsCount())
            {
                if (reelObject.GetBackgroundSymbolObject(backgroundPosIndex).Id == mysterySymbolId)
                {
                    reelObject.GenerateSymbol(101, backgroundPosIndex, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Spining, -1, default(Vector2));
                }
            }
        }
    }
}
