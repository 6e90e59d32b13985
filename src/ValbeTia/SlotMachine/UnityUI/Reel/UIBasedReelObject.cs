/*
 * Measures a UI reel from its container RectTransform and decides which symbols are visible with a
 * vertical overlap test against the container's height; the in-frame, spawn-index and
 * foreground-area overrides all rely on the symbolHeight set by the sizing step.
 */
namespace ValbeTia.SlotMachine.UnityUI.Reel {
    using System.Collections.Generic;
    using UnityEngine;

    public class UIBasedReelObject : ReelObject {
        /// <summary>
        /// Example: a container 600 high showing 3 symbols, with 5 generated ids, gives
        /// symbolHeight 200, yStartPos -300 and yTopEndPos 300 + 2*200 = 700; each symbol is as
        /// wide as the container.
        /// </summary>
        protected override void ExecuteCaptureReelSizingProperties(int symbolIdGenerateCount) {
            RectTransform containerRect = container.GetComponent<RectTransform>();
            symbolHeight = containerRect.rect.height / maxSymbolDisplay;
            yStartPos = -containerRect.rect.height / 2f;
            yTopEndPos = -yStartPos + (symbolIdGenerateCount - maxSymbolDisplay) * (symbolHeight);
            symbolSize = new Vector2(containerRect.rect.width, symbolHeight);
        }
        protected override List<ReelObjectSymbol> ExecuteGetInFrameSymbols() {
            List<ReelObjectSymbol> symbolList = new List<ReelObjectSymbol>();

            RectTransform containerRect = container.GetComponent<RectTransform>();
            for (int symbolIndex = 0; symbolIndex < symbols.Count; symbolIndex++) {
                if (IsRectTransformInFrame(symbols[symbolIndex].GetComponent<RectTransform>(), containerRect)) {
                    symbolList.Add(symbols[symbolIndex]);
                }
            }

            return symbolList;
        }
        protected override int ExecuteGetTopClosestSpawnableSymbolIndex(List<int> restrictReplaceLocationIndexes) {
            // Picks the first symbol outside the frame, or 0 when all are inside, then steps past
            // restricted indexes. Example: a first outside index of 4 with restrictions [4,5]
            // gives 5, then 6.
            int spawnIndex = 0;
            for (int symbolIndex = 0; symbolIndex < symbols.Count; symbolIndex++) {
                if (!IsRectTransformInFrame(symbols[symbolIndex].GetComponent<RectTransform>(), container.GetComponent<RectTransform>())) {
                    spawnIndex = symbolIndex;
                    break;
                }
            }

            if (restrictReplaceLocationIndexes != null) {
                bool toExit;
                // Rescans the restrictions from the start after each step, so they are honoured in
                // any order.
                do {
                    toExit = true;
                    for (int restrictReplaceLocationIndex = 0; restrictReplaceLocationIndex < restrictReplaceLocationIndexes.Count; restrictReplaceLocationIndex++) {
                        if (restrictReplaceLocationIndexes[restrictReplaceLocationIndex] == spawnIndex) {
                            spawnIndex = spawnIndex + 1;
                            toExit = false;
                            break;
                        }
                    }
                } while (!toExit);
            }


            return spawnIndex;
        }
        protected override bool ExecuteCheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol targetSymbol) {
            return IsRectTransformInFrame(targetSymbol.GetComponent<RectTransform>(), container.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Treats the target as symbolHeight tall around its local y and the holder as centred on
        /// 0. A symbol that only partly overlaps, or just touches the edge, counts as in frame:
        /// with a holder of 600 and symbolHeight 200, a centre at 400 spans 300 to 500 and counts.
        /// </summary>
        private bool IsRectTransformInFrame(RectTransform targetRect, RectTransform holderRect) {
            float holderHalfHeight = (holderRect.rect.height / 2f);
            float targetCenterPointY = targetRect.localPosition.y;
            float targetHalfHeight = symbolHeight / 2f;
            if (targetCenterPointY + targetHalfHeight >= -holderHalfHeight && targetCenterPointY - targetHalfHeight <= holderHalfHeight) {
                return true;
            }
            return false;
        }
    }
}
