// Missing own class (ValbeTia.Utils): the older language manager, written from its callers. It holds no strings of its
// own: it reads them from BriveMex.Language.LocalizationManager (the newer manager, which still calls this one).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using BriveMex.Language;

namespace ValbeTia.Utils
{
    /// <summary>
    /// Keeps the current LocaleCode and the registered ILanguageManager listeners. ApplyChanges hands
    /// every live listener a LanguageData whose fields are filled, by field name, from the current
    /// locale's strings.
    /// </summary>
    public class LanguageManager : UtilityBox.Singleton<LanguageManager>
    {
        public enum Language
        {
            ENGLISH,
            CHINESE
        }

        /// <summary>
        /// Read access to one locale's strings by key; a missing key gives null.
        /// </summary>
        public class LocaleStrings
        {
            private readonly string localeId;

            public LocaleStrings(string _localeId)
            {
                localeId = _localeId;
            }

            public string this[string _key]
            {
                get { return GetString(localeId, _key); }
            }
        }

        private static readonly List<ILanguageManager> listeners = new List<ILanguageManager>();
        private static bool hasLocale;
        private static LocaleCode locale;
        private static FieldInfo[] stringFields;

        /// <summary>
        /// Until it is set, the locale follows the newer manager's saved language.
        /// </summary>
        public static LocaleCode Locale
        {
            get
            {
                if (!hasLocale)
                {
                    return (LocaleCode)(int)LocalizationManager.Instance.CurrentLocale;
                }
                return locale;
            }
            set
            {
                locale = value;
                hasLocale = true;
            }
        }

        /// <summary>
        /// Locale id string of the current locale, e.g. "en-us".
        /// </summary>
        public static string LocaleString
        {
            get { return GetLocaleId(Locale); }
        }

        /// <summary>
        /// Position of the current locale in the configured language list (0 when not listed).
        /// </summary>
        public static int CurrentLocaleId
        {
            get { return GetLocaleIndex(LocaleString); }
        }

        public Language CurrentLanguage
        {
            get { return Locale == LocaleCode.CN ? Language.CHINESE : Language.ENGLISH; }
        }

        public static void Register(ILanguageManager _listener)
        {
            if (_listener != null && !listeners.Contains(_listener))
            {
                listeners.Add(_listener);
                // The current language is handed on at once, so a screen that registers after it has
                // loaded shows it.
                _listener.ChangeLanguage(CurrentLocaleData());
            }
        }

        public static void Unregister(ILanguageManager _listener)
        {
            listeners.Remove(_listener);
        }

        /// <summary>
        /// Position in the configured language list gives the locale; anything else is EN.
        /// </summary>
        public static LocaleCode GetLocaleCode(int _code)
        {
            string[] supported = LocalizationManager.Instance.SupportedLocaleIds;
            if (supported != null && _code >= 0 && _code < supported.Length)
            {
                return GetLocaleCode(supported[_code]);
            }
            return LocaleCode.EN;
        }

        public static LanguageData CurrentLocaleData()
        {
            return GetLanguageData(Locale);
        }

        public static LocaleStrings GetData(LocaleCode _locale)
        {
            return new LocaleStrings(GetLocaleId(_locale));
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Sends the current locale's data to every live listener; destroyed ones are dropped first.
        /// </summary>
        public void ApplyChanges()
        {
            CleanUp();

            LanguageData data = CurrentLocaleData();
            ILanguageManager[] current = listeners.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                if (!IsDead(current[i]))
                {
                    current[i].ChangeLanguage(data);
                }
            }
        }

        /// <summary>
        /// Drops listeners whose objects were destroyed.
        /// </summary>
        public void CleanUp()
        {
            listeners.RemoveAll(IsDead);
        }

        private static bool IsDead(ILanguageManager _listener)
        {
            if (_listener == null) return true;
            UnityEngine.Object unityObject = _listener as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        private static LanguageData GetLanguageData(LocaleCode _locale)
        {
            if (stringFields == null)
            {
                stringFields = Array.FindAll(typeof(LanguageData).GetFields(BindingFlags.Public | BindingFlags.Instance), f => f.FieldType == typeof(string));
            }

            string localeId = GetLocaleId(_locale);
            LanguageData data = new LanguageData();
            data.localeCode = _locale;
            for (int i = 0; i < stringFields.Length; i++)
            {
                stringFields[i].SetValue(data, GetString(localeId, stringFields[i].Name));
            }
            return data;
        }

        private static string GetString(string _localeId, string _key)
        {
            int index = GetLocaleIndex(_localeId);
            string[] values = LocalizationManager.Instance.GetLocaleStrings(_key);
            if (index < values.Length && !string.IsNullOrEmpty(values[index]))
            {
                return values[index];
            }
            return null;
        }

        private static int GetLocaleIndex(string _localeId)
        {
            string[] supported = LocalizationManager.Instance.SupportedLocaleIds;
            int index = supported == null ? -1 : Array.IndexOf(supported, _localeId);
            return index < 0 ? 0 : index;
        }

        private static string GetLocaleId(LocaleCode _locale)
        {
            switch ((LocaleType)(int)_locale)
            {
                case LocaleType.CN: return "zh-cn";
                case LocaleType.VN: return "vi-vn";
                case LocaleType.TH: return "th-th";
                default: return "en-us";
            }
        }

        private static LocaleCode GetLocaleCode(string _localeId)
        {
            switch (_localeId)
            {
                case "zh-cn": return (LocaleCode)(int)LocaleType.CN;
                case "vi-vn": return (LocaleCode)(int)LocaleType.VN;
                case "th-th": return (LocaleCode)(int)LocaleType.TH;
                default: return LocaleCode.EN;
            }
        }
    }
}
