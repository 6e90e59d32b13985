/*
 * Setting node backed by a single-active toggle group: initial and later values are int indexes
 * passed to ManualSetActive, and the group's callback reports the chosen index through
 * ValueChanged.
 */
namespace ValbeTia.SlotMachine.UnityUI.Setting {
    using UnityEngine;
    using ValbeTia.Utils.UI;

    public class ToggleGroupNode : SettingPanelNode {
        [SerializeField]
        private SingleActiveToggleGroup toggleGroupComponent;

        private void Awake() {
            toggleGroupComponent.RegisterCallback(OnValueUpdated);
        }

        protected override NodeType GetNodeType() {
            return NodeType.ToggleGroup;
        }
        protected override void InitNode(object parameter) {
            toggleGroupComponent.ManualSetActive((int)parameter);
        }
        protected override void UpdateNodeValue(object parameter) {
            toggleGroupComponent.ManualSetActive((int)parameter);
        }
        public override void SetEnable(bool toEnable) {
            toggleGroupComponent.SetRegisteredTogglesEnable(toEnable);
        }

        private void OnValueUpdated(int index) {
           ValueChanged(index);
        }
    }
}
