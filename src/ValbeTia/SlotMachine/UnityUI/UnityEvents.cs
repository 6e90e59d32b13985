/*
 * Declares concrete subclasses of the generic UnityEvent, one for each payload type the slot
 * machine UI passes around: numbers, arrays, reel symbol collections, vectors, a color, a bool and
 * a string. A listener can then receive a typed argument instead of parsing one.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Each subclass is marked Serializable so Unity can store it as a field value.
    /// </summary>
    [Serializable]
    public class IntEvent : UnityEvent<int> { }

    [Serializable]
    public class LongEvent : UnityEvent<System.Int64> { }

    [Serializable]
    public class FloatEvent : UnityEvent<float> { }

    [Serializable]
    public class IntArrayEvent : UnityEvent<int[]> { }

    /// <summary>
    /// Carries a loosely typed argument array, so sender and listener must agree on which element
    /// is at which position and of which type.
    /// </summary>
    [Serializable]
    public class CustomParametersEvent : UnityEvent<object[]> { }

    [Serializable]
    public class SymbolObjectsEvent : UnityEvent<ReelObjectSymbol[]> { }

    [Serializable]
    public class SymbolObjectsListEvent : UnityEvent<List<ReelObjectSymbol>> { }

    [Serializable]
    public class Vector3Event : UnityEvent<UnityEngine.Vector3> { }

    [Serializable]
    public class Vector3ListEvent : UnityEvent<List<UnityEngine.Vector3>> { }

    [Serializable]
    public class Vector3ArrayEvent : UnityEvent<UnityEngine.Vector3[]> { }

    [Serializable]
    public class ColorEvent : UnityEvent<UnityEngine.Color> { }

    [Serializable]
    public class BoolEvent : UnityEvent<bool> { }

    [Serializable]
    public class StringEvent : UnityEvent<string> { }
}
