/*
 * A list item that hands its id to a callback when a pointer is released on it, and passes
 * property changes through to a GenericPropertiesSetter. Setup must run first; before it, no click
 * handler is registered and the callback is null.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public partial class SelectableItem : MonoBehaviour
    {
        [SerializeField] private GenericPropertiesSetter propertiesSetter;
        [SerializeField] private SelectableEventReactor selectableEventReactor;

        private Action<int> itemClickedCallback;
        private int id;

        public GenericPropertiesSetter PropertiesSetter { get { return propertiesSetter; } }

        public void Setup(int id, Action<int> itemClickedCallback)
        {
            this.id = id;
            this.itemClickedCallback = itemClickedCallback;
            selectableEventReactor.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnClicked);
        }

        public void SetProperties(string key, object value)
        {
            propertiesSetter.SetProperties(key, value);
        }

        public void SetPropertiesActive(string key, bool toActive)
        {
            propertiesSetter.GetPropertiesObject(key).SetActive(toActive);
        }

        /// <summary>
        /// The reactor and its parameters are ignored; only the id stored by Setup is reported, and
        /// a null callback makes the click a no-op.
        /// </summary>
        private void OnClicked(SelectableEventReactor param, object[] parameters)
        {
            if (itemClickedCallback != null)
            {
                itemClickedCallback(id);
            }
        }
    }

}
