/*
 * Swaps materials on a DragonBones armature's UI displays each time the armature starts an
 * animation. Awake subscribes to onAnimationPlayed on a DragonBoneUACHelper or, failing that, on a
 * DragonBoneStateMachine. It also caches every UnityUGUIDisplay under that component's transform,
 * inactive ones included. On each callback, any cached display whose material name ends with
 * targetEndingKeywords is given targetMaterial.
 */
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class DBAnimHookedMatKeywordSwitchHelper : MonoBehaviour
	{
		[System.Serializable]
		public class Properties
		{
			public string targetEndingKeywords = "DB_BlendMode_Grab_Mat";
			public Material targetMaterial;
		}

		[SerializeField]
		private DragonBoneUACHelper dbHelper;
		[SerializeField]
		private DragonBoneStateMachine dbStateMachine;
		[SerializeField]
		private Properties properties;
		
		private UnityUGUIDisplay[] displayCompents;
		
		private void Awake()
		{
			if (this.dbHelper == null)
			{
				this.dbHelper = GetComponent<DragonBoneUACHelper>();
			}

			if (this.dbStateMachine == null)
			{
				this.dbStateMachine = GetComponent<DragonBoneStateMachine>();
			}

			UnityEngine.Transform targetTransform = null;
			
			// Only one source is subscribed, and the helper is used when both are found.
			if (this.dbHelper != null)
			{
				this.dbHelper.onAnimationPlayed += this.OnAnimationPlayed;

				targetTransform = this.dbHelper.transform;
			}
			else if (this.dbStateMachine != null)
			{
				this.dbStateMachine.onAnimationPlayed += this.OnAnimationPlayed;

				targetTransform = this.dbStateMachine.transform;
			}

			this.displayCompents = targetTransform.GetComponentsInChildren<UnityUGUIDisplay>(true);
		}

		private void OnAnimationPlayed(string key)
		{
			for (int i = 0; i < this.displayCompents.Length; i++)
			{
				Material matInfo = this.displayCompents[i].material;
				
				// The name must be strictly longer than the suffix. A material named exactly
				// 'DB_BlendMode_Grab_Mat' is left alone, while 'Wing DB_BlendMode_Grab_Mat' is
				// replaced.
				if (matInfo.name.Length > this.properties.targetEndingKeywords.Length && matInfo.name.Substring(matInfo.name.Length - this.properties.targetEndingKeywords.Length) == this.properties.targetEndingKeywords)
				{
					this.displayCompents[i].material = this.properties.targetMaterial;
				}
				
			}
		}
	}
}
