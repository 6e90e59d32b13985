/*
 * A header button for a tournament room type that navigates to the view whose id is the integer
 * value of the room type. Selection scales an indicator in or out and swaps the text colour, size
 * and shadow colour, and the disabled state has its own text style. The active and inactive hooks
 * do nothing while the button is not interactable. Disabling a selected button first deselects it,
 * so _isSelected is false from then on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelroRio
{
    public class TournamentModeHeaderButton : BaseNavigatorElementPrototype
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
        private TournamentRoomType roomType = TournamentRoomType.NONE;

        [SerializeField]
        private Button btnNavigator;

        [Header("Button Text Properties")]
        [SerializeField]
        private TextProperties textSelected;
        [SerializeField]
        private TextProperties textNotSelected;
        [SerializeField]
        private TextProperties textDisable;


        private Transform _buttonTransform;
        private Text _buttonText;
        private Coffee.UIExtensions.UIShadow _outline;
        private bool _isSelected;

        [SerializeField]
        private CanvasGroup cgIndicator;

        public override void Initialize(BaseTournamentNavigatorPrototype _navitor)
        {
            btnNavigator.onClick.AddListener(() => {
                _navitor.NavigateTo(GetData());
            });

            btnNavigator.interactable = _navitor.GetNavigatorProperties(GetData()).enabled;

            // The indicator starts at zero scale and grows only when the button is selected.
            cgIndicator.transform.localScale = Vector3.zero;
            _buttonTransform = btnNavigator.transform;
            _buttonText = _buttonTransform.GetComponentInChildren<Text>();
            _outline = _buttonTransform.GetComponentInChildren<Coffee.UIExtensions.UIShadow>();

            // A view marked disabled gets the disabled style at once; _isSelected is still false
            // here, so no deselect animation runs.
            if (!btnNavigator.interactable)
            {
                SetDisableCondition();
            }
        }

        public override string GetData()
        {
            return ((int)roomType).ToString();
        }

        public override void SetActiveCondition()
        {
            // A disabled button ignores selection and keeps its disabled style, even when the
            // navigator activates it.
            if (!btnNavigator.interactable) return;

            cgIndicator.alpha = 1f;

            LeanTween.scale(cgIndicator.gameObject, Vector3.one, 0.1f).setEaseOutBack();
            _isSelected = true;

            _buttonText.color = textSelected.textColor;
            _buttonText.fontSize = textSelected.textSize;

            _outline.effectColor = textSelected.textOutlineColor;
        }

        public override void SetDeActiveCondition()
        {
            if (!btnNavigator.interactable) return;

            // Cancelling a running scale-in keeps it from fighting the scale-out that follows.
            if(LeanTween.isTweening(cgIndicator.gameObject))
            LeanTween.cancel(cgIndicator.gameObject);
            
            // Alpha drops to 0 only after the shrink ends, so the indicator stays visible while it
            // scales down.
            LeanTween.scale(cgIndicator.gameObject, Vector3.zero, 0.1f).setEaseInBack().setOnComplete(() => { cgIndicator.alpha = 0f; });
            _isSelected = false;

            _buttonText.color = textNotSelected.textColor;
            _buttonText.fontSize = textNotSelected.textSize;

            _outline.effectColor = textNotSelected.textOutlineColor;
        }

        public override void SetEnableCondition()
        {
            // A selected button replays the select animation before its text style is reapplied.
            if (_isSelected)
            {
                SetActiveCondition();
            }

            btnNavigator.interactable = true;

            _buttonText.color = _isSelected ? textSelected.textColor : textNotSelected.textColor;
            _buttonText.fontSize = _isSelected ? textSelected.textSize : textNotSelected.textSize;

            _outline.effectColor = _isSelected ? textSelected.textOutlineColor : textNotSelected.textOutlineColor;
        }

        public override void SetDisableCondition()
        {
            if (_isSelected)
            {
                // Deselecting runs while the button is still interactable, so its guard passes and
                // _isSelected becomes false; a later enable then shows the unselected style.
                SetDeActiveCondition();
            }

            btnNavigator.interactable = false;

            _buttonText.color = textDisable.textColor;
            _buttonText.fontSize = textDisable.textSize;

            _outline.effectColor = textDisable.textOutlineColor;
        }
        
    }
}
