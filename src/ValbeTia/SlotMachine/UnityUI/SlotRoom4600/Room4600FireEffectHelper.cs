/*
 * Shows this object and plays its ScatterFireFlow animator state, falling back to the Animator on
 * the same object; FinishPresent only hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
	public class Room4600FireEffectHelper : MonoBehaviour
	{
		[SerializeField]
		private Animator MyAnimator;
		private void Awake()
		{
			if (MyAnimator == null) {
				MyAnimator = GetComponent<Animator> ();
			}
		}

		public void Present()
		{
			gameObject.SetActive(true);
			MyAnimator.Play("ScatterFireFlow");
		}

		public void FinishPresent()
		{
			gameObject.SetActive (false);
		}
	}
}
