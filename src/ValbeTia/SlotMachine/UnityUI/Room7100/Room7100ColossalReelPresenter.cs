/*
 * Runs a slot-machine bonus feature on top of the reel result presentation. Once enough symbols
 * from a configured id set land, or while the feature is already running, it pops a panel, spawns
 * an overlay item over each such cell and tracks the respin count until a final tally. When
 * generator symbols are present, it walks each step of the result data in order. In each step it
 * activates at most one generator by checking its eight neighbours and redraws cells that changed
 * since the previous step. ExecuteSetup must run before anything else, because it creates the
 * generatedItemProperties list, wires the panel buttons and caches role ids. That list is the
 * shared state: it grows across respins, is sorted by reel column and consumed by
 * DoFinalCalculation, and is then cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.UserInterface;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{

    /// <summary>
    /// A spin's presentation only acts on the Stopped state; every other state, and any spin with
    /// nothing to present, is reported back as completed at once.
    /// </summary>
    public class Room7100ColossalReelPresenter : ReelResultPresentExecutor
    {

        /// <summary>
        /// The role each configured symbol id plays. IsSymbolType finds a role through
        /// itemReferences, so an id with no row there has no role at all.
        /// </summary>
        public enum SymbolType
        {

            Normal,

            BeGenerated,

            OneGenerator,

            GroupGenerator,

            BeUpgraded

        }

        /// <summary>
        /// An inspector row that ties a symbol id to its role, to the prefab spawned over it and to
        /// optional text written into that prefab's Text child. GetItemReference, IsSymbolType and
        /// GetTargetIdBySymbolType each use the first matching row, so later duplicates are
        /// ignored.
        /// </summary>
        [Serializable]
        public class ItemReference
        {

            public int id;

            public string textReplacement;

            public SymbolType symbolType;

            public GenericUnityEventTriggerHandler prefabReference;

        }

        #region Unity Parameters

        /// <summary>
        /// Ids counted toward triggerCount and recorded for an overlay item wherever they land on
        /// the grid.
        /// </summary>
        [SerializeField]
        private int[] involvedSymbolIds;

        /// <summary>
        /// Additional ids that count as acceptable neighbours for a group generator, besides
        /// generators and BeGenerated or BeUpgraded symbols.
        /// </summary>
        [SerializeField]
        private int[] extraPassIdForGeneratorChecking;

        [SerializeField]
        private ItemReference[] itemReferences;

        /// <summary>
        /// Minimum number of involved ids on one grid for involvedSymbolSufficient. A value of 0
        /// makes every grid sufficient.
        /// </summary>
        [SerializeField]
        private int triggerCount;

        /// <summary>
        /// Row bound used by IsWithinReel in SeekGeneratorActivation; it is applied to un-mutated
        /// coordinates.
        /// </summary>
        [SerializeField]
        private int rowCount = 4;

        /// <summary>
        /// Reel bound for the same adjacency check.
        /// </summary>
        [SerializeField]
        private int reelCount = 5;

        /// <summary>
        /// If left unassigned, ExecuteSetup falls back to a SlotMachineController on the same
        /// GameObject. Its respin data drives the counters, and its win and bet data fill the
        /// result panel.
        /// </summary>
        [SerializeField]
        private SlotMachineController smc;

        /// <summary>
        /// Parent transform for every spawned overlay item.
        /// </summary>
        [SerializeField]
        private Transform itemHolder;

        [SerializeField]
        private EventKeys eventKeys;

        [SerializeField]
        public EventTrigger eventTrigger;

        [SerializeField]
        private Delays delays;

        /// <summary>
        /// Maps grid indexes, which are used to read symbolIds, to and from the coordinates in
        /// which neighbours and bounds are checked.
        /// </summary>
        [SerializeField]
        private Room7100ReelResultMutator mutator;

        [Header("Panel")]

        [SerializeField]
        private Button panelContinueButton;

        [SerializeField]
        private GenericUnityEventTriggerHandler panelEventHandler;

        [Header("Remaining Count Indicator")]

        [SerializeField]
        private ImageTextHandler remainingCountIndicatorTextHandler;

        [Header("Result Panel")]

        [SerializeField]
        private Button resultPanelCollectButton;

        [SerializeField]
        private GenericUnityEventTriggerHandler resultPanelEventHandler;

        [SerializeField]
        private Text resultPanelWinAmountText;

        [SerializeField]
        private Text resultPanelMultiplierText;

        [Header("Audio")]

        [SerializeField]
        private SlotMachineAudioController audioController;

        /// <summary>
        /// When a reel stops, the first entry whose reelIndex matches supplies the sound.
        /// </summary>
        [SerializeField]
        private ReelStopAudioKey[] reelStopAudioKeys;

        /// <summary>
        /// When a symbol is revealed, the first entry whose id matches supplies the hit sound.
        /// </summary>
        [SerializeField]
        private SymbolHitAudioKey[] symbolHitAudioKeys;

        /// <summary>
        /// Seconds between a symbol's reveal and its hit sound.
        /// </summary>
        [SerializeField]
        private float hitAudioDelay;

        /// <summary>
        /// Templates cloned at each highlighted cell during the final tally; each clone is
        /// destroyed one second after it starts.
        /// </summary>
        [Header("PresentParticles")]

        [SerializeField]
        private ParticleSystem[] initParticleSamples;

        #endregion

        /// <summary>
        /// Holds only Stopped; it is set in ExecuteSetup.
        /// </summary>
        private ExecutorState[] involvedStates;

        /// <summary>
        /// True from the first feature trigger until DoFinalCalculation. GenerateItem does nothing
        /// while it is false, and HandleColossalPresentationFlow uses it to tell the first trigger
        /// apart from later respins.
        /// </summary>
        private bool triggered;

        /// <summary>
        /// Whether the grid currently being judged holds at least triggerCount involved ids.
        /// HandlePrePresentationFlow records nothing unless this is true.
        /// </summary>
        private bool involvedSymbolSufficient;

        /// <summary>
        /// Whether the current spin has a group or one generator. Only then does
        /// HandlePresentationFlow walk the result steps.
        /// </summary>
        private bool hasGeneratorSymbol;

        /// <summary>
        /// One entry per recorded cell, unique by location. Entries exist before their item is
        /// spawned, and actuallyGenerated tells the two apart.
        /// </summary>
        private List<GeneratedItemProperties> generatedItemProperties;

        /// <summary>
        /// Role ids cached in ExecuteSetup. Each is -1 when no itemReferences row has that role.
        /// </summary>
        private int groupGeneratorId;

        private int oneGeneratorId;

        private int beGeneratedId;

        /// <summary>
        /// The eight cells around a cell, going round from (-1,+1). Group checks need all valid
        /// neighbours and one checks need any, so this order never changes a result.
        /// </summary>
        private Vector2Int[] adjacentOffset = new Vector2Int[8]
        {
            new Vector2Int(-1, 1),
            new Vector2Int(0, 1),
            new Vector2Int(1, 1),
            new Vector2Int(1, 0),
            new Vector2Int(1, -1),
            new Vector2Int(0, -1),
            new Vector2Int(-1, -1),
            new Vector2Int(-1, 0)
        };

        /// <summary>
        /// Stored by DoFinalCalculation and invoked after the result panel's collect click plus
        /// postResultPanelClickFinishDelay.
        /// </summary>
        private Action finalCalculationCompletedCallback;

        /* #########################
         * Public Methods
         * ######################### */

        public Delays DelaysProperties
        {
            get
            {
                return delays;
            }
        }

        public bool Triggered
        {
            get
            {
                return triggered;
            }
        }

        /// <summary>
        /// Resumes a feature in progress after login, using the last entry of the reel result data.
        /// It returns true and starts the presentation only when that grid holds enough involved
        /// ids and the respin data still has spins left. It returns false otherwise, including when
        /// there is no result data or the last entry is null.
        /// </summary>
        public bool OnLoggedInChecking()
        {
            if (this.reelController.ResultData == null)
            {
                return false;
            }

            // Only the final step is used, since it is the grid left on screen.
            var finalResult = this.reelController.ResultData[this.reelController.ResultData.Length - 1];
            if (finalResult == null)
            {
                return false;
            }

            // Stored in the inherited symbolIds field, which PerformPresentationCoroutine reads on
            // its first step.
            this.symbolIds = finalResult.symbolIds;
            this.involvedSymbolSufficient = this.HasSymbolInvolvedNumberSufficient(finalResult.symbolIds);

            if (
                this.involvedSymbolSufficient &&
                this.smc.SlotDataHandler.GetRespinDataClone.nextRespin != 0
                )
            {
                // Records the involved cells of the resumed grid so the presentation has items to
                // spawn.
                this.HandlePrePresentationFlow(finalResult.symbolIds);

                // A one-element array gives the only step no previous or next grid, so no
                // cell-change handling runs. If triggered is still false, the colossal flow then
                // takes its first-trigger path and shows the panel again.
                StartCoroutine(
                    this.HandlePresentationFlow(
                        new ReelResultData.ReelData[1]
                        {
                            finalResult
                        }
                    )
                );
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the end-of-feature tally over every recorded cell. The stored callback runs only
        /// after the player collects from the result panel.
        /// </summary>
        public void DoFinalCalculation(Action finalCalculationCompletedCallback)
        {

            this.finalCalculationCompletedCallback = finalCalculationCompletedCallback;

            // Sorting first makes the highlight loop in FinalCalculationCr go column by column in
            // rising reel index.
            this.ReArrangeGeneratedItemBasedOnLocationIndex();

            // The slide lasts as long as the highlight loop plus some slack. For example, 5 items
            // at a 0.5 s interval with 1 s extra slide over 3.5 s.
            this.smc.GetMainLayoutHandler.RequestSlideWinAmountNumber(
                this.smc.SlotDataHandler.GetWinDataClone.TotalCoinsWin,
                (this.generatedItemProperties.Count * this.delays.finalCalculationItemHighlightInterval) + this.delays.finalCalculationItemCoinSlideExtraTime
            );

            // The custom format groups thousands and always shows at least one digit, so 0 prints
            // as "0", and 1234567 prints as "1,234,567" under a culture that uses commas.
            this.resultPanelWinAmountText.text = this.smc.SlotDataHandler.GetWinDataClone.TotalCoinsWin.ToString("###,###,###,##0");
            // The multiplier is total win divided by total bet as floats. For example, 5000 over
            // 200 shows "25x", and a ratio such as 12.5 keeps its decimals.
            this.resultPanelMultiplierText.text = ((float)this.smc.SlotDataHandler.GetWinDataClone.TotalCoinsWin / (float)this.smc.SlotDataHandler.TotalBet).ToString() + "x";

            StartCoroutine(
                this.FinalCalculationCr()
            );

            // Cleared at once while the tally coroutine keeps running. This stops GenerateItem
            // from spawning, and the next trigger takes the first-trigger path.
            this.triggered = false;

        }

        /// <summary>
        /// Counts recorded cells, whether or not their item has been spawned.
        /// </summary>
        public int GetGeneratedItemCount()
        {
            return this.generatedItemProperties.Count;
        }

        /// <summary>
        /// Shows one less than nextRespin as it stands when the spin begins; for example, 3 shows
        /// as 2.
        /// </summary>
        public void OnSpinStarted()
        {
            this.UpdateRemainSpinText(-1);
        }

        /// <summary>
        /// Plays the configured stop sound for a reel only when no spawned item sits in that
        /// column, so columns covered by items stay silent.
        /// </summary>
        public void ReelStopAudioPreChecking(int reelIndex)
        {

            var failedCheck = false;

            // Only items actually spawned count. A recorded cell whose item has not been generated
            // yet does not mute its reel.
            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                if (
                    this.generatedItemProperties[i].reelLocation.x == reelIndex &&
                    this.generatedItemProperties[i].actuallyGenerated
                    )
                {
                    failedCheck = true;
                    break;
                }
            }

            if (!failedCheck)
            {
                for (int i = 0; i < this.reelStopAudioKeys.Length; i++)
                {
                    if (this.reelStopAudioKeys[i].reelIndex == reelIndex)
                    {
                        this.audioController.PlayAudio(this.reelStopAudioKeys[i].audioKey);
                        break;
                    }
                }
            }
        }

        /* #########################
         * Execute Handler Functions
         * ######################### */

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {

            // Per-instance setup. Nothing that reads generatedItemProperties or the cached role
            // ids works before this has run.
            this.involvedStates = new ExecutorState[] {

                ExecutorState.Stopped

            };

            this.generatedItemProperties = new List<GeneratedItemProperties>();

            this.triggered = false;

            if (this.smc == null)
            {
                this.smc = GetComponent<SlotMachineController>();
            }

            // Each button first raises its inspector event, then runs the flow step that hides its
            // panel and continues.
            this.panelContinueButton.onClick.AddListener(
                () => {

                    this.eventTrigger.onContinueButtonClicked.Invoke();

                    this.OnPopOutPanelButtonClicked();
                });

            this.resultPanelCollectButton.onClick.AddListener(
                () => {

                    this.eventTrigger.onResultCollectButtonClicked.Invoke();

                    this.OnResultPopOutPanelButtonClicked();
                });

            // Cached once, so role changes in itemReferences after setup are not picked up. Each
            // value is -1 when no row has that role.
            this.groupGeneratorId = this.GetTargetIdBySymbolType(SymbolType.GroupGenerator);
            this.oneGeneratorId = this.GetTargetIdBySymbolType(SymbolType.OneGenerator);
            this.beGeneratedId = this.GetTargetIdBySymbolType(SymbolType.BeGenerated);
        }

        /// <summary>
        /// After login, puts every BeGenerated symbol on the grid straight into its final visual
        /// form. Null or empty result data does nothing.
        /// </summary>
        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            if (
                resultdata == null ||
                resultdata.symbolIds == null ||
                resultdata.symbolIds.Length == 0
                )
            {
                return;
            }

            for (int i = 0; i < resultdata.symbolIds.Length; i++)
            {
                for (int j = 0; j < resultdata.symbolIds[i].Length; j++)
                {

                    if (this.IsSymbolType(resultdata.symbolIds[i][j], SymbolType.BeGenerated))
                    {

                        reelController.GetSymbolObject(i, j).FireEvent(this.eventKeys.setBeGeneratedToFinalForm);

                    }

                }
            }

        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {

            // Decided once per spin: either generator id counts as present, according to the base
            // class's TargetIdIsInvolved.
            this.hasGeneratorSymbol =
                this.TargetIdIsInvolved(this.GetTargetIdBySymbolType(SymbolType.GroupGenerator)) ||
                this.TargetIdIsInvolved(this.GetTargetIdBySymbolType(SymbolType.OneGenerator));

            // Only the first result step is counted and recorded here; later steps are recorded as
            // PerformPresentationCoroutine reaches them.
            this.involvedSymbolSufficient = this.HasSymbolInvolvedNumberSufficient(presentProperties.resultData[0].symbolIds);

            this.HandlePrePresentationFlow(presentProperties.resultData[0].symbolIds);
        }

        /// <summary>
        /// Any one of the three flags makes the spin worth presenting. Through triggered, a respin
        /// is presented even when its grid alone would not qualify.
        /// </summary>
        protected override bool IsPresentationValid()
        {
            return
                this.triggered ||
                this.involvedSymbolSufficient ||
                this.hasGeneratorSymbol;
        }

        /// <summary>
        /// A presentation starts only for a valid spin that reaches Stopped. Every other case
        /// reports completion at once, so the executor is never left waiting.
        /// </summary>
        protected override void ExecuteStateChange(ExecutorState targetState)
        {

            if (
                (!this.IsPresentationValid()) ||
                targetState != ExecutorState.Stopped
                )
            {
                StateExecuteCompleted(targetState);
                return;
            }

            StartCoroutine(
                this.HandlePresentationFlow(
                    this.PresentProperties.resultData
                )
            );
        }

        protected override void ExecuteSkip()
        {
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return this.involvedStates;
        }

        /* #########################
         * Event Handler Functions
         * ######################### */

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            // Watches Normal and generator symbols for their reveal so hit audio can play. Nothing
            // is registered unless this spin has something to present.
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

            if (!this.IsPresentationValid())
            {
                return;
            }

            var targetItem = this.GetGeneratedItemProperties(targetSymbolObj.LocationIndex);

            if (
                this.IsSymbolType(targetSymbolObj.Id, SymbolType.GroupGenerator) ||
                this.IsSymbolType(targetSymbolObj.Id, SymbolType.OneGenerator) ||
                this.IsSymbolType(targetSymbolObj.Id, SymbolType.Normal)
                )
            {
                // The callback removes itself on reveal or on destruction, so each registration
                // leads to at most one hit check.
                targetSymbolObj.RegisterCallback(this.SymbolHitChecking);
            }

        }

        /// <summary>
        /// States other than OnReveal and Destroyed leave the callback registered.
        /// </summary>
        private void SymbolHitChecking(ReelObjectSymbol targetSymbol, ReelSymbolState targetState)
        {

            if (targetState == ReelSymbolState.OnReveal)
            {

                SymbolHitAudioPreChecking(targetSymbol);

                targetSymbol.UnRegisterCallback(this.SymbolHitChecking);
                return;

            }
            else if (targetState == ReelSymbolState.Destroyed)
            {

                targetSymbol.UnRegisterCallback(this.SymbolHitChecking);
                return;

            }

        }

        /// <summary>
        /// Uses the same column guard as ReelStopAudioPreChecking. The first key with a matching id
        /// is then played after hitAudioDelay, and later matches are ignored.
        /// </summary>
        private void SymbolHitAudioPreChecking(ReelObjectSymbol symbolObject)
        {
            var failedCheck = false;

            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                if (
                    this.generatedItemProperties[i].reelLocation.x == symbolObject.LocationIndex.x &&
                    this.generatedItemProperties[i].actuallyGenerated
                    )
                {
                    failedCheck = true;
                    break;
                }
            }

            if (!failedCheck)
            {

                for (int i = 0; i < this.symbolHitAudioKeys.Length; i++)
                {
                    if (this.symbolHitAudioKeys[i].id == symbolObject.Id)
                    {
                        StartCoroutine(
                            this.PlayHitAudioCr(this.symbolHitAudioKeys[i].audioKey)
                        );
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Maps a reel index to the audio key played when that reel stops.
        /// </summary>
        [Serializable]
        public class ReelStopAudioKey
        {
            public int reelIndex;
            public string audioKey;
        }

        /// <summary>
        /// Maps a symbol id to the audio key played when that symbol is revealed.
        /// </summary>
        [Serializable]
        public class SymbolHitAudioKey
        {
            public int id;
            public string audioKey;
        }

        /// <summary>
        /// Delays a hit sound without blocking the caller.
        /// </summary>
        private IEnumerator PlayHitAudioCr(string key)
        {
            yield return new WaitForSeconds(this.hitAudioDelay);
            this.audioController.PlayAudio(key);
        }

        /* #########################
         * Flow Design Functions
         * ######################### */

        private IEnumerator HandlePresentationFlow(ReelResultData.ReelData[] reelDatas)
        {

            // Steps through the result data only when a generator is present. Each step is awaited
            // before the next, so generator effects and cell swaps play in sequence. Afterwards it
            // hands over to the colossal flow or completes Stopped.
            if (this.hasGeneratorSymbol)
            {

                // Shared by all steps, so each generator location, stored in un-mutated
                // coordinates, activates at most once per spin.
                var presentedGeneratorLocationIndex = new List<Vector2Int>();

                for (int executeIndex = 0; executeIndex < reelDatas.Length; executeIndex++)
                {
                    if (executeIndex == 0)
                    {
                        // Before the first step, items already over BeUpgraded cells are brought
                        // in line with the ids of the first grid.
                        this.UpgradeSymbolCorrectionChecking(reelDatas[0].symbolIds);
                    }

                    // The previous grid is null on step 0 and the next grid is null on the last
                    // step; a null side yields no differences.
                    yield return StartCoroutine(
                        this.PerformPresentationCoroutine(
                            executeIndex,
                            (executeIndex != 0) ? reelDatas[executeIndex - 1].symbolIds : null,
                            reelDatas[executeIndex].symbolIds,
                            (executeIndex != reelDatas.Length - 1) ? reelDatas[executeIndex + 1].symbolIds : null,
                            presentedGeneratorLocationIndex
                        )
                    );
                }

            }

            // The colossal flow starts without being awaited. It completes Stopped itself on
            // respins; on a first trigger, the panel's continue button does so.
            if (this.triggered || this.involvedSymbolSufficient)
            {
                StartCoroutine(
                    this.HandleColossalPresentationFlow()
                );
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Stopped);
                yield break;
            }

        }

        /// <summary>
        /// Handles three cases: the first trigger, a respin with spins left, and a respin with none
        /// left.
        /// </summary>
        private IEnumerator HandleColossalPresentationFlow()
        {
            if (!triggered)
            {

                // The first-trigger branch never completes the Stopped state here;
                // OnPopOutPanelButtonClicked does that after the player continues.
                this.triggered = true;

                this.eventTrigger.onTriggered.Invoke();

                yield return new WaitForSeconds(this.delays.prePopOutDelay);
                this.panelEventHandler.TriggerEventWithKey(this.eventKeys.onPanelPopout);

                // Spawns items for every recorded cell, now that triggered is true.
                this.RefreshItemExistance();

                // The counter shows 3 on a trigger, whatever the respin data says.
                this.HardSetRemainSpinText(3);
                this.eventTrigger.onCountReplanished.Invoke();

            }
            else if (this.smc.SlotDataHandler.GetRespinDataClone.nextRespin != 0)
            {
                // A nextRespin of exactly 3 is treated as a refilled count: the text shows
                // nextRespin unchanged, and the longer refreshedPresentDuration is waited.
                if (this.smc.SlotDataHandler.GetRespinDataClone.nextRespin == 3)
                {
                    this.UpdateRemainSpinText(0);
                    this.eventTrigger.onCountReplanished.Invoke();

                    yield return new WaitForSeconds(this.delays.refreshedPresentDuration);

                }
                else
                {
                    yield return new WaitForSeconds(this.delays.nonSpecialPresentDuration);
                }

                // Spawns items for cells recorded during this spin; cells already holding an item
                // are skipped.
                this.RefreshItemExistance();

                StateExecuteCompleted(ExecutorState.Stopped);

            }
            else
            {
                // With no spins left it completes without spawning, leaving the recorded cells for
                // DoFinalCalculation.
                StateExecuteCompleted(ExecutorState.Stopped);
            }
        }

        /// <summary>
        /// Presents one result step. It records involved cells, plays BeGenerated on existing
        /// BeGenerated symbols on step 0, and tries one generator activation when a later step
        /// exists. It then applies cell changes from the previous step and waits for the longest
        /// duration returned.
        /// </summary>
        private IEnumerator PerformPresentationCoroutine(int executeIndex, int[][] previousSymbolIds, int[][] thisSymbolIds, int[][] nextSymbolIds, List<Vector2Int> activatedGeneratorLocations)
        {

            this.HandlePrePresentationFlow(thisSymbolIds);

            if (executeIndex == 0)
            {
                // Reads the inherited symbolIds grid rather than thisSymbolIds.
                for (int i = 0; i < this.symbolIds.Length; i++)
                {
                    for (int j = 0; j < this.symbolIds[i].Length; j++)
                    {
                        if (this.symbolIds[i][j] == this.beGeneratedId)
                        {
                            this.reelController.GetSymbolObject(i, j).FireEvent(eventKeys.onBeGeneratedSymbolGenerated);
                        }
                    }
                }
            }

            // Perform next checking, 
            // all generator symbol should active normally, according to their adjacent state

            var nextDifferentLocations = this.FilterDifferentLocationIndexes(thisSymbolIds, nextSymbolIds);
            // Durations returned by the handlers; only the largest is waited.
            float presentDuration = 0;
            float longestPresentDuration = 0;

            // No activation is tried on the last step, since no following grid exists to show its
            // outcome.
            if (nextSymbolIds != null)
            {
                longestPresentDuration = this.SeekGeneratorActivation(thisSymbolIds, activatedGeneratorLocations);
            }

            for (int i = 0; i < nextDifferentLocations.Count; i++)
            {
                var differentLocation = nextDifferentLocations[i];
                // nextSymbolIds is non-null whenever this loop runs, because a null grid gives an
                // empty list. HandleNextDifferent returns 0 in every case, so these cells never
                // lengthen the wait.
                presentDuration = this.HandleNextDifferent(differentLocation, thisSymbolIds[differentLocation.x][differentLocation.y], nextSymbolIds[differentLocation.x][differentLocation.y]);
                if (presentDuration > longestPresentDuration)
                {
                    longestPresentDuration = presentDuration;
                }
            }

            // Perform previous checking, 
            // all diffenrece should present accordingly and flow back to first check stage

            var previousDifferentLocations = this.FilterDifferentLocationIndexes(previousSymbolIds, thisSymbolIds);

            for (int i = 0; i < previousDifferentLocations.Count; i++)
            {
                var differentLocation = previousDifferentLocations[i];
                // Changes from the previous step are applied to the reels right away; this handler
                // also always returns 0.
                presentDuration = this.HandlePreviousDifferent(differentLocation, previousSymbolIds[differentLocation.x][differentLocation.y], thisSymbolIds[differentLocation.x][differentLocation.y]);
                if (presentDuration > longestPresentDuration)
                {
                    longestPresentDuration = presentDuration;
                }
            }

            // The wait is therefore either generatorPresentDuration, when a generator fired, or
            // nothing.
            if (longestPresentDuration != 0)
            {
                yield return new WaitForSeconds(longestPresentDuration);
            }
            else
            {
                yield break;
            }
        }

        /// <summary>
        /// Handles a cell whose id changed between the previous step and this one. Swaps happen
        /// immediately, and no wait is asked for.
        /// </summary>
        private float HandlePreviousDifferent(Vector2Int location, int previousId, int thisId)
        {
            var waittingTime = 0f;

            // A cell that became BeGenerated is swapped in one of two ways. If a generator stood
            // there, it is told to switch. Otherwise its old id is passed along so the new symbol
            // can start from the old sprite.
            if (
                previousId != this.beGeneratedId &&
                thisId == this.beGeneratedId
                )
            {
                if (
                    previousId == this.oneGeneratorId ||
                    previousId == this.groupGeneratorId
                    )
                {
                    this.reelController.GetReelObjects()[location.x].ReplaceForegroundSymbol(this.beGeneratedId, location.y, new Vector2(location.x, location.y));
                    this.reelController.GetSymbolObject(location.x, location.y).FireEvent(this.eventKeys.onGeneratorSwitchToSymbol);
                }
                else
                {
                    // The id of the symbol object still shown, read before the swap. With id 12,
                    // the event key becomes the prefix followed by 12.
                    var backupId = this.reelController.GetSymbolObject(location.x, location.y).Id;
                    this.reelController.GetReelObjects()[location.x].ReplaceForegroundSymbol(this.beGeneratedId, location.y, new Vector2(location.x, location.y));
                    this.reelController.GetSymbolObject(location.x, location.y).FireEvent(this.eventKeys.generatorToSymbolLegacySpritePreKey + backupId);
                    this.reelController.GetSymbolObject(location.x, location.y).FireEvent(this.eventKeys.onBeGeneratedSymbolGenerated);
                }
            }
            else if (
                IsSymbolType(thisId, SymbolType.BeUpgraded) &&
                thisId != previousId
                )
            {
                // A cell that changed to a different BeUpgraded id is redrawn, and its recorded
                // item, if any, takes the new reference.
                this.reelController.GetReelObjects()[location.x].ReplaceForegroundSymbol(thisId, location.y, new Vector2(location.x, location.y));

                var targetItem = this.GetGeneratedItemProperties(new Vector2(location.x, location.y));

                if (targetItem != null)
                {
                    targetItem.UpdateItemProperties(this.GetItemReference(thisId));
                }

                // The upgrade event goes to the spawned item when there is one, otherwise to the
                // reel symbol itself.
                if (targetItem != null && targetItem.item != null)
                {
                    // FireUpgrateItem fires only if the id changed since its last upgrade event.
                    targetItem.FireUpgrateItem(this.eventKeys.onItemUpgraded);
                }
                else
                {
                    this.reelController.GetSymbolObject(location.x, location.y).FireEvent(this.eventKeys.onBeUpgradedSymbolGenerated);
                }
            }

            return waittingTime;
        }

        /// <summary>
        /// Both branches, for a generator that is gone in the next step, are empty, so this always
        /// returns 0.
        /// </summary>
        private float HandleNextDifferent(Vector2Int location, int thisId, int nextId)
        {
            var waittingTime = 0f;

            if (thisId == this.groupGeneratorId && nextId != this.groupGeneratorId)
            {
            }
            else if (
                thisId == this.oneGeneratorId &&
                nextId != this.oneGeneratorId
                )
            {
            }

            return waittingTime;
        }

        /// <summary>
        /// Scans in reel-then-row order and activates the first generator not yet activated whose
        /// neighbours allow it, returning generatorPresentDuration. It returns 0 when none
        /// qualifies. At most one generator fires per call.
        /// </summary>
        private float SeekGeneratorActivation(int[][] symbolIds, List<Vector2Int> activatedLocations)
        {
            for (int i = 0; i < symbolIds.Length; i++)
            {
                for (int j = 0; j < symbolIds[i].Length; j++)
                {
                    if (
                        !this.IsSymbolType(symbolIds[i][j], SymbolType.GroupGenerator) &&
                        !this.IsSymbolType(symbolIds[i][j], SymbolType.OneGenerator)
                        )
                    {
                        continue;
                    }

                    var isGroup = this.IsSymbolType(symbolIds[i][j], SymbolType.GroupGenerator);

                    // Adjacency and bounds are checked in un-mutated coordinates. Each neighbour
                    // is mapped back before symbolIds is read.
                    var targetLocation = this.mutator.UnMutateLocationIndex(new Vector2Int(i, j));

                    if (activatedLocations.Contains(targetLocation))
                    {
                        continue;
                    }

                    bool adjacentConditionFulfiled;

                    // A group generator needs every in-bounds neighbour to be a valid candidate.
                    // At corner (0,0) only (0,1), (1,1) and (1,0) are in bounds, so those three
                    // cells decide.
                    if (isGroup)
                    {
                        adjacentConditionFulfiled = true;

                        for (int k = 0; k < this.adjacentOffset.Length; k++)
                        {
                            if (this.IsWithinReel(targetLocation, this.adjacentOffset[k], this.reelCount, this.rowCount))
                            {

                                var finalLocation = this.mutator.MutateLocationIndex(
                                    new Vector2Int(
                                        targetLocation.x + this.adjacentOffset[k].x,
                                        targetLocation.y + this.adjacentOffset[k].y
                                    )
                                );

                                if (!this.IsValidGroupGeneratorAdjacentCandidate(symbolIds[finalLocation.x][finalLocation.y]))
                                {
                                    adjacentConditionFulfiled = false;
                                    break;
                                }

                            }
                        }

                    }
                    else
                    {
                        // A one generator needs only a single BeGenerated or BeUpgraded neighbour.
                        adjacentConditionFulfiled = false;

                        for (int k = 0; k < this.adjacentOffset.Length; k++)
                        {
                            if (this.IsWithinReel(targetLocation, this.adjacentOffset[k], this.reelCount, this.rowCount))
                            {

                                var finalLocation = this.mutator.MutateLocationIndex(
                                    new Vector2Int(
                                        targetLocation.x + this.adjacentOffset[k].x,
                                        targetLocation.y + this.adjacentOffset[k].y
                                    )
                                );


                                if (this.IsValidOneGeneratorAdjacentCandidate(symbolIds[finalLocation.x][finalLocation.y]))
                                {
                                    adjacentConditionFulfiled = true;
                                    break;
                                }

                            }
                        }
                    }

                    if (adjacentConditionFulfiled)
                    {
                        // Remembered in un-mutated form, matching the Contains check above.
                        activatedLocations.Add(targetLocation);
                        this.reelController.GetSymbolObject(i, j).FireEvent(this.eventKeys.onGeneratorSymbolActive);
                        return this.delays.generatorPresentDuration;
                    }

                }
            }

            return 0;
        }

        /// <summary>
        /// Lists the cells whose ids differ, walking each row over idsSetA's row length. A null
        /// grid on either side, or a different reel count, gives an empty list.
        /// </summary>
        private List<Vector2Int> FilterDifferentLocationIndexes(int[][] idsSetA, int[][] idsSetB)
        {
            var differentLocations = new List<Vector2Int>();

            if (
                idsSetA == null ||
                idsSetB == null ||
                idsSetA.Length != idsSetB.Length
                )
            {
                return differentLocations;
            }

            for (int i = 0; i < idsSetA.Length; i++)
            {
                for (int j = 0; j < idsSetA[i].Length; j++)
                {

                    if (idsSetA[i][j] != idsSetB[i][j])
                    {
                        differentLocations.Add(new Vector2Int(i, j));
                    }

                }
            }

            return differentLocations;
        }

        /// <summary>
        /// Checks every BeUpgraded cell of the first grid. A spawned item still holding another id
        /// is told to upgrade and takes the new reference. The reel symbol always gets the upgrade
        /// event.
        /// </summary>
        private void UpgradeSymbolCorrectionChecking(int[][] symbolIds)
        {
            for (int i = 0; i < symbolIds.Length; i++)
            {
                for (int j = 0; j < symbolIds[i].Length; j++)
                {

                    if (this.IsSymbolType(symbolIds[i][j], SymbolType.BeUpgraded))
                    {
                        var targetItem = this.GetGeneratedItemProperties(new Vector2(i, j));

                        if (
                            targetItem != null &&
                            targetItem.actuallyGenerated &&
                            targetItem.itemRefProperties.id != symbolIds[i][j]
                            )
                        {
                            if (targetItem.actuallyGenerated)
                            {
                                targetItem.item.TriggerEventWithKey(this.eventKeys.onItemUpgraded);
                            }

                            targetItem.UpdateItemProperties(this.GetItemReference(symbolIds[i][j]));
                        }

                        this.reelController.GetSymbolObject(i, j).FireEvent(this.eventKeys.onItemUpgraded);
                    }



                }
            }
        }

        /// <summary>
        /// For example, origin (4,3) with offset (1,0) gives x = 5, which is out of range when
        /// reelCount is 5.
        /// </summary>
        private bool IsWithinReel(Vector2Int originPoint, Vector2Int offsetPoint, int reelCount, int rowCount)
        {
            var finalLocation = originPoint + offsetPoint;

            if (
                finalLocation.x < 0 ||
                finalLocation.x >= reelCount ||
                finalLocation.y < 0 ||
                finalLocation.y >= rowCount
                )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A neighbour outside these roles, and absent from extraPassIdForGeneratorChecking, blocks
        /// a group generator.
        /// </summary>
        private bool IsValidGroupGeneratorAdjacentCandidate(int targetId)
        {
            if (
                this.IsSymbolType(targetId, SymbolType.GroupGenerator) ||
                this.IsSymbolType(targetId, SymbolType.OneGenerator) ||
                this.IsSymbolType(targetId, SymbolType.BeGenerated) ||
                this.IsSymbolType(targetId, SymbolType.BeUpgraded) ||
                this.IsPassGeneratorSymbolId(targetId)
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normal symbols and other generators never satisfy a one generator.
        /// </summary>
        private bool IsValidOneGeneratorAdjacentCandidate(int targetId)
        {
            if (
                this.IsSymbolType(targetId, SymbolType.BeGenerated) ||
                this.IsSymbolType(targetId, SymbolType.BeUpgraded)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear search; an empty array passes no id.
        /// </summary>
        private bool IsPassGeneratorSymbolId(int targetId)
        {
            for (int i = 0; i < this.extraPassIdForGeneratorChecking.Length; i++)
            {
                if (this.extraPassIdForGeneratorChecking[i] == targetId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Records each cell holding an involved id once per location, so calls over successive
        /// steps and respins add only new cells. It does nothing unless involvedSymbolSufficient is
        /// true. Entries get no item until GenerateItem runs.
        /// </summary>
        private void HandlePrePresentationFlow(int[][] symbolIds)
        {
            if (!this.involvedSymbolSufficient)
            {
                return;
            }

            for (int i = 0; i < symbolIds.Length; i++)
            {
                for (int j = 0; j < symbolIds[i].Length; j++)
                {

                    if (
                        this.IsInvolverId(symbolIds[i][j]) &&
                        !this.HasGeneratedItemProperties(new Vector2Int(i, j))
                    )
                    {
                        // Null when the id has no itemReferences row.
                        var targetItem = this.GetItemReference(symbolIds[i][j]);
                        this.generatedItemProperties.Add(new GeneratedItemProperties(
                            new Vector2Int(i, j),
                            targetItem
                            ));
                    }

                }
            }
        }

        /* #########################
         * Button Handler
         * ######################### */

        private void OnPopOutPanelButtonClicked()
        {
            // Completes the Stopped state left open since the first trigger, after
            // postCotinueStartDelay.
            this.panelEventHandler.TriggerEventWithKey(this.eventKeys.onPanelHide);

            ValbeTia.Utils.CommonFunction.DelayCall(this, this.delays.postCotinueStartDelay, () => {
                this.StateExecuteCompleted(ExecutorState.Stopped);
            });
        }

        private void OnResultPopOutPanelButtonClicked()
        {
            // Hides the result panel, then ends the feature after a delay.
            this.resultPanelEventHandler.TriggerEventWithKey(this.eventKeys.onPanelHide);

            StartCoroutine(
                this.PostResultPanelClickEndCr()
            );
        }

        private IEnumerator PostResultPanelClickEndCr()
        {
            // The callback runs only if DoFinalCalculation stored one.
            yield return new WaitForSeconds(this.delays.postResultPanelClickFinishDelay);
            if (this.finalCalculationCompletedCallback != null)
            {
                this.finalCalculationCompletedCallback();
            }
        }

        private IEnumerator FinalCalculationCr()
        {
            // Highlights each recorded cell in list order, one every
            // finalCalculationItemHighlightInterval. It then marks all cells highlighted, drops
            // the items and, after resultPanelAppearDelay, shows the result panel.
            Vector3 startPos = Vector3.zero;

            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                // A cell whose item was never spawned highlights its reel symbol instead, and
                // particles start from there.
                if (this.generatedItemProperties[i].item != null)
                {
                    this.generatedItemProperties[i].item.TriggerEventWithKey(this.eventKeys.onItemFinalCalculationHighlight);
                    startPos = this.generatedItemProperties[i].item.transform.position;
                }
                else
                {

                    this.reelController.GetSymbolObject(
                        (int)this.generatedItemProperties[i].reelLocation.x,
                        (int)this.generatedItemProperties[i].reelLocation.y
                    ).FireEvent(this.eventKeys.onItemFinalCalculationHighlight);

                    startPos = this.reelController.GetSymbolObject((int)this.generatedItemProperties[i].reelLocation.x,
                        (int)this.generatedItemProperties[i].reelLocation.y
                    ).transform.position;
                }

                this.reelController.GetSymbolObject((int)this.generatedItemProperties[i].reelLocation.x,
                   (int)this.generatedItemProperties[i].reelLocation.y
               ).FireEvent(this.eventKeys.OnSymbolBackgroundFinalHighlight);

                for (int j = 0; j < this.initParticleSamples.Length; j++)
                {
                    // Clones are parented to this object and placed in world space at the
                    // highlight position.
                    var particle = Instantiate(this.initParticleSamples[j], this.transform);
                    particle.gameObject.SetActive(true);
                    particle.transform.position = startPos;
                    particle.Play();
                    Destroy(particle.gameObject, 1f);
                }

                yield return new WaitForSeconds(
                    delays.finalCalculationItemHighlightInterval
                );
            }

            // Locations are gathered before the list is cleared below.
            var locations = new Vector2Int[this.generatedItemProperties.Count];
            for (int i = 0; i < locations.Length; i++)
            {
                locations[i] = new Vector2Int(
                    (int)this.generatedItemProperties[i].reelLocation.x,
                    (int)this.generatedItemProperties[i].reelLocation.y
                );

                this.reelController.GetSymbolObject(locations[i].x, locations[i].y).FireEvent(this.eventKeys.onSymbolPosFinalCalculation);
            }

            // All recorded cells enter the Highlight state together.
            reelController.SetForegroundSymbolState(locations, ReelSymbolState.Highlight);

            // Clears the list so the next feature starts with no recorded cells. Items receive
            // only their destroy event here.
            this.DestroyAllGeneratedItems();

            yield return new WaitForSeconds(
                delays.resultPanelAppearDelay
            );

            this.resultPanelEventHandler.TriggerEventWithKey(this.eventKeys.onPanelPopout);

            // Raised as the result panel appears, not after it closes.
            this.eventTrigger.onHide.Invoke();
        }

        /* #########################
         * Neccesities
         * ######################### */

        private void UpdateRemainSpinText(int offset)
        {
            // Shows nextRespin plus offset: -1 while a spin runs, 0 for a refill.
            this.remainingCountIndicatorTextHandler.SetText((this.smc.SlotDataHandler.GetRespinDataClone.nextRespin + offset).ToString());
        }

        private void HardSetRemainSpinText(int value)
        {
            // Shows a fixed number, whatever the respin data holds.
            this.remainingCountIndicatorTextHandler.SetText(value);
        }

        /// <summary>
        /// Spawns the overlay prefab over a recorded cell. It does nothing before the feature
        /// triggers or when the cell already has its item, so repeated refreshes add nothing.
        /// </summary>
        private void GenerateItem(GeneratedItemProperties generateProperties, string extraEventKey = null)
        {
            if (!this.triggered)
            {
                return;
            }

            if (generateProperties.actuallyGenerated)
            {
                return;
            }

            var temp = Instantiate(generateProperties.itemRefProperties.prefabReference);
            // Scale is reset after reparenting, and the position is set in world space from the
            // reel cell.
            temp.transform.SetParent(this.itemHolder);
            temp.transform.localScale = Vector3.one;
            temp.transform.position = this.reelController.GetReelIndexPos((int)generateProperties.reelLocation.x, (int)generateProperties.reelLocation.y);

            // From here on, the audio guards treat this column as occupied.
            generateProperties.actuallyGenerated = true;
            generateProperties.item = temp;

            temp.TriggerEventWithKey(this.eventKeys.onItemGenerate);

            if (extraEventKey != null)
            {
                temp.TriggerEventWithKey(extraEventKey);
            }

            // Writes the reference's text into the new item.
            generateProperties.ExecuteTextReplacement();
        }

        private void DestroyAllGeneratedItems()
        {
            // Only entries with a spawned item get the destroy event; all entries are removed.
            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                if (this.generatedItemProperties[i].item != null)
                {
                    this.generatedItemProperties[i].item.TriggerEventWithKey(this.eventKeys.onItemDestroy);
                }
            }

            this.generatedItemProperties.Clear();
        }

        private void RefreshItemExistance()
        {
            // GenerateItem skips entries already spawned, so calling this each respin adds only
            // new items.
            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                this.GenerateItem(this.generatedItemProperties[i]);
            }
        }

        /// <summary>
        /// First row with the id, or null when there is none.
        /// </summary>
        private ItemReference GetItemReference(int id)
        {
            for (int i = 0; i < this.itemReferences.Length; i++)
            {
                if (this.itemReferences[i].id == id)
                {
                    return this.itemReferences[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Locations compare as Vector2, so Vector2Int arguments convert implicitly.
        /// </summary>
        private bool HasGeneratedItemProperties(Vector2 targetReelLocation)
        {

            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                if (this.generatedItemProperties[i].reelLocation == targetReelLocation)
                {
                    return true;
                }
            }

            return false;
        }

        private GeneratedItemProperties GetGeneratedItemProperties(Vector2 targetReelLocation)
        {

            for (int i = 0; i < this.generatedItemProperties.Count; i++)
            {
                if (this.generatedItemProperties[i].reelLocation == targetReelLocation)
                {
                    return this.generatedItemProperties[i];
                }
            }

            return null;
        }

        private bool HasUpgraderPresentation(int[][] symbolIds)
        {
            return false;
        }

        /// <summary>
        /// Position does not matter and each cell counts separately. For example, triggerCount 6 is
        /// met by six involved ids anywhere on the grid.
        /// </summary>
        private bool HasSymbolInvolvedNumberSufficient(int[][] reelSymbols)
        {
            var involvedCount = 0;
            for (int i = 0; i < reelSymbols.Length; i++)
            {
                for (int j = 0; j < reelSymbols[i].Length; j++)
                {
                    if (IsInvolverId(reelSymbols[i][j]))
                    {
                        involvedCount++;
                    }
                }
            }

            return involvedCount >= this.triggerCount;
        }

        /// <summary>
        /// True when the respin data reports no spins left.
        /// </summary>
        private bool HasColossalEnded()
        {
            return this.smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0;
        }

        private bool IsInvolverId(int targetId)
        {
            for (int i = 0; i < this.involvedSymbolIds.Length; i++)
            {
                if (this.involvedSymbolIds[i] == targetId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The first row with the role wins; -1 when none has it.
        /// </summary>
        private int GetTargetIdBySymbolType(SymbolType symbolType)
        {
            for (int i = 0; i < this.itemReferences.Length; i++)
            {
                if (this.itemReferences[i].symbolType == symbolType)
                {
                    return this.itemReferences[i].id;
                }
            }

            return -1;
        }

        /// <summary>
        /// Decided by the first row with that id. An id without a row matches no role.
        /// </summary>
        private bool IsSymbolType(int targetId, SymbolType symbolType)
        {
            for (int i = 0; i < this.itemReferences.Length; i++)
            {
                if (this.itemReferences[i].id == targetId)
                {
                    return this.itemReferences[i].symbolType == symbolType;
                }
            }

            return false;
        }

        /// <summary>
        /// A selection sort by reel column. Ties keep their order, since only a strictly smaller
        /// column replaces the pick. Columns 2,0,2,1 come out as 0,1,2,2, with the two column-2
        /// entries in their original order.
        /// </summary>
        private void ReArrangeGeneratedItemBasedOnLocationIndex()
        {
            List<GeneratedItemProperties> newList = new List<GeneratedItemProperties>();

            while (this.generatedItemProperties.Count != 0)
            {
                int smallest = (int)this.generatedItemProperties[0].reelLocation.x;
                int pickedIndex = 0;

                for (int i = 1; i < this.generatedItemProperties.Count; i++)
                {
                    if (this.generatedItemProperties[i].reelLocation.x < smallest)
                    {
                        smallest = (int)this.generatedItemProperties[i].reelLocation.x;
                        pickedIndex = i;
                    }
                }

                newList.Add(this.generatedItemProperties[pickedIndex]);
                this.generatedItemProperties.RemoveAt(pickedIndex);
            }

            this.generatedItemProperties = newList;
        }

        /* ##############################
         * Classes
         * ############################## */

        public class GeneratedItemProperties
        {
            /// <summary>
            /// Stored as Vector2; its components are cast back to int wherever reel indexes are
            /// needed.
            /// </summary>
            public Vector2 reelLocation;
            public GenericUnityEventTriggerHandler item;
            public bool actuallyGenerated;
            public ItemReference itemRefProperties;

            /// <summary>
            /// Set when the reference's id changes and cleared once FireUpgrateItem fires, so the
            /// upgrade event plays once per change.
            /// </summary>
            public bool preventSameIdUpgradeFlag;

            /// <summary>
            /// Starts with no spawned item; GenerateItem fills item and actuallyGenerated.
            /// </summary>
            public GeneratedItemProperties(Vector2Int reelLocation, ItemReference itemRefProperties)
            {
                this.reelLocation = reelLocation;
                this.itemRefProperties = itemRefProperties;
                this.actuallyGenerated = false;
            }

            /// <summary>
            /// The text update runs 0.75 s later through DelayCall on the item, and only when an
            /// item exists.
            /// </summary>
            public void UpdateItemProperties(ItemReference itemRefProperties)
            {
                if (this.itemRefProperties.id != itemRefProperties.id)
                {
                    this.preventSameIdUpgradeFlag = true;
                }

                this.itemRefProperties = itemRefProperties;

                if (this.item != null)
                {
                    ValbeTia.Utils.CommonFunction.DelayCall(this.item, 0.75f, this.ExecuteTextReplacement);
                }
            }

            /// <summary>
            /// Needs item to be set. The text is left untouched when the item has no Text child or
            /// the replacement is empty.
            /// </summary>
            public void ExecuteTextReplacement()
            {
                var property = this.item.GetComponentInChildren<Text>();
                if (
                    property != null &&
                    this.itemRefProperties.textReplacement != string.Empty
                    )
                {
                    this.item.GetComponentInChildren<Text>().text = itemRefProperties.textReplacement;
                }
            }

            /// <summary>
            /// Does nothing unless the id changed since the last call.
            /// </summary>
            public void FireUpgrateItem(string key)
            {
                if (this.preventSameIdUpgradeFlag)
                {
                    this.item.TriggerEventWithKey(key);
                    this.preventSameIdUpgradeFlag = false;
                }
            }
        }

        /// <summary>
        /// Inspector events raised at feature milestones: trigger, panel continue, result panel
        /// shown, count refill and collect.
        /// </summary>
        [Serializable]
        public class EventTrigger
        {
            public UnityEngine.Events.UnityEvent onTriggered;

            public UnityEngine.Events.UnityEvent onContinueButtonClicked;

            public UnityEngine.Events.UnityEvent onHide;

            public UnityEngine.Events.UnityEvent onCountReplanished;

            public UnityEngine.Events.UnityEvent onResultCollectButtonClicked;
        }

        /// <summary>
        /// Keys sent to symbols, items and panels. onBeGeneratedSymbolGenerated and
        /// onBeUpgradedSymbolGenerated default to the same key.
        /// </summary>
        [Serializable]
        public class EventKeys
        {
            public string randomItemSymbol = "RandomizeSymbol";

            public string onSymbolPosFinalCalculation = "PostFinalCalculation";

            public string onItemGenerate = "OnGenerated";

            public string onItemUpgraded = "OnUpgraded";

            public string onItemFinalCalculationHighlight = "FinalHighlight";

            public string OnSymbolBackgroundFinalHighlight = "OnBackgroundFinalHighlight";

            public string onItemDestroy = "OnDestroyed";

            public string onPanelPopout = "OnPopOut";

            public string onPanelHide = "OnHide";

            public string onGeneratorSymbolActive = "Explode";

            public string onBeGeneratedSymbolGenerated = "BeGenerated";

            public string setBeGeneratedToFinalForm = "ToFinalForm";

            public string onBeUpgradedSymbolGenerated = "BeGenerated";

            public string onGeneratorSwitchToSymbol = "SwitchToSymbol";

            /// <summary>
            /// HandlePreviousDifferent joins this prefix with the replaced symbol's id to build the
            /// event key.
            /// </summary>
            public string generatorToSymbolLegacySpritePreKey = "SetSprite:";
        }

        /// <summary>
        /// Delays in seconds, read by the coroutines and delayed calls above.
        /// </summary>
        [Serializable]
        public class Delays
        {
            public float prePopOutDelay;

            public float postCotinueStartDelay;

            public float nonSpecialPresentDuration;

            public float refreshedPresentDuration;

            public float finalCalculationItemHighlightInterval;

            public float finalCalculationItemCoinSlideExtraTime;

            public float generatorPresentDuration;

            public float resultPanelAppearDelay;

            public float postResultPanelClickFinishDelay;
        }

    }
}
