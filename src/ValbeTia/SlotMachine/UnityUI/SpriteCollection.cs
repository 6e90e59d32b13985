/*
 * Swaps the sprite of an Image by string key, using a key-to-sprite table from the inspector; the
 * Image defaults to one on the same GameObject.
 */
namespace ValbeTia.SlotMachine.UnityUI {
    using UnityEngine;
    using UnityEngine.UI;

    public class SpriteCollection : MonoBehaviour {
        [System.Serializable]
        public class Properties {
            public string key;
            public Sprite sprite;
        }

        [SerializeField]
        private Properties[] propertieses;

        [SerializeField]
        private Image imageComponent;

        private void Awake() {
            if (imageComponent == null) {
                imageComponent = GetComponent<Image>();
            }
        }

        /// <summary>
        /// Returns the first entry with an equal key, or null when none matches, so ApplySprite
        /// with an unknown key clears the image.
        /// </summary>
        public Sprite GetSprite(string key) {
            for (int propIndex = 0; propIndex < propertieses.Length; propIndex++) {
                if (propertieses[propIndex].key == key) {
                    return propertieses[propIndex].sprite;
                }
            }
            return null;
        }

        public void ApplySprite(string key) {
            ApplySprite(GetSprite(key));
        }
        public void ApplySprite(Sprite sprite) {
            imageComponent.sprite = sprite;
        }
    }
}
