using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BriveMex
{
	/// <summary>
	/// Base for fading popups. Subclasses must call base.Start and base.OnDestroy, or the
	/// show/close buttons stay unbound or keep stale listeners.
	/// </summary>
	public class PopupPanelBehaviour : MonoBehaviour
	{
		[Header("Default UI element")]
		[SerializeField]
		protected Button btnShowPopup;

		[SerializeField]
		protected Button btnClosePopup;

		[SerializeField]
		protected RectTransform targetRectTransform;

		[SerializeField]
		protected Button clickableDimBackground;

		private bool isPanelActive = false;

		public UnityEvent OnPopupActivated = new UnityEvent();
		public UnityEvent OnPopupDeActivated = new UnityEvent();

		public bool IsPanelActive
		{
			get
			{
				return isPanelActive;
			}
		}

		void Awake()
		{
			// Unused.
		}

		/// <summary>
		/// Sets up necessary member variables.
		/// </summary>
		protected virtual void Start()
		{
			if (targetRectTransform != null && targetRectTransform.Find("PanelBackground") != null)
			{
				RectTransform panelBackground = targetRectTransform.Find("PanelBackground").GetComponent<RectTransform>();
				float panelWidth = panelBackground.rect.width;
				float parentWidth = GetComponentInParent<RectTransform>().rect.width;
				// Panels wider than 95% of the parent are scaled down uniformly to fit. For
				// example, a 1000-wide panel in an 800-wide parent gets scale 760 / 1000 = 0.76.
				if (panelWidth > parentWidth * 0.95f)
				{
					float scale = parentWidth * 0.95f / panelWidth;
					panelBackground.localScale = new Vector3(scale, scale, 1f);
				}
			}

			if (btnShowPopup != null)
			{
				btnShowPopup.onClick.AddListener(ShowPopup);
			}

			if (btnClosePopup != null)
			{
				btnClosePopup.onClick.AddListener(HidePopup);
			}
		}

		/// <summary>
		/// Implementations can rebind the events on start() if they stripped the event binding from OnDisable() .
		/// </summary>
		protected virtual void OnEnable()
		{
			
		}

		/// <summary>
		/// Implementation can strip out the event binding if needed from OnDisable().
		/// </summary>
		protected virtual void OnDisable()
		{
			
		}

		/// <summary>
		/// In case the implementation needs to ONLY run some code once per start->destroy lifecycle, implement it here. 
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (btnShowPopup != null)
			{
				btnShowPopup.onClick.RemoveListener(ShowPopup);
			}

			if (btnClosePopup != null)
			{
				btnClosePopup.onClick.RemoveListener(HidePopup);
			}
		}

		/// <summary>
		/// To be implemented by each popup class, showing the respective popup.
		/// </summary>
		public virtual void ShowPopup()
		{
			// The dim background gets HidePopup added on every show and removed on hide. Two shows
			// without a hide add it twice, and then one removal leaves a copy behind.
			ChangePopUpAlpha(0f, 1f);

			if (clickableDimBackground != null)
			{
				clickableDimBackground.onClick.AddListener(HidePopup);
			}
		}

		public virtual void ShowPopup(bool _asLastSibling)
		{
			ChangePopUpAlpha(0f, 1f, 0.1f, _asLastSibling);

			if (clickableDimBackground != null)
			{
				clickableDimBackground.onClick.AddListener(HidePopup);
			}
		}

		/// <summary>
		/// To be implemented by each popup class, hiding the respective popup.
		/// </summary>
		public virtual void HidePopup()
		{
			ChangePopUpAlpha(1f, 0f, 0.1f);

			if (clickableDimBackground != null)
			{
				clickableDimBackground.onClick.RemoveListener(HidePopup);
			}
		}

		/// <summary>
		/// Changes the pop up alpha.
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		private void ChangePopUpAlpha (float from, float to, float time = 0.1f, bool _asLastSibling = true)
		{
			// Direction decides state. An increasing alpha is a show, so the panel becomes
			// interactable and blocks raycasts at once. A hide drops interactivity before the fade
			// starts.
			bool isTrue = from > to ? false : true;
			// targetRectTransform must carry a CanvasGroup, since canvas is used without a null
			// check.
			CanvasGroup canvas = targetRectTransform.transform.GetComponent<CanvasGroup>();
			if (clickableDimBackground != null)
			{
				clickableDimBackground.gameObject.SetActive(isTrue);
			}

			canvas.interactable = isTrue;
			canvas.blocksRaycasts = isTrue;
			if (isTrue && _asLastSibling)
			{
				// Moving the panel to last sibling draws it above its siblings, so a newly shown
				// popup sits on top.
				targetRectTransform.SetAsLastSibling ();
			}

			// IsPanelActive and the activated/deactivated events change only when the tween
			// completes, about 0.1 s after the call, not when the call is made.
			LeanTween.value(this.transform.gameObject, from, to, time).setOnUpdate((value) => 
			{
				canvas.alpha = value;
			}).setOnComplete(() => 
			{
				// if is Deactivated set "IsPanelActive" variable to false
				isPanelActive = from > to ? false : true;
				if(isPanelActive)
				{
					OnPopupActivated.Invoke();
				}
				else
				{
					OnPopupDeActivated.Invoke();
				}
			});
		}
	}
}
