/*
 * Builds simulated server messages locally and passes them to the scene's
 * HorseRacingGameController: a connection notice, start-game data and a race result. The start and
 * result payloads both copy the inspector-set odds into a 15-slot multiplier array, and copy the
 * first five history entries into ArcadeHistoryModel objects. Each result picks a random first
 * horse from 1 to 6 and pairs it with the next horse, wrapping 6 back to 1. The winner1 and
 * winner2 fields are overwritten with that pair on every result call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Arcade
{
    public class HorseRacingResultSimulator : MonoBehaviour
    {
        public int winner1 = 1;
        public int winner2 = 2;
        public bool isRandomResult;
        [SerializeField]
        public HistoryDetails[] historyArr;

        /// <summary>
        /// Inspector-editable history row; its odds value becomes winnerMultiply when copied into
        /// an ArcadeHistoryModel.
        /// </summary>
        [System.Serializable]
        public class HistoryDetails
        {
            public int winner1;
            public int winner2;
            public int odds;
        }

        public int[] oddsArr;

        public void GenerateSystemConnected()
        {
            string message = "simulation";
            double timer = 10;
            GameObject.FindObjectOfType<HorseRacingGameController>().OnReceiveSystemConnected(message, timer);
        }

        public void GenerateStartGame()
        {
            HorseRacingArcadeBetModel startGamedata = new HorseRacingArcadeBetModel();
            startGamedata.playerName = "local";
            startGamedata.playerAmount = 1000;
            startGamedata.multiplier = new int[15];
            for(int i=0; i<oddsArr.Length; i++)
            {
                startGamedata.multiplier[i] = oddsArr[i];
            }

            // Array.Copy then writes the first 15 odds again over the same slots the loop has just
            // filled.
            Array.Copy(oddsArr,startGamedata.multiplier,15);

            // Exactly five history entries are read, so historyArr needs at least five elements.
            startGamedata.historyModel = new ArcadeHistoryModel[5];
            for (int i = 0; i < startGamedata.historyModel.Length; i++)
            {
                ArcadeHistoryModel temp = new ArcadeHistoryModel();
                temp.winner1 = historyArr[i].winner1;
                temp.winner2 = historyArr[i].winner2;
                temp.winnerMultiply = historyArr[i].odds;
                startGamedata.historyModel[i] = temp;
            }
            GameObject.FindObjectOfType<HorseRacingGameController>().OnReceiveStartGameData(startGamedata);
        }

        public void GenerateRunResults(){

            Debug.Log("GenerateRunResults");
            // The integer overload of Random.Range excludes its maximum, so randomWin is 1 to 6.
            int randomWin = UnityEngine.Random.Range(1,7);
            winner1 = randomWin;
            winner2 = winner1 + 1;
            // Example: a randomWin of 6 makes winner2 equal to 7, which wraps to 1 and pairs
            // horses 6 and 1.
            if(winner2 >6){
                winner2 = 1;
            }
     
           HorseRacingArcadeBetModel betGameData = new HorseRacingArcadeBetModel();
           betGameData.winningModel = new ArcadeHistoryModel();
           betGameData.winningModel.winner1 = winner1;
           betGameData.winningModel.winner2 = winner2;
           // The remaining result values are fixed, so only the winner pair changes between calls.
           betGameData.winningModel.winnerMultiply = 400;
           betGameData.payOut = 10000;
           betGameData.betAmount = 500;
           betGameData.bonusMultiplier = 3;
           betGameData.multiplier = new int[15];
            for(int i=0; i<oddsArr.Length; i++)
            {
                betGameData.multiplier[i] = oddsArr[i];
            }

            betGameData.historyModel = new ArcadeHistoryModel[5];
            for (int i=0; i<betGameData.historyModel.Length; i++)
            {
                ArcadeHistoryModel temp = new ArcadeHistoryModel();
                temp.winner1 = historyArr[i].winner1;
                temp.winner2 = historyArr[i].winner2;
                temp.winnerMultiply = historyArr[i].odds;
                betGameData.historyModel[i] = temp;
            }

           GameObject.FindObjectOfType<HorseRacingGameController>().OnReceiveWinGameData(betGameData);
        }
    }
}
