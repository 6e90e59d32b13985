/*
 * Plays or stops the armature's santa_jump_out_laugh animation on request, doing nothing when its
 * animation is null; santa itself must be assigned, as only its animation is checked.
 */
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame;
using ValbeTia.SlotMachine.UnityUI;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.ClassicDiamondXMas
{
	public class Room4801_SantaController : MonoBehaviour
	{
		public DragonBones.UnityArmatureComponent santa;

		public void PlaySanta()
		{
			if(santa.animation!=null)
			{
				santa.animation.Play("santa_jump_out_laugh");
			}
		}

		public void StopSanta()
		{
			if(santa.animation!=null)
			{
				santa.animation.Stop("santa_jump_out_laugh");
			}
		}
	}

}
