/*
 * Maps string keys to UI graphics so callers can fill a prefab item from a dictionary without
 * knowing its hierarchy. Each Properties entry, set in the inspector, pairs a key with a graphic
 * and a type that decides how a value is applied. A string goes to Text, a Sprite to Image and a
 * Texture to RawImage, while Button entries are left unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    public class ContentSectionItem : MonoBehaviour
    {
        public enum PropertiesType
        {
            Text,
            Image,
            Button,
            RawImage
        }

        [Serializable]
        public class Properties
        {
            public string key;
            public MaskableGraphic component;
            public PropertiesType propertiesType;
        }
        [SerializeField] private Properties[] properties;

        /// <summary>
        /// Walks the configured entries rather than the dictionary, so extra keys are ignored and
        /// an entry whose key is absent keeps its current value.
        /// </summary>
        public void SetupProperties(Dictionary<string, object> parameters)
        {
            for (int i = 0; i < this.properties.Length; i ++)
            {
                if (parameters.ContainsKey(this.properties[i].key))
                {
                    this.ApplyPropertiesValue(this.properties[i], parameters[this.properties[i].key]);
                }
            }
        }

        /// <summary>
        /// Applies the value to every entry whose key matches, so duplicate keys all receive it.
        /// </summary>
        public void SetProperties(string key, object value)
        {
            for (int i = 0; i < this.properties.Length; i ++)
            {
                if (this.properties[i].key == key)
                {
                    this.ApplyPropertiesValue(this.properties[i], value);
                }
            }
        }

        /// <summary>
        /// Returns the first matching entry's graphic, or null when none matches. The announcement
        /// pages use it to toggle "Loading" and to fade "Img".
        /// </summary>
        public MaskableGraphic GetPropertiesComponent(string key)
        {
            for (int i = 0; i < this.properties.Length; i ++)
            {
                if (this.properties[i].key == key)
                {
                    return this.properties[i].component;
                }
            }
            return null;
        }

        /// <summary>
        /// The value is cast to the type the entry expects, so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        private void ApplyPropertiesValue (Properties targetedProperties, object value)
        {
            switch (targetedProperties.propertiesType)
            {
                case PropertiesType.Image:
                    targetedProperties.component.GetComponent<Image>().sprite = (Sprite)value;
                    break;
                case PropertiesType.Text:
                    targetedProperties.component.GetComponent<Text>().text = (string)value;
                    break;
                case PropertiesType.RawImage:
                    targetedProperties.component.GetComponent<RawImage>().texture = (Texture)value;
                    break;
                default:
                    break;
            }
        }
    }
}
