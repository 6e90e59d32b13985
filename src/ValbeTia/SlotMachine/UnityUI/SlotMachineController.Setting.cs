/*
 * Connects the setting panel's options to game-wide settings. Setup builds toggles for music,
 * sound effects, quick spin and vibration plus a language selector, each with a handler the panel
 * runs when the player changes it. The music and sound handlers write volume and flags to
 * ValbeTiaGameManager and the language handler asks it to change language. Quick spin stays local
 * and is announced with SettingPanel_FastSpinUpdated. Optional callbacks from SetCallbacks let the
 * caller react to music, sound and vibration changes, UpdateSettings pushes outside changes back
 * into the panel, and most methods do nothing when no panel is set.
 */
using OneSDK.Slot;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Setting;
using BriveMex;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        [Serializable]
        public class SettingHandler : FlowExecutor
        {
            [SerializeField]
            private SettingPanelControl panelControl;
            /// <summary>
            /// Quick spin state lives only here; Setup resets it to false and the panel's toggle
            /// starts from it.
            /// </summary>
            private bool fastSpin;
            private Action<float> musicVolumeSettedCallback;
            private Action<float> sfxVolumeSettedCallback;
            private Action<bool> vibrationSettedCallback;

            public void Setup(SettingPanelControl panelControl, LocaleType[] slotSupportedLocale,
                float musicVolume, float sfxVolume, bool vibrationOn, int languageCode)
            {
                // The argument replaces the serialized panel even when null, which turns the later
                // null checks into early returns.
                this.panelControl = panelControl;
                fastSpin = false;
                List<int> supportLanguages = GetSupportedLanguages(slotSupportedLocale);
                // The current language code goes to index 0 ahead of the filtered list, even if it
                // also appears further on.
                supportLanguages.Insert(0, languageCode);
                if (panelControl == null)
                {
                    return;
                }
                // Music and sound count as on for any non-zero volume, so 0.3 shows as on; quick
                // spin starts off.
                panelControl.Setup(new SettingPanelControl.OptionSetupProperties[]
                {
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleBGM, musicVolume == 0 ? false : true, UpdateBGMVolume),
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleSFX, sfxVolume == 0 ? false : true, UpdateSFXVolume),
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleQuickSpin, fastSpin, UpdateQuickSpin),
                    new SettingPanelControl.OptionSetupProperties(OptionType.SelectLanguage, supportLanguages, UpdateLanguageCode),
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleVibration, vibrationOn, UpdateVibration)
                });
            }

            /// <summary>
            /// Quick spin is not refreshed here; the FastSpin setter pushes it to the panel
            /// instead.
            /// </summary>
            public void UpdateSettings(float musicVolume, float sfxVolume, int languageCode, bool vibrationOn)
            {
                if (panelControl == null)
                {
                    return;
                }
                panelControl.UpdateSettingValue(OptionType.ToggleBGM, musicVolume == 0 ? false : true);
                panelControl.UpdateSettingValue(OptionType.ToggleSFX, sfxVolume == 0 ? false : true);
                panelControl.UpdateSettingValue(OptionType.SelectLanguage, languageCode);
                panelControl.UpdateSettingValue(OptionType.ToggleVibration, vibrationOn);
            }

            public void SetCallbacks(Action<float> musicVolumeSettedCallback,
                Action<float> sfxVolumeSettedCallback, Action<bool> vibrationSettedCallback)
            {
                this.musicVolumeSettedCallback = musicVolumeSettedCallback;
                this.sfxVolumeSettedCallback = sfxVolumeSettedCallback;
                this.vibrationSettedCallback = vibrationSettedCallback;
            }

            private List<int> GetSupportedLanguages(LocaleType[] slotSupportedLanguage)
            {
                // Only four culture strings are mapped to LocaleType; any other configured string
                // is skipped, and configuration order is kept.
                string[] supportedLanguages = BriveMex.Configuration.CurrentSupportedLanguage;
                List<int> languageOutputs = new List<int>();

                for (int i = 0; i < supportedLanguages.Length; i++)
                {
                    switch (supportedLanguages[i])
                    {
                        case "en-us":
                            languageOutputs.Add((int)LocaleType.EN);
                            break;
                        case "zh-cn":
                            languageOutputs.Add((int)LocaleType.CN);
                            break;
                        case "th-th":
                            languageOutputs.Add((int)LocaleType.TH);
                            break;
                        case "vi-vn":
                            languageOutputs.Add((int)LocaleType.VN);
                            break;
                    }
                }

                // Walks backwards so RemoveAt doesn't shift entries not yet checked; configured
                // en-us, th-th and vi-vn with the slot supporting EN and VN leaves EN then VN.
                for (int i = languageOutputs.Count - 1; i >= 0; i--)
                {
                    bool supported = false;
                    for (int j = 0; j < slotSupportedLanguage.Length; j++)
                    {
                        if (languageOutputs[i] == (int)slotSupportedLanguage[j])
                        {
                            supported = true;
                            break;
                        }
                    }
                    if (!supported)
                        languageOutputs.RemoveAt(i);
                }

                return languageOutputs.ToList();
            }

            public void ShowSettingPanel()
            {
                panelControl.TogglePanel();
            }

            public bool FastSpin
            {
                get
                {
                    return fastSpin;
                }
                set
                {
                    // The panel is only updated on a real change, so assigning the current value
                    // sends nothing.
                    bool difference = (fastSpin != value);
                    fastSpin = value;
                    if (panelControl != null && difference)
                    {
                        panelControl.UpdateSettingValue(OptionType.ToggleQuickSpin, fastSpin);
                    }
                }
            }

            public void SetSettingOptionEnable(bool toEnable, params OptionType[] optionIdentifiers)
            {
                if (panelControl == null)
                {
                    return;
                }
                panelControl.SetOptionsEnable(toEnable, optionIdentifiers);
            }

            public void AttemptHide()
            {
                if (panelControl == null)
                {
                    return;
                }
                panelControl.AttemptHide();
            }

            private void UpdateBGMVolume(object parameter)
            {
                // The toggle maps to full or no volume, so turning music back on gives 1 even if
                // Setup saw 0.3.
                float musicVolume = (bool)parameter ? 1 : 0;
                Singleton<ValbeTiaGameManager>.Instance.SetMusicVolume(musicVolume);
                ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic = (bool)parameter;
                if (musicVolumeSettedCallback != null)
                    musicVolumeSettedCallback(musicVolume);
            }

            private void UpdateSFXVolume(object parameter)
            { 
                float sfxVolume = (bool)parameter ? 1 : 0;
                Singleton<ValbeTiaGameManager>.Instance.SetSfxVolume(sfxVolume);
                ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx = (bool)parameter;
                if (sfxVolumeSettedCallback != null)
                    sfxVolumeSettedCallback(sfxVolume);
            }

            private void UpdateQuickSpin(object parameter)
            {
                // Assigns the field rather than going through the FastSpin setter, so the change
                // isn't sent back to the panel that reported it; the event tells the rest of the
                // game.
                fastSpin = (bool)parameter;
                TriggerEvent(SlotMachineEvent.SettingPanel_FastSpinUpdated, fastSpin);
            }

            private void UpdateLanguageCode(object parameter)
            {
                Singleton<ValbeTiaGameManager>.Instance.ChangeLanguage((int)parameter);
            }

            private void UpdateVibration(object parameter)
            {
                // Vibration has no local state and reaches the caller only through this optional
                // callback.
                if (vibrationSettedCallback != null)
                    vibrationSettedCallback((bool)parameter);
            }
        }
    }
}
