using System.Collections.Generic;
using SimpleJSON;

namespace Fenrivia.Slot
{
    //pass result data to GameController
    public class SlotSpinStartData
    {
        public bool isSpecialEvent;  //special game is special bonus, etc. (not free spin) //special
        public int eventType; //type of special event
        public SlotPlayerData playerData = new SlotPlayerData();
        public double totalWin = 0;
        public int retriggerNum; //if there is a retrigger event (free spin); is the count of free spins added
        public int roundId; //result details type (free spin, bonus, etc.)
        public Dictionary<int, List<string>> symbolsList = new Dictionary<int, List<string>>();
        public List<int> tempWinLineList = new List<int>(); //if there is winline (contains num of winline)
        public List<string> tempSymbolWinList = new List<string>(); //if there is symbol win (contains the symbol)
        public List<int> tempSymbolWinCountList = new List<int>(); //if there is symbol win (contains symbol count)
        public List<double> tempSymbolWinNumList = new List<double>(); //if there is symbol win (contains win amount)
        public List<int> reelPosList = new List<int>(); //contains reel pos of each reel
        public int gameAction = -1; //generally for free spin game, -1 = complete, or activity type

        //freespin or special game only
        public int lineNum; //number of winlines (if freeSpin) //number of freespin;
        public int freeSpinSelectionType;
        public int freeSpinSelectionNum;
        public int freeSpinMultiplier; //numbder of multipler;
        public int freeSpinNum;
        public double curTotalWin = 0; //total win of freespin
        public double preWinAmount = 0; //set this once freeSpinGame has started
        public int restoreData1; //if -1: no restore; else: number of retrigger events
        public JSONArray restoreDataFSArr;

        /// <summary>
        /// Stays 1 when no mode branch runs, for example when roundId is -1.
        /// </summary>
        public int betValue = 1;

        public JSONArray restoreDataBonusArr = new JSONArray();
        public int restoreDataBonusRemaining; //number of remaining bonus spins

        public SlotSpinStartData ()
		{
        }

        /// <summary>
        /// Expects [1] to be the player data array and [2] to be the result array, or -1 when there
        /// is no result. Nothing is cleared first, so calling Init twice on one instance appends to
        /// the lists and adds to totalWin.
        /// </summary>
        public void Init (JSONNode jsonResult)
        {
            playerData.Init(jsonResult[1].AsArray);

            JSONArray tempResultData = jsonResult[2].AsArray;
            JSONArray tempSymbolPosArray = new JSONArray();
            JSONArray tempReelPosArray = new JSONArray();
            JSONArray tempWinArray = new JSONArray();
            JSONArray tempResultArr = new JSONArray();
            JSONArray tempResultDetails = new JSONArray();

            // When the value is -1, only player data is filled and roundId becomes -1, so the win,
            // symbol and reel parsing below is skipped.
            if (jsonResult[2].AsInt != -1)
            {
                JSONNode roundIdJSON = tempResultData[0][0];
                roundId = roundIdJSON.AsInt;

                if (roundId == 1) //freespin
                {
                    // For free spins the result array itself is the container: details are element
                    // 0, the same array whose first value is roundId. Other modes take details
                    // from element 2's first entry.
                    tempResultArr = tempResultData.AsArray;
                    tempResultDetails = tempResultArr[0].AsArray;

                    betValue = tempResultDetails[5].AsInt;
                    freeSpinNum = tempResultDetails[3].AsInt;
                    lineNum = tempResultDetails[4].AsInt;
                    freeSpinMultiplier = tempResultDetails[2].AsInt;
                    preWinAmount = tempResultDetails[7].AsDouble;
                    curTotalWin = tempResultDetails[6].AsDouble;

                    retriggerNum = tempResultDetails[9].AsInt;
                    JSONArray restoreDataAr = tempResultDetails[10].AsArray;
                    restoreData1 = restoreDataAr[0].AsInt;

                    // Turns the server's running total into the part won since this free game
                    // started. Example: curTotalWin 150, preWinAmount 50 gives 100. While
                    // freeSpinNum is -1, the total is kept as sent.
                    if (freeSpinNum > -1) //if is last freegame 
                    {
                        curTotalWin = curTotalWin - preWinAmount;
                    }
                }
                else if (roundId == 2) //special game / bonus
                {
                    tempResultArr = tempResultData[2].AsArray;
                    // gameAction is set only here; every other round keeps -1.
                    gameAction = tempResultData[0][1].AsInt;  //0 = continue bonus, -1 = bonus ended
                    tempResultDetails = tempResultArr[0].AsArray;

                    betValue = tempResultDetails[5].AsInt;
                    JSONArray restoreDataAr = tempResultDetails[10].AsArray;
                    restoreData1 = restoreDataAr[0].AsInt;

                    // restoreDataFSArr stays null unless the bonus continues.
                    if (gameAction > -1)
                    {
                        restoreDataFSArr = tempResultData[1].AsArray;
                    }

                    isSpecialEvent = true;
                    eventType = 0;
                }
                else if (roundId == 4) //bonus
                {
                    tempResultArr = tempResultData[2].AsArray;
                    tempResultDetails = tempResultArr[0].AsArray;
                    betValue = tempResultDetails[5].AsInt;


                    //if bonus remaining is not -1
                    if (tempResultData[0][1].AsInt != -1)
                    {
                        restoreDataBonusRemaining = tempResultData[1][1].AsInt;
                        restoreDataBonusArr = tempResultData[1][2].AsArray;
                    }

                    isSpecialEvent = true;
                    eventType = 4;
                }


                // All three modes share this layout: [1][0] holds the symbols per reel, [1][1] the
                // reel positions and [2] the win entries.
                tempSymbolPosArray = tempResultArr[1][0].AsArray;
                tempReelPosArray = tempResultArr[1][1].AsArray;
                tempWinArray = tempResultArr[2].AsArray;
                
            }						
            else
            {
                roundId = -1;
            }

            if (roundId != -1)
            {
                if (tempWinArray.Count > 0)
                {
                    foreach (JSONNode tempWinData in tempWinArray)
                    {
                        // Entries with fewer than two values are skipped. Each kept entry is
                        // [line, symbol, count, amount], and the four lists stay index-aligned.
                        if (tempWinData.Count > 1)
                        {
                            tempSymbolWinNumList.Add(tempWinData[3].AsDouble);
                            tempSymbolWinCountList.Add(tempWinData[2].AsInt);
                            tempSymbolWinList.Add(tempWinData[1]);
                            tempWinLineList.Add(tempWinData[0].AsInt);
                            totalWin += tempWinData[3].AsDouble;
                        }
                    }
                }


                int symbolCnt = 0;
                foreach (JSONNode tempReelData in tempSymbolPosArray)
                {
                    List<string> _symbolList = new List<string>();
                    JSONArray _tempArr = tempReelData.AsArray;
                    foreach (JSONNode _symbolData in _tempArr)
                    {
                        _symbolList.Add(_symbolData);
                    }

                    // Keys are 0-based reel indexes in array order.
                    symbolsList[symbolCnt] = _symbolList;
                    symbolCnt++;
                }

                foreach (JSONNode tempReelData in tempReelPosArray)
                {
                    reelPosList.Add(tempReelData.AsInt);
                }
            }

        }






    }
}
