/*
 * Base listener for locale changes: on each dispatch it records the locale id and raises
 * onTextChangedEvent so scene wiring can refresh. The nested LobbyLocale caches the per-locale
 * strings for one key, in the order of the manager's supported locale ids, and reads the current
 * one.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BriveMex.Language
{
    public class BaseLocaleDependentBehaviour : MonoBehaviour, ILocaleUpdated
    {
        [System.Serializable]
        public class LobbyLocale
        {
            public string[] values;
            public string key = string.Empty;

            public void AssignString()
            {
                // Fills one entry per supported locale; a key that is not found gives empty
                // strings.
                values = LocalizationManager.Instance.GetLocaleStrings(key);
            }

            /// <summary>
            /// Reloads once if the current entry is empty, which picks up strings that arrived
            /// after the first load; an entry still empty yields string.Empty. AssignString must
            /// have run so that values is set.
            /// </summary>
            public string GetString()
            {
                if (string.IsNullOrEmpty(values[LocalizationManager.Instance.CurrentLocaleId]))
                {
                    AssignString();
                }

                string result = !string.IsNullOrEmpty(values[LocalizationManager.Instance.CurrentLocaleId])
                    ? values[LocalizationManager.Instance.CurrentLocaleId]
                    : string.Empty;

                return result;
            }

            public string GetString(int _localeId)
            {
                // No reload happens here; GetLocaleStrings returns empty rather than null entries,
                // so an empty entry comes back as is.
                return values[_localeId] != null ? values[_localeId] : string.Empty;
            }
        }

        [SerializeField]
        public UnityEvent onTextChangedEvent;

        int localeCode;

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            localeCode = _localeData.GetLocaleId();

            if (onTextChangedEvent != null)
            {
                onTextChangedEvent.Invoke();
            }
        }
    }
}
