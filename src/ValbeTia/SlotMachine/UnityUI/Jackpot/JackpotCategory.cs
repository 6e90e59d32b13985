using SimpleJSON;
using UnityEngine;

//jackpot server api return jp categories of 
//jpGrand
//jpMajor
//jpMini
//jpMinor   
//but it was front-end's convention to show
//GRAND, MAJOR, MINOR, MINI
//thus when updating with backend, we must make sure we swap with the value not name
namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    /// <summary>
    /// Values are explicit because display order (Grand, Major, Minor, Mini) differs from the
    /// server's order; map backend categories by these numbers, not by name.
    /// </summary>
    public enum JackpotCategory
    {
        Grand = 0,
        Major = 1,
        Minor = 2,
        Mini = 3,
    }
}
