using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
	/// <summary>
	/// Plays the dashing animation. Completion is reported to the scatter presenter after the clip
	/// length plus 1.5 s.
	/// </summary>
	public class Room4600DashingObjectHelper : MonoBehaviour
	{
		[SerializeField]
		private Image m_DashingFadingBackground;
		[SerializeField]
		private Animator m_DashingAnimator;
		[SerializeField]
		Room4600CustomScatterPresenter m_Presenter;

		private void Awake()
		{
			if (m_DashingAnimator == null) {
				m_DashingAnimator = GetComponentInChildren<Animator>();
			}

			if (m_DashingFadingBackground == null) {
				m_DashingFadingBackground = GetComponentInChildren<Image>();
			}

			if (m_Presenter == null) {
				m_Presenter = FindObjectOfType<Room4600CustomScatterPresenter>();
			}
		}

		public void Present()
		{
			gameObject.SetActive(true);
			m_DashingAnimator.Play(0);
			// Invoke calls by method name, so renaming FinishPresenting breaks this call. The
			// delay is read from the clip that is current right after Play; with none, only 1.5 s.
			AnimatorClipInfo[] clipInfo = m_DashingAnimator.GetCurrentAnimatorClipInfo(0);
			Invoke("FinishPresenting", (clipInfo.Length > 0 ? clipInfo[0].clip.length : 0f) + 1.5f);
		}

		public void FinishPresenting()
		{
			m_Presenter.NotifyComplete ();
			gameObject.SetActive(false);
		}
	}
}
