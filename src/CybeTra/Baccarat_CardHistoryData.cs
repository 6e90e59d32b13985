/*
 * Turns a positional JSON summary of past rounds into running totals and a list of per-round
 * history entries, and separately builds one history entry for the round now in progress from raw
 * result codes. InitHistory rebuilds historyList on every call, so earlier entries are dropped.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace CybeTra
{
	public class Baccarat_CardHistoryData
	{
		public List<Baccarat_HistoryData> historyList;
		public int bankerCount;
		public int playerCount;
		public int tieCount;
		public int bankerPairCount;
		public int playerPairCount;
		public Baccarat_HistoryData currentHistoryData;

		public void InitHistory (JSONNode jsonResult)
		{
			// The order of slots is fixed: banker, player, tie, then player pair before banker
			// pair, unlike the order of the fields.
			bankerCount = jsonResult [0].AsInt;
			playerCount = jsonResult[1].AsInt;
			tieCount = jsonResult[2].AsInt;
			playerPairCount = jsonResult[3].AsInt;
			bankerPairCount = jsonResult[4].AsInt;
			JSONArray history = jsonResult[5].AsArray;
			historyList = new List<Baccarat_HistoryData> ();
			// When slot 5 gives no array, historyList stays empty rather than null.
			if (history != null) {
				for (int i = 0; i < history.Count; i++)
				{
					Baccarat_HistoryData historyData = new Baccarat_HistoryData ();
					historyData.InitHistoryData (history [i]);
					historyList.Add (historyData);
				}
			}
		}

		public void InitCurrentBaccarat_HistoryData(int[] winType,int bankerCount, int playerCount)
		{
			currentHistoryData = new Baccarat_HistoryData ();
			currentHistoryData.InitCurrentHistoryData (winType,bankerCount,playerCount);
		}
	}



}
