/*
 * Lets an object react when it is acquired, receiving a callback that takes a GameObject, and when
 * it is disposed.
 */
namespace MinoDex.Fish10
{
    using UnityEngine;
    using System;

    public interface IPoolable
    {
        void OnAcquired(System.Action<GameObject> disposeAction);
        void OnDisposed();
    }
}
