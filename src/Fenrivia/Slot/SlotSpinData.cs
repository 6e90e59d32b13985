/*
 * Parses one spin-result eventData array into public fields and lists for the reels, win lines and
 * totals. Init is the only parser. Its lists are appended to and never cleared, so calling Init
 * twice on one instance would duplicate wins and reel positions.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace Fenrivia.Slot
{
    public class SlotSpinData
    {
        public bool isSpecialEvent = false;

        public int gameAction = -1;
        public int eventType;

        public double totalWin = 0;
        public double totalGameWin = 0;
        public int retriggerNum;

        public int roundId;
        public int lineNum;

        public int freeSpinSelectionType;
        public int freeSpinSelectionNum;
        public int freeSpinMultiplier;
        public int freeSpinNum;

        public double curTotalWin = 0;
        public double preWinAmount = 0;
        public double playerCredit = 0;

        public string playerName = string.Empty;

        public Dictionary<int, List<string>> symbolsList = new Dictionary<int, List<string>>();

        public List<int> tempWinLineList = new List<int>();
        public List<string> tempSymbolWinList = new List<string>();
        public List<int> tempSymbolWinCountList = new List<int>();
        public List<double> tempSymbolWinNumList = new List<double>();
        public List<int> tempSymbolWaysList = new List<int>();
        public List<int> reelPosList = new List<int>();

        public SlotSpinData()
        {
        }

        public void Init(JSONNode jsonResult)
        {
            JSONArray symJArr = new JSONArray();
            JSONArray reelPosJArr = new JSONArray();
            JSONArray winResultsArray = new JSONArray();

            JSONArray eventData = jsonResult.AsArray;

            playerName = eventData[1];

            // Payload positions: [2] free-spin multiplier, [3] free-spin count, [4] line count,
            // [6] current total win, [7] previous win, [9] retrigger count.
            JSONArray eventPayload = eventData[0].AsArray;

            freeSpinNum = eventPayload[3].AsInt;
            lineNum = eventPayload[4].AsInt;
            freeSpinMultiplier = eventPayload[2].AsInt;
            preWinAmount = eventPayload[7].AsDouble;
            curTotalWin = eventPayload[6].AsDouble;
            retriggerNum = eventPayload[9].AsInt;

            symJArr = jsonResult[1][0].AsArray;
            reelPosJArr = jsonResult[1][1].AsArray;
            winResultsArray = jsonResult[2].AsArray;

            // Reads the same element, [0][7], as preWinAmount.
            totalGameWin = jsonResult[0][7].AsDouble;

            gameAction = jsonResult[3][0].AsInt;

            // A kind of 2 marks a free-spin event and 3 a bonus event; any other value leaves
            // isSpecialEvent false and eventType at 0.
            if (jsonResult[0][0].AsInt == 2)
            {
                isSpecialEvent = true;
                eventType = (int)GameBonusEventType.FREE;

            }
            else if (jsonResult[0][0].AsInt == 3)
            {
                isSpecialEvent = true;
                eventType = (int)GameBonusEventType.BONUS;

            }
            
            if (winResultsArray.Count > 0)
            {
                foreach (JSONNode winIndex in winResultsArray)
                {
                    // Entries with one element or fewer are skipped. Each kept entry adds to all
                    // five lists at the same index, keeping them aligned. Example: win amounts 5
                    // and 2.5 give a totalWin of 7.5.
                    if (winIndex.Count > 1)
                    {
                        tempSymbolWinNumList.Add(winIndex[3].AsDouble);
                        tempSymbolWinCountList.Add(winIndex[2].AsInt);
                        tempSymbolWinList.Add(winIndex[1]);
                        tempWinLineList.Add(winIndex[0].AsInt);
                        tempSymbolWaysList.Add(winIndex[4].AsInt);
                        totalWin += winIndex[3].AsDouble;
                    }
                }
            }
            
            int index = 0;
            // Each reel's symbols are stored under keys 0, 1, 2… in array order, replacing any
            // existing list at that key.
            foreach (JSONNode reelInfo in symJArr)
            {
                List<string> symList = new List<string>();
                JSONArray symInfo = reelInfo.AsArray;
                foreach (JSONNode sym in symInfo)
                {
                    symList.Add(sym);
                }
                symbolsList[index] = symList;
                index++;
            }

            index = 0;
            foreach (JSONNode reelPos in reelPosJArr)
            {
                // Reel positions are appended in the order the server sent them.
                reelPosList.Add(reelPos.AsInt);
            }

        }
    }
}
