/*
 * Reacts when a reel stops with colossal data: it spawns a colossal object over every listed
 * symbol position and plays its effect sound. It can also schedule an automatic completion.
 */
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class PantheraColossalManager : ColossalManager
    {
        public bool bShouldAutoComplete;
        public float DelayBeforeComplete = 4.0f;

        public virtual void OnReelStopped( ColossalData Data )
        {
            if (Data == null)
            {
                return;
            }

            SelectRelevantEffectData( Data );
            
            // SelectRelevantEffectData runs first because the sound key below is read from
            // m_RelevantEffectData.
            GameObject NewObject = SpawnColossalObject( Data.AllSymbolPosition.ToArray() );
            if (NewObject == null)
            {
                // If nothing spawns, the presenter is moved straight to its completed state, and
                // no sound or auto-complete follows.
                m_colossalPresenter.ForceCompleteState();
                return;
            }
            m_SpawnedObjects.Add( NewObject );

            if (bShouldAutoComplete)
            {
                // Invoke calls the method by name, so AutoCompleteColossal must keep that name.
                Invoke( "AutoCompleteColossal", DelayBeforeComplete );
            }

            if (AudioController != null)
            {
                AudioController.PlayAudio( Audio.AudioEntity.MainEvent, m_RelevantEffectData.SoundEffectKey );
            }
        }
    }

}
