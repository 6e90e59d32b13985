// Project class (was missing): the few uGUI/tk2d chores the old slot framework's panels share (a text on whichever text component an object has, a click on a Button or tk2dUIItem).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The old rooms mix uGUI and tk2d objects; these helpers work on either.
    /// </summary>
    public static class SlotUI
    {
        /// <summary>
        /// Writes the text on the object's Text, EasyFontTextMesh or tk2dTextMesh.
        /// </summary>
        public static void SetText(GameObject target, string value)
        {
            if (target == null || value == null)
            {
                return;
            }

            Text text = target.GetComponent<Text>();
            if (text != null)
            {
                text.text = value;
                return;
            }

            EasyFontTextMesh easyText = target.GetComponent<EasyFontTextMesh>();
            if (easyText != null)
            {
                easyText.Text = value;
                return;
            }

            tk2dTextMesh textMesh = target.GetComponent<tk2dTextMesh>();
            if (textMesh != null)
            {
                textMesh.text = value;
            }
        }

        /// <summary>
        /// Calls onClick when the object (a uGUI Button, else a tk2dUIItem, added if missing) is
        /// clicked.
        /// </summary>
        public static void AddClick(GameObject buttonObject, Action onClick)
        {
            if (buttonObject == null)
            {
                return;
            }

            Button button = buttonObject.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(() => onClick());
                return;
            }

            tk2dUIItem item = buttonObject.GetComponent<tk2dUIItem>();
            if (item == null)
            {
                item = buttonObject.AddComponent<tk2dUIItem>();
            }

            item.OnClick += onClick;
        }

        /// <summary>
        /// Lets the button take clicks or not.
        /// </summary>
        public static void SetInteractable(GameObject buttonObject, bool interactable)
        {
            if (buttonObject == null)
            {
                return;
            }

            Button button = buttonObject.GetComponent<Button>();
            if (button != null)
            {
                button.interactable = interactable;
            }

            tk2dUIItem item = buttonObject.GetComponent<tk2dUIItem>();
            if (item != null)
            {
                item.enabled = interactable;
            }
        }
    }
}
