/*
 * Declares a spinning wheel's option bits and its three run states: idle, spinning and finished.
 */
using System; using System.Collections; using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    /// <summary>
    /// Members past SWF_None are single bits, from 1 &lt;&lt; 0 up to Holder6 at 1 &lt;&lt; 7, so
    /// they combine by bitwise or: SWF_RandomBlades | SWF_ClockWise is 1 + 8 = 9.
    /// </summary>
    public enum ESpinningWheelFlags
    {
        SWF_None                    = 0
    ,   SWF_RandomBlades            = 1 << 0
    ,   SWF_PreloadBlades           = 1 << 1
    ,   SWF_DontAllowDefaultBlade   = 1 << 2
    ,   SWF_ClockWise               = 1 << 3

    ,   Holder3                     = 1 << 4
    ,   Holder4                     = 1 << 5
    ,   Holder5                     = 1 << 6
    ,   Holder6                     = 1 << 7
    }

    public enum ESpinningWheelState
    {
        SWS_Idle                    = 0
    ,   SWS_Spinning                = 1
    ,   SWS_FinishSpinning          = 2
    }
}
