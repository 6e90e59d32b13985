/*
 * Watches the reel's foreground symbols and checks the background slot just after the last one
 * applied. If that slot holds targetSymbolId, it regenerates it as replaceSymbolId in the spinning
 * state. Awake subscribes the check, and the reel's callback runs it.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

public class SymbolReelTopHider : MonoBehaviour
{
    [SerializeField]
    ReelObject reelObject;

    [SerializeField]
    int targetSymbolId = 2;

    [SerializeField]
    int replaceSymbolId = 101;

    private void Awake()
    {
        reelObject.foregroundSymbolsAppliedCallback += DoMysterySymbolReplacementChecking;
    }

    void DoMysterySymbolReplacementChecking(List<ReelObjectSymbol> symbolList)
    {
        // One past the background index of the last symbol in the list, so the list must not be
        // empty. For example, a last symbol at background index 3 means slot 4 is checked. A
        // lookup of -1 gives 0, and the method stops.
        var posIndex = reelObject.GetSymbolBackgroundPosIndex(symbolList[symbolList.Count - 1]) + 1;

        if (posIndex == 0)
        {
            return;
        }

        // The bounds check comes first, so the background lookup never reads past the end of the
        // background list.
        if (posIndex < reelObject.GetBackgroundSymbolObjectsCount()
            && reelObject.GetBackgroundSymbolObject(posIndex).Id == targetSymbolId
            )
        {
            reelObject.GenerateSymbol(
                    replaceSymbolId,
                    posIndex,
                    ReelObject.GenerateSymbolVariant.Replace,
                    ReelSymbolState.Spining, -1, Vector2.zero
                );
        }
    }
}
