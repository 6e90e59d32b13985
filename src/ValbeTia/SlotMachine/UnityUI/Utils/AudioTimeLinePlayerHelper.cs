/*
 * Plays a set of audio cues on a schedule measured from a start call. Execute gathers the entries
 * of every configured timeline whose variantKey matches, copies them into a runtime list and
 * records Time.time. Update then starts each entry through the audio controller once its offset
 * has passed, and StopExecution stops the entries already started and ends the schedule. Execute
 * must run first, since the other two read the runtime list it builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
    public class AudioTimeLinePlayerHelper : MonoBehaviour {

        [System.Serializable]        
        public class AudioProperties {

            /// <summary>
            /// Delay in seconds after Execute before this entry is played, checked against elapsed
            /// time in Update.
            /// </summary>
            public float startTime;
            public AudioEntity targetEntity;
            public string targetKey;
            
        }

        [System.Serializable]
        public class TimeLineProperties {

            public string variantKey;
            public AudioProperties[] audioPropertieses;

        }

        [System.Serializable]
        public class ExecutingAudioProperties {

            public AudioProperties audioProperties;
            public bool playing;

            /// <summary>
            /// Copies the three fields into a new AudioProperties and marks it not yet played, so
            /// each run tracks its own entries.
            /// </summary>
            public ExecutingAudioProperties(AudioProperties clone) {
                audioProperties = new AudioProperties();
                audioProperties.startTime = clone.startTime;
                audioProperties.targetEntity = clone.targetEntity;
                audioProperties.targetKey = clone.targetKey;
                playing = false;
            }

        }

        #region Serialize fields

        [SerializeField]
        private SlotMachineAudioController audioController;
        [SerializeField]
        private TimeLineProperties[] timeLinePropertieses;

        #endregion

        #region Runtime fields

        private bool executing;
        private List<ExecutingAudioProperties> executingPropertieses;
        private float startTime;

        #endregion

        #region Public methods

        public void Execute(string variantKey) {
            executingPropertieses = new List<ExecutingAudioProperties>();
            for (int i = 0; i < timeLinePropertieses.Length; i++) {
                // Matching is by exact string, and if several timelines share the key, their
                // entries are merged into one run.
                if (timeLinePropertieses[i].variantKey == variantKey) {
                    TimeLineProperties sourceTimeLineProperties = timeLinePropertieses[i];
                    for (int j = 0; j < sourceTimeLineProperties.audioPropertieses.Length; j++) {
                        executingPropertieses.Add(new ExecutingAudioProperties(sourceTimeLineProperties.audioPropertieses[j]));
                    }
                }            
            }
            // Only a non-empty run turns scheduling on, while startTime is reset either way.
            if (executingPropertieses.Count != 0) {
                executing = true;
            }
            startTime = Time.time;                
        }

        public void StopExecution() {
            for (int i = 0; i < executingPropertieses.Count; i++) {
                ExecutingAudioProperties executingProperties = executingPropertieses[i];
                // Only entries that were started are stopped; entries whose time had not come
                // never play once executing turns off.
                if (executingProperties.playing) {
                    audioController.StopAudio(executingProperties.audioProperties.targetEntity, executingProperties.audioProperties.targetKey);
                }
            }
            executing = false;
        }

        #endregion

        #region Private methods

        void Update() {
            if (executing) {
                // Seconds since Execute. For example, Execute at Time.time 10 with an entry at 0.5
                // waits at 10.4 (elapsed 0.4) and plays at 10.52.
                float prtStartTime = Time.time - startTime;
                for (int i = 0; i < executingPropertieses.Count; i++) {
                    ExecutingAudioProperties executingAudioProperties = executingPropertieses[i];
                    if (!executingAudioProperties.playing && prtStartTime >= executingAudioProperties.audioProperties.startTime) {
                        audioController.PlayAudio(executingAudioProperties.audioProperties.targetEntity, executingAudioProperties.audioProperties.targetKey, 1, false, false);
                        // Setting playing keeps the entry from firing again on later frames, so
                        // each entry plays at most once per Execute.
                        executingAudioProperties.playing = true;
                    }
                }
            }
        }

        #endregion

    }

}
