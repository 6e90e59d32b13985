/*
 * A pooled object that returns itself to its pool lifeTime seconds after each acquire. It stores
 * the dispose callback handed over by the pool and starts a timer. With a lifeTime of zero or
 * less, no timer starts, so the object stays out until it is disposed some other way.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class SelfDisposePoolObject : MonoBehaviour, IPoolable
    {
        private Action<GameObject> disposeAction;
        [SerializeField]
        private float lifeTime = 2f;

        public void OnAcquired(Action<GameObject> disposeAction)
        {
            this.disposeAction = disposeAction;

            // if 0 or negative, never die
            if (this.lifeTime > 0)
            {
                // Deactivating the GameObject stops its coroutines, so an earlier manual Dispose
                // cancels this pending timer.
                this.StartCoroutine(this.ExecuteDispose());
            }
        }

        public void OnDisposed()
        {
        }

        private IEnumerator ExecuteDispose()
        {
            yield return new WaitForSeconds(this.lifeTime);

            if (this.disposeAction != null)
            {
                this.disposeAction(this.gameObject);
            }
        }
    }
}
