/*
 * A singleton kept alive across scene loads. The static Play and the instance PlaySfx both forward
 * to Instance. Each PlaySfx call adds an empty child GameObject named from a running counter: the
 * first is sfx-1, the next sfx-2.
 */
using UnityEngine;
using UnityEngine.Audio;
using UtilityBox;

namespace ValbeTia.SlotMachine
{
	public class NESoundManager : Singleton<NESoundManager>
	{
		[Header("AudioSource")]
		public AudioSource asBGM;

		private int counter = 0;

		private void Awake()
		{
			DontDestroyOnLoad(this);
		}

		public static void Play( AudioClip audioClip )
		{
			Instance._Play( audioClip );
		}

		public void PlaySfx()
		{
			Instance._PlaySfx();
		}

		void _Play( AudioClip audioClip )
		{

		}

		void _PlaySfx()
		{
			counter++;
			GameObject obj = new GameObject();
			obj.name = "sfx-" + counter;
			obj.transform.SetParent( this.transform );
		}
	}
}
