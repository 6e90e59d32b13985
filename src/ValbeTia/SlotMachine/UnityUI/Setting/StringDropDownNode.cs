/*
 * Dropdown setting whose options are built at setup from a list of string-reference ids, and whose
 * changes are reported as the selected option index.
 */
namespace ValbeTia.SlotMachine.UnityUI.Setting {
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class StringDropDownNode : SettingPanelNode {
        [System.Serializable]
        public class StringReference {
            public int id;
            public string stringKey;
        }

        [SerializeField]
        private Dropdown dropDown;
        [SerializeField]
        protected List<StringReference> stringReferences;
        [SerializeField]
        private string fallbackString;

        private List<int> valueRef;

        protected virtual void Awake() {
            dropDown.onValueChanged.AddListener(OnValueUpdated);
        }

        protected override NodeType GetNodeType() {
            return NodeType.ToggleGroup;
        }
        protected override void InitNode(object parameter) {
            // Expects a List<int> whose first element is the selected index and whose remaining
            // elements are reference ids in option order; the first element is removed from the
            // caller's list. Example: [1, 5, 7] shows the strings for ids 5 and 7 and selects the
            // second.
            List<int> initRef = (List<int>)parameter;
            int selectedValue = initRef[0];
            initRef.RemoveAt(0);

            // The rest are reference list.
            this.valueRef = initRef;

            List<string> list = new List<string>();
            for (int indexInReference = 0; indexInReference < valueRef.Count; indexInReference++) {
                list.Add(stringReferences.Find(x => x.id == valueRef[indexInReference]).stringKey);
            }
            dropDown.AddOptions(list);

            dropDown.value = selectedValue;

            ValueChanged(selectedValue);
        }
        protected override void UpdateNodeValue(object parameter) {
            int targetIndex = (int)parameter;
            // An index beyond the current options is ignored.
            if (targetIndex >= dropDown.options.Count) {
                return;
            }
            dropDown.value = (int)parameter;
        }
        public override void SetEnable(bool toEnable) {
            dropDown.interactable = toEnable;
        }

        private void OnValueUpdated(int index) {
            ValueChanged(index);
        }
    }
}
