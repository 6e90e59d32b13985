/*
 * Sends Unity Analytics custom events for bets, game starts and connection failures. Each public
 * report method first gets a dictionary from CreateReportData, which holds the shared version,
 * build and flavour entries. The method then adds its own keys and passes the dictionary to Send,
 * which names the event after an Event member. tempDictionary is replaced on every call, so the
 * instance keeps no data between reports apart from the last dictionary built.
 */
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace ValbeTia.Utils
{
    public class VMReporter
    {
        public enum Event
        {
            appLaunch,
            gameStart,
            netError,
            bet
        }

        static string currentUserId;
        Dictionary<string, object> tempDictionary;

        public void SendGameBet(string gameId, int betValue, int lineBet,  int totalLine)
        {
            // Dictionary.Add throws ArgumentException on a repeated key. Keys added here must
            // therefore never reuse version, build or flavour.
            tempDictionary = CreateReportData();
            tempDictionary.Add("gameId", gameId);
            tempDictionary.Add("bet", betValue);
            tempDictionary.Add("lineBet", lineBet);
            tempDictionary.Add("line", totalLine);

            Send (Event.bet , tempDictionary);
        }

        public void SendGamePlayed(string gameId, string gameName)
        {
            tempDictionary = CreateReportData();
            tempDictionary.Add("gameId", gameId);
            tempDictionary.Add("name", gameName);

            Send (Event.gameStart,tempDictionary);
        }
        
		//For tracking type=HTML game
		public void SendHTMLGameInfo(string gameType, string gameName)
        {
            tempDictionary = CreateReportData();
            tempDictionary.Add("gameType", gameType);
            tempDictionary.Add("name", gameName);

            // This shares the gameStart event with SendGamePlayed. The two reports differ only in
            // carrying gameType instead of gameId.
            Send (Event.gameStart,tempDictionary);
        }

        public void SendConnectionFailure(int errorCode , string errorMessage , string connectorId , string requestMsg , string requestUrl )
        {
            tempDictionary = CreateReportData();
            tempDictionary.Add("code", errorCode);
            tempDictionary.Add("error", errorMessage);
            tempDictionary.Add("connector", connectorId);
            tempDictionary.Add("requestUrl", requestUrl);
            tempDictionary.Add("requestMsg",requestMsg);

            Send(Event.netError, tempDictionary);
        }

        void Send(Event eventKey, Dictionary<string, object> dictData)
        {
            // ToString on an enum yields the member name, so Event.netError is reported as
            // "netError". Renaming a member therefore changes the reported event name.
            UnityEngine.Analytics.Analytics.CustomEvent(eventKey.ToString(), dictData);
        }

        public Dictionary<string,object> CreateReportData(string message = null)
        {
            Dictionary<string, object> dictData = new Dictionary<string, object>();
            // Version and build are fixed constants written here, so reports show these values
            // until this code is edited.
            dictData.Add("version", "3.8");
            dictData.Add("build", 720);
            dictData.Add("flavour", Configuration.CurrentAppKeyString);
            // The message entry is added only for a non-null argument. An empty string still adds
            // the key.
            if (message != null)
            {
                dictData.Add("message", message);
            }

            return dictData;
        }
    }
}
