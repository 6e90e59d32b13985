/*
 * Reads the string key/value custom data of a SlotDataController.MData and turns it into
 * UnityEvents. Execute hands the same dictionary first to a progress operation, then to a value
 * operation; each is optional. The progress operation pairs a base key with a fill key per entry
 * and fires fill divided by base as a float. The value operation forwards the raw string of every
 * matching key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MDataHelper : MonoBehaviour
    {
        [SerializeField]
        private ReportProgressOperation reportProgressOperation = new ReportProgressOperation();
        [SerializeField]
        private ReportValueOperation reportValueOperation = new ReportValueOperation();

        public void Execute(object[] parameter)
        {
            // parameter[0] must be an MData, or the cast throws.
            SlotDataController.MData data = (SlotDataController.MData)parameter[0];

            if(reportProgressOperation != null)
            {
                reportProgressOperation.Execute(data.customData);
            }
            if(reportValueOperation != null)
            {
                reportValueOperation.Execute(data.customData);
            }
        }

        [System.Serializable]
        public class ReportProgressOperation
        {
            [SerializeField]
            Properties[] propertieses;

            /// <summary>
            /// Every entry is reset first, so numbers from a previous MData don't carry over into
            /// this one. Each key/value pair is then offered to every entry, which means an entry
            /// can fire once per pair.
            /// </summary>
            public void Execute(Dictionary<string, string> customDataDictionary)
            {
                for (int a = 0; a < propertieses.Length; a++)
                {
                    propertieses[a].Reset();
                }

                foreach (KeyValuePair<string, string> kvp in customDataDictionary)
                {
                    for(int a = 0;a < propertieses.Length;a++)
                    {
                        propertieses[a].ApplyProperties(kvp);
                    }
                }
            }

            [System.Serializable]
            public class Properties
            {
                public string baseKey;
                public string fillKey;
                [SerializeField]
                private FloatEvent fireEvent = new FloatEvent();

                private float baseValue;
                private float fillValue;

                /// <summary>
                /// Fires after any pair once baseValue is nonzero. For example, take base 200 and
                /// fill 50, met in that order. The base pair fires 0, because fillValue still holds
                /// its reset value of 0. The fill pair then fires 0.25, and every later pair fires
                /// 0.25 again.
                /// </summary>
                public void ApplyProperties(KeyValuePair<string, string> kvp)
                {
                    if(kvp.Key == baseKey)
                    {
                        // float.Parse uses the current culture and throws FormatException on a
                        // non-numeric string, which ends the whole Execute.
                        baseValue = float.Parse(kvp.Value);
                    }

                    else if(kvp.Key == fillKey)
                    {
                        fillValue = -1;
                        fillValue = float.Parse(kvp.Value);
                    }

                    // A zero baseValue blocks the event, so there is never a division by zero.
                    if(baseValue != 0 && fillValue != -1)
                    {
                        fireEvent.Invoke(fillValue / baseValue);
                    }
                }

                public void Reset()
                {
                    baseValue = 0;
                    fillValue = 0;
                }
            }
        }

        [System.Serializable]
        public class ReportValueOperation
        {
            [SerializeField]
            EventProperties[] eventPropertiesses = new EventProperties[0];

            /// <summary>
            /// Dictionary keys are unique, so each entry fires at most once per call. Keys with no
            /// entry are skipped.
            /// </summary>
            public void Execute(Dictionary<string, string> customDataDictionary)
            {
                foreach(KeyValuePair<string,string> kvp in customDataDictionary)
                {
                    for(int a = 0;a < eventPropertiesses.Length;a++)
                    {
                        EventProperties eventProperties = eventPropertiesses[a];
                        if(eventProperties.key == kvp.Key)
                        {
                            eventProperties.fireEvent.Invoke(kvp.Value);
                        }
                    }
                }
            }

            [System.Serializable]
            public class EventProperties
            {
                public string key;
                public StringEvent fireEvent;
            }
        }
    }
}
