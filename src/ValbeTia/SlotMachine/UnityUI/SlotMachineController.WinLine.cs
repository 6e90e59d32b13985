/*
 * Turns the server's win line and scatter results into presentation data and drives a
 * WinPresentController to show them. ProcessWinLineNetworkRequest converts each reel set's network
 * formats into line and scatter show-property sets and keeps them in a PendingShowLineProperties.
 * PresentWinLines hands those sets to the controller, and the query methods read totals, counts
 * and hit positions from the same pending data. Setup must run first so the controller has reel
 * counts, line definitions, symbol lookups and the callbacks for each line appearing and for the
 * presentation completing.
 */
using OneSDK.Slot;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils.Event;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        public partial class WinLineHandler : FlowExecutor
        {
            [SerializeField]
            private WinPresentController lineController;
            /// <summary>
            /// Null until the first network result is processed; each ProcessWinLineNetworkRequest
            /// call replaces it.
            /// </summary>
            private PendingShowLineProperties pendingShowLineProperties;
            /// <summary>
            /// Kept so PresentWinLines can report completion itself when there is nothing to show.
            /// </summary>
            private Action onLinePresentCompletedCallback;
            private Action<LinePresentVariant, WinPresentController.WinShowPropertiesSet.Properties[], WinPresentController.WinSymbolProperties[][]>
                onLinePresentExecutorPresentedLineAppearedCallback;

            public void Setup(int[] totalReelCounts, LineController.LinePropertiesHandler.LineProperties[] lineProperties,
                int[] wildIds, AcquireAllSymbolIdFunction acquireAllSymbolIdFunction,
                SymbolPosAcquireFunction symbolPosAcquireFunction, IsTargetedSymbolCheckingFunction isTargetedSymbolCheckingFunction,
                SymbolObjectAcquireFunction symbolObjectAcquireFunction, Action onLinePresentCompletedCallback,
                Func<int, List<ReelObjectSymbol>> getAllSymbolObjectsAction,
                Action<LinePresentVariant, WinPresentController.WinShowPropertiesSet.Properties[], 
                    WinPresentController.WinSymbolProperties[][]> onLinePresentExecutorPresentedLineAppearedCallback,
                Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction)
            {
                this.onLinePresentCompletedCallback = onLinePresentCompletedCallback;
                this.onLinePresentExecutorPresentedLineAppearedCallback = onLinePresentExecutorPresentedLineAppearedCallback;
                if (lineController == null)
                {
                    Debug.LogError("win present controller is missing!");
                }
                // The line count passed is the number of line definitions, and the definitions
                // themselves go in a one-element object array.
                lineController.Setup(lineProperties.Length, totalReelCounts, wildIds, new object[] { lineProperties });
                lineController.SetupActions(acquireAllSymbolIdFunction,
                    symbolPosAcquireFunction, isTargetedSymbolCheckingFunction,
                    symbolObjectAcquireFunction, getAllSymbolObjectsAction, setBackgroundSymbolStateAction);
                // Registers the local wrapper instead of the caller's appeared callback so
                // Spin_WinLine_LineShown is raised for each appearing line; completion goes
                // straight to the caller's callback.
                lineController.SetupCallbacks(OnPresentExecutorPresentedLineAppeared, onLinePresentCompletedCallback);
            }

            public void UpdateTotalReelsCount(int[] data)
            {
                lineController.UpdateTotalReelsCount(data);
            }

            public void RegisterLineExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callback)
            {
                lineController.RegisterExecutorEvent(eventType, callback);
            }

            public int TotalLines()
            {
                return lineController.GetTotalLinesCount();
            }

            public List<Vector2> GetHittedLocationIndex(int reelSetIndex)
            {
                // Needs pending data holding a set for this reel set index;
                // GetLinePresentPropertiesSet returns null otherwise, and reading properties then
                // throws.
                return lineController.EvaluateHittedSymbolLocationIndex(
                    reelSetIndex, pendingShowLineProperties.GetLinePresentPropertiesSet(reelSetIndex).properties);
            }

            public List<Vector2>[] GetHittedLocationIndexes()
            {
                // One entry per pending line set, in the server's order, each evaluated with that
                // set's own reel set index.
                var poses = new List<Vector2>[pendingShowLineProperties.linePresentPropertiesSet.Length];
                for (int i = 0; i < poses.Length; i++)
                {
                    var lineProps = pendingShowLineProperties.linePresentPropertiesSet[i];
                    poses[i] = lineController.EvaluateHittedSymbolLocationIndex(lineProps.reelSetIndex, lineProps.properties);
                }
                return poses;
            }

            /// <summary>
            /// Both arrays must be non-null; an empty array just yields no sets. Each network line
            /// or scatter record maps field for field, so the pending data keeps the response's
            /// grouping by reel set.
            /// </summary>
            public void ProcessWinLineNetworkRequest(NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat[] networkWinLineSetFormat,
                NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[] networkWinScatterSetFormat)
            {
                var linePresentPropertiesSet = new WinPresentController.WinShowPropertiesSet[networkWinLineSetFormat.Length];
                for (int i = 0; i < networkWinLineSetFormat.Length; i++)
                {
                    var properties = new WinPresentController.WinShowPropertiesSet.Properties[networkWinLineSetFormat[i].winLineFormat.Length];
                    for (int j = 0; j < networkWinLineSetFormat[i].winLineFormat.Length; j++)
                    {
                        var format = networkWinLineSetFormat[i].winLineFormat[j];
                        properties[j] = new WinPresentController.WinShowPropertiesSet.Properties(
                                format.lineIndex, format.direction,
                                format.symbolId, format.coinsWin, format.symbolCount, format.specificPoses);
                    }
                    linePresentPropertiesSet[i] = new WinPresentController.WinShowPropertiesSet(
                                networkWinLineSetFormat[i].reelSetIndex, properties);
                }
                var scatterPresentPropertiesSet = new WinPresentController.WinScatterShowPropertiesSet[networkWinScatterSetFormat.Length];
                for (int i = 0; i < networkWinScatterSetFormat.Length; i++)
                {
                    var properties = new WinPresentController.WinScatterShowPropertiesSet.Properties[networkWinScatterSetFormat[i].winScatterFormat.Length];
                    for (int j = 0; j < networkWinScatterSetFormat[i].winScatterFormat.Length; j++)
                    {
                        var format = networkWinScatterSetFormat[i].winScatterFormat[j];
                        properties[j] = new WinPresentController.WinScatterShowPropertiesSet.Properties(
                                format.symbolIds, format.symbolCount, format.coinsWin, format.direction);
                    }
                    scatterPresentPropertiesSet[i] = new WinPresentController.WinScatterShowPropertiesSet(
                        networkWinScatterSetFormat[i].reelSetIndex, properties);
                }

                // Built only after both conversions finish, then replaces the previous pending
                // data in a single assignment.
                pendingShowLineProperties = new PendingShowLineProperties(linePresentPropertiesSet,
                    scatterPresentPropertiesSet);
            }

            public void PresentWinLines(LinePresentVariant variant)
            {
                // With pending data, completion is left to the controller's callback registered in
                // Setup; without it, the completion callback runs at once so the caller's flow
                // still moves on.
                if (pendingShowLineProperties != null)
                {
                    lineController.PresentWin(pendingShowLineProperties.linePresentPropertiesSet,
                        pendingShowLineProperties.scatterPresentPropertiesSet, variant);
                    return;
                }
                if (onLinePresentCompletedCallback != null)
                    onLinePresentCompletedCallback();
            }

            public bool HaveShowLineProperties()
            {
                return pendingShowLineProperties != null;
            }

            public int ShowLinePropertiesCount()
            {
                if (pendingShowLineProperties == null)
                    return 0;
                // Reports the largest number of line wins in any one reel set, not the sum, and
                // ignores scatters; sets holding 3 and 5 lines give 5.
                int biggestCount = 0;
                for (int i = 0; i < pendingShowLineProperties.linePresentPropertiesSet.Length; i++)
                {
                    if (pendingShowLineProperties.linePresentPropertiesSet[i].properties.Length > biggestCount)
                        biggestCount = pendingShowLineProperties.linePresentPropertiesSet[i].properties.Length;
                }
                return biggestCount;
            }

            public bool IsPendingWinLineWin()
            {
                // True when any line or scatter set exists, even if those sets hold no individual
                // wins.
                if (pendingShowLineProperties != null && pendingShowLineProperties != null
                    && (pendingShowLineProperties.linePresentPropertiesSet.Length != 0
                        || pendingShowLineProperties.scatterPresentPropertiesSet.Length != 0))
                    return true;
                return false;
            }

            public void StopPresentWinLines()
            {
                lineController.StopPresentWin();
            }

            public long GetPendingWinLineTotalWinAmount()
            {
                // Adds coinWin over every line and scatter win in every reel set; lines of 100 and
                // 50 plus a scatter of 200 give 350, and no pending data gives 0.
                long totalAmount = 0;
                if (pendingShowLineProperties != null)
                {
                    for (int i = 0; i < pendingShowLineProperties.linePresentPropertiesSet.Length; i++)
                    {
                        for (int j = 0; j < pendingShowLineProperties.linePresentPropertiesSet[i].properties.Length; j++)
                        {
                            totalAmount += pendingShowLineProperties.linePresentPropertiesSet[i].properties[j].coinWin;
                        }
                    }
                    for (int i = 0; i < pendingShowLineProperties.scatterPresentPropertiesSet.Length; i++)
                    {
                        for (int j = 0; j < pendingShowLineProperties.scatterPresentPropertiesSet[i].properties.Length; j++)
                        {
                            totalAmount += pendingShowLineProperties.scatterPresentPropertiesSet[i].properties[j].coinWin;
                        }
                    }
                }
                return totalAmount;
            }

            public WinPresentController.WinShowPropertiesSet.Properties GetWinLineShowProperties(int reelSetIndex, LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProperties)
            {
                return lineController.GetWinShowProperties(reelSetIndex, lineProperties);
            }

            private void OnPresentExecutorPresentedLineAppeared(LinePresentVariant variant,
                WinPresentController.WinShowPropertiesSet.Properties[] lineProps, WinPresentController.WinSymbolProperties[][] symbolProps)
            {
                // The game event is raised before the optional caller callback.
                TriggerEvent(SlotMachineEvent.Spin_WinLine_LineShown, lineProps, symbolProps);
                if (onLinePresentExecutorPresentedLineAppearedCallback != null)
                    onLinePresentExecutorPresentedLineAppearedCallback(variant, lineProps, symbolProps);
            }
            /// <summary>
            /// Holds one processed result: line sets and scatter sets, each tagged with the reel
            /// set index it belongs to.
            /// </summary>
            public class PendingShowLineProperties
            {
                public WinPresentController.WinShowPropertiesSet[] linePresentPropertiesSet = null;
                public WinPresentController.WinScatterShowPropertiesSet[] scatterPresentPropertiesSet = null;


                public PendingShowLineProperties(WinPresentController.WinShowPropertiesSet[] linePresentPropertiesSet,
                    WinPresentController.WinScatterShowPropertiesSet[] scatterPresentPropertiesSet)
                {
                    this.linePresentPropertiesSet = linePresentPropertiesSet;
                    this.scatterPresentPropertiesSet = scatterPresentPropertiesSet;
                }

                public WinPresentController.WinShowPropertiesSet GetLinePresentPropertiesSet(
                    int reelSetIndex)
                {
                    // Linear search returning the first set whose reel set index matches, or null
                    // when there is no array or no match.
                    if (linePresentPropertiesSet == null)
                        return null;
                    for (int i = 0; i < linePresentPropertiesSet.Length; i++)
                    {
                        if (linePresentPropertiesSet[i].reelSetIndex == reelSetIndex)
                            return linePresentPropertiesSet[i];
                    }
                    return null;
                }
            }

        }
    }
}
