/*
 * Parses the Statements list of pipe-separated strings into HistoryData entries and returns them
 * newest first.
 */
using SimpleJSON;
using System.Linq;
using UnityEngine;

namespace WelroRio
{
    public class V1HistoryResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            JSONNode resultNode = JSON.Parse(_response);
            JSONNode statementNode = resultNode["Statements"];

            HistoryDataList resultObj = new HistoryDataList();
            int historyDataCount = statementNode.Count;
            resultObj.historyData = new HistoryData[historyDataCount];
            for (int i = 0; i < historyDataCount; i++)
            {
                string data = (string)statementNode[i];
                string[] dates = data.Split('|');
                // The fields are startTs|roomType|score|participants|maxParticipants|rank. Any
                // missing or unparsable field throws.
                HistoryData history = new HistoryData(long.Parse(dates[0]), int.Parse(dates[1]), double.Parse(dates[2]), int.Parse(dates[3]), int.Parse(dates[4]), int.Parse(dates[5]));
                resultObj.historyData[i] = history;
            }
            // Sorting by StartTs in descending order puts the latest tournament first, and equal
            // timestamps keep their response order.
            resultObj.historyData = resultObj.historyData.OrderByDescending(x => x.StartTs).ToArray();
            return resultObj;
        }
    }
}
