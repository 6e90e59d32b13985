// Project class (was missing): the G3 audio agent: a scene object that brings extra clips (per audio entity and key) into the SlotMachineAudioController.
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public class AudioAgent : MonoBehaviour
    {
        [Serializable]
        public class AudioProperties
        {
            public AudioEntity audioCategory;
            public string key;
            public AudioClip clip;
        }

        public AudioProperties[] audioPropertieses = new AudioProperties[0];

        private string agentKey;

        /// <summary>
        /// The suffix the controller gave this agent's clips; play them with key + AgentKey.
        /// </summary>
        public string AgentKey { get { return agentKey; } }

        public void SetAgentId(string agentKey)
        {
            this.agentKey = agentKey;
        }
    }
}
