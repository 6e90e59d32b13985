/*
 * Finds the scene's drop-down spin manager on first access and caches it. While none is found,
 * each access searches again.
 */
using UnityEngine;

public class SM_DropDownSpinManager : ValbeTia.SlotMachine.DropDownSpinManager
{
    static SM_DropDownSpinManager instance;
    public static SM_DropDownSpinManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SM_DropDownSpinManager)) as SM_DropDownSpinManager;
            return instance;
        }
    }
}
