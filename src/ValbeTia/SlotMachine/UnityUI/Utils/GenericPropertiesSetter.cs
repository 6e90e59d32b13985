/*
 * Writes values onto UI elements chosen by string key, where each entry names a GameObject and the
 * kind of component that gets the value. SetupProperties applies a whole dictionary of key/value
 * pairs and SetProperties applies one pair. Both pass into ApplyPropertiesValue, which casts the
 * value to the type that the entry's kind expects. GetPropertiesObject returns the GameObject of
 * the first entry with a given key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class GenericPropertiesSetter : MonoBehaviour
    {


        [SerializeField] private Properties[] properties;

        public Properties[] AllProperties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Dictionary keys with no matching entry are ignored, and entries whose key is not in the
        /// dictionary are left untouched; entries that share a key all get the same value.
        /// </summary>
        public void SetupProperties(Dictionary<string, object> parameters)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if (parameters.ContainsKey(properties[i].key))
                {
                    ApplyPropertiesValue(properties[i], parameters[properties[i].key]);
                }

            }
        }

        /// <summary>
        /// Unlike GetPropertiesObject, this does not stop at the first match: every entry with the
        /// key gets the value.
        /// </summary>
        public void SetProperties(string key, object value)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].key == key)
                {
                    ApplyPropertiesValue(properties[i], value);
                }

            }
        }    

        public GameObject GetPropertiesObject(string key)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                if (properties[i].key == key)
                {
                    return properties[i].gameObject;
                }

            }

            return null;
        }

        /// <summary>
        /// The value must already have the type its kind expects (Sprite, string or Texture), since
        /// a direct cast of a value of another type throws InvalidCastException. Button and
        /// GameObject kinds fall to default and change nothing.
        /// </summary>
        private void ApplyPropertiesValue(Properties targetedProperties, object value)
        {
            switch (targetedProperties.propertiesType)
            {
                case PropertiesType.Image:
                    targetedProperties.gameObject.GetComponent<Image>().sprite = (Sprite)value;
                    break;
                case PropertiesType.Text:
                    targetedProperties.gameObject.GetComponent<Text>().text = (string)value;
                    break;
                case PropertiesType.RawImage:
                    targetedProperties.gameObject.GetComponent<RawImage>().texture = (Texture)value;
                    break;
                case PropertiesType.ImageNumber:
                    targetedProperties.gameObject.GetComponent<ImageTextHandler>().SetText((string)value);
                    break;
                default:
                    break;
            }
        }

        public enum PropertiesType
        {
            Text, Image, Button, RawImage, ImageNumber, GameObject
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public GameObject gameObject;
            public PropertiesType propertiesType;
        }
    }

}
