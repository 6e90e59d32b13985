/*
 * Shows a popup with the player's recent statement records, fetched from the lobby service each
 * time the popup opens. ShowPopup sends the request with this object as resolver, and the service
 * hands the response back through OnDataReceived. ResolveStatementData then parses the JSON using
 * the layout of the current game center and fills the shared statementList with at most seven
 * records. On status 200 it calls the subclass's Setup to render the list; on any other status it
 * reports the error and hides the popup.
 */
using BestHTTP;
using SimpleJSON;
using System.Collections.Generic;
using BriveMex.Network;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	public abstract class BaseStatementDataController : PopupPanelBehaviour, LobbyServiceManager.IServiceDataResolver
	{
		/// <summary>
		/// Captured once in Start. It selects which JSON layout ResolveStatementData expects.
		/// </summary>
		protected GameCenter currentGameCenter;
		private const float forceResetInterval = 30f;
		/// <summary>
		/// Time.realtimeSinceStartup of the last request sent with forceReset. A value of 0 means
		/// no forced request has been made yet.
		/// </summary>
		private float currentResetTime;

		/// <summary>
		/// Shared with subclasses: it is rebuilt on every resolve and read by Setup.
		/// </summary>
		protected List<StatementData> statementList = new List<StatementData>();

		protected override void Start()
		{
			base.Start();

			currentGameCenter = Configuration.CurrentGameCenter;

			// The button stays wired by base.Start, but it is made non-interactable and its label
			// greyed when statements are unavailable.
			if (!Singleton<ValbeTiaGameManager>.Instance.IsStatementAvailable)
			{
				btnShowPopup.interactable = false;
				btnShowPopup.GetComponentInChildren<Text>().color = Color.grey;
			}
		}

		/// <summary>
		/// In case the implementation needs to ONLY run some code once per start->destroy lifecycle, implement it here. 
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (statementList != null && statementList.Count > 0)
			{
				statementList.Clear();
			}
		}

		#region LobbyServiceManager.IServiceDataResolver implementation

		/// <summary>
		/// Designed to receive the API response data via the lobby service manager.
		/// </summary>
		/// <param name="_serviceType">The API service type serving the response.</param>
		/// <param name="_response">Data response.</param>
		/// <param name="_resolveResult">Operation result for the data resolver.</param>
		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			// Only statement responses are parsed; any other service type reports false and leaves
			// statementList untouched.
			if (_serviceType == LobbyServiceAPI.statement)
			{
				_resolveResult = ResolveStatementData(_response);
			}
			else
			{
				_resolveResult = false;
			}
		}
		#endregion

		/// <summary>
		/// To be implemented by each Statement popup class, rendering the respective popup content.
		/// </summary>
		protected abstract void Setup();

		/// <summary>
		/// To show the popup containing the statement information.
		/// </summary>
		public override void ShowPopup()
		{
			base.ShowPopup();

			// The request goes out on every show, and the content is filled in only later, once
			// the response reaches OnDataReceived.
			CreateStatementRequest();
		}

		/// <summary>
		/// Retrieves the latest statement records and displays it via popups.
		/// </summary>
		private void CreateStatementRequest()
		{
			bool _forceReset = false;
			// Forces a reset at most once per 30 seconds. For example, if the last forced request
			// was at 100 s, a call at 125 s (25 elapsed) is not forced, while a call at 131 s is
			// forced and moves the timestamp to 131.
			if (Time.realtimeSinceStartup - currentResetTime > forceResetInterval || currentResetTime == 0f)
			{
				_forceReset = true;
				currentResetTime = Time.realtimeSinceStartup;
			}

			// Passing this as the resolver routes the response back to OnDataReceived.
			var _requestToken = ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.statement, HTTPMethods.Get, this, _forceReset);
		}

		/// <summary>
		/// Resolves the service data response into the respective models for each feature to respond to.
		/// </summary>
		/// <returns><c>true</c>, if statement data was resolved, <c>false</c> otherwise.</returns>
		/// <param name="_response">Service response.</param>
		private bool ResolveStatementData(object _response)
		{
			string returnResponseInString = (string)_response;
			JSONNode _node = JSON.Parse(returnResponseInString);

			// -1 survives when the JSON fails to parse or the game center has no case, which sends
			// control to the error branch.
			int _requestStatus = -1;
			int _requestStatementCount = 0;
			int _maxShowStatementCount = 0;
			string _description = string.Empty;

			// Clearing before parsing means a failed response leaves an empty list rather than
			// stale records.
			statementList.Clear();
			if (_node != null)
			{
				switch (currentGameCenter)
				{
					// Cash layout: the status and description sit under "details", the records are
					// in "statement", and the amounts are kept as strings.
					case GameCenter.Cash:
						_requestStatus = _node["details"]["status"].AsInt;
						_description = (string)_node["details"]["description"];

						if (_requestStatus == 200)
						{
							_requestStatementCount = _node["statement"].Count;
							// Caps the display at seven records: 10 records yield indices 0 to 6,
							// while 3 records yield all 3.
							_maxShowStatementCount = Mathf.Min(_requestStatementCount, 7);

							for (int i = 0; i < _maxShowStatementCount; i++)
							{
								StatementData _data = new StatementData ();
								_data.date = (string)_node["statement"][i]["Date"];
								_data.cashData.betsAmount = (string)_node["statement"][i]["TotalBetsAmount"];
								_data.cashData.winsAmount = (string)_node["statement"][i]["TotalWinsAmount"];
								_data.cashData.winLose = (string)_node["statement"][i]["WinLose"];
								_data.cashData.totalGames = _node["statement"][i]["TotalGames"].AsInt;
								statementList.Add(_data);
							}
						}

						break;
					// Seamless layout: the records are in "jStatement", and every amount is read
					// as a double.
					case GameCenter.Seamless:
						_requestStatus = _node["details"]["status"].AsInt;
						_description = (string)_node["details"]["description"];

						if (_requestStatus == 200)
						{
							_requestStatementCount = _node["jStatement"].Count;
							_maxShowStatementCount = Mathf.Min(_requestStatementCount, 7);

							for (int i = 0; i < _maxShowStatementCount; i++)
							{
								StatementData _data = new StatementData ();
								_data.date = (string)_node["jStatement"][i]["Date"];
								_data.seamlessData.balance = _node["jStatement"][i]["Balance"].AsDouble;
								_data.seamlessData.commission = _node["jStatement"][i]["Commission"].AsDouble;
								_data.seamlessData.deposit = _node["jStatement"][i]["Deposit"].AsDouble;
								_data.seamlessData.winlose = _node["jStatement"][i]["Winlose"].AsDouble;
								_data.seamlessData.withdrawal = _node["jStatement"][i]["Withdrawal"].AsDouble;
								_data.seamlessData.turnover = _node["jStatement"][i]["TurnOver"].AsDouble;
								_data.seamlessData.validturnover = _node["jStatement"][i]["ValidTurnOver"].AsDouble;
								_data.seamlessData.settlement = _node["jStatement"][i]["Settlement"].AsDouble;
								statementList.Add(_data);
							}
						}

						break;
					// VietProj layout: the status and description sit at the top level, and the
					// records are in "Statement" with lower-case keys.
					case GameCenter.VietProj:
						_requestStatus = _node["status"].AsInt;
						_description = (string)_node["description"];

						if (_requestStatus == 200)
						{
							_requestStatementCount = _node["Statement"].Count;
							_maxShowStatementCount = Mathf.Min(_requestStatementCount, 7);

							for (int i = 0; i < _maxShowStatementCount; i++)
							{
								StatementData _data = new StatementData ();
								_data.date = (string)_node["Statement"][i]["date"];
								_data.vietProjData.receiveAmount = _node["Statement"][i]["receiveAmount"].AsDouble;
								_data.vietProjData.sendAmount = _node["Statement"][i]["sendAmount"].AsDouble;
								_data.vietProjData.turnover = _node["Statement"][i]["turnover"].AsDouble;
								_data.vietProjData.validturnover = _node["Statement"][i]["validturnover"].AsDouble;
								_data.vietProjData.winLose = _node["Statement"][i]["winLose"].AsDouble;
								statementList.Add(_data);
							}
						}

						break;
				}
			}

			// Setup runs only after a successful parse. Otherwise the server's description becomes
			// the error text, and HidePopup is passed as the callback.
			if (_requestStatus == 200)
			{
				Setup();
				return true;
			}
			else
			{
				string _status = _description;
				Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(_requestStatus, _status, ValbeTiaGameManager.ErrorAction.DoNothing, HidePopup);
				return false;
			}
		}
	}
}
