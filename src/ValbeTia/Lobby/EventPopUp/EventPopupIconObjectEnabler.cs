/*
 * On Awake, deactivates every object mapped to an event key, then walks the DataManager's special
 * event ids in order. The first id with a mapping has its object activated. The default object is
 * shown only when no id matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby.EventPopUp
{
    public class EventPopUpIconObjectEnabler : MonoBehaviour
    {
        [Serializable]
        public class EventTriggerProperties
        {
            public string eventKey;
            public GameObject targetedGameObject;
        }

        [SerializeField] private EventTriggerProperties[] eventTriggerPropertieses;
        [SerializeField] private GameObject defaultObject;
        
        void Awake()
        {
            DeactiveAllObjects();
            
            List<string> specialEventIdList = ValbeTia.SlotMachine.DataManager.Instance.specialEventIds;
            
            EventTriggerProperties properties = null;

            // The first matching id wins. With ids ["a", "b"] both mapped, only the object for "a"
            // is turned on.
            for (int i = 0; i < specialEventIdList.Count; i++)
            {
                properties = GetTriggerProperties(specialEventIdList[i]);
                if (properties != null)
                {
                    properties.targetedGameObject.SetActive(true);
                    break;
                }
            }

            // properties still holds the last lookup, so null here means no id had a mapping.
            if (properties == null)
            {
                defaultObject.SetActive(true);
            }
            else
            {
                defaultObject.SetActive(false);
            }
        }

        private EventTriggerProperties GetTriggerProperties(string key)
        {
            for (int i = 0; i < eventTriggerPropertieses.Length; i++)
            {
                // Exact string comparison; the first entry with that key is returned.
                if (eventTriggerPropertieses[i].eventKey == key)
                {
                    return eventTriggerPropertieses[i];
                }
            }
            return null;
        }
        
        private void DeactiveAllObjects()
        {
            for (int i = 0; i < eventTriggerPropertieses.Length; i++)
            {
                eventTriggerPropertieses[i].targetedGameObject.SetActive(false);
            }
        }
    }
}
