/*
 * A UnityEvent with an int argument, made serializable so it can be wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    [Serializable]
    public class IntEvent : UnityEvent<int>
    { }
}
