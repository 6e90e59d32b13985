using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
	/**
	 * AudioManager
	 * Contains the Audio and Source Game Objects that allows game manager to manage and play a sound.
	 */

	public class Room2800AudioManager : GameAudioManager
	{

		public AudioClip wildAnimSfx;
		/// <summary>
		/// Stops only the background music source; other sound sources keep playing when the bonus
		/// ends.
		/// </summary>
		public void ExitBonus(){
			baseAudio.asBGM.Stop ();
		}

	}
}
