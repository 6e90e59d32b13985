/*
 * Forwards play and stop requests to a SlotMachineAudioController, first passing each key through
 * an AudioClipKeyMutator when one is available. Setup chooses the mutator and gives it the
 * controller's separator. It must run before PlayAudio or StopAudio, or keys are neither rewritten
 * nor forwarded.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AudioControllerBridge : MonoBehaviour
    {

        private SlotMachineAudioController audioController;

        [SerializeField] private string mutatorKey;
        [SerializeField] private AudioClipKeyMutator fallbackMutator;
        private AudioClipKeyMutator mutator;


        public void Setup(SlotMachineAudioController audioController)
        {
            this.audioController = audioController;

            // Searches all active AudioClipKeyMutator objects for one whose MutatorKey matches. It
            // skips the fallback, so the fallback is used only when no other mutator matches or
            // the key is empty.
            if (mutatorKey !=null && mutatorKey != string.Empty)
            {
                var mutators = GameObject.FindObjectsOfType<AudioClipKeyMutator>();

                for (int a = 0; a < mutators.Length; a++)
                {
                    if (mutators[a] != fallbackMutator && mutators[a].MutatorKey == mutatorKey)
                    {
                        this.mutator = mutators[a];
                        break;
                    }
                }
            }

            if (mutator==null)
            {
                mutator = fallbackMutator;
            }

            if (mutator!=null)
            {
                // ResolveKey splits on this separator, so the mutator needs it before any key
                // passes through.
                mutator.Setup(audioController.FormatSplitSeperator);
            }
        }


        /// <summary>
        /// Before Setup, both references are null and the call does nothing.
        /// </summary>
        public void PlayAudio(string format)
        {
            if (mutator != null)
            {
                format = mutator.ResolveKey(format);
            }

            if (audioController!=null)
            {
                audioController.PlayAudio(format);
            }
        }


        public void StopAudio(string key)
        {
            if (mutator != null)
            {
                key = mutator.ResolveKey(key);
            }

            if (audioController != null)
            {
                audioController.StopAudio(key);
            }
        }

    }



}
