/*
 * After a reel applies its foreground symbols, looks at the background symbol just past the last
 * one and may swap it for another symbol id. Awake subscribes to every reel's
 * foregroundSymbolsAppliedCallback, and each callback runs DoSymbolReplacementChecking for its own
 * reel. That method finds the position, looks up a matching rule with GetReplaceProperties, and
 * regenerates the symbol in place with the Replace variant.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ReelTopSymbolReplacer : MonoBehaviour
    {

        /// <summary>
        /// One rule: a background symbol whose id is targetSymbolId is replaced by
        /// destinatedSymbolId.
        /// </summary>
        [System.Serializable]
        public class ReplaceProperties
        {
            public int targetSymbolId;
            public int destinatedSymbolId;
        }

        #region inspector
        [SerializeField]
        private ReelController reelController;
        [SerializeField]
        private ReplaceProperties[] replacePropertieses;
        #endregion

        private void Awake()
        {
            if (reelController == null) reelController = FindObjectOfType<ReelController>();

            ReelObject[] reelObjects = reelController.GetReelObjects();
            for (int lp = 0; lp < reelObjects.Length; lp++)
            {
                // The loop variable lp is shared by every lambda. With 5 reels and no copy, each
                // callback would read reelObjects[5] once the loop ended.
                int curIndex = lp;
                reelObjects[lp].foregroundSymbolsAppliedCallback += (x) =>
                    {
                        DoSymbolReplacementChecking(reelObjects[curIndex], x);
                    };
            }
        }

        void DoSymbolReplacementChecking(ReelObject reelObject, List<ReelObjectSymbol> symbolList)
        {
            // The position just past the list's last symbol. If that symbol sits at background
            // index 3, index 4 is checked.
            int backgroundPosIndex = (reelObject.GetSymbolBackgroundPosIndex(symbolList[symbolList.Count - 1]) + 1);
            // A result of 0 means the lookup returned -1, so the symbol was not found. An index at
            // or past the count has nothing after it.
            if (backgroundPosIndex == 0 || backgroundPosIndex >= reelObject.GetBackgroundSymbolObjectsCount() )
            {
                return;
            }

            ReplaceProperties properties = GetReplaceProperties(reelObject.GetBackgroundSymbolObject(backgroundPosIndex).Id);
            if(properties != null)
            {
                reelObject.GenerateSymbol(properties.destinatedSymbolId, backgroundPosIndex, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Spining, -1, Vector2.zero);
            }
        }

        ReplaceProperties GetReplaceProperties(int evaluateId)
        {
            // Linear search. With duplicate target ids, the first rule wins.
            for (int lp = 0; lp < replacePropertieses.Length; lp++)
            {
                if(replacePropertieses[lp].targetSymbolId == evaluateId)
                {
                    return replacePropertieses[lp];
                }
            }

            return null;
        }
    }
}
