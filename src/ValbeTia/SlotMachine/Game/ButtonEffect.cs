using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Button effect for switching the sprite of the button between Normal Buttons, Button Over and Button Click
    /// For implementation, please attach this monobehaviour to the desired button object and it's child sprite to have this effect.
    /// Note:Make sure the button prefabs provided with the same child sprites
    /// eg: buttonSub(sprite),  buttonSub_Over(sprite),  buttonSub_Click(sprite).
    /// This monobehaviour script requires a tk2dUIItem Component and tk2dObject Component in current game object for this effect to work.
    /// </summary>
    public class ButtonEffect : MonoBehaviour, ILanguageManager
    {
        /// <summary>
        /// Base sprite name. The over and click sprites are found by adding a suffix to it.
        /// </summary>
        public string normalName;

        private string overPattern = "_Over"; // THis is the name of the text for the sprite of button that needs to overpass
        private string clickPattern = "_Click"; // This is the name of the text for the sprite of button that needs to be clicked

        private void Awake()
        {
            // Registering lets ChangeLanguage reset normalName from the current sprite when the
            // locale changes.
            LanguageManager.Register(this);
            // When pointer dowm on this button, it will change to over state sprite;
            gameObject.GetComponent<tk2dUIItem>().OnUp += NormalStateButton;
            gameObject.GetComponent<tk2dUIItem>().OnDown += OverStateButton;
            gameObject.GetComponent<tk2dUIItem>().OnClick += ClickStateButton;
        }

        #region Button Normal, MouseOver and MouseClick Changes

        private void NormalStateButton()
        {
            // Apply to set normal sprite
            gameObject.GetComponent<tk2dSprite>().SetSprite(normalName);
        }

        private void OverStateButton()
        {
            // Assigns the prefab original sprite's names to string
            string sprite = normalName + overPattern;

            // Apply to set sprite when mouse over child sprite
            gameObject.GetComponent<tk2dSprite>().SetSprite(sprite);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // The name is read from the sprite on screen, without any "_CN" suffix. For CN, "_CN" is
            // appended, so the button looks for sprites such as name_CN_Over.
            normalName = gameObject.GetComponent<tk2dSprite>().CurrentSprite.name;
            if (normalName.EndsWith("_CN"))
                normalName = normalName.Substring(0, normalName.Length - "_CN".Length);
            switch (data.localeCode)
            {
     case LocaleCode.EN:
                    break;
     case LocaleCode.CN:
                    normalName = normalName + "_CN";
                    break;
            }
        }

        private void ClickStateButton()
        {
            // Assigns the prefab original sprite's names to string
            string sprite = normalName + clickPattern;

            // Apply to set sprite when mouse clicked child sprite
            gameObject.GetComponent<tk2dSprite>().SetSprite(sprite);
            // The click sprite is shown for 0.1 seconds and then switched back to normal.
            StartCoroutine(delay(0.1f, NormalStateButton));
        }

        #endregion Button Normal, MouseOver and MouseClick Changes

        private System.Collections.IEnumerator delay(float time, System.Action oncomplete)
        {
            yield return new WaitForSeconds(time);
            oncomplete();
        }
    }
}
