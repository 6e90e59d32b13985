/*
 * Holds one baccarat hand's cards and result codes, filled by InitResult from a positional JSON
 * array: element 0 holds the banker cards, element 1 the player cards and element 2 the integer
 * result codes.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CybeTra
{
    public class Baccarat_ShowHandData
    {
        /// <summary>
        /// All three lists stay null until InitResult runs.
        /// </summary>
        public List<string> bankerCardList;     //庄牌列表
        public List<string> playerCardList; //闲牌列表
        public List<int> resultType;//结果 开闲庄等
        public Baccarat_ShowHandData ()
        {

        }
        //初始化开牌结果
        public void InitResult(SimpleJSON.JSONNode jsonResult)
        {
            SimpleJSON.JSONArray bankerArray = jsonResult [0].AsArray;
            SimpleJSON.JSONArray playerArray = jsonResult [1].AsArray;
            SimpleJSON.JSONArray resultTypeArray = jsonResult [2].AsArray;
            //初始化庄牌
            bankerCardList = new List<string>();
            for (int i = 0; i < bankerArray.Count; i++) {
                // SimpleJSON converts each node to its string value here.
                bankerCardList.Add (bankerArray [i]);
            }
            //初始化闲牌
            playerCardList = new List<string>();
            for (int i = 0; i < playerArray.Count; i++) {
                playerCardList.Add (playerArray [i]);
            }
            //初始化结果
            resultType = new List<int>();
            for (int i = 0; i < resultTypeArray.Count; i++) {
                resultType.Add (resultTypeArray [i].AsInt);
            }

        }
    }
}
