/*
 * Each instance stands for one scatter count: when Present receives its NumberOfScatter it shows
 * its highlight and plays the shared background's Anim state, otherwise it hides the highlight.
 * Its text shows the current bet times MultiplyAmount, fed by the presenter's static bet event.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
	public class Room4600ScatterHighlightHelper : MonoBehaviour
	{
		public int NumberOfScatter;
		[SerializeField]
		private GameObject m_HighLightGameObject;

		[SerializeField]
		private Animator m_HighlightAnimator;
		[SerializeField]
		private Text m_TextComponent;
		[SerializeField]
		private Animator Background2Reference;
		public int MultiplyAmount = 10;
		/// <summary>
		/// Static, so the frame stamp is shared by all helpers.
		/// </summary>
		private static int s_BackgroundAnimFrame = -1;

		private void Awake()
		{
			if (m_HighlightAnimator == null) {
				m_HighlightAnimator = GetComponentInChildren<Animator>();
			}
			if (m_TextComponent == null) {
				m_TextComponent = GetComponentInChildren<Text> ();
			}
			// Subscribes through the presenter's static event, which that presenter's OnDestroy
			// clears for every helper.
			Room4600CustomScatterPresenter.OnBetAmountUpdatedEvent += UpdateBetAmount;
		}

		public void UpdateBetAmount(long Amount)
		{
			if (m_TextComponent == null || m_TextComponent.text == null) {
				return;
			}
			// E.g. a bet of 200 with MultiplyAmount 10 shows 2000.
			long nextResult = Amount * MultiplyAmount;
			m_TextComponent.text = nextResult.ToString ();
		}
		/// <summary>
		/// The non-matching helpers reset the shared background to Idle, unless the matching
		/// helper started it this frame, and hide their own highlight.
		/// </summary>
		public void Present( int _NumberOfScatter)
		{
			if (NumberOfScatter == _NumberOfScatter) {
				m_HighLightGameObject.SetActive (true);
				m_HighlightAnimator.Play (0);
				Background2Reference.Play ("Anim");
				s_BackgroundAnimFrame = Time.frameCount;
			} else {
				if (s_BackgroundAnimFrame != Time.frameCount) {
					Background2Reference.Play ("Idle");
				}
				m_HighLightGameObject.SetActive (false);
			}
		}
	}
}
