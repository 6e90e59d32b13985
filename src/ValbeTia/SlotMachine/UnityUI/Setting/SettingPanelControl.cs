/*
 * Runs a settings panel. A caller supplies, per option type, an initial value and a callback, and
 * the nested NodeHandler wires these to the node controls assigned in the inspector. User changes
 * travel from a node through NodeValueChanged to every callback registered for that node's option
 * type, while UpdateSettingValue and SetOptionsEnable push values and enable state from code back
 * into the nodes. Showing and hiding go through a transition handler, and an exit mask is active
 * while the panel is requested shown and hides the panel when clicked.
 */
namespace ValbeTia.SlotMachine.UnityUI.Setting {
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections.Generic;
    using ValbeTia.Utils.UI;

    public class SettingPanelControl : MonoBehaviour {
        [System.Serializable]
        public class NodeHandler {
            [System.Serializable]
            public class ReferenceProperties {
                public OptionType optionType;
                public SettingPanelNode nodeControl;
            }

            [SerializeField]
            private ReferenceProperties[] referencePropertieses;

            private Dictionary<SettingPanelNode, OptionType> nodeTypeDictionary;
            private OptionSetupProperties[] setupPropertieses;

            /// <summary>
            /// Must run before any node reports a change, since NodeValueChanged reads the
            /// dictionary built here. Each node is initialised from the first setup entry of its
            /// type; nodes with no matching entry are still mapped but never receive Setup.
            /// Dictionary.Add throws if one node is listed twice.
            /// </summary>
            public void Setup(OptionSetupProperties[] setupPropertieses) {
                this.setupPropertieses = setupPropertieses;
                nodeTypeDictionary = new Dictionary<SettingPanelNode, OptionType>();
                for (int nodeIndex = 0; nodeIndex < referencePropertieses.Length; nodeIndex++) {
                    nodeTypeDictionary.Add(referencePropertieses[nodeIndex].nodeControl, referencePropertieses[nodeIndex].optionType);
                    for (int dataSetupIndex = 0; dataSetupIndex < setupPropertieses.Length; dataSetupIndex++) {
                        if (setupPropertieses[dataSetupIndex].optionType == referencePropertieses[nodeIndex].optionType) {
                            referencePropertieses[nodeIndex].nodeControl.Setup(setupPropertieses[dataSetupIndex].initValue, NodeValueChanged);
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Updates every node of the type, unlike SetNodesEnable, which stops at the first node
            /// per type.
            /// </summary>
            public void UpdateNodeValue(OptionType identifier, object parameter) {
                for (int nodeIndex = 0; nodeIndex < referencePropertieses.Length; nodeIndex++) {
                    if (referencePropertieses[nodeIndex].optionType == identifier) {
                        referencePropertieses[nodeIndex].nodeControl.UpdateValue(parameter);
                    }
                }
            }
            public void SetNodesEnable(bool toEnable, OptionType[] optionIdentifiers) {
                for (int optionIndex = 0; optionIndex < optionIdentifiers.Length; optionIndex++) {
                    for (int nodeIndex = 0; nodeIndex < referencePropertieses.Length; nodeIndex++) {
                        if (referencePropertieses[nodeIndex].optionType == optionIdentifiers[optionIndex]) {
                            referencePropertieses[nodeIndex].nodeControl.SetEnable(toEnable);
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Invokes every setup entry of the node's type, not just the first, so several
            /// callbacks can share one option.
            /// </summary>
            private void NodeValueChanged(SettingPanelNode nodeControl, object parameter) {
                OptionType optionType = nodeTypeDictionary[nodeControl];
                for (int dataSetupIndex = 0; dataSetupIndex < setupPropertieses.Length; dataSetupIndex++) {
                    if (setupPropertieses[dataSetupIndex].optionType == optionType) {
                        setupPropertieses[dataSetupIndex].clickedCallback.Invoke(parameter);
                    }
                }
            }
        }

        [SerializeField]
        private NodeHandler nodeHandler;
        [SerializeField]
        private UITransitionHandler transitionHandler;
        [SerializeField]
        private Button exitMask;

        /// <summary>
        /// panelShowed becomes true when showing starts but false only when hiding finishes, and
        /// transiting blocks new requests until the current transition completes.
        /// </summary>
        private bool panelShowed = false;
        private bool transiting = false;

        public class OptionSetupProperties {
            public OptionType optionType;
            public object initValue;
            public Action<object> clickedCallback;

            public OptionSetupProperties(OptionType optionType, object initValue, Action<object> clickedCallback) {
                this.optionType = optionType;
                this.initValue = initValue;
                this.clickedCallback = clickedCallback;
            }
        }

        private void Awake() {
            exitMask.gameObject.SetActive(false);
            exitMask.onClick.AddListener(HidePanel);
        }

        public void Setup(OptionSetupProperties[] setupPropertieses) {
            nodeHandler.Setup(setupPropertieses);
        }
        public void ShowPanel() {
            SetPanelAppear(true);
        }
        public void HidePanel() {
            SetPanelAppear(false);
        }
        public void TogglePanel() {
            SetPanelAppear(!panelShowed);
        }

        public void UpdateSettingValue(OptionType identifier, object parameter) {
            nodeHandler.UpdateNodeValue(identifier, parameter);
        }
        /// <summary>
        /// Clears transiting first so a hide can start even while a show transition is still
        /// running; during a show, where HidePanel would be ignored, this starts the hide at once.
        /// </summary>
        public void AttemptHide() {
            transiting = false;
            SetPanelAppear(false);
        }
        public void SetOptionsEnable(bool toEnable, params OptionType[] optionIdentifiers) {
            nodeHandler.SetNodesEnable(toEnable, optionIdentifiers);
        }

        private void SetPanelAppear(bool toActive) {
            // Requests are ignored while transiting or when the panel is already in the requested
            // state. The exit mask follows the request immediately instead of waiting for the
            // transition.
            if (!transiting && panelShowed != toActive) {
                transiting = true;
                if (toActive) {
                    panelShowed = true;
                    transitionHandler.Show(() => {
                        transiting = false;
                    });
                } else {
                    transitionHandler.Hide(() => {
                        panelShowed = false;
                        transiting = false;
                    });
                }
                exitMask.gameObject.SetActive(toActive);
            }
        }
    }
}
