/*
 * Serializable pair of Chinese and English voice-over clip arrays; GetAudioClip picks a random
 * clip from the array that matches the current localization language.
 */
using UnityEngine;

namespace MinoDex.Dino
{
	[System.Serializable]
	public class Dino_VoiceOverInfo : PropertyAttribute {

		public AudioClip[] chineseVo;
		public AudioClip[] englishVo;

		public AudioClip GetAudioClip ()
		{
			if(WelleNia.Localization.Localization.language != null )
			{
				if (WelleNia.Localization.Localization.language == "En") {
					// Integer Random.Range excludes its upper bound, so the index runs from 0 to
					// Length - 1.
					int randomNumber = UnityEngine.Random.Range (0, englishVo.Length);
					return englishVo [randomNumber];
				} else if (WelleNia.Localization.Localization.language  == "Cn") {
					int randomNumber = UnityEngine.Random.Range (0, chineseVo.Length);
					return chineseVo [randomNumber];
				} else {
					// Any language other than En or Cn yields no clip, and so does a null
					// language.
					return null;
				}
			}
				
			return null;
		}
	}
}
