/*
 * Connects a Tai Xiu game client to the shared VMSocketFactory and turns its traffic into typed
 * objects for per-command listeners. init registers this instance under an app id. joinGame, bet
 * and getHistory send requests through callMethod("Command", ...). Replies come back through
 * getValueFromSocket; a status other than 200 is sent to listener -9999 as an error, otherwise the
 * reply token is stored and the body is parsed by command code. Broadcasts arrive as SimpleJSON
 * nodes through broadcastFromSocket and are parsed inside try/catch blocks. Call init before
 * sending anything, and add listeners before responses arrive, because a command with no listener
 * is dropped unparsed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
using SimpleJSON;
using Debug = UnityEngine.Debug;

namespace BriveMex
{
    public class VMTaiXiuConnManager : IVMSocketable
    {
		/// <summary>
		/// Used as the registration key with the factory and stamped onto every outgoing request;
		/// stays empty until init receives a non-empty id.
		/// </summary>
		string TAI_XIU_APP_ID = string.Empty;

		/// <summary>
		/// Replaced by the Tk of every reply whose status is 200; bet and getHistory send it, so
		/// they depend on a successful joinGame or an earlier reply.
		/// </summary>
		string token = string.Empty;

		/// <summary>
		/// Holds one event per command code. Key -9999 is reserved for TaiXiuErrorRespObj payloads
		/// from failed replies.
		/// </summary>
		Dictionary<int, TaiXiuObjUnityEvent> evtDict = new Dictionary<int, TaiXiuObjUnityEvent>();

		Stopwatch swatch = new Stopwatch();

		public VMTaiXiuConnManager()
		{

		}

		/// <summary>
		/// An empty id returns before any change, so an earlier registration stays active. Any
		/// existing registration under the same id is removed first, so the factory ends up holding
		/// this instance.
		/// </summary>
		public void init(string appId)
		{
			if(appId == string.Empty)
			{
				return;
			}

			TAI_XIU_APP_ID = appId;
			if(Singleton<VMSocketFactory>.Instance.hasRegister(TAI_XIU_APP_ID))
			{
				Singleton<VMSocketFactory>.Instance.unregister(TAI_XIU_APP_ID);
			}

			Singleton<VMSocketFactory>.Instance.register(TAI_XIU_APP_ID, this);
		}

		public void LogoutGame()
		{
			destroy();
		}

		/// <summary>
		/// Keeps only the first listener for a command; later calls for the same command are
		/// ignored without notice. To swap a listener, call removeEvtListener first.
		/// </summary>
		public void addEvtListener(TaiXiuEnum.CommandCode command, UnityAction<object> action)
		{
			int cmdInt = (int)command;

			if (evtDict.ContainsKey(cmdInt))
			{
				return;
			}

			TaiXiuObjUnityEvent uEvent = new TaiXiuObjUnityEvent();
			uEvent.AddListener(action);
			evtDict.Add(cmdInt, uEvent);
		}

		/// <summary>
		/// Takes a raw int so that the -9999 error key can be removed as well as enum codes.
		/// </summary>
		public void removeEvtListener(int command)
		{
			if(evtDict.ContainsKey(command))
			{
				evtDict.Remove(command);
			}
		}

		/// <summary>
		/// Clears every listener but leaves the factory registration in place, so later replies
		/// still arrive here and are dropped at the listener check.
		/// </summary>
		public void destroy()
		{
			foreach(KeyValuePair<int, TaiXiuObjUnityEvent> kp in evtDict)
			{
				kp.Value.RemoveAllListeners();
			}

			evtDict.Clear();
		}

#region Emit To VMS

		/// <summary>
		/// Sends the caller's ticket instead of the stored token; the Tk in the reply then becomes
		/// the token used by later calls.
		/// </summary>
		public void joinGame(string ticket)
		{
			TXGenericParam param = new TXGenericParam();
			param.AppId = TAI_XIU_APP_ID;
			param.Cmd = (int)TaiXiuEnum.CommandCode.JOIN_GAME;
			param.Body.Tk = ticket;

			Singleton<VMSocketFactory>.Instance.callMethod("Command", param);
		}

		/// <summary>
		/// Cmd is not set here because DealGameParam defaults it to BET; the bet type goes in Bty
		/// and the amount in Bamt.
		/// </summary>
		public void bet(int type, long amount)
		{	
			int pTyp = type;

			DealGameParam param = new DealGameParam();
			param.AppId = TAI_XIU_APP_ID;
			param.Body.Tk = token;
			param.Body.Bty = pTyp;
			param.Body.Bamt = amount;

			Singleton<VMSocketFactory>.Instance.callMethod("Command", param);
		}

		/// <summary>
		/// The command is passed through unchanged. Replies are parsed only for WAYBILL_HISTORY,
		/// MY_BET_HISTORY and ROUND_HISTORY, so other codes reach the default warning in
		/// handleVMSCommand.
		/// </summary>
		public void getHistory(TaiXiuEnum.CommandCode command)
		{
			int pCmd = (int)command;

			TXGenericParam param = new TXGenericParam();
			param.AppId = TAI_XIU_APP_ID;
			param.Cmd = pCmd;
			param.Body.Tk = token;

			Singleton<VMSocketFactory>.Instance.callMethod("Command", param);
		}

#endregion

#region Private Function

		/// <summary>
		/// Only exactly 200 counts as success; a value such as 500 sends the reply down the error
		/// path.
		/// </summary>
		bool validateStatus(int status)
		{
			bool isValid = (status == 200);
			return isValid;
		}

		/// <summary>
		/// Reply values are plain objects, so each is turned into a string and parsed. A missing
		/// key or bad number throws, and nothing in this chain catches it.
		/// </summary>
		TaiXiuRoundRespObj marshalRoundData(Dictionary<string, object> obj)
		{
			TaiXiuRoundRespObj respObj = new TaiXiuRoundRespObj
			{
				RoundId = Int64.Parse(obj["Rid"].ToString()),
				RoundStartTime = Int64.Parse(obj["Rsbtme"].ToString()),
				RoundStopTime = Int64.Parse(obj["Rcbstme"].ToString()),
			};

			return respObj;
		}

		/// <summary>
		/// Returns null if any of the three fields fails to parse. The result broadcast still
		/// fires, carrying a null NextRound.
		/// </summary>
		TaiXiuRoundRespObj marshalRoundBroadcastData(JSONNode obj)
		{
			TaiXiuRoundRespObj respObj = new TaiXiuRoundRespObj();
			try
			{
				respObj.RoundId = Int64.Parse(obj["Rid"]);
				respObj.RoundStartTime = Int64.Parse(obj["Rsbtme"]);
				respObj.RoundStopTime = Int64.Parse(obj["Rcbstme"]);
			}
			catch(Exception)
			{
				return null;
			}
			
			return respObj;
		}

		/// <summary>
		/// Each Betresults item becomes an int, so [3, 5, 6] gives WinResults 3, 5, 6. Reused for
		/// join, bet-history and round-history entries, which carry the same keys.
		/// </summary>
		TaiXiuResultRespObj marshalResultData(Dictionary<string, object> obj)
		{
			TaiXiuResultRespObj respObj = new TaiXiuResultRespObj();
			List<object> winReultsObj = obj["Betresults"] as List<object>;
			foreach(object item in winReultsObj)
			{
				respObj.WinResults.Add(int.Parse(item.ToString()));
			}
			respObj.WinType = int.Parse(obj["Betresulttype"].ToString());

			return respObj;
		}

		/// <summary>
		/// Returns null on any failure, dropping results already added, so a partial list is never
		/// delivered.
		/// </summary>
		TaiXiuResultRespObj marshalResultBroadcastData(JSONNode obj)
		{
			TaiXiuResultRespObj respObj = new TaiXiuResultRespObj();
			try
			{
				JSONArray winResults = obj["Betresults"].AsArray;
				for(int i = 0; i < winResults.Count; i++)
				{
					respObj.WinResults.Add(int.Parse(winResults[i]));
				}
				respObj.WinType = int.Parse(obj["Betresulttype"]);
			}
			catch(Exception)
			{
				return null;
			}
			
			return respObj;
		}

		/// <summary>
		/// Expects Big and Small sub-objects, each with an amount under Plybetamt and a player
		/// count under Plcnt.
		/// </summary>
		TaiXiuTotalBetsRespObj marshalTotalBetsData(Dictionary<string, object> obj)
		{
			Dictionary<string, object> bigObj = obj["Big"] as Dictionary<string, object>;
			Dictionary<string, object> smallObj = obj["Small"] as Dictionary<string, object>;
			TaiXiuTotalBetsRespObj respObj = new TaiXiuTotalBetsRespObj
			{
				BettingBigAmount = Int64.Parse(bigObj["Plybetamt"].ToString()),
				BettingSmallAmount = Int64.Parse(smallObj["Plybetamt"].ToString()),
				BettingBigPlayerCount = int.Parse(bigObj["Plcnt"].ToString()),
				BettingSmallPlayerCount = int.Parse(smallObj["Plcnt"].ToString()),
			};

			return respObj;
		}

		TaiXiuRoundPlayerHistoryNode marshalRoundPlayerHistoryData(object obj)
		{
			Dictionary<string, object> playerObj = obj as Dictionary<string, object>;

			TaiXiuRoundPlayerHistoryNode nodeObj = new TaiXiuRoundPlayerHistoryNode
			{
				DisplayName = playerObj["Plname"].ToString(),
				BetAmount = Int64.Parse(playerObj["Ttbamt"].ToString()),
				RefundAmount = Int64.Parse(playerObj["Rtplyamt"].ToString()),
				BetTimeStamp = Int64.Parse(playerObj["Btm"].ToString()),
			};

			return nodeObj;
		}

		/// <summary>
		/// Reads group totals, then one node per Rdplygmdls entry, keeping the reply's order.
		/// </summary>
		TaiXiuRoundPlayerGroupsHistoryNode marshalRoundPlayerGroupsHistoryData(object obj)
		{
			Dictionary<string, object> rootObj = obj as Dictionary<string, object>;
			List<object> playersObj = rootObj["Rdplygmdls"] as List<object>;

			TaiXiuRoundPlayerGroupsHistoryNode nodeObj = new TaiXiuRoundPlayerGroupsHistoryNode();
			nodeObj.TotalBets = Int64.Parse(rootObj["Ttbamt"].ToString());
			nodeObj.TotalRefunds = Int64.Parse(rootObj["Ttrtply"].ToString());

			foreach(object item in playersObj)
			{
				TaiXiuRoundPlayerHistoryNode playerNode = marshalRoundPlayerHistoryData(item);

				nodeObj.nodes.Add(playerNode);
			}

			return nodeObj;
		}

		/// <summary>
		/// A null return tells processDealGameBroadCastParam to skip the event.
		/// </summary>
		TaiXiuTotalBetsRespObj marshalTotalBetsBroadcastData(JSONNode obj)
		{
			JSONNode bigObj = obj["Big"];
			JSONNode smallObj = obj["Small"];
			TaiXiuTotalBetsRespObj respObj = new TaiXiuTotalBetsRespObj();
			try
			{
				respObj.BettingBigAmount = Int64.Parse(bigObj["Plybetamt"]);
				respObj.BettingSmallAmount = Int64.Parse(smallObj["Plybetamt"]);
				respObj.BettingBigPlayerCount = int.Parse(bigObj["Plcnt"]);
				respObj.BettingSmallPlayerCount = int.Parse(smallObj["Plcnt"]);
			}
			catch(Exception)
			{
				return null;
			}

			return respObj;
		}

		/// <summary>
		/// The Round object supplies the round timing and current result, and its Betplayerresults
		/// supplies the bet totals. BamtOptions becomes BetList, and Svrtme becomes TimeStamp.
		/// </summary>
		void processJoinGameParam(int command, Dictionary<string, object> obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			Dictionary<string, object> roundObj = obj["Round"] as Dictionary<string, object>;
			Dictionary<string, object> currentBetResultObj = roundObj["Betplayerresults"] as Dictionary<string, object>;
			List<object> betList = obj["BamtOptions"] as List<object>;

			TaiXiuJoinGameRespObj respObj = new TaiXiuJoinGameRespObj();
			respObj.CurrentRound = marshalRoundData(roundObj);
			respObj.CurrentResult = marshalResultData(roundObj);
			respObj.CurrentTotalBets = marshalTotalBetsData(currentBetResultObj);
			respObj.Balance = Int64.Parse(obj["Balance"].ToString());
			respObj.TimeStamp = Int64.Parse(obj["Svrtme"].ToString());

			foreach(object item in betList)
			{
				respObj.BetList.Add(Int64.Parse(item.ToString()));
			}
			
			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// Builds a bet confirmation from the round id, new balance and accepted amount.
		/// </summary>
		void processDealGameParam(int command, Dictionary<string, object> obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuBetRespObj respObj = new TaiXiuBetRespObj
			{
				CurrentRoundId = int.Parse(obj["Rid"].ToString()),
				Balance = Int64.Parse(obj["Balance"].ToString()),
				BetAmount = Int64.Parse(obj["Bamt"].ToString())
			};

			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// Bgcnt and Smcnt become the counts; each Btdls entry maps Bty to type and Bsz to num.
		/// </summary>
		void processWaybillHistoryParam(int command, Dictionary<string, object> obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuWaybillHistoryRespObj respObj = new TaiXiuWaybillHistoryRespObj();
			List<object> waybillObj = obj["Btdls"] as List<object>;
			int bigCount = int.Parse(obj["Bgcnt"].ToString());
			int smallCount = int.Parse(obj["Smcnt"].ToString());

			respObj.BigCount = bigCount;
			respObj.SmallCount = smallCount;

			foreach(object item in waybillObj)
			{
				Dictionary<string, object> entryObj = item as Dictionary<string, object>;
				TaiXiuWaybillNode node = new TaiXiuWaybillNode
				{
					type = int.Parse(entryObj["Bty"].ToString()),
					num = int.Parse(entryObj["Bsz"].ToString()),
				};

				respObj.nodes.Add(node);
			}
			
			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// The body is a list with one entry per bet. An empty list still invokes the listener,
		/// with an empty nodes list.
		/// </summary>
		void processMyBetHistoryParam(int command, List<object> obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuMyBetHistoryRespObj respObj = new TaiXiuMyBetHistoryRespObj();

			foreach(object item in obj)
			{
				Dictionary<string, object> entryObj = item as Dictionary<string, object>;
				TaiXiuMyBetHistoryNode node = new TaiXiuMyBetHistoryNode
				{
					Result = marshalResultData(entryObj),
					BetAmount = Int64.Parse(entryObj["Bamt"].ToString()),
					CurrentRoundId = Int64.Parse(entryObj["Rid"].ToString()),
					RefundAmount = Int64.Parse(entryObj["Rfamt"].ToString()),
					BetTimeStamp = Int64.Parse(entryObj["Btm"].ToString()),
					WinAmount = Int64.Parse(entryObj["Wlamt"].ToString())
				};

				respObj.nodes.Add(node);
			}
			
			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// Each entry holds the result plus two player groups under Bigroundgamegroup and
		/// Smallroundgamegroup, each parsed by marshalRoundPlayerGroupsHistoryData.
		/// </summary>
		void processRoundHistoryParam(int command, List<object> obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuRoundHistoryRespObj respObj = new TaiXiuRoundHistoryRespObj();

			foreach(object item in obj)
			{
				Dictionary<string, object> entryObj = item as Dictionary<string, object>;
				TaiXiuRoundHistoryNode node = new TaiXiuRoundHistoryNode
				{
					CurrentRoundId = Int64.Parse(entryObj["Rid"].ToString()),
					Result = marshalResultData(entryObj),
					PlaceBigPlayers = marshalRoundPlayerGroupsHistoryData(entryObj["Bigroundgamegroup"]),
					PlaceSmallPlayers = marshalRoundPlayerGroupsHistoryData(entryObj["Smallroundgamegroup"]),
				};

				respObj.nodes.Add(node);
			}
			
			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// Fed by setMaintenanceStatus, not by the socket, yet it fires the same MAINTENANCE
		/// listener that broadcasts use.
		/// </summary>
		void processMaintenanceModeParam(int command, bool isMaintain)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuMaintenanceBroadcastRespObj respObj = new TaiXiuMaintenanceBroadcastRespObj();

			try
			{
				respObj.isMaintenance = isMaintain;
			}
			catch(Exception)
			{
				respObj = null;
				return;
			}

			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// Svrtme and Rid are optional: when either reads as a null string it becomes -1. NextRound
		/// or Result may be null if its parse failed, and the event still fires.
		/// </summary>
		void processResultBroadCastParam(int command, JSONNode obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			// The next round's timing is nested under Round, while the result fields sit at the
			// top level of the broadcast.
			JSONNode nextRoundObj = obj["Round"];
			
			string strServerTmStamp = obj["Svrtme"];
			long serverTimeStamp = strServerTmStamp==null ? -1 : Int64.Parse(strServerTmStamp);
			
			string strRoundID = obj["Rid"];
			long roundID = strRoundID==null ? -1 : Int64.Parse(strRoundID);

			TaiXiuResultBroadcastObj respObj = new TaiXiuResultBroadcastObj
			{
				NextRound = marshalRoundBroadcastData(nextRoundObj),
				Result = marshalResultBroadcastData(obj),
				TimeStamp = serverTimeStamp,
				CurrentRoundId = roundID
			};

			evtDict[command].Invoke(respObj);
		}

		void processDealGameBroadCastParam(int command, JSONNode obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuTotalBetsRespObj respObj = marshalTotalBetsBroadcastData(obj);
			if(respObj == null)
			{
				return;
			}
			
			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// All five fields must parse; if any one fails, no event is sent, so listeners never see a
		/// half-filled balance.
		/// </summary>
		void processUpdateBalanceBroadCastParam(int command, JSONNode obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuBalanceBroadcastObj respObj = new TaiXiuBalanceBroadcastObj();

			try
			{
				respObj.Balance = Int64.Parse(obj["Balance"]);
				respObj.InitialBetAmount = Int64.Parse(obj["Bamt"]);
				respObj.ValidBetAmount= Int64.Parse(obj["ValidBamt"]);
				respObj.ValidPayout = Int64.Parse(obj["Payout"]);
				respObj.WinAmount = Int64.Parse(obj["WinLoseAmt"]);
			}
			catch(Exception)
			{
				respObj = null;
				return;
			}

			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// Body is an integer flag: "1" (any nonzero) sets isMaintenance to true, while "0" leaves
		/// the default false.
		/// </summary>
		void processUpdateMaintenanceModeBroadCastParam(int command, JSONNode obj)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			TaiXiuMaintenanceBroadcastRespObj respObj = new TaiXiuMaintenanceBroadcastRespObj();

			try
			{
				int status = int.Parse(obj["Body"]);
				if(status != 0)
				{
					respObj.isMaintenance = true;
				}
			}
			catch(Exception)
			{
				respObj = null;
				return;
			}

			evtDict[command].Invoke(respObj);
		}

		/// <summary>
		/// The listener receives a null payload, so its handler must not read from the argument.
		/// </summary>
		void processGameServerDCBroadCastParam(int command)
		{
			if(!evtDict.ContainsKey(command))
			{
				return;
			}

			evtDict[command].Invoke(null);
		}

		/// <summary>
		/// Failure sends listener -9999 the failing command and its status as errorId, and leaves
		/// the token unchanged. On success the token is stored before dispatch, even for a command
		/// that only logs a warning.
		/// </summary>
		void handleVMSCommand(int command, int status, object resultBdy, string tkn)
		{
			swatch.Stop();

			if(!validateStatus(status))
			{
				int errorCmd = -9999;
				TaiXiuErrorRespObj errObj = new TaiXiuErrorRespObj()
				{
					command = command,
					errorId = status
				};
				
				if(evtDict.ContainsKey(errorCmd))
				{
					evtDict[errorCmd].Invoke(errObj);
				}

				return;
			}
			
			token = tkn;
			// Each case casts the body to the shape that command's parser expects: dictionaries
			// for join, bet and waybill, and lists for bet and round history.
			switch(command)
			{
				case (int)TaiXiuEnum.CommandCode.JOIN_GAME:
					Dictionary<string, object> joinGameObj = resultBdy as Dictionary<string, object>;
					processJoinGameParam(command, joinGameObj);
					break;

				case (int)TaiXiuEnum.CommandCode.BET:
					Dictionary<string, object> dealGameObj = resultBdy as Dictionary<string, object>;
					processDealGameParam(command, dealGameObj);
					break;

				case (int)TaiXiuEnum.CommandCode.WAYBILL_HISTORY:
					Dictionary<string, object> waybillObj = resultBdy as Dictionary<string, object>;
					processWaybillHistoryParam(command, waybillObj);
					break;

				case (int)TaiXiuEnum.CommandCode.MY_BET_HISTORY:
					List<object> mybetObj = resultBdy as List<object>;
					processMyBetHistoryParam(command, mybetObj);
					break;

				case (int)TaiXiuEnum.CommandCode.ROUND_HISTORY:
					List<object> roundObj = resultBdy as List<object>;
					processRoundHistoryParam(command, roundObj);
					break;

				default:
					Debug.LogWarning("Tai Xiu Command: " + command);
					break;
			}
		}

		/// <summary>
		/// Broadcasts carry no status or token, so they skip validation and leave the stored token
		/// untouched.
		/// </summary>
		void handleVMSBroadcast(int command, JSONNode resultBdy)
		{
			swatch.Stop();
			switch(command)
			{
				case (int)TaiXiuEnum.CommandCode.BROADCAST_RESULT:
					processResultBroadCastParam(command, resultBdy);
					break;
				
				case (int)TaiXiuEnum.CommandCode.BROADCAST_TOTAL_BETS:
					processDealGameBroadCastParam(command, resultBdy);
					break;

				case (int)TaiXiuEnum.CommandCode.BROADCAST_BALANCE:
					processUpdateBalanceBroadCastParam(command, resultBdy);
					break;

				case (int)TaiXiuEnum.CommandCode.MAINTENANCE:
					processUpdateMaintenanceModeBroadCastParam(command, resultBdy);
					break;

				case (int)TaiXiuEnum.CommandCode.GAME_SERVER_DISCONNECTED:
					processGameServerDCBroadCastParam(command);
					break;

				default:
					Debug.LogWarning("Tai Xiu Broadcast: " + command);
					break;
			}
		}

#endregion

		/// <summary>
		/// Only the "Command" method is handled. Its result must be a dictionary with Bdy, Status
		/// and Tk entries, and a missing one throws here.
		/// </summary>
		public void getValueFromSocket(string method, int command, object result)
		{
			Dictionary<string, object> dicRslt = result as Dictionary<string, object>;

			switch(method)
			{
				case "Command":
					object resultBdy = dicRslt["Bdy"];
					int status = int.Parse(dicRslt["Status"].ToString());
					string tkn = dicRslt["Tk"].ToString();
					handleVMSCommand(command, status, resultBdy, tkn);
					break;

				default:
					Debug.LogWarning("{Tai Xiu Extra Unhandled Method}\n[" + method + "]");
					break;
			}
		}

        public void onReconnectedFromSocket(bool connect)
        {
            if(connect)
            {
            }
        }

        public void broadcastFromSocket(int command, JSONNode result)
        {
			handleVMSBroadcast(command, result);
        }

		/// <summary>
		/// Lets outside code push a maintenance flag through the same listener that MAINTENANCE
		/// broadcasts use.
		/// </summary>
		public void setMaintenanceStatus(bool isMaintenance)
		{
			processMaintenanceModeParam((int)TaiXiuEnum.CommandCode.MAINTENANCE, isMaintenance);
		}

        public void connectedFromSocket(bool connect)
        {
            if(connect)
            {
            }
        }

        public void disconnectedFromSocket()
        {
        }

        public void onErrorFromSocket()
        {
        }
    }

	[Serializable]
	class TXGenericParamBody
	{
		public string Tk = string.Empty;
	}

	/// <summary>
	/// Cmd stays -1 unless the sender sets it, as joinGame and getHistory both do.
	/// </summary>
	class TXGenericParam
	{
		public string AppId = string.Empty;
		public int Cmd = -1;
		public TXGenericParamBody Body = new TXGenericParamBody();
	}

	[Serializable]
	class DealGameParamBody
	{
		public int Bty = -1;
		public long Bamt = -1;
		public string Tk = string.Empty;
	}

	class DealGameParam
	{
		public string AppId = string.Empty;
		/// <summary>
		/// Defaulting Cmd to BET is what lets bet() skip setting it.
		/// </summary>
		public int Cmd = (int)TaiXiuEnum.CommandCode.BET;
		public DealGameParamBody Body = new DealGameParamBody();
	}

	/// <summary>
	/// Fields hold -1 until parsed values are assigned.
	/// </summary>
	class TaiXiuRoundRespObj
	{
		public long RoundId = -1;
		public long RoundStartTime = -1;
		public long RoundStopTime = -1;
	}

	class TaiXiuResultRespObj
	{
		public List<int> WinResults = new List<int>();
		public int WinType = -1;
	}

	class TaiXiuTotalBetsRespObj
	{
		public long BettingBigAmount = -1;
		public int BettingBigPlayerCount = -1;
		public long BettingSmallAmount = -1;
		public int BettingSmallPlayerCount = -1;
	}

	/// <summary>
	/// CurrentRound, CurrentResult and CurrentTotalBets are all filled by processJoinGameParam
	/// before delivery.
	/// </summary>
	class TaiXiuJoinGameRespObj
	{
		public TaiXiuRoundRespObj CurrentRound;
		public TaiXiuResultRespObj CurrentResult;
		public TaiXiuTotalBetsRespObj CurrentTotalBets;
		public long Balance = -1;
		public List<long> BetList = new List<long>();
		public long TimeStamp = -1;
	}

	class TaiXiuBetRespObj
	{
		public int CurrentRoundId = -1;
		public long Balance = -1;
		public long BetAmount = -1;
	}

	/// <summary>
	/// Filled from a waybill entry's Bty (type) and Bsz (num).
	/// </summary>
	class TaiXiuWaybillNode
	{
		public int type = -1;
		public int num = -1;
	}

	class TaiXiuWaybillHistoryRespObj
	{
		public int BigCount;
		public int SmallCount;
		public List<TaiXiuWaybillNode> nodes = new List<TaiXiuWaybillNode>();
	}

	class TaiXiuMyBetHistoryNode
	{
		public TaiXiuResultRespObj Result;
		public long CurrentRoundId = -1;
		public long BetTimeStamp = -1;
		public long BetAmount = -1;
		public long RefundAmount = -1;
		public long WinAmount = -1;
	}

	class TaiXiuMyBetHistoryRespObj
	{
		public List<TaiXiuMyBetHistoryNode> nodes = new List<TaiXiuMyBetHistoryNode>();
	}

	class TaiXiuRoundPlayerHistoryNode
	{
		public string DisplayName = string.Empty;
		public long BetTimeStamp = -1;
		public long BetAmount = -1;
		public long RefundAmount = -1;
	}

	/// <summary>
	/// TotalBets and TotalRefunds come from the group root, and nodes holds one entry per player.
	/// </summary>
	class TaiXiuRoundPlayerGroupsHistoryNode
	{
		public List<TaiXiuRoundPlayerHistoryNode> nodes = new List<TaiXiuRoundPlayerHistoryNode>();
		public long TotalBets = -1;
		public long TotalRefunds = -1;
	}

	class TaiXiuRoundHistoryNode
	{
		public long CurrentRoundId = -1;
		public TaiXiuRoundPlayerGroupsHistoryNode PlaceBigPlayers;
		public TaiXiuRoundPlayerGroupsHistoryNode PlaceSmallPlayers;
		public TaiXiuResultRespObj Result;
	}

	class TaiXiuRoundHistoryRespObj
	{
		public List<TaiXiuRoundHistoryNode> nodes = new List<TaiXiuRoundHistoryNode>();
	}

	/// <summary>
	/// NextRound and Result are null when their broadcast fields fail to parse; the two ids fall
	/// back to -1 when absent.
	/// </summary>
	class TaiXiuResultBroadcastObj
	{
		public TaiXiuRoundRespObj NextRound;
		public TaiXiuResultRespObj Result;
		public long CurrentRoundId = -1;
		public long TimeStamp = -1;
	}

	class TaiXiuBalanceBroadcastObj
	{
		public long Balance = -1;
		public long InitialBetAmount = -1;
		public long ValidBetAmount = -1;
		public long ValidPayout = -1;
		public long WinAmount = -1;
	}

	class TaiXiuMaintenanceBroadcastRespObj
	{
		public bool isMaintenance = false;
		public int command = -1;
	}

	/// <summary>
	/// command is the request code that failed, and errorId is the non-200 status returned for it.
	/// </summary>
	class TaiXiuErrorRespObj
	{
		public int command = -1;
		public int errorId = -1;
	}

	/// <summary>
	/// A concrete subclass, because Unity cannot serialize the generic UnityEvent&lt;object&gt;
	/// directly; each instance carries one command's listeners.
	/// </summary>
	[Serializable]
	internal class TaiXiuObjUnityEvent : UnityEvent<object> {}
}
