/*
 * Singleton that owns all localized strings, fonts and the chosen locale. InitLanguage loads each
 * supported locale's JSON from PlayerPrefs into per-locale dictionaries, and asks the lobby
 * service for fresh data when the stored version is older or a locale is missing. OnDataReceived
 * then replaces the strings, stores the new JSON and version, and notifies listeners. Locale
 * indexes follow the order of Configuration.CurrentSupportedLanguage, so arrays from
 * GetLocaleStrings line up with CurrentLocaleId. The chosen locale lives in PlayerPrefs and is
 * re-read on every CurrentLocale access.
 */
using System.Collections.Generic;
using UnityEngine;
using Network = BriveMex.Network;

namespace BriveMex.Language
{
    public class LocalizationManager : Network.LobbyServiceManager.IServiceDataResolver
    {
        /// <summary>
        /// fontResource stays null until InitLanguage loads it from Resources. fontSizeModifiers
        /// scales legacy Text sizes, for example 0.9 for the ARIAL locales.
        /// </summary>
        public class FontData
        {
            public Font fontResource;
            public string fontResourceDirectory = string.Empty;
            public float fontSizeModifiers = 1f;

            public FontData(string _directory, Font _resource, float _sizeMod)
            {
                fontResourceDirectory = _directory;
                fontResource = _resource;
                fontSizeModifiers = _sizeMod;
            }
        }

        /// <summary>
        /// Created when the class is first used, which reads Configuration at that point.
        /// </summary>
        public static LocalizationManager Instance = new LocalizationManager();
        public string[] SupportedLocaleIds
        {
            get
            {
                return supportedLocaleIds;
            }
        }

        #region Private
        /// <summary>
        /// Overwritten from PlayerPrefs on every CurrentLocale read, so PlayerPrefs holds the
        /// effective choice.
        /// </summary>
        private LocaleType currentLocale;

        private const string playerPrefLang = "Lang";
        private const string playerPrefLangVersion = "LangVersion";

        private List<ILocaleUpdated> localeUpdatedListenerList;
        private List<ILocaleUpdated> localeNullListenerList;

        /// <summary>
        /// Stays -1 until InitLanguage sets the version to compare against the stored one.
        /// </summary>
        private int localeVersion;

        private string[] supportedLocaleIds;
        private int supportedLocaleCount;

        private LocalizationData[] localizationDatas;
        /// <summary>
        /// Maps locale id to a key-to-string dictionary. It is null until InitLanguage; lookups
        /// guard against that.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> localizationStringCollection;
        private LocaleDataAdapter localeAdapter;

        private Dictionary<string, FontData> fontResourcesDict;
        private Dictionary<LocaleType, string> supportedLocaleIdDict;
        #endregion

        // Constructor
        public LocalizationManager()
        {
            localeVersion = -1;

            // Keys must cover every supported locale id, since InitLanguage and GetSuitableFont
            // index this dictionary without checks.
            fontResourcesDict = new Dictionary<string, FontData>
            {
                {"en-us", new FontData("Fonts/TCM", null, 1.0f)},
                {"zh-cn", new FontData("Fonts/ARIAL", null, 0.9f)},
                {"vi-vn", new FontData("Fonts/ARIAL", null, 0.9f)},
                {"th-th", new FontData("Fonts/Adobe-Thai-Regular", null, 1.0f)},
            };

            // Supplies the id for CurrentLocaleIdString; a LocaleType outside these four has no
            // id.
            supportedLocaleIdDict = new Dictionary<LocaleType, string>
            {
                { LocaleType.EN, "en-us" },
                { LocaleType.CN, "zh-cn" },
                { LocaleType.VN, "vi-vn" },
                { LocaleType.TH, "th-th" },
            };

            localeAdapter = new LocaleDataAdapter(this);
            // Read here and again in InitLanguage, so a changed configuration takes effect on the
            // next init.
            supportedLocaleIds = Configuration.CurrentSupportedLanguage;
            supportedLocaleCount = supportedLocaleIds.Length;
        }

        public string CurrentLocaleIdString
        {
            get
            {
                return supportedLocaleIdDict[CurrentLocale];
            }
        }

        public int CurrentLocaleId
        {
            get
            {
                int result = 0;

                // Scans for the first supported id that maps to the current type; for example,
                // supported ["en-us","th-th"] with TH gives 1. When none matches, it returns 0,
                // the first supported locale.
                LocaleType prevLocale = CurrentLocale;

                for (int i = 0; i < supportedLocaleIds.Length; i++)
                {
                    if (GetLocaleTypeWithLocaleId(supportedLocaleIds[i]) == prevLocale)
                    {
                        result = i;
                        break;
                    }
                }

                return result;
            }
        }

        public LocaleType CurrentLocale
        {
            get
            {
                // The locale is stored as the enum name, such as "TH", and parsed
                // case-insensitively; with nothing stored, the configured default id is mapped to
                // its type. A stored string that is not a LocaleType name makes Enum.Parse throw.
                currentLocale = GetLocaleType(PlayerPrefs.GetString(playerPrefLang, GetLocaleTypeWithLocaleId(Configuration.CurrentDefaultLanguage).ToString()));
                return currentLocale;
            }
        }

        public void InitLanguage(int _version = 0)
        {
            // OnDataReceived needs the string collection created below, so this must run first.
            localeVersion = _version;

            supportedLocaleIds = Configuration.CurrentSupportedLanguage;
            supportedLocaleCount = supportedLocaleIds.Length;

            localizationDatas = new LocalizationData[supportedLocaleCount];
            localizationStringCollection = new Dictionary<string, Dictionary<string, string>>();

            // Fonts load for each supported locale; an id missing from fontResourcesDict throws
            // here.
            for (int i = 0; i < supportedLocaleIds.Length; i++)
            {
                FontData m_FontData = fontResourcesDict[supportedLocaleIds[i]];
                m_FontData.fontResource = Resources.Load(m_FontData.fontResourceDirectory, typeof(Font)) as Font;
            }

            // The stored version defaults to -1, so the first run with version 0 always requests
            // data.
            bool requireUpdate = PlayerPrefs.GetInt(playerPrefLangVersion, -1) < localeVersion;

            for (int i = 0; i < supportedLocaleCount; i++)
            {
                if (!PlayerPrefs.HasKey(supportedLocaleIds[i]))
                {
                    requireUpdate = true;
                    break;
                }
            }

            if (requireUpdate)
            {
                Debug.Log("<color=yellow>Locale required update.</color>");
                // The request is sent before the cache is read below; cached strings still load
                // now, and the reply later replaces them and dispatches.
                ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionLanguageData(supportedLocaleIds, this);
            }

            // Becomes false when any locale lacks cached data; then no dispatch happens here and
            // listeners wait for the downloaded data.
            bool result = true;
            for (int i = 0; i < supportedLocaleCount; i++)
            {
                localizationStringCollection.Add(supportedLocaleIds[i], new Dictionary<string, string>());

                string localeData = PlayerPrefs.GetString(supportedLocaleIds[i], string.Empty);
                if (string.IsNullOrEmpty(localeData))
                {
                    result = false;
                    Debug.LogFormat("<color=yellow>Missing locale data, waiting downloads.</color>", supportedLocaleIds[i]);
                }
                else
                {
                    localizationDatas[i] = JsonUtility.FromJson<LocalizationData>(localeData);

                    for (int j = 0; j < localizationDatas[i].items.Length; j++)
                    {
                        // Literal backslash-n pairs become real line breaks. Duplicate keys in one
                        // locale's items make Dictionary.Add throw.
                        localizationStringCollection[supportedLocaleIds[i]].Add(localizationDatas[i].items[j].key, localizationDatas[i].items[j].value.Replace("\\n", "\n"));
                    }
                }
            }

            if (result)
            {
                ValbeTia.Utils.LanguageManager.Instance.ApplyChanges();
                DispatchLanguageChangedEvent();
            }
        }

        #region LobbyServiceResponse
        public void OnDataReceived(Network.LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            // The response must be a JSON string with one object per supported locale id.
            SimpleJSON.JSONNode m_jsonNode = SimpleJSON.JSON.Parse((string)_response);

            for (int i = 0; i < supportedLocaleCount; i++)
            {
                // The node is turned back into text so JsonUtility can map it onto
                // LocalizationData.
                string localeData = m_jsonNode[supportedLocaleIds[i]].ToString();
                LocalizationData locale = JsonUtility.FromJson<LocalizationData>(localeData);

                // Strings are swapped in only for locales set up by InitLanguage; other locales
                // are only cached for the next init.
                if (localizationStringCollection.ContainsKey(locale.localeId))
                {
                    localizationStringCollection[locale.localeId].Clear();

                    for (int j = 0; j < locale.items.Length; j++)
                    {
                        localizationStringCollection[locale.localeId].Add(locale.items[j].key, locale.items[j].value.Replace("\\n", "\n"));
                    }
                }

                // Cached under the localeId inside the data, which is the key InitLanguage reads
                // later, so it has to equal the supported id. The version is saved with each
                // locale.
                PlayerPrefs.SetString(locale.localeId, localeData);
                PlayerPrefs.SetInt(playerPrefLangVersion, localeVersion);
                PlayerPrefs.Save();
            }

            // One dispatch after all locales are stored; the result is always reported as
            // resolved.
            DispatchLanguageChangedEvent();

            _resolveResult = true;
        }
        #endregion

        public void RegisterListener(ILocaleUpdated _event)
        {
            // The listener is updated at once, before being stored, even when data has not loaded
            // yet. A listener already in the list is not added twice but still gets this call.
            _event.OnLocaleUpdated(localeAdapter);

            if (localeUpdatedListenerList == null)
            {
                localeUpdatedListenerList = new List<ILocaleUpdated>();
            }

            if (!localeUpdatedListenerList.Contains(_event))
            {
                localeUpdatedListenerList.Add(_event);
            }
        }

        /// <summary>
        /// Does nothing when no listener has ever registered.
        /// </summary>
        public void DispatchLanguageChangedEvent()
        {
            Cleanup();

            for (int i = 0; i < localeUpdatedListenerList.Count; i++)
            {
                // Checked again on each call, because a listener could be destroyed during
                // dispatch.
                if (!localeUpdatedListenerList[i].Equals(null))
                {
                    localeUpdatedListenerList[i].OnLocaleUpdated(localeAdapter);
                }
            }
        }

        /// <summary>
        /// Drops listeners whose Unity objects were destroyed, since such objects compare equal to
        /// null through Unity's Equals override. They are gathered first and removed after, so the
        /// scan skips nothing while the list shrinks.
        /// </summary>
        public void Cleanup()
        {
            if (localeUpdatedListenerList == null)
            {
                localeUpdatedListenerList = new List<ILocaleUpdated>();
            }

            localeNullListenerList = new List<ILocaleUpdated>();
            for (int i = 0; i < localeUpdatedListenerList.Count; i++)
            {
                if (localeUpdatedListenerList[i].Equals(null))
                {
                    localeNullListenerList.Add(localeUpdatedListenerList[i]);
                }
            }

            if (localeNullListenerList.Count > 0)
            {
                for (int i = 0; i < localeNullListenerList.Count; i++)
                {
                    localeUpdatedListenerList.Remove(localeNullListenerList[i]);
                }
            }

            localeNullListenerList.Clear();
        }

        #region Language Helper
        /// <summary>
        /// Indexes the all-locale array with the current index.
        /// </summary>
        public string GetCurrentLocaleStrings(string _key)
        {
            return GetLocaleStrings(_key)[CurrentLocaleId];
        }

        /// <summary>
        /// One entry per supported locale, empty where the key is missing or data is not loaded.
        /// Every backslash is stripped from the stored text.
        /// </summary>
        public string[] GetLocaleStrings(string _key)
        {
            string[] result = new string[supportedLocaleCount];
            for (int i = 0; i < supportedLocaleCount; i++)
            {
                if (localizationStringCollection != null && localizationStringCollection[supportedLocaleIds[i]].ContainsKey(_key))
                {
                    result[i] = localizationStringCollection[supportedLocaleIds[i]][_key].Replace(@"\", string.Empty);
                }
                else
                {
                    result[i] = string.Empty;
                }
            }


            return result;
        }

        public string GetCurrentErrorString(string _key)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(GetLocaleStrings(_key)[CurrentLocaleId]))
            {
                // Falls back to the part of the key before the first underscore plus "_default":
                // "login_timeout" becomes "login_default", and "timeout" becomes
                // "timeout_default".
                string defaultKey = _key.Split('_')[0] + "_default";
                result = GetLocaleStrings(defaultKey)[CurrentLocaleId];
            }
            else
            {
                result = GetLocaleStrings(_key)[CurrentLocaleId];
            }

            // When neither key has text, a fixed English message is returned.
            result = string.IsNullOrEmpty(result) ? "Connection Error" : result;

            return result;
        }

        public bool CheckValidKey(string _key)
        {
            // Checks only the current locale.
            if (localizationStringCollection != null && localizationStringCollection[supportedLocaleIds[CurrentLocaleId]].ContainsKey(_key))
            {
                return true;
            }

            return false;
        }

        public FontData GetSuitableFont()
        {
            // Returns the shared FontData object, so its fontResource is null before InitLanguage.
            return fontResourcesDict[CurrentLocaleIdString];
        }
        #endregion


        /// <summary>
        /// _localeCount is an index into SupportedLocaleIds; an index out of range throws.
        /// </summary>
        public void UpdateLocaleWithLocaleCount(int _localeCount)
        {
            UpdateLocaleWithLocaleType(GetLocaleTypeWithLocaleId(SupportedLocaleIds[_localeCount]));
        }

        public void UpdateLocaleWithLocaleId(string _localeId)
        {
            UpdateLocaleWithLocaleType(GetLocaleTypeWithLocaleId(_localeId));
        }

        /// <summary>
        /// Persists the choice and updates the other language manager, whose enum is cast by
        /// numeric value, so both enums must share numbering. Listeners registered here are not
        /// notified; DispatchLanguageChangedEvent has to be called for that.
        /// </summary>
        public void UpdateLocaleWithLocaleType(LocaleType _localeType)
        {
            currentLocale = _localeType;
            ValbeTia.Utils.LanguageManager.Locale = (ValbeTia.Utils.LocaleCode)currentLocale;
            ValbeTia.Utils.LanguageManager.Instance.ApplyChanges();
            PlayerPrefs.SetString(playerPrefLang, currentLocale.ToString());
            PlayerPrefs.Save();
        }

        private LocaleType GetLocaleType(string index)
        {
            // Accepts any casing of the enum name, for example "th" or "TH".
            return (LocaleType)System.Enum.Parse(typeof(LocaleType), index, true);
        }

        private LocaleType GetLocaleTypeWithLocaleId(string _localeId)
        {
            switch (_localeId)
            {
                case "zh-cn":
                    return LocaleType.CN;

                case "vi-vn":
                    return LocaleType.VN;

                case "th-th":
                    return LocaleType.TH;

                // "en-us" and any other id not listed above map to EN.
                default:
                    return LocaleType.EN;
            }
        }
    }
}
