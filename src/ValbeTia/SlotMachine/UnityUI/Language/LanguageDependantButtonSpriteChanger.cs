/*
 * Puts a per-locale normal sprite and pressed sprite on a standard Unity button, while the base
 * class chooses the set that matches the current locale.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Language
{
    public class LanguageDependantButtonSpriteChanger : LanguageDependantGeneric<ButtonSpriteDataSet>
    {
        public enum ButtonType
        {
            DefaultUnityUI
        }

        [SerializeField]
        private ButtonType buttonType;

        [SerializeField]
        private GameObject buttonObject;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void ExecuteSetData(ButtonSpriteDataSet data)
        {
            if (buttonType == ButtonType.DefaultUnityUI)
            {
                var button = buttonObject.GetComponent<UnityEngine.UI.Button>();

                // spriteState is a struct, so the copy is edited and then assigned back for the
                // change to take effect.
                var state = button.spriteState;
                state.pressedSprite = data.pressed;
                button.spriteState = state;

                // The Image must sit on the same GameObject as the Button.
                button.GetComponent<UnityEngine.UI.Image>().sprite = data.normal;
            }
        }
    }
}
