using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6901
{
    public class Room6901MysteryWildPresenter : CustomResultPresentCandidate
    {
        /// <summary>
        /// Maps a sub-feature featureType value to the reveal played on the second pass; List.Find
        /// means the first entry with a matching value wins.
        /// </summary>
        [Serializable]
        public class SubFeatureReactionProperties
        {
            public int subFeatureData;
            public RevealResultType reactionType;
        }

        [Serializable]
        public class FreeSpinCountSprite
        {
            public int freeSpinCount;
            public Sprite sprite;
        }

        /// <summary>
        /// Pairs a symbol id with a sprite; GetRandomItemProperties picks from these by id and
        /// GetItemProperties by sprite.
        /// </summary>
        [Serializable]
        public class ItemProperties
        {
            public int symbolId;
            public Sprite sprite;
        }

        /// <summary>
        /// Chooses the symbol placed on the selected cell for a given free-spin count in the
        /// TriggerFreeSpin reveal.
        /// </summary>
        [Serializable]
        public class FreeSpinCountItemProperties
        {
            public int freeSpinCount;
            public int symbolId;
        }

        public enum RevealResultType
        {
            AllMysteryWild,
            TriggerFreeSpin,
            UpMultiplier
        }

        [SerializeField] private ReelController reelController;
        [SerializeField] private SlotMachineController slotController;
        [SerializeField] private Room6901MultiplierIndicator multiplierIndicator;

        [SerializeField] private GenericUnityEventTriggerHandler stateReporter;
        [SerializeField] private List<SubFeatureReactionProperties> subFeatureReactionPropertieses;
        /// <summary>
        /// Offsets, as (reel, row), added to the trigger cell to give the cells that get pick
        /// items; offsets that land off the grid are dropped.
        /// </summary>
        [SerializeField] private Vector2Int[] surroundedLocationIndexes;
        [SerializeField] private SelectableEventReactor pickItemPrefab;
        [SerializeField] private GenericUnityEventTriggerHandler scatterRepresentPrefab;

        [SerializeField] private Transform itemHolder;
        [SerializeField] private float postClickCompleteDuration;

        [SerializeField] private Sprite mysteryWildSprite;
        [SerializeField] private List<ItemProperties> allItemProperties;
        [SerializeField] private List<FreeSpinCountItemProperties> freeSpinCountItemPropertieses;
        /// <summary>
        /// Item ids allowed on unchosen cells in base and free spins; which list is used depends on
        /// isFreeSpin.
        /// </summary>
        [SerializeField] private List<int> baseSpinAvailableItemIds;
        [SerializeField] private List<int> freeSpinAvailableItemIds;
        [SerializeField] private float selectionObjectSpawnInterval;
        /// <summary>
        /// Passed to each reel when pending foreground updates are applied on the second pass.
        /// </summary>
        [SerializeField] private List<int> replacePreventionIds;


        private ReelObject[] reelObjects;
        
        
        /// <summary>
        /// Symbol id searched for in the result grid to trigger the feature.
        /// </summary>
        private int targetSymbolId = 2;
        /// <summary>
        /// Sub-feature value that gates the trigger; -1 turns the gate off.
        /// </summary>
        private int triggerSubFeatureData = 1;
        
        
        private bool presentationValid;
        private Vector2Int triggeredLocation;

        private List<PickOneSymbol> generatedItems;
        /// <summary>
        /// Set once the pick items are spawned and cleared after the reveal starts; it decides
        /// which of the two passes ExecutePresentation runs.
        /// </summary>
        private bool pickTriggered;

        private PickOneSymbol selectedItem;
        private Vector2Int selectedLocation;

        private GenericUnityEventTriggerHandler scatterRepresentObject;
        private bool isFreeSpin;

        /// <summary>
        /// Called from outside to switch which id list GetRandomItemProperties draws from.
        /// </summary>
        public void NotifyEnterFreeSpin()
        {
            isFreeSpin = true;
        }

        public void NotifyEnterBaseSpin()
        {
            isFreeSpin = false;
        }
        
        private void Awake()
        {
            generatedItems = new List<PickOneSymbol>();
            if (reelController == null)
            {
                reelController = FindObjectOfType<ReelController>();
            }

            if (slotController == null)
            {
                slotController = FindObjectOfType<SlotMachineController>();
            }

            // Cached once; item placement indexes it by a location's x and calls GetIndexGlobalPos
            // with its y.
            reelObjects = reelController.GetReelObjects();
        }

        protected override void ExecutePrePresentation()
        {
            // Second pass: the pick already ran, so the presentation is valid without checking the
            // result again.
            if (pickTriggered)
            {
                presentationValid = true;
                return;
            }

            presentationValid = false;
            var data = slotController.SlotDataHandler.GetSubFeatureDataClone;

            // Either the current or the last feature type may match; for example featureType 0
            // with lastFeatureType 1 still passes.
            if (triggerSubFeatureData != -1 && data.featureType != triggerSubFeatureData &&
                data.lastFeatureType != triggerSubFeatureData)
            {
                return;
            }

            var ids = reelController.ResultData[0].symbolIds;
            for (int i = 0; i < ids.Length; i++)
            {
                for (int j = 0; j < ids[i].Length; j++)
                {
                    if (ids[i][j] == targetSymbolId)
                    {
                        presentationValid = true;
                        triggeredLocation = new Vector2Int(i, j);
                        // The break leaves only the current reel, so when several reels hold the
                        // symbol the last one wins: hits at (1,0) and (3,2) leave
                        // triggeredLocation at (3,2).
                        break;
                    }
                }
            }
        }

        protected override void ExecutePresentation()
        {
            if (!pickTriggered)
            {
                // Order matters: GenerateRepresentObject clears the item list, and the coroutine
                // adds its first item before StartCoroutine returns, so starting the coroutine
                // first would destroy that item.
                GenerateRepresentObject(triggeredLocation);
                StartCoroutine(GenerateSelectionObjects(TrimGenerateLocationIndexes(triggeredLocation)));
                pickTriggered = true;
            }
            else
            {
                // The reaction is chosen by the current featureType. If nothing matches,
                // DoRevealResult only clears the feature and reports completion, and pickTriggered
                // is still reset so the next spin starts from the first pass.
                var reactionProp = subFeatureReactionPropertieses.Find(x =>
                    x.subFeatureData == slotController.SlotDataHandler.GetSubFeatureDataClone.featureType);

                // Applies each reel's pending foreground symbols before the reveal replaces or
                // animates any cells.
                RefreshSymbols();
                DoRevealResult(reactionProp);
                pickTriggered = false;
            }
        }

        protected override bool IsPresentationAvailable()
        {
            return presentationValid;
        }

        /// <summary>
        /// Returns the in-range cells around originPoint. With five reels of three visible rows and
        /// offsets (-1,0), (1,0), (0,1), origin (0,2) gives (-1,2), dropped for x &lt; 0; (1,2),
        /// kept; and (0,3), dropped for y &gt;= 3.
        /// </summary>
        private List<Vector2Int> TrimGenerateLocationIndexes(Vector2Int originPoint)
        {
            var result = new List<Vector2Int>();
            ReelObject[] targetReelObj = reelController.GetReelObjects();

            for (int i = 0; i < surroundedLocationIndexes.Length; i++)
            {
                var targetPoint = originPoint + surroundedLocationIndexes[i];
                if (targetPoint.x < 0 || targetPoint.x >= targetReelObj.Length || targetPoint.y < 0 ||
                    targetPoint.y >= targetReelObj[targetPoint.x].MaxSymbolDisplay)
                {
                    continue;
                }

                result.Add(targetPoint);
            }

            return result;
        }

        private void GenerateRepresentObject(Vector2Int locationIndex)
        {
            ClearGeneratedObjects();
            // Falls back to this component's own transform when no holder is assigned.
            var holderTransform = itemHolder == null ? transform : itemHolder;

            scatterRepresentObject = Instantiate(scatterRepresentPrefab, holderTransform)
                .GetComponent<GenericUnityEventTriggerHandler>();
            scatterRepresentObject.transform.position = reelObjects[locationIndex.x].GetIndexGlobalPos(locationIndex.y);
            scatterRepresentObject.TriggerEvent("Mystery:Activate");
        }

        /// <summary>
        /// Spawns one item per location, each not selectable and spaced by
        /// selectionObjectSpawnInterval. After a further 0.9 seconds it reports
        /// GenerateSelectionObjectsCompleted and enables every item, so selection is only turned on
        /// once all items have appeared.
        /// </summary>
        private IEnumerator GenerateSelectionObjects(List<Vector2Int> locationIndexes)
        {
            ClearGeneratedObjects();

            var holderTransform = itemHolder == null ? transform : itemHolder;

            for (int i = 0; i < locationIndexes.Count; i++)
            {
                var location = locationIndexes[i];
                var newObj = Instantiate(pickItemPrefab, holderTransform).GetComponent<PickOneSymbol>();
                // OnItemClicked is the callback, receiving the item and the location given here.
                newObj.Setup(location, OnItemClicked);
                newObj.transform.position = reelObjects[location.x].GetIndexGlobalPos(location.y);
                generatedItems.Add(newObj);
                newObj.TriggerEvent("Generated");
                newObj.SetSelectable(false);
                yield return new WaitForSeconds(selectionObjectSpawnInterval);
            }

            yield return new WaitForSeconds(0.9f);
            stateReporter.TriggerEventWithKey("GenerateSelectionObjectsCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                generatedItems[i].SetSelectable(true);
            }
        }

        private void ClearGeneratedObjects()
        {
            for (int i = 0; i < generatedItems.Count; i++)
            {
                Destroy(generatedItems[i].gameObject);
            }

            generatedItems = new List<PickOneSymbol>();
        }

        /// <summary>
        /// Stores the choice for the reveal coroutines, locks every item and tells each one whether
        /// it was chosen; completion is reported only after postClickCompleteDuration, which ends
        /// the first pass.
        /// </summary>
        private void OnItemClicked(PickOneSymbol targetItem, Vector2Int targetLocationIndex)
        {
            stateReporter.TriggerEventWithKey("OnItemClicked");
            selectedItem = targetItem;
            selectedLocation = targetLocationIndex;
            for (int i = 0; i < generatedItems.Count; i++)
            {
                generatedItems[i].SetSelectable(false);
                if (generatedItems[i] == selectedItem)
                {
                    generatedItems[i]
                        .TriggerEvent("OnItemClicked:Selected");
                }
                else
                {
                    generatedItems[i]
                        .TriggerEvent("OnItemClicked:NotSelected");
                }
            }

            scatterRepresentObject.TriggerEvent("Mystery:OnItemClicked");
            StartCoroutine(SetTriggerCompleteCoroutine());
        }

        private IEnumerator SetTriggerCompleteCoroutine()
        {
            yield return new WaitForSeconds(postClickCompleteDuration);
            NotifyPresentationCompleted();
        }

        private void RefreshSymbols()
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].ApplyPendingForegroundSymbolUpdate(false, replacePreventionIds);
            }
        }

        /// <summary>
        /// A null reaction means no entry matched featureType, and everything is torn down with no
        /// reveal.
        /// </summary>
        private void DoRevealResult(SubFeatureReactionProperties reactionProperties)
        {
            if (reactionProperties == null)
            {
                SetRevealResultComplete();
                return;
            }

            stateReporter.TriggerEventWithKey("DoRevealResult");
            scatterRepresentObject.TriggerEvent("Mystery:Reveal");

            if (reactionProperties.reactionType == RevealResultType.AllMysteryWild)
            {
                // StartCoroutine runs the coroutine up to its first wait before returning, so its
                // first events fire before the DoRevealResult key events below.
                StartCoroutine(AllMysteryWildPresentationCoroutine());
                stateReporter.TriggerEventWithKey("DoRevealResult:AllMysteryWild");
            }
            else if (reactionProperties.reactionType == RevealResultType.TriggerFreeSpin)
            {
                var freeSpinCountProp = 0;
                // In the free-spin layout the count is addFreeSpins, otherwise freeSpinTotalCount;
                // a count of 8 sends the key DoRevealResult:TriggerFreeSpinX8.
                if (slotController.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
                {
                    freeSpinCountProp = slotController.SlotDataHandler.GetFreeSpinDataClone.addFreeSpins;
                }
                else
                {
                    freeSpinCountProp = slotController.SlotDataHandler.GetFreeSpinDataClone.freeSpinTotalCount;
                }

                StartCoroutine(FreeSpinWildPresentationCoroutine(freeSpinCountProp));
                stateReporter.TriggerEventWithKey("DoRevealResult:TriggerFreeSpinX" + freeSpinCountProp);
            }
            else if (reactionProperties.reactionType == RevealResultType.UpMultiplier)
            {
                StartCoroutine(UpMultiplierPresentationCoroutine());
                stateReporter.TriggerEventWithKey("DoRevealResult:UpMultiplier");
            }
        }

        private void SetRevealResultComplete()
        {
            stateReporter.TriggerEventWithKey("SetRevealResultComplete");
            DestroyRepresentObject();
            ClearGeneratedObjects();
            NotifyPresentationCompleted();
        }

        private void DestroyRepresentObject()
        {
            scatterRepresentObject.TriggerEventWithKey("OnDestroy");
            if (scatterRepresentObject != null)
            {
                Destroy(scatterRepresentObject.gameObject);
            }
        }

        private IEnumerator FreeSpinWildPresentationCoroutine(int freeSpinCount)
        {
            // Falls back to the first entry's symbol when no entry has this count, so the list
            // needs at least one entry.
            var targetProp = freeSpinCountItemPropertieses.Find(x => x.freeSpinCount == freeSpinCount);
            var targetSymbolId = freeSpinCountItemPropertieses[0].symbolId;

            if (targetProp != null)
            {
                targetSymbolId = targetProp.symbolId;
            }

            reelController.GetReelObjects()[selectedLocation.x].ReplaceForegroundSymbol(targetSymbolId,
                selectedLocation.y);
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y)
                .FireEvent("RevealSelected");
            // Indexed by item position, so each unchosen item takes the entry at its own index;
            // the selected item's entry goes unused.
            var targetItemProperties = GetRandomItemProperties(generatedItems.Count);
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i] != selectedItem)
                {
                    var targetProperties = targetItemProperties[i];
                    var targetLocationIndex = generatedItems[i].LocationIndex;
                    reelController.GetReelObjects()[targetLocationIndex.x].ReplaceForegroundSymbol(
                        targetProperties.symbolId, targetLocationIndex.y);
                }
            }

            yield return new WaitForSeconds(2.5f);
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                var targetObj = generatedItems[i];
                targetObj.TriggerEvent("Hide");

                if (targetObj != selectedItem)
                {
                    reelController.GetSymbolObject(targetObj.LocationIndex.x, targetObj.LocationIndex.y)
                        .FireEvent("RevealUnSelected");
                }
            }

            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            yield return new WaitForSeconds(1f);
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("MysteryScatter:Loop");
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .GetComponentInChildren<Sprite2DAnimation>().IterationStartTime = scatterRepresentObject
                .GetComponentInChildren<UIImageAnimation>().IterationStartTime;

            SetRevealResultComplete();
        }

        private IEnumerator AllMysteryWildPresentationCoroutine()
        {
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y)
                .FireEvent("RevealSelected");
            yield return new WaitForSeconds(2.5f);
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                var targetObj = generatedItems[i];
                targetObj.TriggerEvent("Hide");

                if (targetObj != selectedItem)
                {
                    reelController.GetSymbolObject(targetObj.LocationIndex.x, targetObj.LocationIndex.y)
                        .FireEvent("RevealUnSelected");
                }
            }

            yield return new WaitForSeconds(1f);

            // Fires SwitchToActual on every item cell, the selected one included.
            for (int i = 0; i < generatedItems.Count; i++)
            {
                var targetObj = generatedItems[i];
                reelController.GetSymbolObject(targetObj.LocationIndex.x, targetObj.LocationIndex.y)
                    .FireEvent("SwitchToActual");
            }

            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("Hide");
            scatterRepresentObject.TriggerEventWithKey("Mystery:FlipWild");
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            yield return new WaitForSeconds(1f);
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("UnHide");

            SetRevealResultComplete();
        }

        private IEnumerator UpMultiplierPresentationCoroutine()
        {
            // Fixed id placed on the selected cell for this reveal; like the local in the
            // free-spin reveal, it shadows the field of the same name.
            int targetSymbolId = 7005;
            reelController.GetReelObjects()[selectedLocation.x].ReplaceForegroundSymbol(targetSymbolId,
                selectedLocation.y);
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y)
                .FireEvent("RevealSelected");
            var targetItemProperties = GetRandomItemProperties(generatedItems.Count);
            
            for (int i = 0; i < generatedItems.Count; i++)
            {
                if (generatedItems[i] != selectedItem)
                {
                    var targetProperties = targetItemProperties[i];

                    var targetLocationIndex = generatedItems[i].LocationIndex;
                    reelController.GetReelObjects()[targetLocationIndex.x].ReplaceForegroundSymbol(
                        targetProperties.symbolId, targetLocationIndex.y);
                }
            }

            yield return new WaitForSeconds(2.5f);
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for (int i = 0; i < generatedItems.Count; i++)
            {
                var targetObj = generatedItems[i];
                targetObj.TriggerEvent("Hide");

                if (targetObj != selectedItem)
                {
                    reelController.GetSymbolObject(targetObj.LocationIndex.x, targetObj.LocationIndex.y)
                        .FireEvent("RevealUnSelected");
                }
            }

            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            yield return new WaitForSeconds(1f);
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("MysteryScatter:Loop");

            // The multiplier indicator is refreshed after completion has been reported.
            SetRevealResultComplete();

            multiplierIndicator.RefreshFreeSpinMultiplier();
        }

        /// <summary>
        /// Fills count entries by cycling through the allowed items in list order, then passes them
        /// through Shuffle. With allowed A and B and a count of 5, the buffer is A, B, A, B, A
        /// before shuffling. An empty allowed list throws for any count above zero.
        /// </summary>
        private ItemProperties[] GetRandomItemProperties(int count)
        {
            var availables = new List<ItemProperties>();
            var targetIds = isFreeSpin ? freeSpinAvailableItemIds : baseSpinAvailableItemIds;
            var results = new ItemProperties[count];

            for (int i = 0; i < allItemProperties.Count; i++)
            {
                // An id listed in the chosen list but missing from allItemProperties is never
                // used; duplicates in allItemProperties are each kept.
                if(targetIds.Contains(allItemProperties[i].symbolId))
                {
                    availables.Add(allItemProperties[i]);
                }
            }
            
            var buffer = new List<ItemProperties>();

            int pointer = 0;
            for (int i = 0; i < count; i++)
            {
                buffer.Add(availables[pointer]);

                pointer++;
                if (pointer >= availables.Count)
                {
                    pointer = 0;
                }
            }

            buffer.Shuffle();
            return buffer.ToArray();
        }

        /// <summary>
        /// Returns the first entry whose sprite equals targetSprite, or null if none does.
        /// </summary>
        private ItemProperties GetItemProperties(Sprite targetSprite)
        {
            for (int i = 0; i < allItemProperties.Count; i++)
            {
                if (allItemProperties[i].sprite == targetSprite)
                {
                    return allItemProperties[i];
                }
            }

            return null;
        }
    }
}
