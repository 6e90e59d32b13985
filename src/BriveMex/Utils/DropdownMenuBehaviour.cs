/*
 * Drives one dropdown panel that opens below its button and closes again. The button toggles the
 * panel, and an optional background button closes it. Opening and closing fade the panel's
 * CanvasGroup and scale this object with LeanTween. For a toast, Update closes the panel once its
 * stay time has run. When the panel is registered with a DropdownMenuGroup, opening it makes the
 * group close the other menus.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace BriveMex.Utils
{
    public class DropdownMenuBehaviour : MonoBehaviour
    {
        [Header("Default UI Elements References")]
        [SerializeField] RectTransform targetRectTransform;
        [SerializeField] Button btnActiveDropdown;
        [SerializeField] Button clickableBackground;
        [SerializeField] float menuDropOffset;
        [SerializeField] float menuXOffset;

        [Header("Is this dropdown a toast message")]
        [SerializeField] bool isToast;
        [SerializeField] bool isShowOnStart;
        [SerializeField] SpriteSwappingAnimation buttonAnimation;
        [SerializeField] float menuDropDuration = 0.1f;
        [SerializeField] float stayDuration = 2f;

        [Header("Is this dropdown contain custom sprite animation")]
        [SerializeField] string animationOpenKey = string.Empty;
        [SerializeField] string animationCloseKey = string.Empty;

        DropdownMenuGroup menuGroup;
        bool isOpened;
        /// <summary>
        /// currentT accumulates open time only for toasts, and HideDropDown resets it.
        /// currentStayDuration is set on each open.
        /// </summary>
        float dropOffset, currentT, currentStayDuration;
   
        public bool IsOpened { get { return isOpened; } }

        /// <summary>
        /// The listeners added here are removed in OnDisable, so re-enabling the object does not
        /// stack duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            btnActiveDropdown.onClick.AddListener(Show);

            if (clickableBackground != null)
                clickableBackground.onClick.AddListener(HideDropDown);
        }

        private void Start()
        {
            dropOffset = btnActiveDropdown.GetComponent<RectTransform>().rect.height / 2;
            // The pivot is set to top-centre, so the position set in ShowDropDown is where the
            // panel's top edge hangs.
            targetRectTransform.pivot = new Vector2(0.5f, 1f);

            if (isShowOnStart)
                ShowDropDown(5);
        }

        /// <summary>
        /// Only an open toast counts time. Once the count passes the stay time, the panel hides and
        /// the count starts again from 0.
        /// </summary>
        void Update()
        {
            if (isToast)
                if (isOpened)
                {
                    currentT += Time.fixedDeltaTime;
                    if (currentT > currentStayDuration)
                        HideDropDown();
                }
        }

        private void OnDisable()
        {
            btnActiveDropdown.onClick.RemoveListener(Show);

            if (clickableBackground != null)
                clickableBackground.onClick.RemoveListener(HideDropDown);
        }

        public void RegisterGroup(DropdownMenuGroup _group)
        {
            menuGroup = _group;
            menuGroup.RegisterMenu(this);
        }

        /// <summary>
        /// A normal menu toggles on each click. A toast always calls ShowDropDown, which returns at
        /// once while the toast is open, so clicking an open toast neither closes it nor restarts
        /// its time.
        /// </summary>
        public void Show()
        {
            if (!isOpened || isToast)
                ShowDropDown(stayDuration);
            else
                HideDropDown();
        }

        /// <summary>
        /// Does nothing if the panel is already open. The fade runs before isOpened is set, which
        /// ChangePopUpAlpha relies on to choose the scale direction. Notifying the group last lets
        /// it close every other menu while this one stays open.
        /// </summary>
        public void ShowDropDown(float _stayDuration = 2)
        {
            if (isOpened)
                return;

            if (buttonAnimation != null)
                buttonAnimation.TriggerAnimation(animationOpenKey);

            currentStayDuration = _stayDuration;

            // The panel is placed menuDropOffset below and menuXOffset left of the button, in
            // world units.
            targetRectTransform.position = btnActiveDropdown.transform.position - menuDropOffset * Vector3.up - menuXOffset * Vector3.right;

            ChangePopUpAlpha(0, 1, menuDropDuration);

            isOpened = true;

            if (menuGroup != null)
                menuGroup.NotifyOn(this);
        }

        /// <summary>
        /// The fade runs while isOpened is still true, so ChangePopUpAlpha scales the object down.
        /// Closing uses the default 0.1 second duration, not menuDropDuration.
        /// </summary>
        public void HideDropDown()
        {
            if (!isOpened)
                return;

            if (buttonAnimation != null)
                buttonAnimation.TriggerAnimation(animationCloseKey);

            currentT = 0;
            ChangePopUpAlpha(1, 0);

            isOpened = false;
        }

        /// <summary>
        /// A rising alpha means opening: the panel becomes interactable, blocks raycasts, is drawn
        /// on top of its siblings and eases with easeOutBack. A falling alpha disables input and
        /// eases with easeInBack. The fade takes half the given time, and the scale takes the full
        /// time. The scale runs from zero to one when isOpened is false at the call, and from one
        /// to zero when it is true.
        /// </summary>
        private void ChangePopUpAlpha(float from, float to, float time = 0.1f)
        {
            bool interactableState = (from > to) ? false : true;
            CanvasGroup canvas = targetRectTransform.transform.GetComponent<CanvasGroup>();
            canvas.interactable = interactableState;
            canvas.blocksRaycasts = interactableState;

            if (interactableState)
                targetRectTransform.SetAsLastSibling();

            LeanTweenType type = (interactableState) ? LeanTweenType.easeOutBack : LeanTweenType.easeInBack;

            LeanTween.value(gameObject, from, to, time / 2).setOnUpdate(value => { canvas.alpha = value; });

            transform.gameObject.transform.localScale = (isOpened == true) ? Vector3.one : Vector3.zero;
            LeanTween.scale(gameObject, (isOpened == true) ? Vector3.zero : Vector3.one, time).setEase(type);
        }
    }
}
