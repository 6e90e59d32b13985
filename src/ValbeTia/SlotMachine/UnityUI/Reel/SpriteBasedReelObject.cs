/*
 * Lays out a reel of plain-Transform symbols inside a fixed area and decides which symbols are in
 * view by their local y position. Sizing splits the area height evenly among the visible slots.
 * The in-frame test counts any partial overlap with the area, and it drives both the list of
 * visible symbols and the choice of the next symbol to respawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class SpriteBasedReelObject : ReelObject
    {
        [SerializeField] private Vector2 reelAreaSize;

        /// <summary>
        /// Example: an area of (200, 600), 3 visible slots and 5 generated ids give symbolHeight
        /// 200, yStartPos -300, yTopEndPos 300 + 2 × 200 = 700, and a symbolSize of (200, 200).
        /// </summary>
        protected override void ExecuteCaptureReelSizingProperties(int symbolIdGenerateCount)
        {
            // get symbol height by dividing y reel size with max symbol display
            symbolHeight = reelAreaSize.y / maxSymbolDisplay;
            // get ystartpos by using negative y of yreelsize divided by 2
            yStartPos = -reelAreaSize.y / 2f;
            // get ytopendpos by (-ystartpos) + (symbolGenerateCount - maxSymbolDisplay) * symbolHeight
            yTopEndPos = (-yStartPos) + ((symbolIdGenerateCount - maxSymbolDisplay) * symbolHeight);
            // get symbol size by ReelSize y divided with counter and xreel Size
            symbolSize = new Vector2(reelAreaSize.x, symbolHeight);
        }

        protected override List<ReelObjectSymbol> ExecuteGetInFrameSymbols()
        {
            List<ReelObjectSymbol> inFrameSymbols = new List<ReelObjectSymbol>();
            for (int i = 0; i < symbols.Count; i++)
            {
                if (IsTransformInFrame(symbols[i].GetComponent<Transform>()))
                {
                    inFrameSymbols.Add(symbols[i]);
                }
            }

            return inFrameSymbols;
        }

        /// <summary>
        /// Takes the first symbol in list order that is out of frame, or index 0 if all are in
        /// frame. It then steps past restricted indexes until it lands on one that is not
        /// restricted. Example: first out of frame is 2 and the restricted list is [2, 3], so the
        /// result is 4.
        /// </summary>
        protected override int ExecuteGetTopClosestSpawnableSymbolIndex(List<int> restrictReplaceLocationIndexes)
        {
            int topClosestSymbolIndex = 0;
            for (int i = 0; i < symbols.Count; i++)
            {
                if (!IsTransformInFrame(symbols[i].GetComponent<Transform>()))
                {
                    topClosestSymbolIndex = i;
                    break;
                }
            }

            if (restrictReplaceLocationIndexes != null)
            {
                bool found;
                do
                {
                    found = true;
                    for (int i = 0; i < restrictReplaceLocationIndexes.Count; i++)
                    {
                        if (restrictReplaceLocationIndexes[i] == topClosestSymbolIndex)
                        {
                            topClosestSymbolIndex++;
                            found = false;
                            break;
                        }
                    }
                } while (!found);
            }

            return topClosestSymbolIndex;
        }

        protected override void OnSymbolGenerated(ReelObjectSymbol symbolObject)
        {
            // Generated symbols have any RectTransform destroyed, so they are handled as plain
            // Transforms.
            if (symbolObject.GetComponent<RectTransform>() != null)
            {
                Destroy(symbolObject.GetComponent<RectTransform>());
            }
        }

        protected override bool ExecuteCheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol targetSymbol)
        {
            return IsTransformInFrame(targetSymbol.transform);
        }

        /// <summary>
        /// A symbol counts as in frame when any part of it overlaps the area, edges included.
        /// Example: an area height of 600 and a symbolHeight of 200 accept local y values from -400
        /// to 400.
        /// </summary>
        private bool IsTransformInFrame(Transform targetTransform)
        {
            float halfHeight = reelAreaSize.y / 2f;
            float yTransform = targetTransform.localPosition.y;
            
            float halfSymbolHeight = symbolHeight / 2f;

            if (yTransform + halfSymbolHeight >= -halfHeight && 
                yTransform - halfSymbolHeight <= halfHeight)
            {
                return true;
            }

            return false;
        }
    }
}
