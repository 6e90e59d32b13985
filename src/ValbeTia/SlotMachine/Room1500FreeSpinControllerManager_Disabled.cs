/*
 * Overrides the enable, disable, language-change and scale hooks with empty bodies, so the base
 * implementations of those hooks never run.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
	public class Room1500FreeSpinControllerManager_Disabled : SM_FreeSpinControllerManagerV3 
	{
		protected override void OnEnable()
		{

		}

		protected override void OnDisable()
		{

		}

		public override void ChangeLanguage(ValbeTia.Utils.LanguageData data)
		{

		}

		protected override void PlayScale()
		{
		}
	}
}
