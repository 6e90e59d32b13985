/*
 * Names the setting panel's node kinds and its five options: BGM, SFX, quick spin, language and
 * vibration.
 */
using System; using System.Collections; using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Setting
{
    public enum NodeType
    {
        Toggle,
        ToggleGroup
    }

    public enum OptionType
    {
        ToggleBGM,
        ToggleSFX,
        ToggleQuickSpin,
        SelectLanguage,
        ToggleVibration,
    }
}
