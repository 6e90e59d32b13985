/*
 * Runs a pick-one mystery feature over two result presentation passes. On the first pass, when the
 * sub-feature filter passes and the first result grid contains targetSymbolId, it places a scatter
 * representation over that cell and then spawns pickable items one at a time over the neighbouring
 * cells listed in surroundedLocationIndexes. A click locks every item and, after
 * postClickCompleteDuration, reports the pass complete. pickTriggered carries that state into the
 * next pass, which looks up a reveal type for the current feature type, applies pending reel
 * symbol updates and plays one of three reveal coroutines before destroying the spawned objects
 * and reporting completion again. isFreeSpin, set from outside through the Notify methods, chooses
 * which id list fills the cells that were not picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900 {
    /// <summary>
    /// Driven through the overridden ExecutePrePresentation, IsPresentationAvailable and
    /// ExecutePresentation hooks; each pass ends with NotifyPresentationCompleted, either after the
    /// click delay or at the end of a reveal.
    /// </summary>
    public class Room6900MysteryWildPresenter : CustomResultPresentCandidate {
        //
        // Required reference.
        //
        [SerializeField]
        private ReelController reelController;
        [SerializeField]
        private SlotMachineController slotController;
        [SerializeField]
        private Room6900MultiplierIndicator multiplierIndicator;
        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;
        /// <summary>
        /// Maps a sub-feature featureType value to a reveal type. A featureType with no entry makes
        /// Find return null, and the second pass then ends at once without any reveal animation.
        /// </summary>
        [SerializeField]
        private List<SubFeatureReactionProperties> subFeatureReactionPropertieses;
        //
        // Symbol representation.
        //
        [SerializeField]
        private Vector2Int[] surroundedLocationIndexes;
        //
        // To be used as no-generic prefab.
        //
        [SerializeField]
        private SelectableEventReactor pickItemPrefab;
        [SerializeField]
        private GenericUnityEventTriggerHandler scatterRepresentPrefab;
        [SerializeField]
        private Transform itemHolder;
        [SerializeField]
        private float postClickCompleteDuration;
        //
        // Pre/Post symbol properties.
        //
        [SerializeField]
        private Sprite mysteryWildSprite;
        /// <summary>
        /// Pool for the random symbols placed on the cells that were not picked;
        /// GetRandomItemProperties keeps only entries whose symbolId is in the active id list.
        /// </summary>
        [SerializeField]
        private List<ItemProperties> allItemProperties;
        /// <summary>
        /// Maps a free spin count to the symbol placed on the picked cell; entry 0 is the fallback
        /// when no count matches, so the list must not be empty.
        /// </summary>
        [SerializeField]
        private List<FreeSpinCountItemProperties> freeSpinCountItemPropertieses;
        [SerializeField]
        private List<int> baseSpinAvailableItemIds;
        [SerializeField]
        private List<int> freeSpinAvailableItemIds;
        [SerializeField]
        private float selectionObjectSpawnInterval;

        /// <summary>
        /// Cached once in Awake and used for every cell-to-world position lookup.
        /// </summary>
        private ReelObject[] reelObjects;
        /// <summary>
        /// Set by ExecutePrePresentation and returned by IsPresentationAvailable.
        /// </summary>
        private bool presentationValid;
        private Vector2Int triggeredLocation;

        private List<PickOneSymbol> generatedItems;
        /// <summary>
        /// False selects the pick pass in ExecutePresentation and true selects the reveal pass; it
        /// is set true as soon as spawning starts and false after the reveal starts.
        /// </summary>
        private bool pickTriggered;
        private PickOneSymbol selectedItem;
        private Vector2Int selectedLocation;
        private GenericUnityEventTriggerHandler scatterRepresentObject;
        private bool isFreeSpin;

        /// <summary>
        /// Symbol id searched for in the result grid to start the pick.
        /// </summary>
        private int targetSymbolId = 2;
        /// <summary>
        /// A value of -1 turns off the sub-feature check in ExecutePrePresentation.
        /// </summary>
        private int triggerSubFeatureData = 1;

        [System.Serializable]
        public class SubFeatureReactionProperties {
            public int subFeatureData;
            public RevealResultType reactionType;
        }

        /// <summary>
        /// Chosen per featureType through subFeatureReactionPropertieses; picks the coroutine that
        /// DoRevealResult runs.
        /// </summary>
        public enum RevealResultType {
            AllMysteryWild,
            TriggerFreeSpin,
            UpMultiplier,
        }

        [System.Serializable]
        public class FreeSpinCountSprite {
            public int freeSpinCount;
            public Sprite sprite;
        }

        [System.Serializable]
        public class ItemProperties {
            public int symbolId;
            public Sprite sprite;
        }

        #region Post symbols properties.

        [System.Serializable]
        public class FreeSpinCountItemProperties {
            public int freeSpinCount;
            public int symbolId;
        }
        #endregion //Free spin properties.

        /// <summary>
        /// Only changes which id list GetRandomItemProperties draws from.
        /// </summary>
        public void NotifyEnterFreeSpin() {
            isFreeSpin = true;
        }

        public void NotifyEnterBaseSpin() {
            isFreeSpin = false;
        }

        /// <summary>
        /// Missing references fall back to a scene search. reelObjects is read only here, so the
        /// reels must exist by Awake.
        /// </summary>
        private void Awake() {
            generatedItems = new List<PickOneSymbol>();
            if(reelController == null) {
                reelController = FindObjectOfType<ReelController>();
            }
            if(slotController == null) {
                slotController = FindObjectOfType<SlotMachineController>();
            }
            reelObjects = reelController.GetReelObjects();
        }

        protected override void ExecutePrePresentation() {
            // The second pass is always valid and skips both the sub-feature check and the grid
            // scan.
            if(pickTriggered) {
                presentationValid = true;
                return;
            }
            presentationValid = false;
            SlotDataController.SubFeatureData subFeatureData = slotController.SlotDataHandler.GetSubFeatureDataClone;

            // The check passes when the filter is off or when either the current or the last
            // feature type equals it; with trigger 1, featureType 0 and lastFeatureType 1 pass,
            // while 0 and 0 return with presentationValid false.
            if(triggerSubFeatureData != -1 && 
                    subFeatureData.featureType != triggerSubFeatureData &&
                    subFeatureData.lastFeatureType != triggerSubFeatureData) {
                return;
            }
            // Only result entry 0 is scanned, indexed [reel][row].
            int[][] symbolIdCollection = reelController.ResultData[0].symbolIds;
            for(int a = 0; a < symbolIdCollection.Length; a++) {
                for(int b = 0; b < symbolIdCollection[a].Length; b++) {
                    if(symbolIdCollection[a][b] == targetSymbolId) {
                        presentationValid = true;
                        triggeredLocation = new Vector2Int(a, b);
                        // break leaves only the row loop, so later reels are still scanned;
                        // triggeredLocation ends on the first matching row of the last reel that
                        // holds the symbol.
                        break;
                    }
                }
            }
        }

        protected override void ExecutePresentation() {
            if(!pickTriggered) {
                // GenerateRepresentObject clears leftover items first, so it runs before the spawn
                // coroutine fills generatedItems.
                GenerateRepresentObject(triggeredLocation);
                StartCoroutine(
                    GenerateSelectionObjects(TrimGenerateLocationIndexes(triggeredLocation))
                    );
                pickTriggered = true;
            } else {
                // featureType is read again at reveal time rather than taken from the first pass.
                SubFeatureReactionProperties reactionProps = subFeatureReactionPropertieses.Find(x =>
                x.subFeatureData == slotController.SlotDataHandler.GetSubFeatureDataClone.featureType
                );
                // Pending foreground updates go onto every reel before the reveal coroutines
                // replace symbols or fire events on them.
                RefreshSymbols();
                DoRevealResult(reactionProps);
                // Reset here so the next ExecutePrePresentation goes back to grid detection.
                pickTriggered = false;
            }
        }

        protected override bool IsPresentationAvailable() {
            return presentationValid;
        }

        #region Internal methods.

        /// <summary>
        /// Example: origin (0,1) with offsets (-1,0), (1,0), (0,-1) gives (-1,1), dropped because x
        /// &lt; 0; (1,1), kept when there are at least two reels and reel 1 shows more than one
        /// row; and (0,0), kept. The output follows the order of the offset array.
        /// </summary>
        private List<Vector2Int> TrimGenerateLocationIndexes(Vector2Int originPoint) {
            List<Vector2Int> output = new List<Vector2Int>();
            ReelObject[] reelObjects = reelController.GetReelObjects();
            for(int a = 0; a < surroundedLocationIndexes.Length; a++) {
                Vector2Int globalLocationIndex = originPoint + surroundedLocationIndexes[a];
                if(globalLocationIndex.x < 0 || globalLocationIndex.x >= reelObjects.Length ||
                    globalLocationIndex.y < 0 || globalLocationIndex.y >= reelObjects[globalLocationIndex.x].MaxSymbolDisplay
                    ) {
                    continue;
                }
                output.Add(globalLocationIndex);
            }
            return output;
        }

        #region Symbol representation.

        /// <summary>
        /// The representation sits at the world position of the triggered reel cell, under
        /// itemHolder or under this transform when none is set.
        /// </summary>
        private void GenerateRepresentObject(Vector2Int locationIndex) {
            ClearGeneratedObjects();
            Transform idealHolderTransform = (itemHolder == null) ? transform : itemHolder;
            scatterRepresentObject = Instantiate(scatterRepresentPrefab, idealHolderTransform)
                .GetComponent<GenericUnityEventTriggerHandler>();
            scatterRepresentObject.transform.position = reelObjects[locationIndex.x].GetIndexGlobalPos(locationIndex.y);
            scatterRepresentObject.TriggerEvent("Mystery:Activate");
        }

        /// <summary>
        /// Items spawn non-selectable, one per interval, and become selectable only after a further
        /// 0.9 s; for example, 4 items at 0.2 s take 0.8 + 0.9 = 1.7 s before the completion key
        /// fires.
        /// </summary>
        private IEnumerator GenerateSelectionObjects(List<Vector2Int> locationIndexes) {
            ClearGeneratedObjects();
            Transform holderTransform = (itemHolder == null) ? transform : itemHolder;
            for(int a = 0; a < locationIndexes.Count; a++) {
                Vector2Int location = locationIndexes[a];
                PickOneSymbol newObj = Instantiate(pickItemPrefab, holderTransform)
                    .GetComponent<PickOneSymbol>();
                // The callback receives this item and its cell, and OnItemClicked stores both for
                // the reveal.
                newObj.Setup(location, OnItemClicked);
                newObj.transform.position = reelObjects[location.x].GetIndexGlobalPos(location.y);
                generatedItems.Add(newObj);
                newObj.TriggerEvent("Generated");
                newObj.SetSelectable(false);
                yield return new WaitForSeconds(selectionObjectSpawnInterval);
            }
            yield return new WaitForSeconds(0.9f);
            stateReporter.TriggerEventWithKey("GenerateSelectionObjectsCompleted");
            for(int a = 0; a < generatedItems.Count; a++) {
                generatedItems[a].SetSelectable(true);
            }
        }

        /// <summary>
        /// Destroys every item's GameObject and swaps in a new list, leaving generatedItems empty.
        /// </summary>
        private void ClearGeneratedObjects() {
            for(int a = 0; a < generatedItems.Count; a++) {
                Destroy(generatedItems[a].gameObject);
            }
            generatedItems = new List<PickOneSymbol>();
        }

        /// <summary>
        /// Makes every item non-selectable so that only one pick counts, and sends Selected or
        /// NotSelected depending on reference equality with the clicked item.
        /// </summary>
        private void OnItemClicked(PickOneSymbol targetItem, Vector2Int targetLocationIndex) {
            stateReporter.TriggerEventWithKey("OnItemClicked");
            selectedItem = targetItem;
            selectedLocation = targetLocationIndex;
            for(int a = 0; a < generatedItems.Count; a++) {
                generatedItems[a].SetSelectable(false);
                if(generatedItems[a] == selectedItem) {
                    generatedItems[a].TriggerEvent("OnItemClicked:Selected");
                } else {
                    generatedItems[a].TriggerEvent("OnItemClicked:NotSelected");
                }
            }
            scatterRepresentObject.TriggerEvent("Mystery:OnItemClicked");
            StartCoroutine(SetTriggerCompleteCoroutine());
        }

        /// <summary>
        /// Ends the first pass after the post-click delay; the reveal waits for the next
        /// ExecutePresentation call.
        /// </summary>
        private IEnumerator SetTriggerCompleteCoroutine() {
            yield return new WaitForSeconds(postClickCompleteDuration);
            NotifyPresentationCompleted();
        }
        #endregion //Handle pick state.

        #region Sub-feature reaction.

        private void RefreshSymbols() {
            for(int a = 0; a < reelObjects.Length; a++) {
                /*
                 * forceFakeHide is true by default, no need to inject custom property.
                 */
                reelObjects[a].ApplyPendingForegroundSymbolUpdate(false);
            }
        }

        /// <summary>
        /// A null reaction goes straight to SetRevealResultComplete. Otherwise it fires the reveal
        /// keys and starts exactly one coroutine by type, and a type with no branch starts nothing.
        /// </summary>
        private void DoRevealResult(SubFeatureReactionProperties reactionProperties) {
            if(reactionProperties == null) {
                SetRevealResultComplete();
                return;
            }
            stateReporter.TriggerEventWithKey("DoRevealResult");
            scatterRepresentObject.TriggerEvent("Mystery:Reveal");
            if(reactionProperties.reactionType == RevealResultType.AllMysteryWild) {
                StartCoroutine(AllMysteryWildPresentationCoroutine());
                stateReporter.TriggerEventWithKey("DoRevealResult:AllMysteryWild");
            } else if(reactionProperties.reactionType == RevealResultType.TriggerFreeSpin) {
                int freeSpinCount = 0;
                if(slotController.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin) {
                    /*
                     * FreeSpin->FreeSpin, addFreeSpin is valid, [0,9]
                     * BaseSpin->FreeSpin, freeSpinTotalCount is valid, [8,15,...]
                     */
                    freeSpinCount = slotController.SlotDataHandler.GetFreeSpinDataClone.addFreeSpins;
                } else {
                    freeSpinCount = slotController.SlotDataHandler.GetFreeSpinDataClone.freeSpinTotalCount;
                }
                StartCoroutine(FreeSpinWildPresentationCoroutine(freeSpinCount));
                // The count is added to the key, so 8 spins gives
                // "DoRevealResult:TriggerFreeSpinX8".
                stateReporter.TriggerEventWithKey("DoRevealResult:TriggerFreeSpinX" + freeSpinCount);
            } else if(reactionProperties.reactionType == RevealResultType.UpMultiplier) {
                StartCoroutine(UpMultiplierPresentationCoroutine());
                stateReporter.TriggerEventWithKey("DoRevealResult:UpMultiplier");
            }
        }

        /// <summary>
        /// Shared end of every reveal: it reports state, destroys the representation and items,
        /// then ends the second pass.
        /// </summary>
        private void SetRevealResultComplete() {
            stateReporter.TriggerEventWithKey("SetRevealResultComplete");
            DestroyRepresentObject();
            ClearGeneratedObjects();
            NotifyPresentationCompleted();
        }

        private void DestroyRepresentObject() {
            scatterRepresentObject.TriggerEventWithKey("OnDestroy");
            if(scatterRepresentObject != null) {
                Destroy(scatterRepresentObject.gameObject);
            }
        }

        /// <summary>
        /// Example: with a count of 8 and an entry for 8, that entry's symbol goes on the picked
        /// cell; with a count of 9 and no entry, entry 0's symbol is used.
        /// </summary>
        private IEnumerator FreeSpinWildPresentationCoroutine(int freeSpinCount) {
            FreeSpinCountItemProperties targetProp =
                freeSpinCountItemPropertieses.Find(x => x.freeSpinCount == freeSpinCount);
            int targetSymbolId = freeSpinCountItemPropertieses[0].symbolId;
            if(targetProp != null) {
                targetSymbolId = targetProp.symbolId;
            }
            reelController.GetReelObjects()[selectedLocation.x]
                .ReplaceForegroundSymbol(targetSymbolId, selectedLocation.y, Vector2.zero);
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y)
                .FireEvent("RevealSelected");
            // The array is as long as generatedItems and indexed by item position, so the picked
            // item's slot is skipped.
            ItemProperties[] randomedItemPropertieses = GetRandomItemProperties(generatedItems.Count);
            for(int a = 0; a < generatedItems.Count; a++) {
                if(generatedItems[a] != selectedItem) {
                    ItemProperties Iprop = randomedItemPropertieses[a];
                    Vector2Int locationIndex = generatedItems[a].LocationIndex;
                    reelController.GetReelObjects()[locationIndex.x]
                        .ReplaceForegroundSymbol(Iprop.symbolId, locationIndex.y, Vector2.zero);
                }
            }
            // About 3.5 s from reveal to completion: 2.5 s for the symbol switch and 1.0 s for the
            // unselected cells to fade.
            yield return new WaitForSeconds(2.5f); //Handle switch to real-icon delay.
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for(int a = 0; a < generatedItems.Count; a++) {
                PickOneSymbol pickObj = generatedItems[a];
                pickObj.TriggerEvent("Hide");
                if(pickObj != selectedItem) {
                    reelController.GetSymbolObject(pickObj.LocationIndex.x, pickObj.LocationIndex.y)
                        .FireEvent("RevealUnSelected");
                }
            }
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            yield return new WaitForSeconds(1.0f); //Time for all UnSelected symbol disappear.
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("MysteryScatter:Loop");
            SetRevealResultComplete();
        }

        /// <summary>
        /// Changes no reel symbols itself; it shows those applied by RefreshSymbols. It fires
        /// SwitchToActual on every item cell, the picked one included, and hides the triggered
        /// symbol for 1 s while the representation flips.
        /// </summary>
        private IEnumerator AllMysteryWildPresentationCoroutine() {
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y)
                .FireEvent("RevealSelected");
            yield return new WaitForSeconds(2.5f); //Handle switch to real-icon delay.
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for(int a = 0; a < generatedItems.Count; a++) {
                PickOneSymbol pickObj = generatedItems[a];
                pickObj.TriggerEvent("Hide");
                if(pickObj != selectedItem) {
                    reelController.GetSymbolObject(pickObj.LocationIndex.x, pickObj.LocationIndex.y)
                        .FireEvent("RevealUnSelected");
                }
            }
            //After delay for old model disappear.
            yield return new WaitForSeconds(1.0f);
            for(int a = 0; a < generatedItems.Count; a++) {
                PickOneSymbol pickObj = generatedItems[a];
                reelController.GetSymbolObject(pickObj.LocationIndex.x, pickObj.LocationIndex.y)
                    .FireEvent("SwitchToActual");
            }
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("Hide");
            scatterRepresentObject.TriggerEventWithKey("Mystery:FlipWild");
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            yield return new WaitForSeconds(1.0f);
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("UnHide");
            SetRevealResultComplete();
        }

        private IEnumerator UpMultiplierPresentationCoroutine() {
            // Fixed symbol id placed on the picked cell for this reveal.
            int targetSymbolId = 7005;
            reelController.GetReelObjects()[selectedLocation.x]
                .ReplaceForegroundSymbol(targetSymbolId, selectedLocation.y, Vector2.zero);
            reelController.GetSymbolObject(selectedLocation.x, selectedLocation.y)
                .FireEvent("RevealSelected");
            ItemProperties[] randomedItemPropertises = GetRandomItemProperties(generatedItems.Count);
            for(int a = 0; a < generatedItems.Count; a++) {
                if(generatedItems[a] != selectedItem) {
                    ItemProperties Iprop = randomedItemPropertises[a];
                    Vector2Int locationIndex = generatedItems[a].LocationIndex;
                    reelController.GetReelObjects()[locationIndex.x]
                        .ReplaceForegroundSymbol(Iprop.symbolId, locationIndex.y, Vector2.zero);
                }
            }
            yield return new WaitForSeconds(2.5f); //Handle switch to real-icon delay.
            stateReporter.TriggerEventWithKey("SelectionRevealCompleted");
            for(int a = 0; a < generatedItems.Count; a++) {
                PickOneSymbol pickObj = generatedItems[a];
                pickObj.TriggerEvent("Hide");
                if(pickObj != selectedItem) {
                    reelController.GetSymbolObject(pickObj.LocationIndex.x, pickObj.LocationIndex.y)
                        .FireEvent("RevealUnSelected");
                }
            }
            scatterRepresentObject.TriggerEvent("Mystery:StopBubble");
            yield return new WaitForSeconds(1.0f); //Time for all UnSelected symbol disappear.
            reelController.GetSymbolObject(triggeredLocation.x, triggeredLocation.y)
                .FireEvent("MysteryScatter:Loop");
            SetRevealResultComplete();
            // Runs after the pass is reported complete, so the multiplier text updates last.
            multiplierIndicator.RefreshFreeSpinMultiplier();
        }

        /// <summary>
        /// Fills count slots round-robin from the filtered pool, so each symbol appears count /
        /// pool size times, give or take one, before Shuffle. The pool must not be empty when count
        /// &gt; 0, since index 0 is read.
        /// </summary>
        private ItemProperties[] GetRandomItemProperties(int count) {
            List<ItemProperties> availableProps = new List<ItemProperties>();
            // isFreeSpin picks the list; an id that has no matching entry in allItemProperties
            // adds nothing to the pool.
            List<int> availableSymbolIds = isFreeSpin ? freeSpinAvailableItemIds : baseSpinAvailableItemIds;
            ItemProperties[] output = new ItemProperties[count];
            for (int a = 0; a < allItemProperties.Count; a++) {
                if (availableSymbolIds.Contains(allItemProperties[a].symbolId)) {
                    availableProps.Add(allItemProperties[a]);
                }
            }
            /*
             * Duplicate and shuffle to assign.
             * 
             * e.g. count = 8, availableProps = {1P, 2P, 3P, 4P, 5P}
             * List (1P 2P 3P 4P 5P 1P 2P 3P) and shuffle.
             * 
             * Make sure they are distinct as possible.
             */
            List<ItemProperties> duplicatedProps = new List<ItemProperties>();
            int currentPropsIndex = 0;
            for(int a = 0; a < count; a++) {
                duplicatedProps.Add(availableProps[currentPropsIndex]);
                currentPropsIndex++;
                if(currentPropsIndex >= availableProps.Count) {
                    currentPropsIndex = 0;
                }
            }
            duplicatedProps.Shuffle();
            return duplicatedProps.ToArray();
        }

        /// <summary>
        /// Linear search by sprite reference; returns null when no entry holds that sprite.
        /// </summary>
        private ItemProperties GetItemProperties(Sprite targetSprite) {
            for(int a = 0; a < allItemProperties.Count; a++) {
                if(allItemProperties[a].sprite == targetSprite) {
                    return allItemProperties[a];
                }
            }
            return null;
        }
        #endregion //Sub feature reaction.
        #endregion //Internal methods.
    }
}
