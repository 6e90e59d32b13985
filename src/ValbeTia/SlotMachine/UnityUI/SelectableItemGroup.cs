// Project class (was missing): the G3 drop-down of selectable items (the auto-spin count choice on the play bar).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// A toggle button that shows and hides a holder of generated item buttons. Clicking an item
    /// closes the holder and reports the item's index through the callback given to Setup.
    /// </summary>
    public class SelectableItemGroup : MonoBehaviour
    {
        /// <summary>
        /// Content for one option. Each constructor sets only one of text or sprite, and the other
        /// stays null and is skipped.
        /// </summary>
        public class ItemSetupProperties
        {
            public string text;
            public Sprite sprite;

            public ItemSetupProperties(string text) { this.text = text; }
            public ItemSetupProperties(Sprite sprite) { this.sprite = sprite; }
        }

        [SerializeField] private Button toggleButton;
        [SerializeField] private Transform itemHolder;
        [SerializeField] private Button itemTemplate;

        private Action<int> valueChangedCallback;
        private readonly List<Button> itemButtons = new List<Button>();

        public void Setup(Action<int> valueChangedCallback)
        {
            this.valueChangedCallback = valueChangedCallback;
            if (toggleButton != null)
            {
                // Each call adds another ToggleItems listener to the same button, while the
                // callback is replaced.
                toggleButton.onClick.AddListener(ToggleItems);
            }
        }

        /// <summary>
        /// One button per option, named "Item<index>" (text or sprite as given); clicking one reports its index.
        /// </summary>
        public void SetupOptions(List<ItemSetupProperties> options)
        {
            // Buttons from an earlier call are destroyed before the new ones are built. Unity
            // defers Destroy to the end of the frame, so the old objects stay around until then.
            for (int i = 0; i < itemButtons.Count; i++)
            {
                Destroy(itemButtons[i].gameObject);
            }
            itemButtons.Clear();
            // Falls back to this object's own transform when no holder is assigned. Such items are
            // then never hidden by ToggleItems or Select.
            Transform holder = itemHolder != null ? itemHolder : transform;
            for (int i = 0; i < options.Count; i++)
            {
                // Without a template, a bare GameObject with a Button is created in its place.
                Button item = itemTemplate != null ? Instantiate(itemTemplate, holder) : new GameObject().AddComponent<Button>();
                // Parents the bare object, which was created without a parent. Passing false keeps
                // the clone's local layout values instead of its world position.
                item.transform.SetParent(holder, false);
                item.gameObject.name = "Item" + i;
                item.gameObject.SetActive(true);
                // Both searches include inactive children and the button's own object, so the
                // first Image found may be the button's own background.
                Text label = item.GetComponentInChildren<Text>(true);
                if (label != null && options[i].text != null) label.text = options[i].text;
                Image image = item.GetComponentInChildren<Image>(true);
                if (image != null && options[i].sprite != null) image.sprite = options[i].sprite;
                // Each lambda captures its own copy of the index, so the third button reports 2
                // rather than the loop's final value.
                int index = i;
                item.onClick.AddListener(() => Select(index));
                itemButtons.Add(item);
            }
            // The template is hidden and the holder closed, so the list starts collapsed after
            // every rebuild.
            if (itemTemplate != null) itemTemplate.gameObject.SetActive(false);
            if (itemHolder != null) itemHolder.gameObject.SetActive(false);
        }

        public Selectable GetSelectable()
        {
            // Returns the toggle button, or null when none is assigned.
            return toggleButton;
        }

        private void ToggleItems()
        {
            if (itemHolder != null) itemHolder.gameObject.SetActive(!itemHolder.gameObject.activeSelf);
        }

        /// <summary>
        /// Public, so code can choose an option without a click. The index is not checked against
        /// the number of items.
        /// </summary>
        public void Select(int index)
        {
            if (itemHolder != null) itemHolder.gameObject.SetActive(false);
            if (valueChangedCallback != null) valueChangedCallback(index);
        }
    }
}
