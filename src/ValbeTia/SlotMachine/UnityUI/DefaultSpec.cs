/*
 * Inspector-configured specification for a slot machine: bet values, auto-spin options, symbols
 * and their pay tables, win lines, timing, jackpot, free-spin and pre-free-spin settings, each
 * held in a nested serializable group. Most members only expose configured fields. The computing
 * ones turn spec data into the types other components consume: reel symbols, climax infos, dynamic
 * pay setups, auto-spin option lists, and coin-loop durations chosen by layout and win amount or
 * overridden by triggered crucial events. Auto-spin option indexes and GetSpinCountByIndex must
 * stay aligned, with any infinity option appended last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PayTable;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI {
    [System.Serializable]
    public class DefaultSpec : SlotMachineController.FlowExecutor {
        //Serializable variables setting
        [SerializeField]private BetValue betValue;
        [SerializeField]private AutoSpin autoSpin;
        [SerializeField]private Symbol symbol;
        [SerializeField]private Line line;
        [SerializeField]private Delay delay;
        [SerializeField]private Jackpot jackpot;
        /// <summary>
        /// Defaults to English and Chinese until changed in the inspector.
        /// </summary>
        [SerializeField]private LocaleType[] supportedLanguages = new LocaleType[] { LocaleType.EN, LocaleType.CN };

        /// <summary>
        /// Constructed in the initializer so both groups exist and hold their own defaults even
        /// before any serialized data is applied.
        /// </summary>
        [SerializeField]
        private FreeSpin freeSpin = new FreeSpin();
        [SerializeField]
        private PreFreeSpin preFreeSpin = new PreFreeSpin();

        public LocaleType[] SupportedLanguages {
            get {
                return supportedLanguages;
            }
        }
        public Symbol SymbolData {
            get {
                return symbol;
            }
        }
        public Line LineData {
            get {
                return line;
            }
        }
        public Delay GeneralDelay {
            get {
                return delay;
            }
        }

        public Jackpot JackpotData {
            get {
                return jackpot;
            }
        }

        public FreeSpin FreeSpinData {
            get {
                return freeSpin;
            }
        }

        public PreFreeSpin PreFreeSpinData {
            get {
                return preFreeSpin;
            }
        }

        /// <summary>
        /// Returns the configured array itself, so changing its elements changes the spec.
        /// </summary>
        public long[] availableBetValues {
            get {
                return betValue.availableBetValues;
            }
        }

        /// <summary>
        /// Builds a new list on every read; see AutoSpin.GetOptionParameters for the order.
        /// </summary>
        public List<SelectableItemGroup.ItemSetupProperties> AutoSpinOptionStrings {
            get {
                return autoSpin.GetOptionParameters();
            }
        }

        public int GetAutoSpinCountByIndex(int index) {
            return autoSpin.GetSpinCountByIndex(index);
        }

        /// <summary>
        /// May be null; the option list then shows the infinity option as text.
        /// </summary>
        public Sprite GetAutoSpinInfinitySprite(){
            return autoSpin.infinityImage;
        }

        public Sprite GetJackpotIconSprite() {
            return jackpot.GetIcon();
        }

        [System.Serializable]
        public class BetValue {
            public long[] availableBetValues;
        }
        /// <summary>
        /// Options are indexed in availableAutoSpinCount order, with one extra infinity option at
        /// index Length when hasInfinity is set.
        /// </summary>
        [System.Serializable]
        public class AutoSpin {
            public int[] availableAutoSpinCount;
            public bool hasInfinity;
            public Sprite infinityImage;

            /// <summary>
            /// With counts {10, 50, 100} and hasInfinity set, index 0 gives 10 and index 3 gives -1
            /// for the infinity option. Without infinity, index 3 is out of range and throws.
            /// </summary>
            public int GetSpinCountByIndex(int index) {
                if(hasInfinity) {
                    if(index == availableAutoSpinCount.Length) {
                        return -1;
                    }else {
                        return availableAutoSpinCount[index];
                    }
                }else {
                    return availableAutoSpinCount[index];
                }
            }

            /// <summary>
            /// One text entry per count in array order, then the infinity entry last, so list
            /// positions match GetSpinCountByIndex indexes.
            /// </summary>
            public List<SelectableItemGroup.ItemSetupProperties> GetOptionParameters() {
                List<SelectableItemGroup.ItemSetupProperties> properties = new List<SelectableItemGroup.ItemSetupProperties>();
                for(int i = 0; i < availableAutoSpinCount.Length; i++) {
                    properties.Add(new SelectableItemGroup.ItemSetupProperties(availableAutoSpinCount[i].ToString()));
                }
                if(hasInfinity) {
                    // The image is preferred; without one, the option falls back to the ∞
                    // character as text.
                    if (infinityImage != null) {
                        properties.Add(new SelectableItemGroup.ItemSetupProperties(infinityImage));
                    } else {
                        properties.Add(new SelectableItemGroup.ItemSetupProperties("∞"));
                    }
                }
                return properties;
            }
        }
        [System.Serializable]
        public class Symbol {
            [SerializeField]private int[] wildIds;
            /// <summary>
            /// Defaults to empty, so GetFreeSpinIds returns only freeSpinId when no alternates are
            /// configured.
            /// </summary>
            [SerializeField]private int[] altFreeSpinIds = new int[0];
            [SerializeField]private int freeSpinId;
            /// <summary>
            /// Default value applies until set in the inspector.
            /// </summary>
            [SerializeField]private int bonusId = 3;
            [SerializeField]private int jackpotId;

            [SerializeField]private SymbolProperties[] symbolPropertieses;
            [SerializeField]private MixSymbolPayProperties[] mixSymbolPayPropertieses;
            [SerializeField]private ClimaxInfo[] climaxInfos;

            public int[] WildIds {
                get {
                    return wildIds;
                }
            }

            public int BonusId {
                get {
                    return bonusId;
                }
            }

            public int JackpotId{
                get {
                    return jackpotId;
                }
            }

            /// <summary>
            /// Entries with no symbol object are logged and skipped, so the result can be shorter
            /// than symbolPropertieses and its positions need not match. InitId writes the
            /// configured id into the referenced symbol object itself before it is added.
            /// </summary>
            public List<ReelObjectSymbol> GetReelObjectSymbols() {
                List<ReelObjectSymbol> reelObjectSymbols = new List<ReelObjectSymbol>();
                for(int i = 0; i < symbolPropertieses.Length; i++) {
                    ReelObjectSymbol symbol = symbolPropertieses[i].reelObjectSymbol;
                    if(symbol == null) {
                        Debug.LogError("DefaultSpec -> Symbol -> GetReelObjectSymbols : detected properties with null reference on symbol object!");
                    }else {
                        symbol.InitId(symbolPropertieses[i].symbolId);
                        reelObjectSymbols.Add(symbol);
                    }
                }
                return reelObjectSymbols;
            }

            /// <summary>
            /// One SymbolCrucialInfo per configured ClimaxInfo, in order, built from that entry's
            /// ids, trigger count, active reels, reveal limit and linked flag.
            /// </summary>
            public List<ReelResultPresentExecutor.SymbolCrucialInfo> GetSymbolsClimaxInfos() {
                List<ReelResultPresentExecutor.SymbolCrucialInfo> infos = new List<ReelResultPresentExecutor.SymbolCrucialInfo>();
                for(int i = 0; i < climaxInfos.Length; i++) {
                    infos.Add(new ReelResultPresentExecutor.SymbolCrucialInfo(climaxInfos[i].ids, 
                        climaxInfos[i].countRequiredToTrigger, climaxInfos[i].activeReelIndexes, climaxInfos[i].maxRevealCountOnReel, climaxInfos[i].linked));
                }
                return infos;
            }

            /// <summary>
            /// Single-symbol entries come first, each wrapped in a one-element id array with false
            /// as the second argument. Mix entries follow with true. For example, 8 symbols and 2
            /// mixes give 10 setups, the first 8 single. A null mix array adds nothing.
            /// </summary>
            public DynamicPayController.SymbolSetupProperties[] GetPaytableSymbolSetupPropertieses() {
                List<DynamicPayController.SymbolSetupProperties> properties = new List<DynamicPayController.SymbolSetupProperties>();
                for(int i = 0; i < symbolPropertieses.Length; i++) {
                    properties.Add(new DynamicPayController.SymbolSetupProperties(new int[] { symbolPropertieses[i].symbolId }, false,
                        ConvertToPayInfos(symbolPropertieses[i].payInfos)));
                }
                if(mixSymbolPayPropertieses != null) {
                    for(int i = 0; i < mixSymbolPayPropertieses.Length; i++) {
                        properties.Add(new DynamicPayController.SymbolSetupProperties(mixSymbolPayPropertieses[i].symbolIds, true, 
                            ConvertToPayInfos(mixSymbolPayPropertieses[i].payInfos)));
                    }
                }
                return properties.ToArray();
            }

            /// <summary>
            /// freeSpinId always comes first, followed by the alternates in order. For example,
            /// freeSpinId 9 with alternates {12} gives {9, 12}. Duplicates are not removed.
            /// </summary>
            public int[] GetFreeSpinIds() {
                List<int> ids = new List<int>();
                ids.Add(freeSpinId);
                for(int i = 0; i < altFreeSpinIds.Length; i++) {
                    ids.Add(altFreeSpinIds[i]);
                }
                return ids.ToArray();
            }

            /// <summary>
            /// Copies each spec pay entry's set, count and amount, by position, into the pay type
            /// the DynamicPaySymbol side uses.
            /// </summary>
            private DynamicPaySymbol.PayInfo[] ConvertToPayInfos(SymbolProperties.PayInfo[] specPayInfos) {
                DynamicPaySymbol.PayInfo[] payInfos = new DynamicPaySymbol.PayInfo[specPayInfos.Length];
                for(int i = 0; i < specPayInfos.Length; i++) {
                    payInfos[i] = new DynamicPaySymbol.PayInfo(specPayInfos[i].set, specPayInfos[i].count, specPayInfos[i].amount);
                }
                return payInfos;
            }

            [System.Serializable]
            public class SymbolProperties {
                public int symbolId;
                /// <summary>
                /// The pay table for this single symbol; each entry's set, count and amount are
                /// passed through unchanged by ConvertToPayInfos.
                /// </summary>
                public PayInfo[] payInfos;
                public ReelObjectSymbol reelObjectSymbol;

                [System.Serializable]
                public class PayInfo {
                    public int set;
                    public int count;
                    public int amount;
                }
            }

            /// <summary>
            /// Defines one pay table shared by a group of symbol ids, added after the single-symbol
            /// setups.
            /// </summary>
            [System.Serializable]
            public class MixSymbolPayProperties {
                public int[] symbolIds;
                public SymbolProperties.PayInfo[] payInfos;
            }

            [System.Serializable]
            public class ClimaxInfo {
                public int[] ids;
                public int[] activeReelIndexes;
                public int countRequiredToTrigger;
                /// <summary>
                /// Defaults to 1 until changed in the inspector.
                /// </summary>
                public int maxRevealCountOnReel = 1;
                public bool linked;
            }
        }

        [System.Serializable]
        public class Line {
            [SerializeField]
            private LineController.LinePropertiesHandler.LineProperties[] winLineProperties;

            /// <summary>
            /// Returns the configured array itself, not a copy.
            /// </summary>
            public LineController.LinePropertiesHandler.LineProperties[] WinLinePorperties {
                get {
                    return winLineProperties;
                }
            }
        }

        [System.Serializable]
        public class Delay {
            /// <summary>
            /// Timing values exposed read-only; each is used as configured, with no clamping here.
            /// </summary>
            [SerializeField]
            private float preCrucialEventTriggerDelay;
            [SerializeField]
            private float minReelSpinDuration;
            [SerializeField]
            private float minResultPresentMatureTime;

            [SerializeField]
            private CrucialEvent crucialEventDelay;
            [SerializeField]
            private WinAmountCoinLoop winAmountCoinLoop;
            [SerializeField]
            private AutoSpin autoSpinDelay;

            public CrucialEvent CrucialEventDelay {
                get {
                    return crucialEventDelay;
                }
            }

            public float PreCrucialEventTriggerDelay {
                get {
                    return preCrucialEventTriggerDelay;
                }
            }

            public float MinReelSpinDuration {
                get {
                    return minReelSpinDuration;
                }
            }

            public AutoSpin AutoSpinDelay {
                get {
                    return autoSpinDelay;
                }
            }

            public float MinResultPresentMatureTime {
                get {
                    return minResultPresentMatureTime;
                }
            }

            /// <summary>
            /// Delegates to WinAmountCoinLoop, which can let triggered crucial events override the
            /// amount-based duration.
            /// </summary>
            public float GetCoinLoopDuration(SlotMachineController.MainLayoutHandler.Layout layout, float winAmount, List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents) {
                return winAmountCoinLoop.GetCoinLoopDuration(layout, winAmount, triggeredEvents);
            }

            [System.Serializable]
            public class CrucialEvent {
                [SerializeField]
                private EventProperties[] preTriggerDelay;
                [SerializeField]
                private EventProperties[] postTriggerDelay;

                public float GetPreTriggerEventDelay(CrucialEventConditionChecker.CrucialEventType crucialEvent) {
                    return GetTriggerEventDelay(crucialEvent, preTriggerDelay);
                }

                public float GetPostTriggerEventDelay(CrucialEventConditionChecker.CrucialEventType crucialEvent) {
                    return GetTriggerEventDelay(crucialEvent, postTriggerDelay);
                }

                /// <summary>
                /// The first entry for the event wins, so later duplicates are ignored. An event
                /// with no entry gets 0, meaning no delay.
                /// </summary>
                private float GetTriggerEventDelay(CrucialEventConditionChecker.CrucialEventType crucialEvent, EventProperties[] properties) {
                    for(int i = 0; i < properties.Length; i++) {
                        if(properties[i].crucialEvent == crucialEvent) {
                            return properties[i].delay;
                        }
                    }
                    return 0;
                }

                [System.Serializable]
                public class EventProperties {
                    public CrucialEventConditionChecker.CrucialEventType crucialEvent;
                    public float delay;
                }
            }

            [System.Serializable]
            public class AutoSpin {
                /// <summary>
                /// Among these three delays, only HitDelay has a setter, so it is the one that can
                /// change at runtime.
                /// </summary>
                [SerializeField]private float hitDelay;
                [SerializeField]private float missDelay;
                [SerializeField]private float crucialDelay;

                public float HitDelay {
                    get {
                        return hitDelay;
                    }
                    set {
                        hitDelay  = value;
                    }
                }
                public float MissDelay {
                    get {
                        return missDelay;
                    }
                }
                public float CrucialDelay {
                    get {
                        return crucialDelay;
                    }
                }
            }

            [System.Serializable]
            public class WinAmountCoinLoop {
                [SerializeField]
                private LayoutProperties[] layoutPropertieses;
                [SerializeField]
                private CrucialEventOverwriteHandler crucialEventOverwriteHandler = new CrucialEventOverwriteHandler();

                /// <summary>
                /// A nonzero override from triggered events is returned before the layout is even
                /// considered. Otherwise the first entry for the layout decides by win amount. A
                /// layout with no entry logs an error and returns 0.
                /// </summary>
                public float GetCoinLoopDuration(SlotMachineController.MainLayoutHandler.Layout layout, float winAmount, List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents) {
                    // A null handler skips the override step.
                    if(crucialEventOverwriteHandler != null) {
                        float overwriteDuration = crucialEventOverwriteHandler.GetOverwriteDuration(triggeredEvents);
                        if(overwriteDuration != 0) {
                            return overwriteDuration;
                        }
                    }
                    for(int i = 0; i < layoutPropertieses.Length; i++) {
                        if(layoutPropertieses[i].layout == layout) {
                            return layoutPropertieses[i].GetCoinLoopDuration(winAmount);
                        }
                    }
                    Debug.LogError("no layout properties found when called GetCoinLoopDuration");
                    return 0;
                }

                [System.Serializable]
                public class LayoutProperties {
                    public SlotMachineController.MainLayoutHandler.Layout layout;
                    public AmountMeasureProperties[] measurePropertieses;

                    /// <summary>
                    /// Picks the measure with the largest amount not above winAmount, found as the
                    /// smallest non-negative distance. With measures 0→1, 100→2 and 500→3.5, a win
                    /// of 250 gives distances 250, 150 and -250, so the duration is 2.
                    /// </summary>
                    public float GetCoinLoopDuration(float winAmount) {
                        float minDistance = float.MaxValue;
                        AmountMeasureProperties targetAmountMeasure = null;
                        for(int i = 0; i < measurePropertieses.Length; i++) {
                            float measureDistance = winAmount - measurePropertieses[i].amount;
                            // The strict less-than keeps the earlier of two measures with equal
                            // amounts.
                            if(measureDistance >= 0 && measureDistance < minDistance) {
                                targetAmountMeasure = measurePropertieses[i];
                                minDistance = measureDistance;
                            }
                        }
                        // Reached with no target only when winAmount is below every configured
                        // amount or the array is empty; that case logs an error and returns 0.
                        if(targetAmountMeasure != null) {
                            return targetAmountMeasure.duration;
                        }else {
                            Debug.LogError("no duration getted");
                            return 0;
                        }
                    }

                    [System.Serializable]
                    public class AmountMeasureProperties {
                        public float amount;
                        public float duration;
                    }

                }

                [System.Serializable]
                public class CrucialEventOverwriteHandler {
                    [SerializeField]
                    private Properties[] propertieses;

                    /// <summary>
                    /// Defaults give FreeSpin, PreFreespin, Jackpot and ReSpin an override of 2
                    /// each. An array edited in the inspector replaces these.
                    /// </summary>
                    public CrucialEventOverwriteHandler() {
                        propertieses = new Properties[4];
                        propertieses[0] = new Properties(CrucialEventConditionChecker.CrucialEventType.FreeSpin, 2f);
                        propertieses[1] = new Properties(CrucialEventConditionChecker.CrucialEventType.PreFreespin, 2f);
                        propertieses[2] = new Properties(CrucialEventConditionChecker.CrucialEventType.Jackpot, 2f);
                        propertieses[3] = new Properties(CrucialEventConditionChecker.CrucialEventType.ReSpin, 2f);
                    }

                     /// <summary>
                     /// Returns the largest duration among entries whose event type appears in
                     /// triggeredEvents. For example, FreeSpin at 2 and Jackpot at 3 both triggered
                     /// give 3. No match, or empty input, gives 0, which the caller treats as no
                     /// override, so an entry set to 0 never overrides.
                     /// </summary>
                     public float GetOverwriteDuration(List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents) {
                        if(propertieses == null || propertieses.Length == 0 || triggeredEvents == null || triggeredEvents.Count == 0) {
                            return 0;
                        }
                        float maxDuration = 0;
                        for(int i = 0; i < propertieses.Length; i++) {
                            for(int j = 0; j < triggeredEvents.Count; j++) {
                                Properties properties = propertieses[i];
                                if(properties.eventType == triggeredEvents[j].crucialEvent) {
                                    if(properties.duration > maxDuration) {
                                        maxDuration = properties.duration;
                                    }
                                    // One match is enough for this entry; the remaining triggered
                                    // events are not scanned for it.
                                    break;
                                }
                            }
                        }
                        return maxDuration;
                    }

                    [System.Serializable]
                    public class Properties {
                        public CrucialEventConditionChecker.CrucialEventType eventType;
                        public float duration;

                        public Properties(CrucialEventConditionChecker.CrucialEventType eventType, float duration) {
                            this.eventType = eventType;
                            this.duration = duration;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both jackpot flags default to true until changed in the inspector.
        /// </summary>
        [System.Serializable]
        public class Jackpot {
            [SerializeField]
            private Sprite jackpotIconSprite;
            [SerializeField]
            private bool showPaytableWhenEnterJackpot = true;
            [SerializeField]
            private bool hidePlayBarWhenEnterJackpot = true;

            public Sprite GetIcon() {
                return jackpotIconSprite;
            }

            public bool ShouldShowPaytableContent() {
                return showPaytableWhenEnterJackpot;
            }

            public bool ShouldHidePlayBar() {
                return hidePlayBarWhenEnterJackpot;
            }
        }	
	
	    /// <summary>
	    /// Defaults to exiting pre-free-spin on receiving a response.
	    /// </summary>
	    [System.Serializable]
        public class PreFreeSpin {
            [SerializeField]
            private bool exitPreFreeSpinWhenReceiveRespond = true;

            public bool ExitPreFreeSpinWhenReceiveRespond {
                get {
                    return exitPreFreeSpinWhenReceiveRespond;
                }
            }
        }

        /// <summary>
        /// Serialized enums start at their first member, so the defaults are TotalBet and All.
        /// Their setters let other code change both at runtime.
        /// </summary>
        [System.Serializable]
        public class FreeSpin {
            public enum EnterBetIdentifier { TotalBet, AverageBet }
            public enum SymbolHighlightVariant { All, None, Connected }

            [SerializeField]
            private EnterBetIdentifier enterBetIdentifier;
            [SerializeField]
            private bool dormantOtherSymbolsOnTrigger;
            [SerializeField]
            private SymbolHighlightVariant symbolHighlightVariant;

            /// <summary>
            /// Defaults to resuming auto-spin checks once free spins finally end.
            /// </summary>
            [SerializeField]
            private bool resumeAutoSpinCheckingOnFinalEnd = true;

            public bool ResumeAutoSpinCheckingOnFinalEnd {
                get {
                    return resumeAutoSpinCheckingOnFinalEnd;
                }
            }

            public EnterBetIdentifier GetEnterBetIdentifier() {
                return enterBetIdentifier;
            }

            public void SetEnterBetIdentifier(EnterBetIdentifier value) {
                enterBetIdentifier = value;
            }

            public SymbolHighlightVariant GetSymbolHighlightVariant() {
                return symbolHighlightVariant;
            }

            public void SetSymbolHighlightVariant(SymbolHighlightVariant value) {
                symbolHighlightVariant = value;
            }

            public bool GetIsDormantOtherSymbolsOnTrigger() {
                return dormantOtherSymbolsOnTrigger;
            }
        }
    }
}
