using System; using System.Collections; using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Highlight is pinned at 0 and the rest count up from it, so inserting a member renumbers all
    /// later states.
    /// </summary>
    public enum ReelSymbolState
    {
        Highlight               = 0     //highlight  <--> lowlight loop
    ,   Idle                            //lowlight only
    ,   OnReveal                        //play symbol reveal only once
    ,   Dormant
    ,   Activate                        //play symbol on trigger only once
    ,   RevealOnCrucialReel             //while stop-spinning, lowlight first, and then highlight
    ,   PreColossal                     //play pre colossal highlight once (played during spinning)
    ,   PrePresent                      //play pre present highlight loop (played during spinning)
    ,   Spining                         //play spining loop (launched at spin button clicking)
    ,   ExitSpin                        //play exit-spin once (vanish-show loop while stop-spinning)
    ,   WinLineOn                       //play device only once
    ,   WinLineOff                      
    ,   StartSpin                       //idle during reel starts to spin

    //for normal cell size changing  v2
    ,   Generated                       //as a new cell generated
    ,   Destroyed                       //as a cell will be destroyed
    }
}
