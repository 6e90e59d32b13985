/*
 * Sends slot-game requests and turns their JSON replies into typed game data. Setup builds a
 * RequestHandler that holds one RequestExecutor per configured request type. Every executor fills
 * its request from one shared ConnectionRequiredProperties object and keeps a single request in
 * flight, guarded by an expiry timer. Replies arrive through OnRequestSuccess or OnRequestFailed,
 * keyed by connector id. They pass a 200 status check and reach the matching executor, which
 * unpacks them through the shared RespondResolver into a positional object array for its callback.
 * A ResultSimulator can answer chosen request types with prepared JSON, and RecursiveCallHandler
 * repeats requests on a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;

using SimpleJSON;
using BriveMex;

using OneSDK.StarterPack.Net;

using ValbeTia.Net;
using ValbeTia.SlotMachine.UnityUI.Networking;
using ValbeTia.Net.Protocol;
using ValbeTia.Net.Slot;
using ValbeTia.SlotMachine.UnityUI.Tournament;
using ValbeTia.Utils;



namespace ValbeTia.SlotMachine.UnityUI {
	/// <summary>
	/// Unity component that owns the request pipeline. It is both the IRequester registered on
	/// every connector and the MonoBehaviour that runs their coroutines.
	/// </summary>
	public class NetworkRequestHandler : MonoBehaviour, IRequester {
        #region Inner Classes

        //Currently used for slot connector (May expand when FreeSpin or other features added)
        public class ConnectionRequiredProperties {
            /// <summary>
            /// Client of a game (Android = 0, PC = 1, IOS = 2)
            /// Default : 0
            /// </summary>
            public int clientPlatform;

            /// <summary>
            /// Slot host registered in the system
            /// </summary>
            public int slotId;

            /// <summary>
            /// Id of the connection
            /// </summary>
            public string sessionId;

            /// <summary>
            /// Version of the protocol
            /// Example : "12.3.4"
            /// </summary>
            public string protocolVersion;

            /// <summary>
            /// Value of line's bets made by player in specific game scene.
            /// Default : 0
            /// This value will be used as reference to calculate amount of spin pay.
            /// </summary>
            public long lineBet;

            /// <summary>
            /// Amount of value betting lines made by player in specific game scene.
            /// Default : 0
            /// This value will be used as reference to calculate amount of spin pay.
            /// </summary>
            public int totalLines;

            /// <summary>
            /// Multiplier for line bet.
            /// Default : 0
            /// </summary>
            public int betValue;
        }

        /// <summary>
        /// Turns a parsed reply into one typed object per ResolverType. A serialized
        /// CustomResolveHandler gets the first chance for four of the types. Any null it returns
        /// falls back to the built-in parser, so a custom resolver can decline a reply by returning
        /// null. One instance is shared by every executor through GetResolver.
        /// </summary>
        [Serializable]
        public class RespondResolver {
            #region Enums
            /// <summary>
            /// Selects which section of a reply ResolveResponse parses. The built-in switch has a
            /// case for every value listed here.
            /// </summary>
            public enum ResolverType {
                ReelResultData = 0,
                WinLineData = 1,
                WinScatterData = 2,
                BetData = 3,
                MData = 4,
                MultiplierData = 5,
                FreeSpinData = 6,
                JackpotGameData = 7,
                BonusGameData = 8,
                RespinData = 9,
                SubFeatureData = 10,
                TournamentLeaderboardData = 11,
                TournamentResultData = 12,
                WinData = 13,
                PreFreeSpin = 14,
				GameData = 15,
            }

            /// <summary>
            /// Chooses the scatter parser. General reads WinningScatter entries field by field, and
            /// any other value sends ResolveWinScatterFormat to the combination parser.
            /// </summary>
            public enum WinScatterResolveVariant {
                General = 0,
                WithCombination = 1,
            }
            #endregion

            #region Inner Classes

            [Serializable]
            public class ResolverKeys
            {
                /// <summary>
                /// Key of the winning-line array read by ResolveWinLineResult. The simulator's
                /// FormatDefiner writes the same default name, so changing one without the other
                /// makes simulated replies and parsed replies disagree.
                /// </summary>
                public string winDataKey = "WinningLines";
            }

            [Serializable]
            public class Config
            {
                /// <summary>
                /// Reel height used when converting win positions. ResolveWinLineResult passes
                /// maxSymbolsCountPerReel - 1 to CommonFunction.ReverseArrayIndex, so the default
                /// of 3 gives 2.
                /// </summary>
                public int maxSymbolsCountPerReel = 3;
            }
            
            [Serializable]
            public class ResolverVariant
            {
                public WinScatterResolveVariant winScatterResolveVariant;
            }
            
            [Serializable]
            public class CustomResolveHandler {
                /// <summary>
                /// Optional overrides, one per resolver type that UseCustomResolver supports. A
                /// null field leaves that type to the built-in parser.
                /// </summary>
                public CustomReelResultResolver customReelResultResolver;
                public CustomWinLineResultResolver customWinLineResultResolver;
                public CustomWinScatterResultResolver customWinScatterResultResolver;
                public CustomFreeSpinDataResolver customFreeSpinDataResolver;

                /// <summary>
                /// Runs the custom resolver registered for resolverType and returns its result. It
                /// returns null when the type has no hook here (anything other than reel results,
                /// win lines, win scatters and free spins) or when that resolver field is null.
                /// overrideResponseKey is forwarded unchanged to the custom resolver.
                /// </summary>
                public object UseCustomResolver (ResolverType resolverType, JSONNode response,
                    string overrideResponseKey = "") {
                    object resolvedData = null;

                    switch (resolverType) {
                        case ResolverType.ReelResultData:
                        if (customReelResultResolver != null) {
                            resolvedData = customReelResultResolver.ExecuteResolve(response, overrideResponseKey);
                        }
                        break;

                        case ResolverType.WinLineData:
                        if (customWinLineResultResolver != null) {
                            resolvedData = customWinLineResultResolver.ExecuteResolve(response, overrideResponseKey);
                        }
                        break;

                        case ResolverType.WinScatterData:
                        if (customWinScatterResultResolver != null) {
                            resolvedData = customWinScatterResultResolver.ExecuteResolve(response, overrideResponseKey);
                        }
                        break;

                        case ResolverType.FreeSpinData:
                        if (customFreeSpinDataResolver != null) {
                            resolvedData = customFreeSpinDataResolver.ExecuteResolve(response, overrideResponseKey);
                        }
                        break;
                    }

                    return resolvedData;
                }
            }
            #endregion

            #region Fields

            /// <summary>
            /// May be null, in which case ResolveResponse goes straight to the built-in parsers.
            /// </summary>
            [SerializeField]
            private CustomResolveHandler customResolveHandler;

            [SerializeField]
            private WinScatterResolveVariant winScatterResolveVariant;

            /// <summary>
            /// Created inline so ResolveWinScatterFormat can read it even when nothing is
            /// serialized. Its enum default, General, selects the field-by-field scatter parser.
            /// </summary>
            [SerializeField]
            private ResolverVariant resolverVariant = new ResolverVariant();

            [SerializeField]
            private ResolverKeys resolverKeys = new ResolverKeys();

            [SerializeField]
            private Config config = new Config();
            #endregion
            
            #region Methods
            /// <summary>
            /// Dispatches one reply section to a parser. overrideResponseKey only reaches the
            /// built-in reel parser, where an empty string means the default "SpinResult" key.
            /// Executors call this once per section inside ProcessRespond, so an exception from any
            /// parser aborts that whole reply.
            /// </summary>
            public object ResolveResponse (ResolverType resolverType, JSONNode response,
                string overrideResponseKey = "") {
                object resolvedData = null;

                if (customResolveHandler != null) {
                    resolvedData = customResolveHandler.UseCustomResolver(resolverType, response, overrideResponseKey);
                }

                // A null from the custom path falls through to the built-in parsers below. That
                // null can come from having no handler, from a type with no hook, or from the hook
                // itself.
                if (resolvedData != null) {
                    return resolvedData;
                }

                switch (resolverType) {
                    case ResolverType.BetData:
                    resolvedData = ResolveBetData(response);
                    break;
                    case ResolverType.BonusGameData:
                    resolvedData = ResolveBonusData(response);
                    break;
                    case ResolverType.FreeSpinData:
                    resolvedData = ResolveFreeSpinData(response);
                    break;
                    case ResolverType.JackpotGameData:
                    resolvedData = ResolveJackpotData(response);
                    break;
                    case ResolverType.MData:
                    resolvedData = ResolveMData(response);
                    break;
                    case ResolverType.MultiplierData:
                    resolvedData = ResolveMultiplier(response);
                    break;
                    case ResolverType.ReelResultData:
                    resolvedData = ResolveReelResult(response, overrideResponseKey);
                    break;
                    case ResolverType.RespinData:
                    resolvedData = ResolveRespinData(response);
                    break;
                    case ResolverType.SubFeatureData:
                    resolvedData = ResolveSubFeatureData(response);
                    break;
                    case ResolverType.TournamentLeaderboardData:
                    resolvedData = ResolveTournamentData(response);
                    break;
                    case ResolverType.WinLineData:
                    resolvedData = ResolveWinLineResult(response);
                    break;
                    case ResolverType.WinScatterData:
                    resolvedData = ResolveWinScatterFormat(response);
                    break;
                    case ResolverType.TournamentResultData:
                    resolvedData = ResolveTournamentResultData(response);
                    break;
                    case ResolverType.WinData:
                    resolvedData = ResolveWinData(response);
                    break;
                    case ResolverType.PreFreeSpin:
                    resolvedData = ResolvePreFreeSpinData(response);
                    break;
                    case ResolverType.GameData:
                    resolvedData = ResolveGameData(response);
                    break;
                }

                return resolvedData;
            }

            /// <summary>
            /// Builds reel symbols and hit counts. Each element of the SpinResult array (or the
            /// override key) is one reel whose Symbols list gives its rows. Hits, when present,
            /// gives per-row counts; otherwise a zero array the length of Symbols is used. Both
            /// jagged arrays pass through CommonFunction.ReverseArrayDirection before becoming
            /// ReelResultData. Example: [{"Symbols":[3,5,7]},{"Symbols":[1,2,4],"Hits":[0,1,0]}]
            /// gives symbols [[3,5,7],[1,2,4]] and hits [[0,0,0],[0,1,0]] before that step.
            /// </summary>
            private ValbeTia.SlotMachine.UnityUI.Reel.ReelResultData ResolveReelResult (JSONNode response,
                string overrideResponseKey = "") {
                JSONArray reelGroup = response[overrideResponseKey != string.Empty ? overrideResponseKey : "SpinResult"].AsArray;
                int[][] symbolSets = new int[reelGroup.Count][];
                int[][] symbolHitsSet = new int[reelGroup.Count][];

                for (int i = 0; i < reelGroup.Count; i++) {

                    JSONArray reelData = reelGroup[i]["Symbols"].AsArray;
                    int[] resultSet = new int[reelData.Count];
                    for (int j = 0; j < reelData.Count; j++) {
                        resultSet[j] = reelData[j].AsInt;
                    }

                    symbolSets[i] = resultSet;

                    int[] symbolHitsCount = null;

                    // SimpleJSON treats a missing key as equal to null, so this check is how an
                    // absent Hits list is detected.
                    if (reelGroup[i]["Hits"] != null)
                    {
                        JSONArray reelHitsData = reelGroup[i]["Hits"].AsArray;
                        symbolHitsCount = new int[reelHitsData.Count];

                        for (int j = 0; j < reelHitsData.Count; j++) {
                            symbolHitsCount[j] = reelHitsData[j].AsInt;
                        }
                    }
                    else {
                        // Zero hit counts matching the reel's symbol count keep both jagged arrays
                        // the same shape.
                        symbolHitsCount = new int[resultSet.Length];
                        for (int j = 0; j < symbolHitsCount.Length; j++) {
                            symbolHitsCount[j] = 0;
                        }
                    }

                    symbolHitsSet[i] = symbolHitsCount;
                }

                ValbeTia.SlotMachine.UnityUI.Reel.ReelResultData finalData =
                    new ValbeTia.SlotMachine.UnityUI.Reel.ReelResultData(CommonFunction.ReverseArrayDirection(symbolSets),
                    CommonFunction.ReverseArrayDirection(symbolHitsSet));

                return finalData;
            }

            /// <summary>
            /// Collects every entry of the winning-line array into WinLineFormat objects inside a
            /// single set with reel-set index 0. Each entry's Pos, when non-empty, is a list of int
            /// arrays, and each one is converted and passed through
            /// CommonFunction.ReverseArrayIndex. The other fields reach the constructor through
            /// SimpleJSON's implicit int conversion.
            /// </summary>
            private RequestHandler.RequestExecutor.WinLineSetformat [] ResolveWinLineResult (JSONNode response) {
                JSONArray winningLines = response[resolverKeys.winDataKey].AsArray;

                RequestHandler.RequestExecutor.WinLineSetformat [] totalWinningLines =
                    new RequestHandler.RequestExecutor.WinLineSetformat[1];

                RequestHandler.RequestExecutor.WinLineFormat [] winningLine =
                    new RequestHandler.RequestExecutor.WinLineFormat[winningLines.Count];
                for (int i = 0; i < winningLines.Count; i++) {
                    JSONNode lineData = winningLines[i];

                    JSONArray poses = lineData["Pos"].AsArray;
                    int [][] posData = null;
                    // Positions stay null for a missing or empty Pos list, so consumers of
                    // specificPoses have to accept null.
                    if (poses != null && poses.Count > 0) {
                        posData = new int[poses.Count][];
                        for (int j = 0; j < poses.Count; j++) {
                            posData[j] = ConvertJsonArrayToIntArray(poses[j].AsArray);
                            posData[j] = CommonFunction.ReverseArrayIndex(posData[j],
                                config.maxSymbolsCountPerReel - 1);
                        }
                    }

                    // Argument order follows the WinLineFormat constructor: coins, direction, line
                    // index, symbol count, symbol id, positions.
                    winningLine[i] = new RequestHandler.RequestExecutor.WinLineFormat(lineData["CoinsWin"],
                        lineData["Direction"], lineData["Line"], lineData["NumberOfSymbol"], lineData["Symbol"], posData);
                }

                //Expand when needed
                totalWinningLines[0] = new RequestHandler.RequestExecutor.WinLineSetformat(0, winningLine);

                return totalWinningLines;
            }

            /// <summary>
            /// Copies the top-level Multiplier value by SimpleJSON's implicit conversion.
            /// </summary>
            private SlotDataController.MultiplierData ResolveMultiplier (JSONNode response) {
                return new SlotDataController.MultiplierData {
                    multiplier = response["Multiplier"]
                };
            }

            /// <summary>
            /// General uses the per-entry parser; every other variant value goes to the combination
            /// parser.
            /// </summary>
            private RequestHandler.RequestExecutor.WinScatterSetFormat[] ResolveWinScatterFormat (JSONNode response) {
                if (resolverVariant.winScatterResolveVariant == WinScatterResolveVariant.General) {
                    return ResolveGeneralWinScatterFormat(response);
                }
                else {
                    return ResolveGeneralWinScatterFormatWithCombination(response);
                }
            }

            /// <summary>
            /// Parses WinningScatter into one set at reel-set index 0. Symbol may be an array of
            /// {Sym, Num} objects, which gives all the ids and sums Num into the symbol count. It
            /// may instead be a single number, which gives one id. When the sum is 0, or Symbol was
            /// not an array, the count falls back to NumberOfSymbol, which is also always stored as
            /// payoutCount. Example: [{"Sym":9,"Num":2},{"Sym":10,"Num":1}] gives ids [9,10] and
            /// count 3; Symbol 9 with NumberOfSymbol 4 gives ids [9] and count 4.
            /// </summary>
            private RequestHandler.RequestExecutor.WinScatterSetFormat[] ResolveGeneralWinScatterFormat (JSONNode response) {
                JSONArray winningScatters = response["WinningScatter"].AsArray;
                RequestHandler.RequestExecutor.WinScatterSetFormat[] totalWinningScatters =
                    new RequestHandler.RequestExecutor.WinScatterSetFormat[1];

                RequestHandler.RequestExecutor.WinScatterFormat [] winningSet =
                    new RequestHandler.RequestExecutor.WinScatterFormat[winningScatters.Count];
                for (int i = 0; i < winningScatters.Count; i++) {
                    JSONNode node = winningScatters[i];

                    int [] symbolIds;
                    // AsArray yields null when Symbol holds a plain number, which sends that entry
                    // to the single-id branch.
                    JSONArray symbols = node["Symbol"].AsArray;
                    int symbolCount = 0;
                    if (symbols != null && symbols.Count > 0) {
                        symbolIds = new int[symbols.Count];
                        for (int j = 0; j < symbols.Count; j++) {
                            symbolIds[j] = symbols[j]["Sym"].AsInt;
                            symbolCount += symbols[j]["Num"].AsInt;
                        }
                    }
                    else {
                        symbolIds = new int [] { node["Symbol"] };
                    }

                    if (symbolCount == 0) {
                        symbolCount = node["NumberOfSymbol"];
                    }

                    winningSet[i] = new RequestHandler.RequestExecutor.WinScatterFormat(symbolIds, symbolCount,
                        node["NumberOfSymbol"], node["CoinsWin"], node["Direction"]);
                }

                totalWinningScatters[0] = new RequestHandler.RequestExecutor.WinScatterSetFormat(0, winningSet);

                return totalWinningScatters;
            }

            private RequestHandler.RequestExecutor.WinScatterSetFormat[] ResolveGeneralWinScatterFormatWithCombination(JSONNode response) {
                JSONArray winningScatters = response["WinningScatter"].AsArray;
                RequestHandler.RequestExecutor.WinScatterSetFormat[] totalWinningScatters =
                    new RequestHandler.RequestExecutor.WinScatterSetFormat[1];
                totalWinningScatters[0] = new RequestHandler.RequestExecutor.WinScatterSetFormat(
                    0, new RequestHandler.RequestExecutor.WinScatterFormat[winningScatters.Count]);

                for (int i = 0; i < winningScatters.Count; i++) {
                    JSONNode node = winningScatters[i];
                }

                return totalWinningScatters;
            }

            /// <summary>
            /// Reads the free-spin fields from the top level, then copies every entry of FSState
            /// into freeSpinStateData. FSState may be an object or a string holding JSON text,
            /// which is parsed first. When a top-level count reads 0, CurrentFreeSpins or
            /// TotalFreeSpins inside the state fills it instead. Example: TotalFreeSpins 0 at the
            /// top level and "TotalFreeSpins":"10" in FSState give a total of 10.
            /// </summary>
            private SlotDataController.FreeSpinData ResolveFreeSpinData (JSONNode response) {
                SlotDataController.FreeSpinData result = new SlotDataController.FreeSpinData();
                result.mode = response["CurrentMode"];
                result.freeType = response["FreeType"];
                result.freeSpinTotalCount = response["TotalFreeSpins"];
                result.freeSpinExecutedCount = response["CurrentFreeSpins"];
                result.multiplier = response["Multiplier"];
                result.addFreeSpins = response["AddFreeSpins"];

                Dictionary<string, string> freespinState = new Dictionary<string, string>();

                var stateData = response["FSState"];

                if (!stateData.IsObject) {
                    stateData = JSON.Parse(stateData.Value.ToString());
                }

                // Covers both a missing state and an empty object. The result then keeps the
                // top-level values and freeSpinStateData stays unassigned.
                if (stateData == null || stateData.Count == 0) {
                    return result;
                }

                foreach (KeyValuePair<string, JSONNode> item in stateData)
                {
                    // Values are stored with ToString, which in SimpleJSON gives JSON text. String
                    // values therefore keep their quotes ("abc" is stored as "\"abc\""), while
                    // numbers are stored as plain digits.
                    freespinState.Add(item.Key, item.Value.ToString());

                    if (item.Key == "CurrentFreeSpins" && result.freeSpinExecutedCount == 0)
                    {
                        // int.Parse runs on the node's string value, so a non-integer entry such
                        // as "ten" throws FormatException and aborts the whole reply.
                        result.freeSpinExecutedCount = int.Parse(item.Value);
                    }
                    else if (item.Key == "TotalFreeSpins" && result.freeSpinTotalCount == 0)
                    {
                        result.freeSpinTotalCount = int.Parse(item.Value);
                    }
                }

                result.freeSpinStateData = freespinState;

                return result;
            }

            /// <summary>
            /// Reads the Jackpot object. When Jackpot is absent, the result is type -1 with amount
            /// 0, matching the defaults of the simulator's Jackpot class.
            /// </summary>
            private SlotDataController.JackpotData ResolveJackpotData (JSONNode response) {
                SlotDataController.JackpotData jackpot = new SlotDataController.JackpotData();

                JSONNode jackpotNode = response["Jackpot"];
                if (jackpotNode != null) {
                    jackpot.type = jackpotNode["Type"];
                    jackpot.amount = jackpotNode["Amount"];
                } else {
                    jackpot.type = -1;
                    jackpot.amount = 0;
                }

                return jackpot;
            }

            private SlotDataController.BonusData ResolveBonusData (JSONNode response) {
                return new SlotDataController.BonusData {
                    bonusAmount = response["BonusAmount"]
                };
            }

            /// <summary>
            /// Copies each entry of GameData into customData. GameData is parsed first when it
            /// arrives as a JSON string, which is how ConstructResult writes it. A missing or empty
            /// value returns the object with customData unassigned. Values are stored as JSON text,
            /// as in ResolveFreeSpinData.
            /// </summary>
            private SlotDataController.GameData ResolveGameData(JSONNode response)
            {
                SlotDataController.GameData result = new SlotDataController.GameData();

                JSONNode gameData = response["GameData"];
                Dictionary<string, string> customData = new Dictionary<string, string>();

                if (!gameData.IsObject) {
                    gameData = JSON.Parse(gameData.Value.ToString());
                }

                if (gameData == null || gameData.Count == 0) {
                    return result;
                }

                foreach (KeyValuePair<string, JSONNode> item in gameData) {
                    customData.Add(item.Key, item.Value.ToString());
                }

                result.customData = customData;

                return result;
            }

            private SlotDataController.SubFeatureData ResolveSubFeatureData (JSONNode response) {
                return new SlotDataController.SubFeatureData {
                    featureType = response["SubFeatureType"],
                    lastFeatureType = response["LastSubFeatureType"],
                    targetSymbol = response["SubFeatureSymbol"],
                };
            }

            private SlotDataController.RespinData ResolveRespinData (JSONNode response) {
                return new SlotDataController.RespinData {
                    nextRespin = response["NextRespin"]
                };
            }

            /// <summary>
            /// Works like ResolveGameData but on PreFSState. A string state is parsed first, an
            /// empty state leaves preFreeSpinStateData unassigned, and values are stored as JSON
            /// text.
            /// </summary>
            private SlotDataController.PreFreeSpinData ResolvePreFreeSpinData(JSONNode response) {
                SlotDataController.PreFreeSpinData result = new SlotDataController.PreFreeSpinData();

                Dictionary<string, string> preFreeSpinState = new Dictionary<string, string>();

                var stateData = response["PreFSState"];

                if (!stateData.IsObject)
                {
                    stateData = JSON.Parse(stateData.Value.ToString());
                }

                if (stateData == null || stateData.Count == 0)
                {
                    return result;
                }

                foreach (KeyValuePair<string, JSONNode> item in stateData)
                {
                    preFreeSpinState.Add(item.Key, item.Value.ToString());
                }

                result.preFreeSpinStateData = preFreeSpinState;

                return result;
            }

            /// <summary>
            /// Splits Mdata into known settings and leftovers. The keys AvgLineBet, PLB, SBVMax,
            /// SLBMax, DBV, DLB, DTL and LastMultiplier fill typed fields, with PLB going through
            /// CommonFunction.ReadStringArrayToLong. Every other key lands in customData. Mdata may
            /// be a JSON string, which is parsed first, and an empty or missing value returns with
            /// no field set. Example: {"DLB":50,"Theme":"red"} sets defaultLineBet to 50 and
            /// customData to {"Theme":"red"}.
            /// </summary>
            private SlotDataController.MData ResolveMData (JSONNode response) {
                SlotDataController.MData mData = new SlotDataController.MData();
                Dictionary<string, string> customData = new Dictionary<string, string>();

                JSONNode mDataNode = response["Mdata"];
                if (!mDataNode.IsObject) {
                    mDataNode = JSON.Parse(mDataNode.Value.ToString());
                }

                if (mDataNode == null || mDataNode.Count == 0) {
                    return mData;
                }

                foreach (KeyValuePair<string, JSONNode> item in mDataNode) {
                    if (item.Key == "AvgLineBet") {
                        mData.averageLineBet = item.Value.AsInt;
                    }
                    else if (item.Key == "PLB") {
                        mData.availableBetAmounts = CommonFunction.ReadStringArrayToLong(item.Value);
                    }
                    else if (item.Key == "SBVMax") {
                        mData.serverBetValueMax = item.Value.AsInt;
                    }
                    else if (item.Key == "SLBMax") {
                        mData.serverLineBetMax = item.Value.AsInt;
                    }
                    else if (item.Key == "DBV") {
                        mData.defaultBetValue = item.Value.AsInt;
                    }
                    else if (item.Key == "DLB") {
                        mData.defaultLineBet = item.Value.AsInt;
                    }
                    else if (item.Key == "DTL") {
                        mData.defaultTotalLines = item.Value.AsInt;
                    }
                    else if (item.Key == "LastMultiplier")
                    {
                        mData.lastMultiplier = item.Value.AsInt;
                    }
                    else {
                        // Unlike the free-spin state, this uses the implicit string conversion,
                        // which stores the plain value, so "red" is kept without quotes.
                        customData.Add(item.Key, item.Value);
                    }
                }

                // Reached only when Mdata had entries. customData then holds the unrecognised
                // keys, possibly none.
                mData.customData = customData;

                return mData;
            }

            /// <summary>
            /// Reads the three bet settings from the top level by implicit conversion.
            /// </summary>
            private SlotDataController.BetData ResolveBetData (JSONNode response) {
                SlotDataController.BetData betData = new SlotDataController.BetData {
                    betValue = response["BetValue"],
                    totalLines = response["TotalLines"],
                    lineBet = response["LineBet"]
                };
                return betData;
            }

            /// <summary>
            /// Leaderboard.Leaderboard is an array of pipe-separated strings. Each is split into
            /// five NodeData fields: int, string, long, int, string. Example: "7|abc|1500|3|xyz"
            /// becomes (7, "abc", 1500, 3, "xyz"). Fewer than five fields raise
            /// IndexOutOfRangeException and a non-numeric number field raises FormatException,
            /// either of which aborts the reply. Ts comes from the top level, while ViewerCount and
            /// PlayerRanking come from the Leaderboard object.
            /// </summary>
            private TournamentHandler.TournamentLeaderboardNetworkData ResolveTournamentData (JSONNode response) {
                JSONNode leaderboardData = response["Leaderboard"];
                JSONArray leaderboard = leaderboardData["Leaderboard"].AsArray;
                TournamentHandler.TournamentLeaderboardNetworkData.NodeData[] leaderboardNodeData =
                    new TournamentHandler.TournamentLeaderboardNetworkData.NodeData[leaderboard.Count];

                long timeStamp = response["Ts"];
                int viewerCount = leaderboardData["ViewerCount"];
                int playerRanking = leaderboardData["PlayerRanking"];

                for (int i = 0; i < leaderboardNodeData.Length; i++) {
                    string nodeAttributeString = leaderboard[i];
                    string[] attributes = nodeAttributeString.Split('|');
                    leaderboardNodeData[i] = new TournamentHandler.TournamentLeaderboardNetworkData.NodeData(
                            int.Parse(attributes[0]),
                            attributes[1],
                            long.Parse(attributes[2]),
                            int.Parse(attributes[3]),
                            attributes[4]);
                }

                return new TournamentHandler.TournamentLeaderboardNetworkData(viewerCount, playerRanking, timeStamp, leaderboardNodeData);
            }

            /// <summary>
            /// Reads the four fields of LastGameResult. A null reply is logged and returns null to
            /// whatever requested this type.
            /// </summary>
            private TournamentHandler.TournamentResultNetworkData ResolveTournamentResultData(JSONNode response)
            {

                if (response == null)
                {
                    Debug.LogError("Received null node");
                    return null;
                }

                JSONNode tournamentData = response["LastGameResult"];

                TournamentHandler.TournamentResultNetworkData result = new TournamentHandler.TournamentResultNetworkData(
                    (string)tournamentData["DisplayName"],
                    tournamentData["Ranking"].AsInt,
                    tournamentData["GameWon"].AsBool,
                    tournamentData["RewardAmount"].AsInt);

                return result;
            }

            /// <summary>
            /// Wraps TotalCoinsWin, read as an int, in a WinFormat; a null reply is logged and
            /// yields null. The simulator writes this key as coinsWinRemark.
            /// </summary>
            private RequestHandler.RequestExecutor.WinFormat ResolveWinData(JSONNode response)
            {
                if (response == null)
                {
                    Debug.LogError("Received null node");
                    return null;
                }

                return new RequestHandler.RequestExecutor.WinFormat(response["TotalCoinsWin"]);
            }

            /// <summary>
            /// Converts a JSON array of numbers to int[] element by element with AsInt, passing a
            /// null array through as null.
            /// </summary>
            private int[] ConvertJsonArrayToIntArray (JSONArray targetArray) {
                if (targetArray == null) {
                    return null;
                }

                int[] targetData = new int[targetArray.Count];
                for (int i = 0; i < targetArray.Count; i++) {
                    targetData[i] = targetArray[i].AsInt;
                }

                return targetData;
            }
            #endregion
        }
        #endregion

        #region Properties
        /// <summary>
        /// Write-only shortcuts into the shared connection properties. Values set here reach every
        /// executor at once, but these setters throw until Setup has created that object.
        /// </summary>
        public string ProtocolVersion {
            set {
                connectionRequiredProperties.protocolVersion = value;
            }
        }

        public string SessionId {
            set {
                connectionRequiredProperties.sessionId = value;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Copied into every executor during Setup as its raw-result callback, so it must be
        /// assigned before Setup. Reassigning it later does not reach the executors already built.
        /// Each call receives the request type and the reply's JSON text.
        /// </summary>
        public Action<RequestType, string> requestRespondedCallback;       //Result will be gathered here in string

        // Handling Request
        private RequestHandler requestHandler;
        /// <summary>
        /// Created by Setup and bound to SendRequest, so repeated requests also pass through the
        /// simulator check.
        /// </summary>
        private RecursiveCallHandler recursiveCallHandler;

        // Handling Response
        [SerializeField]
        private RespondResolver respondResolver;
        
        /// <summary>
        /// Serialized settings that can answer chosen request types locally. When it is null or
        /// disabled, every request goes to the network.
        /// </summary>
        [SerializeField]
        private ResultSimulator resultSimulator;
        /// <summary>
        /// Seconds each executor waits before its expiry fires. It is read once in Setup, so later
        /// changes do not affect executors already built.
        /// </summary>
        [SerializeField]
        private float requestExpiredTime = 30f;

        /// <summary>
        /// One instance shared by reference with every executor. Values are read when each request
        /// is built, not copied at Setup.
        /// </summary>
        private ConnectionRequiredProperties connectionRequiredProperties;
        /// <summary>
        /// Receives the status of any reply other than 200, and the failure code of connectors
        /// whose type reports failures. It is invoked without a null check.
        /// </summary>
        private Action<int> unknownRespondCallback;                        //For non-200 status result
        /// <summary>
        /// Handed to every executor, where it fires after requestExpiredTime only for types whose
        /// reportErrorWhenExpired is true.
        /// </summary>
        private Action requestExpiredCallback;

        #endregion

        #region Methods
        /// <summary>
        /// Must run before any other member. It creates the shared connection properties, builds
        /// one executor per entry of setupProeprties with the current resolver, expiry time and
        /// callbacks, and creates the recursive caller. Calling it again replaces the executors and
        /// the shared properties, so connection values must be set again afterwards.
        /// </summary>
        public void Setup (List<ConstructProperties> setupProeprties, Action<int> unknownRespondCallback, Action requestExpiredCallback) {
            this.unknownRespondCallback = unknownRespondCallback;
            this.requestExpiredCallback = requestExpiredCallback;
            connectionRequiredProperties = new ConnectionRequiredProperties();
            // This component is passed twice: as the IRequester registered on every connector and
            // as the MonoBehaviour that runs their coroutines.
            requestHandler = new RequestHandler(setupProeprties, connectionRequiredProperties, GetResolver(),
                requestExpiredTime, requestRespondedCallback, requestExpiredCallback, this, this);

            recursiveCallHandler = new RecursiveCallHandler(this, SendRequest);
        }

        /// <summary>
        /// Fills the identity fields of the shared properties. The platform enum is stored as its
        /// integer value.
        /// </summary>
        public void SetConnectionRequiredProperties (GameClientPlatform clientPlatform, int slotId, string sessionId, string protocolVersion) {
            connectionRequiredProperties.clientPlatform = (int)clientPlatform;
            connectionRequiredProperties.slotId = slotId;
            connectionRequiredProperties.sessionId = sessionId;
            connectionRequiredProperties.protocolVersion = protocolVersion;
        }

        /// <summary>
        /// Stores bet settings read by request builders. NormalSpinRequestExecutor takes betValue
        /// and totalLines from here, but takes LineBet from the send parameter.
        /// </summary>
        public void SetLinesProperties (long lineBet, int totalLines, int betValue) {
            connectionRequiredProperties.lineBet = lineBet;
            connectionRequiredProperties.totalLines = totalLines;
            connectionRequiredProperties.betValue = betValue;
        }

        /// <summary>
        /// Entry point for all sends. If an enabled simulator lists spinType and also lists it as
        /// blocked, the request still goes to the network. If it lists spinType without blocking
        /// it, a prepared reply is fed straight into OnRequestSuccess under that type's connector
        /// id. That local path skips the executor's SendRequest, so no in-flight flag or expiry
        /// timer is set and parameter is ignored.
        /// </summary>
        public void SendRequest (RequestType spinType, object parameter = null) {
            if (resultSimulator != null && resultSimulator.enabled && resultSimulator.IsInvolvedRequest(spinType)) {
                if(resultSimulator.IsBlockedRequest(spinType))
                {
                    requestHandler.SendRequest(spinType, parameter);
                }
                else
                {
                    OnRequestSuccess(resultSimulator.UsePreGeneratedResult(), requestHandler.GetConnectorId(spinType));
                }                
            }
            else {
                requestHandler.SendRequest(spinType, parameter);
            }
        }

        /// <summary>
        /// Starts repeating sends of requestType every interval seconds, with the first send at
        /// once. Calling again for the same type replaces its earlier loop.
        /// </summary>
        public void SetRequestToRecursive (RequestType requestType, float interval, object parameter = null) {
            recursiveCallHandler.SetRequestRecursive(requestType, parameter, interval);
        }

        /// <summary>
        /// Creates a resolver on first use when none is serialized, so Setup and later callers
        /// share one instance.
        /// </summary>
        public RespondResolver GetResolver () {
            if (respondResolver == null) {
                respondResolver = new RespondResolver();
            }

            return respondResolver;
        }

        /// <summary>
        /// Returns simulatedLoginString only when the simulator exists, is enabled and has
        /// includeInitResponse set; otherwise it returns null.
        /// </summary>
        public string GetOverrideSimulateResponse () {
            if (resultSimulator != null && resultSimulator.enabled && resultSimulator.includeInitResponse) {
                return resultSimulator.simulatedLoginString;
            }

            return null;
        }

        /// <summary>
        /// Throws NullReferenceException when requestType was not part of Setup, since
        /// GetProperties then returns null.
        /// </summary>
        public BaseConnector GetConnector (RequestType requestType) {
            return requestHandler.GetProperties(requestType).executor.Connector;
        }

        /// <summary>
        /// Landing point for real and simulated replies, keyed by the connector id that made the
        /// request. The text is parsed once, and any SessionId other than "-1" replaces the shared
        /// one so later requests carry it. A status other than 200 clears that executor's pending
        /// state and goes to unknownRespondCallback; only status 200 reaches the executor. Example:
        /// the simulator writes "Status":"200" as a string, which SimpleJSON's int conversion turns
        /// into 200, and its default sessionId of -1 keeps the current session.
        /// </summary>
        public void OnRequestSuccess(string response, string connectorId)
        {
            JSONNode node = JSON.Parse(response);

            if (node["SessionId"] != "-1")
            {
                connectionRequiredProperties.sessionId = node["SessionId"];
            }

            int status = node["Status"];
            if (status != 200)
            {
                // Looked up by id and null-checked, so a reply from an unknown connector still
                // reports its status.
                RequestHandler.Properties failedProperties = requestHandler.GetProperties(connectorId);
                if (failedProperties != null) {
                    failedProperties.executor.ClearWaitingRespond();
                }
                unknownRespondCallback(status);

                return;
            }

            requestHandler.PorcessRespond(connectorId, node);
        }

        /// <summary>
        /// Logs the message, clears the executor's pending state so it can send again, and reports
        /// code only for types built with reportWhenConnectorFailed. connectorId must belong to a
        /// registered executor; an unknown id throws before any report is made.
        /// </summary>
        public void OnRequestFailed(int code, string message, string connectorId)
        {
            Debug.Log("Connection Error: " + message);

            requestHandler.GetProperties(connectorId).executor.ClearWaitingRespond();

            if (requestHandler.ShouldRespondFailedConnector(connectorId))
            {
                unknownRespondCallback(code);//Reason not included
            }
        }
        #endregion

        #region Inner Classes
        /// <summary>
        /// Per-type settings passed to Setup. callback receives each processed reply as that
        /// executor's positional object array, and requestUrl is handed to the executor's connector
        /// factory.
        /// </summary>
        public class ConstructProperties {
            public RequestType requestType;
            /// <summary>
            /// When true, the expiry timer calls the expired callback; when false, a timeout passes
            /// without a report.
            /// </summary>
            public bool reportErrorWhenExpired;
            /// <summary>
            /// When true, OnRequestFailed passes the failure code to unknownRespondCallback for
            /// this type.
            /// </summary>
            public bool reportWhenConnectorFailed;
            public Action<RequestType, object[]> callback;
            public string requestUrl;

            public ConstructProperties (RequestType requestType, bool reportErrorWhenExpired, bool reportWhenConnectorFailed, Action<RequestType, object[]> callback, string requestUrl) {
                this.requestType = requestType;
                this.reportErrorWhenExpired = reportErrorWhenExpired;
                this.reportWhenConnectorFailed = reportWhenConnectorFailed;
                this.callback = callback;
                this.requestUrl = requestUrl;
            }
        }

        /// <summary>
        /// Owns the executors and finds them by request type or by connector id, taking the first
        /// match in construction order. A type or id with no executor makes SendRequest,
        /// PorcessRespond, ShouldRespondFailedConnector and GetConnectorId throw
        /// NullReferenceException, while both GetProperties overloads return null.
        /// </summary>
        public class RequestHandler {
            private List<Properties> requestPropertieses;

            public RequestHandler (List<ConstructProperties> constructProperties, ConnectionRequiredProperties connectionRequiredProperties, RespondResolver respondResolver, float requestExpiredTime, Action<RequestType, string> requestRetrievedCallback,
                Action requestExpiredCallback,IRequester requesterAuthority, MonoBehaviour coroutineAuthority) {
                requestPropertieses = new List<Properties>();

                // Builds one Properties per entry, in list order. Two entries with the same type
                // create two executors, but lookups by type reach only the first.
                for (int i = 0; i < constructProperties.Count; i++) {
                    ConstructProperties propertySet = constructProperties[i];
                    requestPropertieses.Add(new Properties(connectionRequiredProperties, propertySet.requestType,
                        respondResolver, propertySet.reportErrorWhenExpired, propertySet.reportWhenConnectorFailed,
                        requestExpiredTime, propertySet.callback, requestRetrievedCallback,
                        requestExpiredCallback, propertySet.requestUrl,
                        requesterAuthority, coroutineAuthority));
                }
            }

            public void SendRequest (RequestType requestType, object parameter) {
                requestPropertieses.Find(x => x.requestType == requestType).executor.SendRequest(parameter);
            }

            /// <summary>
            /// Routes a status-200 reply to the executor whose connector id matches.
            /// </summary>
            public void PorcessRespond (string connectorId, JSONNode jsonData) {
                requestPropertieses.Find(x => x.executor.connectorId == connectorId).executor.ProcessRespond(jsonData);
            }

            public bool ShouldRespondFailedConnector (string connectorId) {
                return requestPropertieses.Find(x => x.executor.connectorId == connectorId).executor.ReportWhenConnectorFailed;
            }

            public string GetConnectorId (RequestType requesType) {
                return requestPropertieses.Find(x => x.requestType == requesType).executor.connectorId;
            }

            public Properties GetProperties(string connectorId) {
                return requestPropertieses.Find(x => x.executor.connectorId == connectorId);
            }

            public Properties GetProperties(RequestType requestType) {
                return requestPropertieses.Find(x => x.requestType == requestType);
            }

            /// <summary>
            /// Pairs a request type with the executor built for it. The constructor picks the
            /// executor subclass and initialises it.
            /// </summary>
            public class Properties {
                public RequestType requestType;
                public RequestExecutor executor;

                public Properties (ConnectionRequiredProperties connectionRequiredProperties, RequestType requestType,
                    RespondResolver respondResolver, bool reportErrorWhenExpired,
                    bool reportWhenConnectorFailed, float requestExpiredTime, Action<RequestType, object[]> callback, Action<RequestType, string> rawResultCallback,
                    Action requestExpiredCallback, string requestUrl, IRequester requesterAuthority, MonoBehaviour coroutineAuthority) {
                    this.requestType = requestType;
                    // RequestType.Etc and any unlisted value leave executor null, so the Init call
                    // below throws NullReferenceException; each entry must use one of the six
                    // handled types.
                    switch (requestType) {
                        case RequestType.Spin:
                        executor = new NormalSpinRequestExecutor();
                        break;

                        case RequestType.FreeSpin:
                        executor = new FreeSpinRequestExecutor();
                        break;

                        case RequestType.PreFreeSpin:
                        executor = new PreFreeSpinRequestExecutor();
                        break;

                        case RequestType.ReSpin:
                        executor = new ReSpinRequestExecutor();
                        break;

                        case RequestType.JackpotStatus:
                        executor = new JackpotStatusRequestExecutor();
                        break;

                        case RequestType.BonusGame:
                        executor = new BonusGameRequestExecutor();
                        break;
                    }

                    // The lambda forwards to the entry's callback at reply time, so a null
                    // callback fails only when the first reply is processed.
                    executor.Init(requestType, respondResolver, reportErrorWhenExpired, reportWhenConnectorFailed, requestExpiredTime, connectionRequiredProperties, requestUrl, (requestIdentifier, parameters) => {
                        callback(requestIdentifier, parameters);
                    }, rawResultCallback, requestExpiredCallback, requesterAuthority, coroutineAuthority);
                }
            }

            /// <summary>
            /// Base for one request type. Init creates and registers the connector, SendRequest
            /// builds and sends the request and arms the expiry timer, and ProcessRespond turns a
            /// reply into the object array for the callback. Subclasses supply the four Execute
            /// steps.
            /// </summary>
            public abstract class RequestExecutor {
                #region Properties
                public BaseConnector Connector {
                    get {
                        return connector;
                    }
                }

                public bool ReportWhenConnectorFailed {
                    get {
                        return reportWhenConnectorFailed;
                    }
                }

                protected RespondResolver Resolver {
                    get {
                        return requestResolver;
                    }
                }
                #endregion

                #region Fields
                protected BaseConnector connector;

                private RequestType requestType;
                private Action<RequestType, object[]> callback;
                private Action<RequestType, string> rawResultCallback;
                private Action connectionExpiredCallback;
                private MonoBehaviour coroutineAuthority;
                private ConnectionRequiredProperties connectionRequiredProperties;

                /// <summary>
                /// Each executor has its own flag, so different request types can be pending at the
                /// same time while each type allows only one.
                /// </summary>
                private bool isWaitingRespond = false;
                private bool reportErrorWhenExpired = false;
                private Coroutine expiredCoroutine;
                private float expiredDuration;
                private bool reportWhenConnectorFailed = false;
                private RespondResolver requestResolver;

                /// <summary>
                /// Reads the connector's Id, which RequestHandler uses to route replies. It is
                /// valid only after Init has created the connector.
                /// </summary>
                public string connectorId {
                    get {
                        return connector.Id;
                    }
                }

                #endregion

                #region Methods
                public void Init (RequestType requestType, RespondResolver requestResolver, bool reportErrorWhenExpired,
                        bool reportWhenConnectorFailed, float expiredDuration, ConnectionRequiredProperties connectionRequiredProperties,
                        string requestURL, Action<RequestType, object[]> callback, Action<RequestType, string> rawResultCallback, Action connectionExpiredCallback,
                        IRequester requesterAuthority, MonoBehaviour coroutineAuthority) {
                    this.requestType = requestType;
                    this.requestResolver = requestResolver;
                    this.reportErrorWhenExpired = reportErrorWhenExpired;
                    this.reportWhenConnectorFailed = reportWhenConnectorFailed;
                    this.expiredDuration = expiredDuration;
                    this.connectionRequiredProperties = connectionRequiredProperties;
                    this.callback = callback;
                    this.rawResultCallback = rawResultCallback;
                    this.connectionExpiredCallback = connectionExpiredCallback;
                    this.coroutineAuthority = coroutineAuthority;
                    // The connector comes from the subclass before the requester is registered on
                    // it, so a subclass returning null makes the next line throw.
                    connector = ExecuteInitializeConnector(requestURL);
                    connector.SetRequester(requesterAuthority);
                    isWaitingRespond = false;
                }

                /// <summary>
                /// Only one request per executor can be in flight at a time. Calls made while
                /// waiting for a reply are dropped without notice, and the flag clears only when a
                /// reply, an error status or a connection failure arrives.
                /// </summary>
                public void SendRequest (object parameter) {
                    if (isWaitingRespond) {
                        return;
                    }

                    isWaitingRespond = true;
                    Debug.Log(string.Format("{0} starts request", this));

                    // The built request object is passed unchanged to ExecuteSetRequestParam, so
                    // each subclass's setter casts to the type its own ExecuteGetRequestData
                    // returns.
                    ExecuteSetRequestParam(ExecuteGetRequestData(connectionRequiredProperties, parameter));

                    coroutineAuthority.StartCoroutine(connector.Connect());
                    // Expiry starts as soon as the connection begins, and only a reply, an error
                    // status or a connection failure stops it. Expiry itself does not clear
                    // isWaitingRespond, so after a timeout this executor keeps ignoring sends until
                    // one of those arrives.
                    expiredCoroutine = coroutineAuthority.StartCoroutine(ExecuteOnExpired(expiredDuration));
                }

                /// <summary>
                /// Stops the expiry timer if one was started and allows the next send. Calling it
                /// with nothing pending has no further effect.
                /// </summary>
                public void ClearWaitingRespond () {
                    if (expiredCoroutine != null) {
                        coroutineAuthority.StopCoroutine(expiredCoroutine);
                    }

                    isWaitingRespond = false;
                }

                /// <summary>
                /// Clears the pending state before parsing. A reply that throws during parsing
                /// therefore still frees the executor, but never reaches callback or
                /// rawResultCallback.
                /// </summary>
                public void ProcessRespond (JSONNode jsonData) {
                    ClearWaitingRespond();
                    Debug.Log(string.Format("{0} processing received network data.", this));
                    callback(requestType, ExecuteProcessRespond(jsonData));

                    //For logging purpose
                    if (rawResultCallback != null) {
                        // The raw callback gets the JSON text after callback has already received
                        // the parsed array.
                        rawResultCallback(requestType, jsonData.ToString());
                    }
                }

                IEnumerator ExecuteOnExpired (float delay) {
                    yield return new WaitForSeconds(delay);
                    // Reports only for types built with reportErrorWhenExpired.
                    // connectionExpiredCallback is the handler's requestExpiredCallback, called
                    // without a null check.
                    if (reportErrorWhenExpired) {
                        connectionExpiredCallback();
                    }
                }
                #endregion

                #region Abstract Methods
                /// <summary>
                /// Subclass hooks, called in this order: ExecuteInitializeConnector once from Init;
                /// ExecuteGetRequestData and then ExecuteSetRequestParam on every send;
                /// ExecuteProcessRespond on every status-200 reply.
                /// </summary>
                public abstract BaseConnector ExecuteInitializeConnector (string url);
                public abstract object ExecuteGetRequestData (ConnectionRequiredProperties connectionRequiredProperties, object parameter);
                public abstract void ExecuteSetRequestParam (object parameter);
                public abstract object [] ExecuteProcessRespond (JSONNode responseNode);
                #endregion

                #region Inner Class
                /// <summary>
                /// All win lines of a reply, grouped under a reel-set index. The resolver builds a
                /// single set with index 0.
                /// </summary>
                public class WinLineSetformat {
                    public int reelSetIndex;
                    public WinLineFormat[] winLineFormat;

                    public WinLineSetformat(int reelSetIndex, WinLineFormat[] winLineFormat) {
                        this.reelSetIndex = reelSetIndex;
                        this.winLineFormat = winLineFormat;
                    }
                }

                /// <summary>
                /// One winning line as parsed by ResolveWinLineResult; specificPoses is null when
                /// the reply had no Pos.
                /// </summary>
                public class WinLineFormat {
                    public int coinsWin; //TotalCoins of the line
                    public int direction; //1: Left --> Right, 2: Right --> Left, 3: Both
                    public int lineIndex; //Line Index
                    public int symbolCount; //Count of matched symbol
                    public int symbolId; //Id of the symbol
                    public int [][] specificPoses; //Winning Poses

                    public WinLineFormat(int coinsWin, int direction, int lineIndex, int symbolCount, int symbolId, int [][] specificPoses) {
                        this.coinsWin = coinsWin;
                        // A direction of 0 is stored as 1.
                        this.direction = direction == 0 ? 1 : direction;
                        this.lineIndex = lineIndex;
                        this.symbolCount = symbolCount;
                        this.symbolId = symbolId;
                        this.specificPoses = specificPoses;
                    }
                }

                public class WinScatterSetFormat {
                    public int reelSetIndex;
                    public WinScatterFormat[] winScatterFormat;

                    public WinScatterSetFormat(int reelSetIndex, WinScatterFormat[] winScatterFormat) {
                        this.reelSetIndex = reelSetIndex;
                        this.winScatterFormat = winScatterFormat;
                    }
                }

                /// <summary>
                /// One scatter win. symbolCount may be summed from per-symbol counts by the
                /// resolver, while payoutCount keeps the reply's NumberOfSymbol.
                /// </summary>
                public class WinScatterFormat {
                    public int[] symbolIds;         //ID(s) of the symbol id
                    public int symbolCount;         //Count of the matched symbol
                    public int payoutCount;         //Payout count
                    public int coinsWin;            //Total coins win
                    public int direction;           //1: Left --> Right, 2: Right --> Left, 3: Both

                    public WinScatterFormat(int[] symbolIds, int symbolCount, int payoutCount, int coinsWin, int direction) {
                        this.symbolIds = symbolIds;
                        this.symbolCount = symbolCount;
                        this.payoutCount = payoutCount;
                        this.coinsWin = coinsWin;
                        this.direction = direction;
                    }
                }

                /// <summary>
                /// Total coins won in one reply, as read from TotalCoinsWin.
                /// </summary>
                public class WinFormat
                {
                    public int totalCoinsWin;         //Total coins win

                    public WinFormat(int totalCoinsWin)
                    {
                        this.totalCoinsWin = totalCoinsWin;
                    }
                }
                #endregion
            }

            /// <summary>
            /// Normal spin executor. Its reply array has 14 slots in this order: TotalCoins as
            /// long, reels, win lines, free spin, jackpot, sub-feature, scatters, respin, Mdata,
            /// multiplier, bonus, win total, pre-free-spin state and game data. Consumers read by
            /// index, and FreeSpinRequestExecutor uses the same layout.
            /// </summary>
            public class NormalSpinRequestExecutor : RequestExecutor {
                #region Methods
                public override BaseConnector ExecuteInitializeConnector (string url) {
                    SlotSpinConnector connector = new SlotSpinConnector();
                    connector.SetUrl(url);
                    return connector;
                }

                public override object ExecuteGetRequestData (ConnectionRequiredProperties connectionRequiredProperties, object parameter) {
                    SlotSpinConnector.SpinRequest request = new SlotSpinConnector.SpinRequest();
                    request.ProtocolVersion = connectionRequiredProperties.protocolVersion;
                    request.SessionId = connectionRequiredProperties.sessionId;
                    request.Client = connectionRequiredProperties.clientPlatform;
                    request.SlotId = connectionRequiredProperties.slotId;
                    request.BetValue = connectionRequiredProperties.betValue;

                    // parameter, when given, must be a boxed long: it is unboxed as long and then
                    // narrowed to int, so a boxed int throws InvalidCastException. Without a
                    // parameter, LineBet keeps the request's default.
                    if (parameter != null) {
                        request.LineBet = (int)(long)parameter;
                    }

                    request.TotalLines = connectionRequiredProperties.totalLines;
                    return request;
                }

                public override void ExecuteSetRequestParam (object parameter) {
                    ((SlotSpinConnector)connector).SetParam(parameter);
                }

                public override object [] ExecuteProcessRespond (JSONNode responseNode) {
                    object [] processedSet = new object[14];
                    // TotalCoins is read as a double and truncated toward zero, so 12345.9 becomes
                    // 12345.
                    processedSet[0] = (long)responseNode["TotalCoins"].AsDouble;
                    processedSet[1] = Resolver.ResolveResponse(RespondResolver.ResolverType.ReelResultData, responseNode);
                    processedSet[2] = Resolver.ResolveResponse(RespondResolver.ResolverType.WinLineData, responseNode);
                    processedSet[3] = Resolver.ResolveResponse(RespondResolver.ResolverType.FreeSpinData, responseNode);
                    processedSet[4] = Resolver.ResolveResponse(RespondResolver.ResolverType.JackpotGameData, responseNode);
                    processedSet[5] = Resolver.ResolveResponse(RespondResolver.ResolverType.SubFeatureData, responseNode);
                    processedSet[6] = Resolver.ResolveResponse(RespondResolver.ResolverType.WinScatterData, responseNode);
                    processedSet[7] = Resolver.ResolveResponse(RespondResolver.ResolverType.RespinData, responseNode);
                    processedSet[8] = Resolver.ResolveResponse(RespondResolver.ResolverType.MData, responseNode);
                    processedSet[9] = Resolver.ResolveResponse(RespondResolver.ResolverType.MultiplierData, responseNode);
                    processedSet[10] = Resolver.ResolveResponse(RespondResolver.ResolverType.BonusGameData, responseNode);
                    processedSet[11] = Resolver.ResolveResponse(RespondResolver.ResolverType.WinData, responseNode);
                    processedSet[12] = Resolver.ResolveResponse(RespondResolver.ResolverType.PreFreeSpin, responseNode);
                    processedSet[13] = Resolver.ResolveResponse(RespondResolver.ResolverType.GameData, responseNode);

                    return processedSet;
                }
                #endregion
            }

            /// <summary>
            /// Creates a spin connector for the configured URL. Its request, parameter and reply
            /// steps each throw NotSupportedException.
            /// </summary>
            public class ReSpinRequestExecutor : RequestExecutor {
                #region Methods
                public override BaseConnector ExecuteInitializeConnector (string url) {
                    SlotSpinConnector connector = new SlotSpinConnector();
                    connector.SetUrl(url);
                    return connector;
                }

                public override object ExecuteGetRequestData (ConnectionRequiredProperties connectionRequiredProperties, object parameter) {
                    throw new NotSupportedException();
                }

                public override void ExecuteSetRequestParam (object parameter) {
                    throw new NotSupportedException();
                }

                public override object [] ExecuteProcessRespond (JSONNode responseNode) {
                    throw new NotSupportedException();
                }
                #endregion
            }

            /// <summary>
            /// Free-spin executor whose connector is created without SetUrl, so requestUrl is not
            /// applied. Its reply array uses the same 14-slot layout as NormalSpinRequestExecutor.
            /// </summary>
            public class FreeSpinRequestExecutor : RequestExecutor {
                #region Methods
                public override BaseConnector ExecuteInitializeConnector (string url) {
                    SlotFreeSpinConnector connector = new SlotFreeSpinConnector();
                    return connector;
                }

                public override object ExecuteGetRequestData (ConnectionRequiredProperties connectionRequiredProperties, object parameter) {
                    SlotFreeSpinConnector.FreeSpinRequestOcean request = new SlotFreeSpinConnector.FreeSpinRequestOcean();
                    request.ProtocolVersion = connectionRequiredProperties.protocolVersion;
                    request.SessionId = connectionRequiredProperties.sessionId;
                    request.Client = connectionRequiredProperties.clientPlatform;
                    request.SlotId = connectionRequiredProperties.slotId;

                    if (parameter != null)
                    {
                        // parameter must be a boxed int, which becomes FreeType; without it,
                        // FreeType keeps the request's default.
                        request.FreeType = (int)parameter;
                    }

                    return request;
                }

                public override void ExecuteSetRequestParam (object parameter) {
                    ((SlotFreeSpinConnector)connector).SetParam(parameter);
                }

                public override object [] ExecuteProcessRespond (JSONNode responseNode) {
                    object [] processedSet = new object[14];
                    processedSet[0] = (long)responseNode["TotalCoins"].AsDouble;
                    processedSet[1] = Resolver.ResolveResponse(RespondResolver.ResolverType.ReelResultData, responseNode);
                    processedSet[2] = Resolver.ResolveResponse(RespondResolver.ResolverType.WinLineData, responseNode);
                    processedSet[3] = Resolver.ResolveResponse(RespondResolver.ResolverType.FreeSpinData, responseNode);
                    processedSet[4] = Resolver.ResolveResponse(RespondResolver.ResolverType.JackpotGameData, responseNode);
                    processedSet[5] = Resolver.ResolveResponse(RespondResolver.ResolverType.SubFeatureData, responseNode);
                    processedSet[6] = Resolver.ResolveResponse(RespondResolver.ResolverType.WinScatterData, responseNode);
                    processedSet[7] = Resolver.ResolveResponse(RespondResolver.ResolverType.RespinData, responseNode);
                    processedSet[8] = Resolver.ResolveResponse(RespondResolver.ResolverType.MData, responseNode);
                    processedSet[9] = Resolver.ResolveResponse(RespondResolver.ResolverType.MultiplierData, responseNode);
                    processedSet[10] = Resolver.ResolveResponse(RespondResolver.ResolverType.BonusGameData, responseNode);
                    processedSet[11] = Resolver.ResolveResponse(RespondResolver.ResolverType.WinData, responseNode);
                    processedSet[12] = Resolver.ResolveResponse(RespondResolver.ResolverType.PreFreeSpin, responseNode);
                    processedSet[13] = Resolver.ResolveResponse(RespondResolver.ResolverType.GameData, responseNode);

                    return processedSet;
                }
                #endregion
            }

            /// <summary>
            /// Pre-free-spin executor whose reply array holds three slots: free-spin data,
            /// pre-free-spin state and TotalCoins, in that order. In the spin layout, by contrast,
            /// TotalCoins comes first.
            /// </summary>
            public class PreFreeSpinRequestExecutor : RequestExecutor
            {
                #region Methods
                public override BaseConnector ExecuteInitializeConnector(string url)
                {
                    SlotPreFreeSpinConnector connector = new SlotPreFreeSpinConnector();
                    // The URL is taken from the connector's own GetUrl, so the requestUrl given to
                    // Setup is not used for this type.
                    connector.SetUrl(connector.GetUrl());
                    return connector;
                }

                public override object ExecuteGetRequestData(ConnectionRequiredProperties connectionRequiredProperties, object parameter)
                {
                    // parameter is required here and must be a boxed int; a null parameter throws
                    // NullReferenceException from the unboxing cast. slotId is sent as a string.
                    SlotPreFreeSpinConnector.Request request = new SlotPreFreeSpinConnector.Request(
                        connectionRequiredProperties.protocolVersion,
                        connectionRequiredProperties.sessionId,
                        connectionRequiredProperties.clientPlatform,
                        connectionRequiredProperties.slotId.ToString(),
                        (int)parameter);

                    return request;
                }

                public override void ExecuteSetRequestParam(object parameter)
                {
                    ((SlotPreFreeSpinConnector)connector).SetParam(parameter);
                }

                public override object[] ExecuteProcessRespond(JSONNode responseNode)
                {
                    object[] processedSet = new object[3];
                    processedSet[0] = Resolver.ResolveResponse(RespondResolver.ResolverType.FreeSpinData, responseNode);
                    processedSet[1] = Resolver.ResolveResponse(RespondResolver.ResolverType.PreFreeSpin, responseNode);
                    processedSet[2] = (long)responseNode["TotalCoins"].AsDouble;

                    return processedSet;
                }
                #endregion
            }

            /// <summary>
            /// Jackpot-status executor whose connector has logging switched off and gets no URL
            /// from requestUrl.
            /// </summary>
            public class JackpotStatusRequestExecutor : RequestExecutor {
                public override BaseConnector ExecuteInitializeConnector (string url) {
                    return new SlotJackpotStatusConnector { IsLogEnabled = false };
                }

                public override object ExecuteGetRequestData (ConnectionRequiredProperties connectionRequiredProperties, object parameter) {
                    return new SlotJackpotStatusConnector.JackpotStatusRequest {
                        ProtocolVersion = connectionRequiredProperties.protocolVersion,
                        SessionId = connectionRequiredProperties.sessionId,
                        Client = connectionRequiredProperties.clientPlatform,
                        SlotId = connectionRequiredProperties.slotId
                    };
                }

                /// <summary>
                /// Casts to JackpotStatusRequest, which is exactly what ExecuteGetRequestData
                /// returns, since SendRequest passes that object straight through.
                /// </summary>
                public override void ExecuteSetRequestParam (object parameter) {
                    ((SlotJackpotStatusConnector)connector).SetParam((SlotJackpotStatusConnector.JackpotStatusRequest)parameter);
                }

                /// <summary>
                /// Eight slots: the pool values Grand, Major, Minor and Mini as long, then the four
                /// matching history lists, in the same order, built by the connector from the
                /// History arrays.
                /// </summary>
                public override object [] ExecuteProcessRespond (JSONNode responseNode) {
                    SlotJackpotStatusConnector connectorCache = (SlotJackpotStatusConnector)connector;
                    object [] processedSet = new object[8];
                    // long.Parse reads each pool from its string value, so a non-integer value
                    // such as "12.5" throws FormatException and aborts the reply.
                    processedSet[0] = (long.Parse(responseNode["Grand"]));
                    processedSet[1] = (long.Parse(responseNode["Major"]));
                    processedSet[2] = (long.Parse(responseNode["Minor"]));
                    processedSet[3] = (long.Parse(responseNode["Mini"]));

                    JSONArray grandHistory = responseNode["GrandHistory"].AsArray;
                    JSONArray majorHistory = responseNode["MajorHistory"].AsArray;
                    JSONArray minorHistory = responseNode["MinorHistory"].AsArray;
                    JSONArray miniHistory = responseNode["MiniHistory"].AsArray;

                    processedSet[4] = connectorCache.BuildWinnerDataList(grandHistory);
                    processedSet[5] = connectorCache.BuildWinnerDataList(majorHistory);
                    processedSet[6] = connectorCache.BuildWinnerDataList(minorHistory);
                    processedSet[7] = connectorCache.BuildWinnerDataList(miniHistory);

                    return processedSet;
                }
            }

            /// <summary>
            /// Bonus-game executor with connector logging on. Its reply array has one slot holding
            /// the resolved bonus data.
            /// </summary>
            public class BonusGameRequestExecutor : RequestExecutor {
                public override BaseConnector ExecuteInitializeConnector (string url) {
                    SlotBonusConnector connector = new SlotBonusConnector();
                    connector.SetUrl(url);
                    connector.IsLogEnabled = true;
                    return connector;
                }

                public override object ExecuteGetRequestData (ConnectionRequiredProperties connectionRequiredProperties, object parameter) {
                    return new SlotBonusConnector.BonusRequest {
                        ProtocolVersion = connectionRequiredProperties.protocolVersion,
                        SessionId = connectionRequiredProperties.sessionId,
                        Client = connectionRequiredProperties.clientPlatform,
                        SlotId = connectionRequiredProperties.slotId
                    };
                }

                public override void ExecuteSetRequestParam (object parameter) {
                    ((SlotBonusConnector)connector).SetParam(parameter);
                }

                public override object [] ExecuteProcessRespond (JSONNode responseNode) {
                    object [] processedSet = new object[1];
                    processedSet[0] = Resolver.ResolveResponse(RespondResolver.ResolverType.BonusGameData, responseNode);
                    return processedSet;
                }
            }
        }

        /// <summary>
        /// Runs one send loop per request type as a coroutine on the given MonoBehaviour. The
        /// dictionary keeps each type's running coroutine so a new call can stop it first.
        /// </summary>
        public class RecursiveCallHandler {
            private MonoBehaviour monoAuthority;
            private Action<RequestType, object> sendRequestAction;
            private Dictionary<RequestType, Coroutine> requestCoroutine;
            public RecursiveCallHandler(MonoBehaviour monoAuthority, Action<RequestType, object> requestSpinAction) {
                requestCoroutine = new Dictionary<RequestType, Coroutine>();
                this.monoAuthority = monoAuthority;
                this.sendRequestAction = requestSpinAction;
            }

            public void SetRequestRecursive(RequestType requestId, object parameters, float interval) {
                if (requestCoroutine.ContainsKey(requestId)) {
                    monoAuthority.StopCoroutine(requestCoroutine[requestId]);
                    requestCoroutine[requestId] = monoAuthority.StartCoroutine(ExecuteSendRequest(requestId, parameters, interval));
                }
                else {
                    requestCoroutine.Add(requestId, monoAuthority.StartCoroutine(ExecuteSendRequest(requestId, parameters, interval)));
                }
            }

            /// <summary>
            /// Sends first, then waits, and repeats indefinitely. Each send goes through
            /// NetworkRequestHandler.SendRequest, so a tick that lands while the previous reply is
            /// pending sends nothing. The loop ends only when its coroutine is stopped or the
            /// MonoBehaviour's coroutines stop.
            /// </summary>
            IEnumerator ExecuteSendRequest(RequestType requestId, object parameters, float interval) {
                while (true) {
                    sendRequestAction(requestId, parameters);
                    yield return new WaitForSeconds(interval);
                }
            }
        }

        /// <summary>
        /// Inspector-driven source of prepared replies. When it is enabled, types in
        /// involvedRequest but not in blockRequest are answered by UsePreGeneratedResult. Replies
        /// are either built from simulatedResult entries or taken from simulatedResultStrings,
        /// cycling through the list.
        /// </summary>
        [Serializable]
        public class ResultSimulator {
            public enum DataSimulateMethod {
                CustomData = 0,
                RawString = 1,
            }

            public bool enabled;
            public bool includeInitResponse;

            public DataSimulateMethod dataSimulateMethod;
            public FormatDefiner formatDefiner;
            /// <summary>
            /// Types answered locally; a type must be listed here before blockRequest has any
            /// effect on it.
            /// </summary>
            public RequestType [] involvedRequest;
            /// <summary>
            /// Types that still go to the network even though they appear in involvedRequest.
            /// </summary>
            public RequestType [] blockRequest;

            public ResultProperties [] simulatedResult;
            public string simulatedLoginString;
            public string[] simulatedResultStrings;

            /// <summary>
            /// Position of the next prepared reply. It starts at 0 and is shared by both simulate
            /// methods, so switching methods continues from the current index.
            /// </summary>
            private int executeIndex;

            [Serializable]
            public class ResultProperties {

                /// <summary>
                /// These defaults produce a status-200 reply whose SessionId of "-1" leaves the
                /// current session untouched in OnRequestSuccess.
                /// </summary>
                public string protocolVersion = "25.0.0";
                public int sessionId = -1;
                public int status = 200;
                public string statusDescription = "OK";
                public long totalCoins = 100;
                public long coinsWin = 100;
                public int currentMode;
                public int freeType;
                public int totalFreeSpins;
                public int currentFreeSpins;

                public SpinResult [] reelResults;
                public WinningLine [] winningLines;
                public WinningScatter [] winningScatters;
                public Jackpot jackPot;
                public int subFeatureType;
                public int subFeatureSymbol;
                public string gameData;

                [Serializable]
                public class SpinResult {
                    public int reel;
                    public int [] symbols;
                }

                [Serializable]
                public class WinningLine {
                    public long coinsWin;
                    public int line;
                    public int numberOfSymbol;
                    public int direction;
                }

                [Serializable]
                public class WinningScatter {
                    public long coinsWin;
                    public int symbolId;
                    public int numberOfSymbols;
                    public int direction;
                }

                [Serializable]
                public class Jackpot {
                    public int type = -1;
                    public long amount;
                }
            }

            /// <summary>
            /// JSON key names that ConstructResult writes for each ResultProperties field. They
            /// default to the keys the resolvers read, such as "SpinResult", "WinningLines" and
            /// "WinningScatter".
            /// </summary>
            [Serializable]
            public class FormatDefiner {
                public string protocolVersionRemark = "ProtocolVersion";
                public string sessionIdRemark = "SessionId";
                public string statusRemark = "Status";
                public string statusDescriptionRemark = "StatusDescription";
                public string totalCoinsRemark = "TotalCoins";
                public string currentModeRemark = "CurrentMode";
                public string freeTypeRemark = "FreeType";
                public string totalFreeSpinsRemark = "TotalFreeSpins";
                public string currentFreeSpinsRemark = "CurrentFreeSpins";

                public string reelResultsRemark = "SpinResult";
                public string reelResultsRemark_ReelIndex = "Reel";
                public string reelResultsRemark_Symbols = "Symbols";

                public string winningLinesRemark = "WinningLines";
                public string winningLinesRemark_CoinsWin = "CoinsWin";
                public string winningLinesRemark_LineIndex = "Line";
                public string winningLinesRemark_SymbolsCount = "NumberOfSymbol";
                public string winningLinesRemark_Direction = "Direction";
                public string coinsWinRemark = "TotalCoinsWin";

                public string jackPotRemark = "Jackpot";
                public string jackpotRemark_Type = "Type";
                public string jackpotRemark_Amount = "Amount";

                public string winningScatterRemark = "WinningScatter";
                public string winningScatterRemark_CoinsWin = "CoinsWin";
                public string winningScatterRemark_SymbolId = "Symbol";
                public string winningScatterRemark_NumberOfSymbols = "NumberOfSymbol";
                public string winningScatterRemark_Direction = "Direction";

                public string subFeatureTypeRemark = "SubFeatureType";
                public string subFeatureSymbolRemark = "SubFeatureSymbol";
                
                public string gameDataRemark = "GameData";
            }

            public void Setup () {

            }

            /// <summary>
            /// Returns the next prepared reply and advances the index, wrapping to 0 at the end of
            /// the active list. Example with three raw strings: calls return entries 0, 1, 2, then
            /// 0 again. When disabled it returns an empty string, and an empty list throws
            /// IndexOutOfRangeException on the first call.
            /// </summary>
            public string UsePreGeneratedResult () {
                if (!enabled)
                    return string.Empty;

                string res = string.Empty;
                if (dataSimulateMethod == DataSimulateMethod.CustomData) {
                    res = ConstructResult(simulatedResult[executeIndex]);
                }
                else if(dataSimulateMethod == DataSimulateMethod.RawString) {
                    res = simulatedResultStrings[executeIndex];
                    Debug.Log("Simulated result " + res);
                }               

                executeIndex++;

                if (dataSimulateMethod == DataSimulateMethod.CustomData) {
                    if (executeIndex >= simulatedResult.Length) {
                        executeIndex = 0;
                    }
                }
                else if (dataSimulateMethod == DataSimulateMethod.RawString) {
                    if (executeIndex >= simulatedResultStrings.Length) {
                        executeIndex = 0;
                    }
                }

                return res;
            }

            /// <summary>
            /// Linear scan of involvedRequest, which must be non-null.
            /// </summary>
            public bool IsInvolvedRequest (RequestType targetType) {
                for (int i = 0; i < involvedRequest.Length; i++) {
                    if (involvedRequest[i] == targetType) {
                        return true;
                    }
                }

                return false;
            }

            public bool IsBlockedRequest(RequestType targetType)
            {
                for (int i = 0; i < blockRequest.Length; i++)
                {
                    if (blockRequest[i] == targetType)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Writes one ResultProperties as JSON text by concatenation, using formatDefiner for
            /// every key. Scalar fields are written as quoted strings, for example "Status":"200",
            /// and rely on SimpleJSON's conversions when read back. Reel symbols and the line and
            /// scatter counts are written as bare numbers. The order is reels, then winning lines,
            /// then winning scatters, then coinsWin under coinsWinRemark.
            /// </summary>
            private string ConstructResult (ResultProperties targetResult) {
                string result = "{";
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.protocolVersionRemark, targetResult.protocolVersion);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.sessionIdRemark, targetResult.sessionId);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.statusRemark, targetResult.status);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.statusDescriptionRemark, targetResult.statusDescription);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.totalCoinsRemark, targetResult.totalCoins);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.currentModeRemark, targetResult.currentMode);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.freeTypeRemark, targetResult.freeType);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.totalFreeSpinsRemark, targetResult.totalFreeSpins);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.currentFreeSpinsRemark, targetResult.currentFreeSpins);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.subFeatureTypeRemark, targetResult.subFeatureType);
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.subFeatureSymbolRemark, targetResult.subFeatureSymbol);
                // gameData is inserted inside quotes, so ResolveGameData receives a string and
                // parses it as JSON.
                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.gameDataRemark, targetResult.gameData);

                result += string.Format("\"{0}\":[", formatDefiner.reelResultsRemark);
                for (int i = 0; i < targetResult.reelResults.Length; i++) {
                    result += "{";
                    result += string.Format("\"{0}\":\"{1}\",\"{2}\":[", formatDefiner.reelResultsRemark_ReelIndex, targetResult.reelResults[i].reel, formatDefiner.reelResultsRemark_Symbols);
                    for (int j = 0; j < targetResult.reelResults[i].symbols.Length; j++) {
                        result += string.Format("{0},", targetResult.reelResults[i].symbols[j]);
                    }
                    result.Remove(result.Length - 1);
                    result += "]},";
                }
                result.Remove(result.Length - 1);
                result += "],";

                result += string.Format("\"{0}\":[", formatDefiner.winningLinesRemark);
                for (int i = 0; i < targetResult.winningLines.Length; i++) {
                    result += "{";
                    // CoinsWin is quoted while line, count and direction are bare numbers. No Pos
                    // key is written, so resolved simulated lines have null positions.
                    result += string.Format("\"{0}\":\"{1}\",\"{2}\":{3},\"{4}\":{5},\"{6}\":{7}",
                    formatDefiner.winningLinesRemark_CoinsWin, targetResult.winningLines[i].coinsWin,
                    formatDefiner.winningLinesRemark_LineIndex, targetResult.winningLines[i].line,
                    formatDefiner.winningLinesRemark_SymbolsCount, targetResult.winningLines[i].numberOfSymbol,
                    formatDefiner.winningLinesRemark_Direction, targetResult.winningLines[i].direction);
                    result += "},";
                }
                result.Remove(result.Length - 1);
                result += "],";

                result += string.Format("\"{0}\":[", formatDefiner.winningScatterRemark);
                for (int i = 0; i < targetResult.winningScatters.Length; i++) {
                    result += "{";
                    // The scatter Symbol is written as a single number, so
                    // ResolveGeneralWinScatterFormat takes its single-id branch and uses
                    // NumberOfSymbol as the count.
                    result += string.Format("\"{0}\":\"{1}\",\"{2}\":{3},\"{4}\":{5},\"{6}\":{7}",
                    formatDefiner.winningScatterRemark_CoinsWin, targetResult.winningScatters[i].coinsWin,
                    formatDefiner.winningScatterRemark_SymbolId, targetResult.winningScatters[i].symbolId,
                    formatDefiner.winningScatterRemark_NumberOfSymbols, targetResult.winningScatters[i].numberOfSymbols,
                    formatDefiner.winningScatterRemark_Direction, targetResult.winningScatters[i].direction);
                    result += "},";
                }
                result.Remove(result.Length - 1);
                result += "],";

                result += string.Format("\"{0}\":\"{1}\",", formatDefiner.coinsWinRemark, targetResult.coinsWin);
                result.Remove(result.Length - 1);
                result += "}";
                Debug.Log("Simulated result " + result);
                return result;
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Keys for executors and lookups. Etc has no executor, so passing it to Setup fails in the
        /// Properties constructor.
        /// </summary>
        public enum RequestType {
            Etc = 0,
            Spin = 1,
            ReSpin = 2,
            FreeSpin = 3,
            PreFreeSpin = 4,
            JackpotStatus = 5,
            BonusGame = 6
        }
        #endregion
    }

}
