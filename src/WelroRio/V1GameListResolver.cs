/*
 * Turns the Assets list into an array of GameData, one element per entry in response order. Each
 * entry's scene list becomes bundle file names, and its isWeb flag picks the HTML5 or default
 * type. Its webHnd code is read according to Configuration.ClientPlatform. The raw scene string is
 * kept alongside the derived bundle names.
 */
using System;
using System.Text.RegularExpressions;
using SimpleJSON;
using BriveMex;
using WelroRio;

namespace WelroRio
{
    public class V1GameListResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            JSONNode resultNode = JSON.Parse(_response);
            JSONNode assetList = resultNode["Assets"];

            int assetListCount = assetList.Count;
            GameData[] gameDataList = new GameData[assetListCount];

            for (int i = 0; i < assetList.Count; i++)
            {
                JSONNode data = assetList[i];
                gameDataList[i] = new GameData();
                gameDataList[i].gameId = data["id"];
                gameDataList[i].version = data["version"].AsInt;
                gameDataList[i].originalTitle = data["title"];

                gameDataList[i].title = ReadTitleLocaleArray(data["titleLocale"].AsArray);
                // The prefix is always "android" here, whatever the client platform.
                gameDataList[i].platformBundles = ProcessDelimiterString(data["scene"], "android");
                gameDataList[i].type = DetectTypeHTML5(data["isWeb"].AsBool);
                gameDataList[i].webContentHandle = ProcessWebContentHandlingSetting(data["webHnd"], Configuration.ClientPlatform);
                gameDataList[i].Scene = data["scene"];
            }

            return gameDataList;
        }

        private String[] ProcessDelimiterString(string data, string platformPrefix)
        {
            if (data == null) return null;

            // Adds the separator only when it is missing, so "android" and "android_" give the
            // same prefix.
            if (!platformPrefix.EndsWith("_", StringComparison.Ordinal))
            {
                platformPrefix += "_";
            }

            string extension = ".unity3d";

            // Splits on commas with any surrounding whitespace. Example: "lobby, slots" gives
            // android_lobby.unity3d and android_slots.unity3d, and an empty string gives the
            // single name android_.unity3d.
            string[] platformArray = Regex.Split(data, @"\s*,\s*");
            for (int i = 0; i < platformArray.Length; i++)
            {
                platformArray[i] = string.Format("{0}{1}{2}", platformPrefix, platformArray[i], extension);
            }
            return platformArray;
        }

        private string[] ReadTitleLocaleArray(JSONArray localeArray)
        {
            string[] titles = new string[localeArray.Count];
            for (var i = 0; i < localeArray.Count; i++)
            {
                titles[i] = localeArray[i];
            }
            return titles;
        }

        private GameData.Type DetectTypeHTML5(bool isWeb)
        {
            return isWeb ? GameData.Type.HTML5 : GameData.Type.DEFAULT;
        }

        private GameData.WebContentHandling ProcessWebContentHandlingSetting(string data, GameClientPlatform platform)
        {
            if (string.IsNullOrEmpty(data)) return GameData.WebContentHandling.NotApplicable;

            // Desktop platforms read the second character and mobile platforms the first, so "12"
            // gives 1 on Android and iOS and 2 on PC and Mac. Enum.Parse accepts a digit or a
            // member name. A desktop value shorter than two characters throws.
            if (platform == GameClientPlatform.PC || platform == GameClientPlatform.Mac)
            {
                return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(1, 1));
            }

            if (platform == GameClientPlatform.Android || platform == GameClientPlatform.iOS)
            {
                return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(0, 1));
            }

            // Any other platform gets NotApplicable, even when a code is present.
            return GameData.WebContentHandling.NotApplicable;
        }


    }
}
