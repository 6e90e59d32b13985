/*
 * Keeps a list of dropdown menus so that at most one is open at a time. When a registered menu
 * opens and calls NotifyOn, every other member is hidden. Registration ignores duplicates and
 * unregistration ignores unknown menus. A menu that is not registered makes NotifyOn throw.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace BriveMex.Utils
{
    public class DropdownMenuGroup : MonoBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;

        // Constraint the behaviour of only 1 dropdown menu maximum at a time
        //https://docs.unity3d.com/ScriptReference/UI.Toggle.html

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        /// <summary>
        /// Menus join through RegisterMenu, which DropdownMenuBehaviour.RegisterGroup calls.
        /// </summary>
        List<DropdownMenuBehaviour> dropDownMenus = new List<DropdownMenuBehaviour>();

        #region internal logic
        /// <summary>
        /// Validate if the group contain any of it's menu = _menu
        /// </summary>
        /// <param name="_menu"></param>
        private void ValidateIsInGroup(DropdownMenuBehaviour _menu)
        {
            // A null menu, or one that was never registered, throws ArgumentException, so the
            // group never closes menus for an outsider.
            if (_menu == null || !dropDownMenus.Contains(_menu))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", _menu, this));
        }

        /// <summary>
        /// Hides every member except the one that just opened. Hiding a menu that is already closed
        /// does nothing.
        /// </summary>
        public void NotifyOn(DropdownMenuBehaviour _menu)
        {
            ValidateIsInGroup(_menu);

            for (int i = 0; i < dropDownMenus.Count; i++)
            {
                if (dropDownMenus[i] == _menu)
                    continue;

                dropDownMenus[i].HideDropDown();
            }
        }
        #endregion

        #region public methods  
        public void UnregisterMenu(DropdownMenuBehaviour _menu)
        {
            if (dropDownMenus.Contains(_menu))
                dropDownMenus.Remove(_menu);
        }

        public void RegisterMenu(DropdownMenuBehaviour _menu)
        {
            if (!dropDownMenus.Contains(_menu))
                dropDownMenus.Add(_menu);          
        }

        public bool AnyTogglesOn()
        {
            // Find returns null when no member is open, so this is false for an empty group.
            return dropDownMenus.Find(x => x.IsOpened) != null;
        }

        /// <summary>
        /// Where is deferred, so the result reflects which menus are open at the time it is
        /// enumerated, not when it is called.
        /// </summary>
        public IEnumerable<DropdownMenuBehaviour> ActiveMenus()
        {
            return dropDownMenus.Where(x => x.IsOpened);
        }

        /// <summary>
        /// Hides every member. The switch-off setting is raised for the loop and then restored to
        /// its earlier value.
        /// </summary>
        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;

            for (int i = 0; i < dropDownMenus.Count; i++)
                dropDownMenus[i].HideDropDown();

            m_AllowSwitchOff = oldAllowSwitchOff;
        }
        #endregion
    }
}
