// Project class (was missing): the G3 slot data store: balance, bet, and the data of the last server reply (fields as NetworkRequestHandler.RespondResolver fills them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Holds what the server said last. Writes are accepted only from the authority given to Setup (the controller), and
    /// every change that the crucial events depend on is reported through the condition callback.
    /// </summary>
    public class SlotDataController
    {
        /// <summary>
        /// Set by Setup, then overwritten by ApplyFreeSpinData from the reply's mode.
        /// </summary>
        private bool isFreeSpinMode;
        /// <summary>
        /// Receives a (checker, value) pair for every report. While it is null, reports are
        /// dropped.
        /// </summary>
        private Action<CrucialEventConditionChecker.ConditionChecker, float> conditionUpdateAction;
        /// <summary>
        /// Null until Setup runs. While it is null, Authorized accepts every write.
        /// </summary>
        private MonoBehaviour authority;

        private long coinBalance;
        private long ticketBalance;
        private long lineBet;
        /// <summary>
        /// totalLines and betValue start at 1, while lineBet starts at 0. TotalBet, and with it
        /// WinRatio, are therefore 0 until a bet is written.
        /// </summary>
        private int totalLines = 1;
        private int betValue = 1;
        private long[] availableBetAmounts = new long[0];
        private long totalWin;

        /// <summary>
        /// Each starts as an empty instance, so getters and clones never hit null before the first
        /// reply. The Apply methods store the caller's object itself, so later changes by the
        /// caller show up here.
        /// </summary>
        private FreeSpinData freeSpinData = new FreeSpinData();
        private JackpotData jackpotData = new JackpotData();
        private BonusData bonusData = new BonusData();
        private GameData gameData = new GameData();
        private SubFeatureData subFeatureData = new SubFeatureData();
        private RespinData respinData = new RespinData();
        private PreFreeSpinData preFreeSpinData = new PreFreeSpinData();
        private MData mData = new MData();
        private MultiplierData multiplierData = new MultiplierData();
        private WinData winData = new WinData();

        public SlotDataController() { }

        public void Setup(bool isFreeSpinMode, Action<CrucialEventConditionChecker.ConditionChecker, float> conditionUpdateAction, MonoBehaviour authority)
        {
            // Every call overwrites all three values, so calling it again moves write authority to
            // the new object.
            this.isFreeSpinMode = isFreeSpinMode;
            this.conditionUpdateAction = conditionUpdateAction;
            this.authority = authority;
        }

        #region Properties
        public long CoinBalance { get { return coinBalance; } }
        public long TicketBalance { get { return ticketBalance; } }
        public long LineBet { get { return lineBet; } }
        public int BetValue { get { return betValue; } }
        /// <summary>
        /// This setter is not checked against the authority.
        /// </summary>
        public int TotalLines { get { return totalLines; } set { totalLines = value; } }
        /// <summary>
        /// Computed on each read. Example: lineBet 50 with 20 lines gives 1000.
        /// </summary>
        public long TotalBet { get { return lineBet * totalLines; } }
        public long[] AvailableBetAmounts { get { return availableBetAmounts; } }
        public long TotalWin { get { return totalWin; } }
        public bool IsFreeSpinMode { get { return isFreeSpinMode; } }

        /// <summary>
        /// Win of the last result against the bet it was played with (0 when no bet is set).
        /// </summary>
        public float WinRatio { get { return TotalBet == 0 ? 0 : (float)totalWin / TotalBet; } }

        public int Multiplier { get { return multiplierData.multiplier; } }
        public int LastMultiplier { get { return mData.lastMultiplier; } }
        /// <summary>
        /// Clamped at zero. Example: total 10 with 12 executed gives 0, not -2.
        /// </summary>
        public int remainingFreeSpinCount { get { return Mathf.Max(0, freeSpinData.freeSpinTotalCount - freeSpinData.freeSpinExecutedCount); } }
        public int currentFreeSpinMultiplier { get { return freeSpinData.multiplier; } }

        /// <summary>
        /// Callers get copies and cannot change the stored data through them. GetGameData is the
        /// exception and returns the live object.
        /// </summary>
        public FreeSpinData GetFreeSpinDataClone { get { return freeSpinData.Clone(); } }
        public JackpotData GetJackpotDataClone { get { return jackpotData.Clone(); } }
        public BonusData GetBonusDataClone { get { return bonusData.Clone(); } }
        public GameData GetGameData { get { return gameData; } }
        public SubFeatureData GetSubFeatureDataClone { get { return subFeatureData.Clone(); } }
        public RespinData GetRespinDataClone { get { return respinData.Clone(); } }
        public PreFreeSpinData GetPreFreeSpinDataClone { get { return preFreeSpinData.Clone(); } }
        public MData GetMDataClone { get { return mData.Clone(); } }
        public WinData GetWinDataClone { get { return winData.Clone(); } }
        #endregion

        private bool Authorized(MonoBehaviour caller)
        {
            // Once an authority is set, any other caller is refused with a logged error, and so is
            // a null caller. The write is then skipped without any report.
            if (authority != null && caller != authority)
            {
                Debug.LogError("SlotDataController: write refused from " + (caller != null ? caller.name : "null"));
                return false;
            }
            return true;
        }

        private void ReportCondition(CrucialEventConditionChecker.ConditionChecker checker, float value)
        {
            if (conditionUpdateAction != null)
            {
                conditionUpdateAction(checker, value);
            }
        }

        #region Writes
        public void SetCoinBalance(long balance, MonoBehaviour caller)
        {
            if (!Authorized(caller)) return;
            coinBalance = balance;
        }

        public void IncreaseCoin(long amount, MonoBehaviour caller)
        {
            if (!Authorized(caller)) return;
            // No check on the amount, so a negative amount lowers the balance.
            coinBalance += amount;
        }

        public void SetLineBet(long amount, MonoBehaviour caller)
        {
            if (!Authorized(caller)) return;
            lineBet = amount;
        }

        public void SetBetData(BetData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            // Only positive fields overwrite. Example: a BetData with lineBet 0 and totalLines 25
            // changes only totalLines.
            if (data.lineBet > 0) lineBet = data.lineBet;
            if (data.totalLines > 0) totalLines = data.totalLines;
            if (data.betValue > 0) betValue = data.betValue;
        }

        public void SetAvailableBetAmounts(long[] amounts, MonoBehaviour caller)
        {
            if (!Authorized(caller) || amounts == null) return;
            // Stores the caller's array itself. A null array is ignored, but an empty one replaces
            // the current list.
            availableBetAmounts = amounts;
        }

        public void SetTotalWin(long amount, MonoBehaviour caller)
        {
            if (!Authorized(caller)) return;
            totalWin = amount;
            winData.TotalCoinsWin = amount;
            // The ratio uses the bet stored right now, so the bet for the result must be written
            // before this call for the report to match the spin.
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.WinAmountRatio, WinRatio);
        }

        public void SetWinScatterFormats(NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[] formats, MonoBehaviour caller)
        {
            if (!Authorized(caller)) return;
            winData.WinScatterFormats = formats;
        }

        public void ApplyFreeSpinData(FreeSpinData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            freeSpinData = data;
            // Any nonzero mode counts as free-spin mode. The five reports then follow in this
            // fixed order, each value passed as a float.
            isFreeSpinMode = data.mode != 0;
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.FreeSpinMode, data.mode);
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.FreeSpinType, data.freeType);
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.CurrentFreeSpinCount, data.freeSpinExecutedCount);
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.TotalFreeSpinCount, data.freeSpinTotalCount);
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.AddFreeSpinCount, data.addFreeSpins);
        }

        public void ApplyJackpotData(JackpotData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            jackpotData = data;
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.JackpotType, data.type);
            // The long amount is passed as a float, so very large amounts reach the checker
            // rounded.
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.JackpotWinAmount, data.amount);
        }

        public void ApplyBonusData(BonusData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            bonusData = data;
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.BonusWinAmount, data.bonusAmount);
        }

        public void ApplyGameData(GameData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            gameData = data;
        }

        public void ApplySubFeatureData(SubFeatureData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            // Nothing is reported here; sub-feature presenters read this data as a clone when a
            // result is shown.
            subFeatureData = data;
        }

        public void ApplyRespinData(RespinData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            respinData = data;
            ReportCondition(CrucialEventConditionChecker.ConditionChecker.NextRespin, data.nextRespin);
        }

        public void ApplyPreFreeSpinData(PreFreeSpinData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            preFreeSpinData = data;
        }

        /// <summary>
        /// A reply's Mdata may carry the allowed line bets (PLB); those replace the available bet amounts.
        /// </summary>
        public void ApplyMData(MData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            mData = data;
            // A missing or empty list keeps the current bet amounts. The line and bet-value
            // defaults replace the current ones only when they are positive.
            if (data.availableBetAmounts != null && data.availableBetAmounts.Length > 0)
            {
                availableBetAmounts = data.availableBetAmounts;
            }
            if (data.defaultTotalLines > 0)
            {
                totalLines = data.defaultTotalLines;
            }
            if (data.defaultBetValue > 0)
            {
                betValue = data.defaultBetValue;
            }
        }

        public void ApplyMultiplierData(MultiplierData data, MonoBehaviour caller)
        {
            if (!Authorized(caller) || data == null) return;
            multiplierData = data;
        }
        #endregion

        #region Data
        public class FreeSpinData
        {
            public int mode;
            public int freeType;
            public int freeSpinTotalCount;
            public int freeSpinExecutedCount;
            public int multiplier;
            public int addFreeSpins;
            public int averageLineBet;
            public Dictionary<string, string> freeSpinStateData;

            public FreeSpinData Clone()
            {
                // MemberwiseClone copies only references, so the state dictionary is copied
                // separately. Its keys and values are strings, so this one-level copy separates
                // the clone fully.
                FreeSpinData clone = (FreeSpinData)MemberwiseClone();
                if (freeSpinStateData != null) clone.freeSpinStateData = new Dictionary<string, string>(freeSpinStateData);
                return clone;
            }
        }

        public class JackpotData
        {
            /// <summary>
            /// -1 is the starting value, and it is reported through JackpotType once jackpot data
            /// is applied.
            /// </summary>
            public int type = -1;
            public long amount;

            public JackpotData Clone() { return (JackpotData)MemberwiseClone(); }
        }

        public class BonusData
        {
            public long bonusAmount;

            public BonusData Clone() { return (BonusData)MemberwiseClone(); }
        }

        public class GameData
        {
            /// <summary>
            /// This class has no Clone and is handed out live by GetGameData.
            /// </summary>
            public Dictionary<string, string> customData = new Dictionary<string, string>();
        }

        public class SubFeatureData
        {
            public int featureType;
            public int lastFeatureType;
            public int targetSymbol;

            public SubFeatureData Clone() { return (SubFeatureData)MemberwiseClone(); }
        }

        public class RespinData
        {
            public int nextRespin;

            public RespinData Clone() { return (RespinData)MemberwiseClone(); }
        }

        public class PreFreeSpinData
        {
            public Dictionary<string, string> preFreeSpinStateData;

            public PreFreeSpinData Clone()
            {
                // Built new rather than member-copied because the dictionary is its only field. A
                // null dictionary stays null in the clone.
                PreFreeSpinData clone = new PreFreeSpinData();
                if (preFreeSpinStateData != null) clone.preFreeSpinStateData = new Dictionary<string, string>(preFreeSpinStateData);
                return clone;
            }
        }

        public class MData
        {
            public int averageLineBet;
            public long[] availableBetAmounts;
            public int serverBetValueMax;
            public int serverLineBetMax;
            public int defaultBetValue;
            public int defaultLineBet;
            public int defaultTotalLines;
            public int lastMultiplier;
            public Dictionary<string, string> customData = new Dictionary<string, string>();

            public MData Clone()
            {
                // customData is copied, but availableBetAmounts is still the same array in the
                // clone and in the original.
                MData clone = (MData)MemberwiseClone();
                if (customData != null) clone.customData = new Dictionary<string, string>(customData);
                return clone;
            }
        }

        public class BetData
        {
            public int betValue;
            public int totalLines;
            public long lineBet;
        }

        public class MultiplierData
        {
            public int multiplier;

            public MultiplierData Clone() { return (MultiplierData)MemberwiseClone(); }
        }

        public class WinData
        {
            public long TotalCoinsWin;
            public NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[] WinScatterFormats;

            /// <summary>
            /// The clone shares the WinScatterFormats array with the stored WinData.
            /// </summary>
            public WinData Clone() { return (WinData)MemberwiseClone(); }
        }
        #endregion
    }

    public static class SlotDataCollectionExtension
    {
        public static bool IsListContainsItem(this long[] list, long item)
        {
            // A null array gives false. Example: searching {100, 200} for 200 gives true.
            return list != null && Array.IndexOf(list, item) >= 0;
        }
    }
}
