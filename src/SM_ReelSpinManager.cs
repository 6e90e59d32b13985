// Project class (was missing): the root wrapper of the spin manager that the older rooms' scenes and bonus games name (as SM_DropDownSpinManager wraps DropDownSpinManager).
using UnityEngine;

public class SM_ReelSpinManager : ValbeTia.SlotMachine.ReelSpinManager
{
    static SM_ReelSpinManager instance;

    /// <summary>
    /// Lazily finds the first SM_ReelSpinManager in the scene and caches it.
    /// </summary>
    public static SM_ReelSpinManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SM_ReelSpinManager)) as SM_ReelSpinManager;
            return instance;
        }
    }
}
