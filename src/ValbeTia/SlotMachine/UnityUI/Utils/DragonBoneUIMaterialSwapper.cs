/*
 * Swaps the texture, and optionally the material, on every DragonBones UGUI display beneath this
 * object by key. Awake caches the displays, including inactive ones, and Execute applies the
 * preset whose key matches.
 */
using System;
using UnityEngine;
using DragonBones;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
    public class DragonBoneUIMaterialSwapper : MonoBehaviour {

        [System.Serializable]
        public class Properties {

            public string key;
            public Texture texture;
            public Material material;
            
        }

        #region Serialize fields

        [SerializeField]
        private Properties[] propertieses;

        #endregion
    
        #region Private fields

        private UnityUGUIDisplay[] renderers;

        #endregion

        #region Private methods

        void Awake() {
            // Cached once, so displays added as children after Awake are not touched by later
            // swaps.
            renderers = gameObject.GetComponentsInChildren<UnityUGUIDisplay>(true);
        }

        #endregion

        #region Public methods

        public void Execute(string key) {
            for (int i = 0; i < propertieses.Length; i++) {
                // Every preset with the key is applied in order, so a later duplicate overrides an
                // earlier one.
                if (propertieses[i].key == key) {
                    var properties = propertieses[i];
                    var texture = properties.texture;
                    var material = properties.material;
                    for (int j = 0; j < renderers.Length; j++) {
                        // The texture is assigned even when null, while a null material leaves the
                        // current material in place.
                        renderers[j].texture = texture;
                    }
                    if (material != null) {
                        for (int j = 0; j < renderers.Length; j++) {
                            renderers[j].material = material;
                        }
                    }                    
                }
            }
        }

        #endregion
    }

}
