/*
 * Shows and hides a popup panel by fading the alpha of the CanvasGroup on the target RectTransform
 * over 0.1 seconds, and raises an activated or deactivated event when the fade ends. Start shrinks
 * an oversized PanelBackground child to fit and hooks the show and close buttons to ShowPopup and
 * HidePopup; OnDestroy unhooks them. The clickable dim background is shown, and listens for
 * HidePopup, only while the popup is open: ShowPopup hooks it and HidePopup unhooks it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    public class BasePopupPanelPrototype : MonoBehaviour
    {
        [Header("BasePopupPanelPrototype Attributes")]
        [SerializeField]
        protected Button btnShowPopup;

        [SerializeField]
        protected Button btnClosePopup;

        [SerializeField]
        protected RectTransform targetRectTransform;

        [SerializeField]
        protected Button clickableDimBackground;

        public UnityEvent OnPopupActivated = new UnityEvent();

        public UnityEvent OnPopupDeActivated = new UnityEvent();

        private bool isPanelActive = false;

        public bool IsPanelActive => isPanelActive;

        void Awake()
        {

        }

        protected virtual void Start()
        {
            if (targetRectTransform != null)
            {
                if (targetRectTransform.Find("PanelBackground") != null)
                {
                    var panelBgRT = targetRectTransform.Find("PanelBackground")
                        .GetComponent<RectTransform>();
                    float panelWidth = panelBgRT.rect.width;
                    // GetComponentInParent checks this GameObject first, so the width comes from
                    // the nearest RectTransform starting at this object itself.
                    float maxWidth
                        = GetComponentInParent<RectTransform>().rect.width;
                    // Caps the background at 95% of that width; for example, a maxWidth of 1000
                    // and a panel 1200 wide give scale 950 / 1200 ≈ 0.79, and only x and y are
                    // scaled.
                    if (panelWidth > maxWidth * .95f)
                    {
                        float scale = maxWidth * .95f / panelWidth;
                        Vector3 scalingVector = new Vector3(scale, scale, 1);
                        panelBgRT.transform.localScale = scalingVector;
                    }
                }
            }
            if (btnShowPopup != null) btnShowPopup.onClick.AddListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.AddListener(HidePopup);
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }

        protected virtual void OnDestroy()
        {

            if (btnShowPopup != null) btnShowPopup.onClick.RemoveListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.RemoveListener(HidePopup);
        }

        public virtual void ShowPopup()
        {
            ChangePopUpAlpha(0, 1, 0.1f);

            if (clickableDimBackground != null)
                clickableDimBackground.onClick.AddListener(HidePopup);
        }

        public virtual void ShowPopup(bool _asLastSibling)
        {
            ChangePopUpAlpha(0, 1, 0.1f, _asLastSibling);

            if (clickableDimBackground != null)
                clickableDimBackground.onClick.AddListener(HidePopup);
        }

        public virtual void HidePopup()
        {
            ChangePopUpAlpha(1, 0, 0.1f);

            if (clickableDimBackground != null)
                clickableDimBackground.onClick.RemoveListener(HidePopup);
        }

        private void ChangePopUpAlpha(float from, float to, float time = 0.1f, bool _asLastSibling = true)
        {
            // A rising alpha means showing: (0, 1) gives true and (1, 0) gives false.
            bool isShow = from > to ? false : true;
            // Unlike Start, this assumes targetRectTransform is assigned and carries a
            // CanvasGroup.
            CanvasGroup canvas = targetRectTransform.transform.GetComponent<CanvasGroup>();

            if (clickableDimBackground != null)
                clickableDimBackground.gameObject
                    .SetActive(isShow);

            // Input is switched before the fade starts, so a hiding popup stops taking clicks
            // while it is still fading out.
            canvas.interactable = isShow;
            canvas.blocksRaycasts = isShow;

            if (isShow)
            {
                // Moving the panel to the last sibling draws it above its siblings;
                // ShowPopup(false) keeps its place in the hierarchy.
                if (_asLastSibling) targetRectTransform.SetAsLastSibling();
            }

            LeanTween.value(gameObject, from, to, time)
                .setOnUpdate((float value) => { canvas.alpha = value; }).setOnComplete(() =>
                {
                    // IsPanelActive changes only when the tween completes, so during the 0.1
                    // second fade it still reports the old state.
                    isPanelActive = from > to ? false : true;

                    if (isPanelActive)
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
