/*
 * Lobby-scene audio manager. Through the inherited Start, BindBGMSources starts clipBgm on the
 * base BGM source and routes it to the BGM group. BindSfxSources routes the base SFX source. The
 * click and button clips are only held for other code to use.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
	public class LobbyAudioManager : AudioManager
	{
		[Header("Clips")]
		public AudioClip clipBgm;
		public AudioClip clipClick;
		public AudioClip clipClick2;
		public AudioClip clipBtn01;
		public AudioClip clipBtn02;
		public AudioClip clipBtn04;

		public override void BindBGMSources()
		{
            baseAudio.asBGM.clip = clipBgm;
            baseAudio.asBGM.Play();
            baseAudio.asBGM.outputAudioMixerGroup = baseAudio.mixerGroupBGM;
		}

		public override void BindSfxSources()
		{
			baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
		}
	}
}
