/*
 * Lets code fill a UI item by string key instead of by direct references. The inspector lists
 * entries, each pairing a key with a graphic and a kind. SetupProperties and SetProperties route
 * values to matching entries through ApplyPropertiesValue. GetPropertiesComponent looks up a
 * graphic by key, and ReportState forwards a key to an event handler.
 */
namespace ValbeTia.Utils.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using ValbeTia.SlotMachine.UnityUI;

    public class ContentSectionItem : MonoBehaviour
    {
        [SerializeField]
        private Properties[] properties;
        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter = new GenericUnityEventTriggerHandler();

        private void ApplyPropertiesValue(Properties targetedProperties, object value)
        {
            // The value is cast to the type the entry's kind expects: Sprite, string or Texture. A
            // value of another type throws InvalidCastException. The Button kind has no case, so
            // values for it are ignored.
            switch (targetedProperties.propertiesType)
            {
                case PropertiesType.Image:
                    targetedProperties.component.GetComponent<Image>().sprite = (Sprite)value;
                    return;

                case PropertiesType.Text:
                    targetedProperties.component.GetComponent<Text>().text = (string)value;
                    return;

                case PropertiesType.RawImage:
                    targetedProperties.component.GetComponent<RawImage>().texture = (Texture)value;
                    return;
            }
        }

        /// <summary>
        /// Returns the first entry with a matching key, or null if none matches.
        /// </summary>
        public MaskableGraphic GetPropertiesComponent(string key)
        {
            for (int i = 0; i < this.properties.Length; i++)
            {
                if (this.properties[i].key == key)
                {
                    return this.properties[i].component;
                }
            }
            return null;
        }

        public void ReportState(string key)
        {
            if (this.stateReporter != null)
            {
                this.stateReporter.TriggerEvent(key);
            }
        }

        public void SetProperties(string key, object value)
        {
            // Every entry sharing the key is updated, not just the first.
            for (int i = 0; i < this.properties.Length; i++)
            {
                if (this.properties[i].key == key)
                {
                    this.ApplyPropertiesValue(this.properties[i], value);
                }
            }
        }

        /// <summary>
        /// Only keys present in the dictionary are applied; other entries keep their current
        /// values.
        /// </summary>
        public void SetupProperties(Dictionary<string, object> parameters)
        {
            for (int i = 0; i < this.properties.Length; i++)
            {
                if (parameters.ContainsKey(this.properties[i].key))
                {
                    this.ApplyPropertiesValue(this.properties[i], parameters[this.properties[i].key]);
                }
            }
        }

        [Serializable]
        public class Properties
        {
            public string key;
            public MaskableGraphic component;
            public PropertiesType propertiesType;
        }

        public enum PropertiesType
        {
            Text,
            Image,
            Button,
            RawImage
        }
    }
}
