/*
 * Shows a string or number as a row of sprite images, one per character, built as children of
 * holder. SetText first clears the old children. It then maps each character to a sprite through
 * the referencePropertieses table and creates one Image object for each sprite it found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ImageTextHandler : MonoBehaviour
    {
        [Serializable]
        public class ReferenceProperties
        {
            /// <summary>
            /// GetImage returns the sprite of the first entry whose identifier matches the
            /// character.
            /// </summary>
            public char textIdentifier;
            public Sprite sprite;
        }

        [SerializeField]
        ReferenceProperties[] referencePropertieses;

        [SerializeField]
        Transform holder;

        public void SetText(int number) {
            SetText(number.ToString());
        }

        public void SetText(string textString)
        {
            ClearGeneratedObjects();

            List<Sprite> spriteToGenerate = new List<Sprite>();

            for (int i = 0; i < textString.Length; i++) {
                spriteToGenerate.Add(GetImage(textString[i]));
            }

            GenerateSprites(spriteToGenerate);
        }

        private void GenerateSprites(List<Sprite> spritesToGenerate)
        {

            for (int i = 0; i < spritesToGenerate.Count; i++)
            {
                GenerateSprite(spritesToGenerate[i]);
            }
        }

        private GameObject GenerateSprite(Sprite targetSprite)
        {
            // A null sprite means the character had no table entry, so that character gets no
            // object; for example, "1a2" with entries only for digits yields two images.
            if (targetSprite == null) return null;

            GameObject newObj = new GameObject();

            // Objects are created in character order, so the holder's children keep that order.
            newObj.transform.SetParent(holder);
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = Vector3.zero;

            newObj.AddComponent<UnityEngine.UI.Image>().sprite = targetSprite;
            // The Image takes the sprite's pixel rect size.
            newObj.GetComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta = targetSprite.rect.size;

            return newObj;
        }

        private void ClearGeneratedObjects() {
            for (int i = 0; i < holder.childCount; i++)
            {
                // Destroy waits until the end of the frame, so childCount does not change during
                // this loop, and the old children are still under holder when SetText adds the new
                // ones.
                Destroy(holder.GetChild(i).gameObject);
            }
        }

        private Sprite GetImage(char identifier)
        {
            for (int i = 0; i < referencePropertieses.Length; i++)
            {
                if (referencePropertieses[i].textIdentifier == identifier) return referencePropertieses[i].sprite;
            }

            return null;
        }
    }
}
