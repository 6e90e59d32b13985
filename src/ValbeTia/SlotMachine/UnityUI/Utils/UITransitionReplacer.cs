/*
 * Copies the settings of a source UITransitionHandler, chosen by string key, onto a target
 * handler.
 */
using UnityEngine;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UITransitionReplacer : MonoBehaviour
    {
        [SerializeField]
        private UITransitionHandler targetComponent;
        [SerializeField]
        private SourceProperties[] sourcePropertieses;
        /// <summary>
        /// Every entry matching the key is applied, in array order. An unknown key changes nothing.
        /// The comparison is exact and case-sensitive.
        /// </summary>
        public void Execute(string key)
        {
            for (int a = 0; a < sourcePropertieses.Length; a++)
            {
                if (sourcePropertieses[a].key == key)
                {
                    ExecuteComponentReplacement(sourcePropertieses[a].sourceComponent);
                }
            }
        }
        void ExecuteComponentReplacement(UITransitionHandler sourceComponent)
        {
            targetComponent.ApplyProperties(sourceComponent);
        }
        /// <summary>
        /// Pairs a lookup key with the handler whose properties are copied.
        /// </summary>
        [System.Serializable]
        public class SourceProperties
        {
            public string key;
            public UITransitionHandler sourceComponent;
        }
    }
}
