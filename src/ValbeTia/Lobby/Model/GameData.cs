/*
 * Describes one lobby game and builds it from a JSON node. ParseFrom copies known keys and hands
 * the platform_ext_bundles object to ParsePlatformExtBundles, which collects bundle paths and also
 * sets type, scene and category. GetBundleUrl prefixes a path with the configured asset bundle
 * base. DownloadManager and GameRoom use the resulting URLs as download addresses and as cache and
 * PlayerPrefs keys.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using UtilityBox;
using ValbeTia.Utils;

namespace ValbeTia.Lobby.Model {
    [Serializable]
    public class GameData {
        public enum Type { DEFAULT, INTEGRATION }
        public enum Category { LIVE_CASINO, GAME_ROOM, CASINO_SELECTOR, NONE }

        public string [] title = new string [2]; //ENG and CHS

        /// <summary>
        /// Returns the second title only when the language is Chinese and that entry is non-empty.
        /// In every other case, including when there is no LanguageManager, it returns the first.
        /// </summary>
        public string originalTitle {
            get {
                var lm = LanguageManager.Instance;
                if (lm)
                {
                    if (lm.CurrentLanguage == LanguageManager.Language.CHINESE)
                    {
                        if (!string.IsNullOrEmpty(title[1]))
                            return title[1];
                    }

                    return title[0];
                }
                else return title[0];

            }
        }

        public string Scene;
        public int jackpotId;
        public int jackpotIdPreLaunch;

        public string description;
        public Sprite gameTumbnail;
        public string id;
        public string platform;
        public string status;
        public Type type = Type.DEFAULT;
        public Category category = Category.NONE;


        /// <summary>
        /// Stays null unless ParseFrom meets a platform_ext_bundles key; GetBundleUrls reads its
        /// Length directly.
        /// </summary>
        [SerializeField] public string[] platformBundles;
        public int version = 0; //This determide whether the bundle needs to update
        public bool isForcedDisplayTitle = false;
        public bool isDownloadable = false;
        public bool isNew = false;
        public bool isHot = false;
        public bool isSpecial = false;
        public bool isFavourite = false;
        public bool isComingSoon = false;

        /// <summary>
        /// Plain concatenation: a base "X" and entry "a" give "Xa", with nothing inserted between
        /// them. An index outside platformBundles throws.
        /// </summary>
        public string GetBundleUrl(int index = 0) { return Configuration.GetAssetBundleUrl() + platformBundles[index]; }
        public string[] GetBundleUrls()
        {
            string[] bundleUrls = new string[platformBundles.Length];
            for (int i = 0; i < bundleUrls.Length; i++)
            {
                bundleUrls[i] = GetBundleUrl(i);
            }
            return bundleUrls;
        }

        #region Parse JSON Methods
        /// <summary>
        /// Unknown keys are skipped and missing keys keep the field defaults, but isDownloadable is
        /// always set true. int.Parse and bool.Parse throw on values that are not a plain integer
        /// or true/false, which aborts the whole parse.
        /// </summary>
        public static GameData ParseFrom(JSONNode node)
        {
            GameData gameData = new GameData();

            foreach (string key in node.Keys)
            {
                if (key.Equals("id"))
                {
                    gameData.id = node[key].Value;
                }
                else if (key.Equals("title"))
                {
                    // A one-element title array serves both languages; for example, ["Slots"]
                    // becomes {"Slots", "Slots"}.
                    gameData.title = new string[2] {
                        node[key][0].Value,
                        node[key].Count > 1 ? node[key][1].Value : node[key][0].Value
                    };
                }
                else if (key.Equals("platform_ext_bundles"))
                {
                    // gameData is passed in so the nested keys can set its type, Scene and
                    // category as a side effect.
                    gameData.platformBundles = ParsePlatformExtBundles(node[key], gameData).ToArray();
                }
                else if (key.Equals("status"))
                {
                    gameData.status = node[key].Value;
                }
                else if (key.Equals("version"))
                {
                    gameData.version = int.Parse(node[key].Value);
                }
                else if (key.Equals("desc"))
                {
                    gameData.description = Node.StripTags(node[key].Value);
                }
                else if (key.Equals("is_hot"))
                {
                    gameData.isHot = bool.Parse(node[key].Value);
                }
            }

            gameData.isDownloadable = true;

            return gameData;
        }

        /// <summary>
        /// Bundle paths are kept in the order their keys appear. An sdk_iframe entry also marks the
        /// game INTEGRATION, which GameRoom treats as playable without checking the cache. Category
        /// strings other than "0", "1" and "2" leave the category unchanged.
        /// </summary>
        private static List<string> ParsePlatformExtBundles(JSONNode node, GameData gameData)
        {
            List<string> list = new List<string>();
            foreach (string secondKey in node.Keys)
            {
                if (secondKey.Equals("ur11test"))
                {
                    list.Add(node[secondKey].Value);
                }
                else if (secondKey.Equals("sdk_iframe"))
                {
                    gameData.type = GameData.Type.INTEGRATION;
                    list.Add(node[secondKey].Value);
                }
                else if (secondKey.Equals("bundle_scene"))
                {
                    gameData.Scene = node[secondKey].Value;
                }
                else if (secondKey.Equals("category"))
                {
                    string cat = node[secondKey].Value;
                    if (cat.Equals("0"))
                        gameData.category = Category.GAME_ROOM;
                    else if (cat.Equals("1"))
                        gameData.category = Category.LIVE_CASINO;
                    else if (cat.Equals("2"))
                        gameData.category = Category.CASINO_SELECTOR;
                }
            }
            return list;
        }
        #endregion
    }
}
