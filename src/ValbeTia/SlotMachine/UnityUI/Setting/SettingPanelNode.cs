/*
 * Base for one setting control: Setup stores a change callback and initialises the control, and
 * subclasses report user changes through ValueChanged, which forwards them with the node as
 * sender.
 */
namespace ValbeTia.SlotMachine.UnityUI.Setting {
    using System;
    using UnityEngine;
    using ValbeTia.Utils.UI;

    #region Class.
    public abstract class SettingPanelNode : MonoBehaviour {
        private NodeType nodeType;

        private Action<SettingPanelNode, object> valueChangedCallback;
        private bool blockInitValueCallback;

        public NodeType ThisNodeType {
            get {
                return nodeType;
            }
        }
        public void Setup(object initParameter, Action<SettingPanelNode, object> valueChangedCallback) {
            nodeType = GetNodeType();
            this.valueChangedCallback = valueChangedCallback;
            // Set before InitNode so the first ValueChanged call, expected during initialisation,
            // is swallowed instead of echoing the initial value back to the owner; every later
            // change is forwarded.
            blockInitValueCallback = true;
            InitNode(initParameter);
        }
        public void UpdateValue(object parameter) {
            UpdateNodeValue(parameter);
        }
        protected void ValueChanged(object parameter) {
            if (blockInitValueCallback) {
                blockInitValueCallback = false;
                return;
            }

            if (valueChangedCallback != null) {
                valueChangedCallback.Invoke(this, parameter);
            }
        }

        protected abstract NodeType GetNodeType();
        protected abstract void InitNode(object parameter);
        protected abstract void UpdateNodeValue(object parameter);
        public abstract void SetEnable(bool toEnable);
    }
    #endregion
}
