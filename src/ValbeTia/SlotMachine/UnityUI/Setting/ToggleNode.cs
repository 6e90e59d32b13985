namespace ValbeTia.SlotMachine.UnityUI.Setting {
    using UnityEngine;
    using UnityEngine.UI;

    public class ToggleNode : SettingPanelNode {
        [SerializeField]
        private Toggle toggleComponent;

        private void Awake() {
            toggleComponent.onValueChanged.AddListener(OnValueUpdated);
        }

        protected override NodeType GetNodeType() {
            return NodeType.Toggle;
        }
        /// <summary>
        /// If the toggle already holds this value, no change event fires, so the change handler
        /// is called directly to clear the skip flag.
        /// </summary>
        protected override void InitNode(object parameter) {
            if (toggleComponent.isOn == (bool)parameter) {
                OnValueUpdated((bool)parameter);
            } else {
                toggleComponent.isOn = (bool)parameter;
            }
        }
        /// <summary>
        /// Flipping first makes sure onValueChanged fires even when the value is unchanged, so
        /// listeners are notified on every update.
        /// </summary>
        protected override void UpdateNodeValue(object parameter) {
            if (toggleComponent.isOn == (bool)parameter) {
                toggleComponent.isOn = !((bool)parameter);
            }
            toggleComponent.isOn = (bool)parameter;
        }
        public override void SetEnable(bool toEnable) {
            toggleComponent.interactable = toEnable;
        }

        private void OnValueUpdated(bool state) {
            ValueChanged(state);
        }
    }
}
