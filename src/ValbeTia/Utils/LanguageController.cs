/*
 * Applies a language to one screen. It registers with LanguageManager in Awake, and ChangeLanguage
 * shows the English objects only for EN and the Chinese objects only for CN. It then writes each
 * keyed string from that locale's data into its target.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.Utils
{
	public class LanguageController : MonoBehaviour, ILanguageManager
	{
		[Serializable]
		public class TextFieldObject
		{
			public string key;
			public GameObject targetObject;
		}

		public GameObject[] englishObject;

		public GameObject[] chineseObject;
		
		public TextFieldObject[] textFieldObject;
		
		void Awake()
		{
			LanguageManager.Register (this);
		}

		public void ChangeLanguage(LanguageData data)
		{
			if (englishObject != null)
			{
                foreach (var obj in englishObject)
                {
                    if (obj != null)
                    {
                        // For any other locale, both groups end up hidden.
                        obj.SetActive(data.localeCode == LocaleCode.EN);

                    }
                }
			}

			if (chineseObject != null)
			{
                foreach (var obj in chineseObject)
                {
                    if (obj != null)
                    {
                        obj.SetActive(data.localeCode == LocaleCode.CN);
                    }
                }
			}

            var json = LanguageManager.GetData(data.localeCode);
            if (textFieldObject != null)
            {
                foreach (TextFieldObject target in textFieldObject)
                {
                    // Keys whose value is null or empty are skipped, so the target keeps its
                    // current text.
                    if (!string.IsNullOrEmpty(json[target.key]) && target.targetObject != null)
                    {
                        string value = json[target.key];
                        // Stored text holds a literal backslash followed by n, which becomes a
                        // real line break here, so Win\nBig shows on two lines.
                        new TextRenderer(target.targetObject).text = value.Replace("\\n", "\n");
                    }
                }
            }
        }
	}
}
