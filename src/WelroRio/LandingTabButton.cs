/*
 * A landing tab button that navigates to the view whose id is the integer value of its
 * LandingTabType. It shows selection by sliding left and by swapping its sprite, text colour, text
 * size and shadow colour. Initialize wires the click, sets interactivity from the navigator's view
 * settings and caches the image, text, shadow and starting x position, so the active and inactive
 * hooks depend on it having run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelroRio
{
    public class LandingTabButton : BaseNavigatorElementPrototype
    {
        [Serializable]
        public class TextProperties
        {
            [SerializeField]
            public Color textColor = Color.white;
            [SerializeField]
            public Color textOutlineColor = Color.white;
            [SerializeField]
            public int textSize = 10;
        }

        [SerializeField]
        private LandingTabType pageType = LandingTabType.NONE;

        [SerializeField]
        private Button btnNavigator;

        [Header("Button Background")]
        [SerializeField]
        private Sprite backgroundSelected;
        [SerializeField]
        private Sprite backgroundNotSelected;

        [Header("Button Text Properties")]
        [SerializeField]
        private TextProperties textSelected;
        [SerializeField]
        private TextProperties textNotSelected;


        private Transform _buttonTransform;
        private Image _buttonImage;
        private Text _buttonText;
        private float _originalXPosition;
        /// <summary>
        /// Slide distance in local units; for example, a start x of 100 moves to 90 over 0.05
        /// seconds when selected.
        /// </summary>
        private float _activeMoveOffset = 10f;

        private Coffee.UIExtensions.UIShadow _outline;

        public override void Initialize(BaseTournamentNavigatorPrototype _navitor)
        {
            btnNavigator.onClick.AddListener(() => {
                _navitor.NavigateTo(GetData());
            });

            // The navigator must list a view whose type equals this tab's id, because a missing
            // entry returns null and reading .enabled would then throw.
            btnNavigator.interactable = _navitor.GetNavigatorProperties(GetData()).enabled;

            _buttonTransform = btnNavigator.transform;
            _buttonImage = _buttonTransform.GetComponent<Image>();
            _buttonText = _buttonTransform.GetComponentInChildren<Text>();
            // The starting x is recorded once, so repeated select and deselect slides always
            // return to the same place instead of drifting.
            _originalXPosition = _buttonTransform.localPosition.x;

            _outline = _buttonTransform.GetComponentInChildren<Coffee.UIExtensions.UIShadow>();
        }

        public override string GetData()
        {
            // For example, an enum value of 2 gives "2", which matches the view with type 2.
            return ((int)pageType).ToString();
        }

        public override void SetActiveCondition()
        {
            LeanTween.moveLocalX(_buttonTransform.gameObject, _originalXPosition - _activeMoveOffset, 0.05f);
            _buttonImage.sprite = backgroundSelected;

            _buttonText.color = textSelected.textColor;
            _buttonText.fontSize = textSelected.textSize;

            _outline.effectColor = textSelected.textOutlineColor;
        }

        public override void SetDeActiveCondition()
        {
            LeanTween.moveLocalX(_buttonTransform.gameObject, _originalXPosition, 0.05f);
            _buttonImage.sprite = backgroundNotSelected;

            _buttonText.color = textNotSelected.textColor;
            _buttonText.fontSize = textNotSelected.textSize;

            _outline.effectColor = textNotSelected.textOutlineColor;
        }        
    }
}
