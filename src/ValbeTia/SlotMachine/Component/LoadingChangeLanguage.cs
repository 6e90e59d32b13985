/*
 * Swaps sprites by language. After registering with LanguageManager in Awake, each ChangeLanguage
 * gives every listed target its English or Chinese sprite, through an Image if present, otherwise
 * a SpriteRenderer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
	public class LoadingChangeLanguage : MonoBehaviour, ILanguageManager
	{
		[Serializable]
		public class LanguageObject
		{
			public GameObject target;
			[Space(5f)]
			public Sprite englishSprite;
			public Sprite chineseSprite;
		}
		
		public LanguageObject[] languageObject;

		void Awake()
		{
			LanguageManager.Register (this);
		}

		public void ChangeLanguage(LanguageData data)
		{
			foreach (LanguageObject obj in languageObject)
			{
				// A locale other than EN or CN leaves this null, which clears the sprite.
				Sprite sprite = null;
				switch (data.localeCode)
				{
					case LocaleCode.EN :
						sprite = obj.englishSprite;
						break;
					case LocaleCode.CN :
						sprite = obj.chineseSprite;
						break;
				}

				// A target with neither component is left as it is.
				Image image = obj.target.GetComponent <Image> ();
				if (image != null)
				{
					image.sprite = sprite;
					continue;
				}

				SpriteRenderer renderer = obj.target.GetComponent <SpriteRenderer> ();
				if (renderer != null)
				{
					renderer.sprite = sprite;
					continue;
				}
			}
		}
	}
}
