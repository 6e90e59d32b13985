/*
 * Maps server and client error codes to error types, localised texts, button layouts and
 * callbacks, and shows ErrorMessageNode popups for them. Setup stores the general callbacks,
 * builds the per-type property table, registers for locale changes and loads the texts. FireError
 * and HandleUnExpectedErrorCode find a type's properties and pass them to CallPanel. CallPanel
 * skips the request when triggers are frozen or that type is already open, fires onTrigger, then
 * either invokes the first callback directly or spawns a node. When the user presses a node
 * button, PanelHided destroys the node and runs the per-type callback for that button index, or
 * the general error callback, after which the type can be fired again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;
using ValbeTia.SlotMachine.UnityUI;
using BriveMex.Language;
using BriveMex;

namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    public class ErrorMessageController : MonoBehaviour, ILocaleUpdated
    {
        #region  instance reference
        [SerializeField]
        private LanguageTextReference languageTextReference;
        /// <summary>
        /// Type whose properties HandleUnExpectedErrorCode shows when no configured code matches.
        /// </summary>
        [SerializeField]
        private ErrorMessageType fallbackErrorType;
        
        /// <summary>
        /// Prefab cloned for each panel shown; the clone is destroyed in PanelHided.
        /// </summary>
        [SerializeField]
        private ErrorMessageNode errorMessageNode;

        #endregion

        #region Internal Variables
        /// <summary>
        /// Null until Setup; ChangeLanguage returns early while it is null.
        /// </summary>
        private Dictionary<ErrorMessageType, ErrorMessageProperties> propertiesDictionary;
        /// <summary>
        /// Types with a panel currently open; CallPanel refuses to fire them again until the panel
        /// closes.
        /// </summary>
        private List<ErrorMessageType>  triggeredError;
        /// <summary>
        /// Copied into each table entry as its default onTrigger.
        /// </summary>
        private Action generalOnTriggerCallback;
        /// <summary>
        /// Runs on panel close when the type has no per-type callbacks.
        /// </summary>
        private Action generalErrorCallback;
        /// <summary>
        /// While true, CallPanel drops requests; they are not queued or replayed after unfreezing.
        /// </summary>
        private bool freezeErrorTrigger;
        #endregion

        #region Setup function
        /// <summary>
        /// Setup Action Properties for Error Controller.
        /// </summary>
        /// <param name="generalOnTriggerCallback"> Calls when error occour and panel is called </param>
        /// <param name="generalErrorCallback"> Calls when error occour and panel is closed by user </param>
        /// <returns> None </returns>
        public void Setup(Action generalOnTriggerCallback, Action generalErrorCallback)
        {
            // Must be assigned before InitMessageType, which copies this delegate into each entry.
            // Reassigning the field later would not reach entries already built.
            this.generalOnTriggerCallback = generalOnTriggerCallback;
            this.generalErrorCallback = generalErrorCallback;
            // Setup recreates both collections, which discards handlers set by
            // RegisterErrorHandler and forgets open panels.
            triggeredError = new List<ErrorMessageType>();
            propertiesDictionary = new Dictionary<ErrorMessageType, ErrorMessageProperties>();
            InitMessageType();

            // Without a localization manager, texts are loaded once in EN and no locale change
            // reaches this controller.
            if(ValbeTiaGameManager.mLocalizationManagerHandler != null)
            {
                ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale);
            }
            else
            {
                ChangeLanguage(LocaleType.EN);
            }            
        }

        /// <summary>
        /// Each type's code array is ordered; FireError's errorCodeIndex picks from it by position.
        /// Dictionary.Add throws on a repeated key, so each type appears once. Code 40001 appears
        /// under two types. MultipleRequest gets a no-op trigger and the Nothing layout, so it
        /// never shows a panel.
        /// </summary>
        private void InitMessageType ()
        {
            propertiesDictionary.Add(ErrorMessageType.BadRequest,               new ErrorMessageProperties(new int[] {400,707}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.UnAuthorize,              new ErrorMessageProperties(new int[] {401}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.InvalidBet,               new ErrorMessageProperties(new int[] {40701,701,702,704}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.InsufficientCoin,         new ErrorMessageProperties(new int[] {40703,703}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.UnsupportedProtocol,      new ErrorMessageProperties(new int[] {505,506,507}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.IntervalServerError,      new ErrorMessageProperties(new int[] {500,502,705,706}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.MultipleRequest,          new ErrorMessageProperties(new int[] {708}, ErrorMessageLayout.Nothing, ()=>{return;}));
            propertiesDictionary.Add(ErrorMessageType.ForceExitGame,            new ErrorMessageProperties(new int[] {40001}, ErrorMessageLayout.YesNo, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.ConnectionTimeOut,        new ErrorMessageProperties(new int[] {40004,-1,0}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.UnknwonError,             new ErrorMessageProperties(new int[] {40005}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));

            propertiesDictionary.Add(ErrorMessageType.Tournament_InsufficientCoin, new ErrorMessageProperties(new int[] {40706, 900703}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_OutOfCoin, new ErrorMessageProperties(new int[] {40704}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_Ended, new ErrorMessageProperties(new int[] {105800905, 800905}, ErrorMessageLayout.Nothing, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_ExitGame, new ErrorMessageProperties(new int[] {40001}, ErrorMessageLayout.YesNo, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_SessionExpired, new ErrorMessageProperties(new int[] {40021, 800701}, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
        }

        /// <summary>
        /// Setup Action Callback for given Error Message type.
        /// This function allow host to manually update callback that belongs to specified error message type.
        /// </summary>
        /// <param name="messageType"> The targeted error message type </param>
        /// <param name="onTrigger"> This call back function will be called when the specified error type got triggered, if this allrgy had been called for the same error type before, this function wont be called anymore </param>
        /// <param name="callback"> This call back function will be called when the error is cleared by users action, this can be multiple callback function if there are multiple options for user to select. </param>
        /// <returns> None </returns>
        public void RegisterErrorHandler(ErrorMessageType messageType, Action onTrigger, Action[] callback)
        {
            // A missing type is only logged here; the dictionary indexer below then throws
            // KeyNotFoundException.
            if(propertiesDictionary.ContainsKey(messageType) == false)
            {
                Debug.LogError("Couldnt find matched message type properties for message type : " + messageType + " have you specified it on init function?");
            }

            // Replaces the default onTrigger. The callbacks array is indexed by the pressed
            // button's index, and with the Nothing layout only element 0 runs.
            propertiesDictionary[messageType].onTrigger = onTrigger;
            propertiesDictionary[messageType].callbacks = callback;
        }
        #endregion

        #region Behaviour
        /// <summary>
        /// Fire Error Message panel for given Error Type.
        /// </summary>
        /// <param name="errorType"> The target error type </param>
        /// <param name="errorCodeIndex"> Optional: targetted error code index, by default no error code is shown.</param>
        /// <returns> None </returns>
        public void FireError(ErrorMessageType errorType, int errorCodeIndex = -1)
        {
            if(propertiesDictionary.ContainsKey(errorType) == false)
            {
                Debug.LogError("Couldnt find matched message type properties for message type : " + errorType + " have you specified it on init function?");
            }

            ErrorMessageProperties errorObj = propertiesDictionary[errorType];

            string errorCode = String.Empty;
            // Example: InvalidBet with errorCodeIndex 2 gives "702". An index of -1, or one past
            // the array, leaves the string empty and the node shows no code.
            if(errorCodeIndex != -1 && errorObj.errorCodes != null && errorObj.errorCodes.Length > errorCodeIndex)
            {
                errorCode = errorObj.errorCodes[errorCodeIndex].ToString();
            }

            
            CallPanel(errorType, errorCode, errorObj);
        }

        /// <summary>
        /// Invoke when product language had beed changed, this function will automatically update and load language string for error messages
        /// </summary>
        /// <param name="langData"> changed locale date </param> 
        public void OnLocaleUpdated(LocaleDataAdapter langData)
        {
            // Reloads all stored titles and descriptions for the new locale.
            ChangeLanguage(langData.GetLocaleType());
        }

        /// <summary>
        /// Turns off error popups, or back on, for all types at once.
        /// </summary>
        public void SetFreezeErrorTrigger(bool freeze)
        {
            this.freezeErrorTrigger = freeze;
        }

        private void ChangeLanguage(LocaleType localeType)
        {
            if(propertiesDictionary == null) return;
            // Casts each integer from 0 to the enum member count minus one to ErrorMessageType,
            // skipping types absent from the table. Panels read the stored text only when shown,
            // so an open panel keeps its old text.
            for (int i = 0; i < Enum.GetValues(typeof(ErrorMessageType)).Length; i++)
            {
                ErrorMessageType targetType = ((ErrorMessageType) i);

                if(propertiesDictionary.ContainsKey(targetType))
                {
                    propertiesDictionary[targetType].title = languageTextReference.GetTitleString(targetType, localeType);
                    propertiesDictionary[targetType].description = languageTextReference.GetDescriptionString(targetType, localeType);
                }
            }
        }

        public void HandleUnExpectedErrorCode (int code, bool showErrorCode)
        {
            Debug.LogError("firing Error code: " + code);

            // Defaults used when the loop finds no match: the panel shows fallbackErrorType's
            // properties while tracking and close callbacks use UnknwonError.
            ErrorMessageProperties properties = propertiesDictionary[fallbackErrorType];
            string errorCode = String.Empty;

            List<ErrorMessageProperties> propertiesList = new List<ErrorMessageProperties>(propertiesDictionary.Values);
            ErrorMessageType errorMessageType = ErrorMessageType.UnknwonError;
            
            // There is no break, so if a code occurs under several types, as 40001 does, the last
            // match met during enumeration wins.
            foreach(KeyValuePair<ErrorMessageType, ErrorMessageProperties> pair in propertiesDictionary)
            {
                for (int i = 0; i < pair.Value.errorCodes.Length; i++)
                {
                    if(pair.Value.errorCodes[i] == code)
                    {
                        properties = pair.Value;
                        errorMessageType = pair.Key;
                    }
                }
            }

            // With showErrorCode false an empty string is passed, so the node omits the code line.
            CallPanel(errorMessageType, showErrorCode ? code.ToString() : string.Empty, properties);
        }

        // if shows error code or not
        public void HandleUnExpectedErrorCode (int code)
        {
            HandleUnExpectedErrorCode(code, true);
        }

        private void CallPanel(ErrorMessageType errorType, string errorCode, ErrorMessageProperties errorMessageProp)
        {
            // Returns before any tracking or onTrigger, so a frozen request leaves no trace.
            if(freezeErrorTrigger) return;

            if(triggeredError == null)
            {
                triggeredError = new List<ErrorMessageType>();
            }

            // each error can only get fired once until it got cleared by user
            if(triggeredError.Contains(errorType))
            {
                return;
            }

            // Fires before the layout check, so onTrigger also runs for the Nothing layout.
            errorMessageProp.FireOnTrigger();
            
            Debug.LogWarning("Prompt panel , code : " + errorCode + " msg " + errorMessageProp.title);

            // No node is made and the type is not tracked, so it can fire again immediately; only
            // callbacks[0] runs, if callbacks are set.
            if(errorMessageProp.layout == ErrorMessageLayout.Nothing)
            {
                if(errorMessageProp.callbacks != null)
                {
                    errorMessageProp.callbacks[0]();
                }
                return;
            }

            // Turns literal backslash-n sequences in the text data into real line breaks.
            string title            = errorMessageProp.title.Replace("\\n", "\n");
            string description      = errorMessageProp.description.Replace("\\n", "\n");

            // The clone is parented under this object with unit scale, zero position and zero
            // offsets, so its RectTransform fills the parent.
            ErrorMessageNode node   = Instantiate(errorMessageNode).GetComponent<ErrorMessageNode>();
            node.transform.SetParent(transform);
            node.transform.localScale = Vector3.one;
            node.transform.localPosition = Vector3.zero;
            node.gameObject.SetActive(true);
            node.GetComponent<RectTransform>().offsetMax = Vector3.zero;
            node.GetComponent<RectTransform>().offsetMin = Vector3.zero;
            

            // Removal runs after PanelHided, so a close callback that fires the same type again is
            // still blocked by the Contains check.
            node.Setup(title, description, errorCode, errorMessageProp.layout, (ErrorMessageNode closedNode, int callbackIndex)=>{ PanelHided(errorType, closedNode, callbackIndex); triggeredError.Remove(errorType);});

            triggeredError.Add(errorType);
        }

        public void PanelHided (ErrorMessageType errorType, ErrorMessageNode node, int callbackIndex)
        {
            // The node is destroyed before any callback runs.
            Destroy(node.gameObject);

            if(propertiesDictionary.ContainsKey(errorType))
            {
                if(propertiesDictionary[errorType].callbacks != null)
                {
                    // Only logs an out-of-range button index; the indexing below still runs.
                    if(propertiesDictionary[errorType].callbacks.Length <= callbackIndex)
                    {
                        Debug.LogError("Did you setted callback for message : " + errorType + " index: " + callbackIndex + " ? ");
                    }

                    if(propertiesDictionary[errorType].callbacks[callbackIndex] != null)
                    {
                        propertiesDictionary[errorType].callbacks[callbackIndex]();
                    }
                }
                else
                {
                    // Used when the type has no per-type callbacks registered.
                    generalErrorCallback();
                }
            }
            else
            {
                generalErrorCallback();
            }
        }
        #endregion

        #region Class Definition
        [Serializable]
        public class LanguageTextReference
        {
            public Properties[] errorTypePropertieses;
            public LanguageProperties[] fallbackProperties;
            public LocaleType fallbackLocale;

            /// <summary>
            /// With a per-type entry, looks up the requested locale, then fallbackLocale. Without
            /// one, uses fallbackProperties for the requested locale only. If nothing matches,
            /// returns an empty string.
            /// </summary>
            public string GetTitleString(ErrorMessageType errorType, LocaleType locale)
            {
                Properties properties = GetProperties(errorType);

                if(properties == null)
                {
                    LanguageProperties fallback = GetFallbackProperties(locale);
                    if(fallback != null)
                    {
                        return fallback.titleString;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return properties.GetTitleString(locale, fallbackLocale);
                }
            }

            /// <summary>
            /// Same lookup order as GetTitleString, returning description text.
            /// </summary>
            public string GetDescriptionString(ErrorMessageType errorType, LocaleType locale)
            {
                Properties properties = GetProperties(errorType);

                if(properties == null)
                {
                    LanguageProperties fallback = GetFallbackProperties(locale);
                    if(fallback != null)
                    {
                        return fallback.descriptionString;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return properties.GetDescriptionString(locale, fallbackLocale);
                }
            }
  
            /// <summary>
            /// Returns the first entry for the type, or null.
            /// </summary>
            private Properties GetProperties(ErrorMessageType errorType)
            {
                for (int i = 0; i < errorTypePropertieses.Length; i++)
                {
                    if(errorTypePropertieses[i].errorType == errorType)
                    {
                        return errorTypePropertieses[i];
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the first generic entry for the locale, or null; fallbackLocale is not tried
            /// here.
            /// </summary>
            private LanguageProperties GetFallbackProperties(LocaleType locale)
            {
                for (int i = 0; i < fallbackProperties.Length; i++)
                {
                    if(fallbackProperties[i].locale == locale)
                    {
                        return fallbackProperties[i];
                    }
                }

                return null;
            }


            [Serializable]
            public class LanguageProperties
            {
                public LocaleType locale;
                public string titleString;
                public string descriptionString;
            }

            [Serializable]
            public class Properties
            {
                public ErrorMessageType errorType;
                public LanguageProperties[] languageProperties;

                public string GetTitleString(LocaleType targetLocale, LocaleType fallbackLocale)
                {
                    LanguageProperties properties = GetLanguageProperties(targetLocale, fallbackLocale);
                    return properties != null ? properties.titleString : string.Empty;
                }

                public string GetDescriptionString(LocaleType targetLocale, LocaleType fallbackLocale)
                {
                    LanguageProperties properties = GetLanguageProperties(targetLocale, fallbackLocale);
                    return properties != null ? properties.descriptionString : string.Empty;
                }

                /// <summary>
                /// Example: if the target locale has no entry and fallbackLocale EN does, the EN
                /// texts are used. If neither has an entry, null is returned and callers turn that
                /// into an empty string.
                /// </summary>
                private LanguageProperties GetLanguageProperties(LocaleType targetLocale, LocaleType fallbackLocale)
                {
                    LanguageProperties properties = GetLanguageProperties(targetLocale);
                    if(properties != null)
                    {
                        return properties;
                    }

                    properties = GetLanguageProperties(fallbackLocale);
                    if(properties != null)
                    {
                        return properties;
                    }

                    return null;
                }

                private LanguageProperties GetLanguageProperties(LocaleType targetLocale)
                {
                    for (int i = 0; i < languageProperties.Length; i++)
                    {
                        if(languageProperties[i].locale == targetLocale)
                        {
                            return languageProperties[i];
                        }
                    }

                    return null;
                }
            }


        }

        /// <summary>
        /// Runtime table entry built in InitMessageType.
        /// </summary>
        public class ErrorMessageProperties
        {
            public int[] errorCodes;
            public ErrorMessageLayout layout;
            public Action[] callbacks;

            public Action onTrigger;
            /// <summary>
            /// Empty until ChangeLanguage fills title and description from LanguageTextReference.
            /// </summary>
            public string title = String.Empty;
            public string description = String.Empty;

            public ErrorMessageProperties(int[] errorCodes, ErrorMessageLayout layout, Action onTrigger)
            {
                this.errorCodes = errorCodes;
                this.layout = layout;
                this.onTrigger = onTrigger;
            }

            /// <summary>
            /// Runs the trigger action if one is set.
            /// </summary>
            public void FireOnTrigger()
            {
                if(onTrigger != null)
                {
                    onTrigger();
                }
            }
        }

        #endregion
    }
}
