/*
 * Shows a bet-change notice only while the moving sticky wild manager holds at least one entry: it
 * turns on the first child, plays the pop-out animation and hides the child again just before the
 * clip ends. Awake fills any unassigned reference by searching the scene. Start narrows and shifts
 * the image when the camera aspect is 1.34 or less.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
	public class VVBetChangePopOut : MonoBehaviour
	{
		public MovingStickyWildManager MovingStickyWildManagerReference;
		[SerializeField]
		RectTransform m_ImageRecTransform;
		[SerializeField]
		Animation PopoutAnimation;
		[SerializeField]
		Camera m_MainCamera;
		private void Awake()
		{
			if (m_ImageRecTransform == null)
				m_ImageRecTransform = GetComponentInChildren<RectTransform>();
			if (PopoutAnimation == null)
				PopoutAnimation = GetComponent<Animation>();
			if (m_MainCamera == null)
				m_MainCamera = FindObjectOfType<Camera>();
			if (MovingStickyWildManagerReference == null)
				MovingStickyWildManagerReference = FindObjectOfType<MovingStickyWildManager>();
		}
		private void Start()
		{
			if (m_MainCamera.aspect <= 1.34f)
			{
				m_ImageRecTransform.localScale = new Vector3(0.7f, 1, 1);
				m_ImageRecTransform.localPosition = new Vector3(75f, 0, 0f);
			}
		}
		public void PopEventNotice()
		{
			if (MovingStickyWildManagerReference.GetMovingStickyWildObjectDic().Count <= 0)
				return;

			transform.GetChild(0).gameObject.SetActive(true);
			// While the animation plays, a repeat call only re-activates the child. Otherwise the
			// hide is scheduled 0.1 s before the ChangeBetPopout clip ends, e.g. at 1.4 s for a
			// 1.5 s clip.
			if (!PopoutAnimation.isPlaying)
			{
				PopoutAnimation.Play();
				float sec = PopoutAnimation.GetClip("ChangeBetPopout").length;
				Invoke("DisableChild", sec - 0.1f);
			}
		}
		private void DisableChild()
		{
			transform.GetChild(0).gameObject.SetActive(false);
		}
	}
}
