/*
 * Holds inspector-configured lists that pair string keys with scene objects (image arrays,
 * language-dependent sprite changers and reel symbol objects) and looks them up by key. Each
 * getter scans its array in order and returns the first entry whose key matches exactly, or null
 * when none does. GetReferenceDictionary instead builds a fresh map of the image entries. Game
 * properties and the paytable generator are exposed directly as public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SceneItemReference : MonoBehaviour
    {
        [SerializeField] private ImageReferenceProperties[] imageReferenceProperties;
        [SerializeField] private LanguageImageReferenceProperties[] langaugeReferenceProperties;
        [SerializeField] private SymbolObjectReferenceProperties[] symbolObjectReferencesProperties;

        public GameProperties gamePropertiesObjectReference;
        public PaytablePaylineGeneratorAgent payTableLineGeneratorAgent;

        [System.Serializable]
        public class ImageReferenceProperties
        {
            public string key;
            public Image[] imageComponents;
        }

        [System.Serializable]
        public class LanguageImageReferenceProperties
        {
            public string key;
            public LanguageDependentSpriteChanger[] components;
        }

        [System.Serializable]
        public class SymbolObjectReferenceProperties
        {
            public string key;
            public ReelObjectSymbol symbolObject;
        }

        /// <summary>
        /// A new dictionary is built on every call, and Dictionary.Add throws if two image entries
        /// share a key or if a key is null.
        /// </summary>
        public Dictionary<string, Image[]> GetReferenceDictionary()
        {
            Dictionary<string, Image[]> dictionary = new Dictionary<string, Image[]>();

            for (int i = 0; i < imageReferenceProperties.Length; i++)
            {
                dictionary.Add(imageReferenceProperties[i].key, imageReferenceProperties[i].imageComponents);
            }
            return dictionary;
        }

        public Image[] GetImageReference(string key)
        {
            for (int i = 0; i < imageReferenceProperties.Length; i++)
            {
                // String == compares ordinally and case-sensitively, so with duplicate keys the
                // earliest entry wins here, whereas GetReferenceDictionary throws on them.
                if(imageReferenceProperties[i].key == key)
                {
                    return imageReferenceProperties[i].imageComponents;
                }
            }
            // Callers must handle null when no key matches; the other two getters follow the same
            // first-match-or-null rule.
            return null;
        }

        public LanguageDependentSpriteChanger[] GetImageLanguageReference(string key)
        {
            for (int i = 0; i < langaugeReferenceProperties.Length; i++)
            {
                if (langaugeReferenceProperties[i].key == key)
                {
                    return langaugeReferenceProperties[i].components;
                }
            }
            return null;
        }

        public ReelObjectSymbol GetSymbolObjectReference(string key)
        {
            for(int i = 0; i < symbolObjectReferencesProperties.Length; i++)
            {
                if(symbolObjectReferencesProperties[i].key == key)
                {
                    return symbolObjectReferencesProperties[i].symbolObject;
                }
            }
            return null;
        }
    }

}
