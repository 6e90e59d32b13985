/*
 * Switches a DragonBones UI display to targetColor and back. The display's starting color is
 * stored once so that it can be restored later.
 */
using UnityEngine;
using DragonBones;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class DragonBoneUIColorSetter : MonoBehaviour
	{
		[SerializeField]
		private UnityUGUIDisplay graphicComponent;

		[SerializeField]
		private Color targetColor;
		
		private Color originalColor;
		private bool originalColorCaptured;

		private void Awake()
		{
			if (this.graphicComponent == null)
			{
				this.graphicComponent = GetComponent<DragonBones.UnityUGUIDisplay>();
			}
			
			this.CaptureOriginalColor();
		}

		public void ExecuteSetColor()
		{
			this.CaptureOriginalColor();

			// A zero duration applies the color at once. The two true flags ignore time scale and
			// include alpha.
			this.graphicComponent.CrossFadeColor(this.targetColor, 0f, true, true);
		}

		public void ResumeColor()
		{
			this.graphicComponent.CrossFadeColor(this.originalColor, 0f, true, true);
		}
		
		/// <summary>
		/// Only the first capture counts, so calling ExecuteSetColor again does not store
		/// targetColor as the original.
		/// </summary>
		private void CaptureOriginalColor()
		{
			if (!this.originalColorCaptured)
			{
				this.originalColor = this.graphicComponent.color;
				this.originalColorCaptured = true;
			}
		}
	}
}
