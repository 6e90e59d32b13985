/*
 * Moves objectComponent to a local position set for each locale, and applies it again whenever the
 * localization manager reports a locale change. Setup is tried in Awake and again in Start, and it
 * registers with the manager only once. A locale with no entry falls back to fallBackLanguage.
 */
using System;
using UnityEngine;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class LanguageDependentPositionChanger : MonoBehaviour, ILocaleUpdated
	{
		[SerializeField] GameObject objectComponent;
		[SerializeField] Properties[] propertieses = new[]
		{
			new Properties(LocaleType.EN, Vector3.zero),
			new Properties(LocaleType.CN, Vector3.zero),
		};
		[SerializeField] private LocaleType fallBackLanguage;

		private bool localeSetuped = false;
		private void Awake()
		{
			if (objectComponent == null)
			{
				Debug.LogError($"On {gameObject.name} imageComponent is missing!");
			}
			SetupLocaleListener();
		}

		private void Start()
		{
			SetupLocaleListener();
		}

		private void SetupLocaleListener()
		{
			if (localeSetuped)
			{
				return;
			}
			// With no manager, the EN position is applied but localeSetuped stays false, so the
			// call from Start can still register if the manager exists by then.
			if (ValbeTiaGameManager.mLocalizationManagerHandler != null)
			{
				ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
				ChangeLanguage(ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocale);
				localeSetuped = true;
			}
			else
			{
				ChangeLanguage(LocaleType.EN);
			}
		}

		public void UpdatePropertiesSprite(LocaleType locale, Sprite sprite)
		{
			for (int i = 0; i < propertieses.Length; i++)
			{
				if (propertieses[i].locale == locale)
				{
					objectComponent.transform.localPosition = propertieses[i].position;
				}
			}
		}

		private void SetPosition(LocaleType locale)
		{
			for (int i = 0; i < propertieses.Length; i++)
			{
				// There is no break, so with duplicate locale entries the last match wins; if
				// nothing matches, including the fallback locale, the object stays where it is.
				if (propertieses[i].locale == locale)
				{
					objectComponent.transform.localPosition = propertieses[i].position;
				}
			}
		}

		public void OnLocaleUpdated(LocaleDataAdapter data)
		{
			ChangeLanguage(data.GetLocaleType());
		}

		private void ChangeLanguage(LocaleType locale)
		{
			if (ContainsProperties(locale))
			{
				SetPosition(locale);
			}
			else
			{
				SetPosition(fallBackLanguage);
			}
		}

		private bool ContainsProperties(LocaleType locale)
		{
			for (int i = 0; i < propertieses.Length; i++)
			{
				if (propertieses[i].locale == locale)
				{
					return true;
				}
			}
			return false;
		}
	}

	[Serializable]
	public class Properties
	{
		public LocaleType locale;
		public Vector3 position;

		public Properties(LocaleType _locale, Vector3 _pos)
		{
			locale = _locale;
			position = _pos;
		}
	}
}
