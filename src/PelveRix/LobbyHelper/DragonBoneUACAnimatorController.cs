/*
 * Plays one named DragonBones animation when the object starts, either looped or once depending on
 * isLoop, through a helper found under the armature.
 */
using UnityEngine;
using DragonBones;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace PelveRix.LobbyHelper
{
	public class DragonBoneUACAnimatorController : MonoBehaviour 
	{
		[SerializeField] string animationName;
		private UnityArmatureComponent dbObject;
		private DragonBoneUACHelper dBHelper;

		public bool isLoop = true;

		// Use this for initialization
		void Start () 
		{
			//get ref.
			if (dbObject == null)
			{
				dbObject = GetComponent<UnityArmatureComponent>();
			}

			if (dBHelper == null)
			{
				// With includeInactive set to true, the helper is found even on inactive children.
				dBHelper = dbObject.GetComponentInChildren<DragonBoneUACHelper>(true);
			}

			PlayAnimation();
		}
		
		private void PlayAnimation()
		{
			if (!isLoop)
			{
				dBHelper.PlayAnimationOnce(animationName);
			}
			else
			{
				dBHelper.PlayAnimationLoop(animationName);
			}
		}
	}//end of DragonBoneUACAnimatorController
}//end of PelveRix.LobbyHelper
