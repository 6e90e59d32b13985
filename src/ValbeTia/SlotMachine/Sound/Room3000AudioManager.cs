/*
 * Adds one audio source per symbol, routes each to the sfx mixer group when sources are bound, and
 * plays each symbol's clip on its own source.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3000AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource[] asSymbol;

        [Header("Symbol Sounds")]
        public AudioClip coinCollectedSfx;

        public AudioClip[] symbolSfx;

        public AudioClip expandingWildSfx;

        public override void BindSfxSources ()
        {
            base.BindSfxSources();
            for ( int i = 0; i < asSymbol.Length; i++ )
            {
                asSymbol [ i ].outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            }
        }

        public void PlaySymbolSfx ( int clipIndex )
        {
            // The index picks both source and clip, so asSymbol[i] pairs with symbolSfx[i];
            // replaying a symbol restarts only its own source.
            asSymbol [ clipIndex ].clip = symbolSfx [ clipIndex ];
            asSymbol [ clipIndex ].Play();
        }
    }
}
