/*
 * Keeps a pooled net effect alive for aliveTime seconds after Setup and then hands it to the
 * dispose callback. OnAcquired and OnDisposed stop any pending timer, so a reused instance is not
 * released by an earlier timer.
 */
using System.Collections;
using System;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class NetBehavior : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private float aliveTime;
        [SerializeField]
        private GameObject netObject;
        [SerializeField]
        private bool randomRotateOnNetObject;
        private Action<NetBehavior> disposeCallback;
        
        private Coroutine disposeCR;

        public void Setup(Quaternion rotation,Action<NetBehavior> disposeCallback)
        {
            this.disposeCallback = disposeCallback;
            if (disposeCR != null)
                StopCoroutine(disposeCR);
            disposeCR = StartCoroutine(ExecuteDispose());
            // With random rotation the net gets a whole-degree Z angle from 0 to 359, since the
            // integer Range excludes its upper bound; otherwise it takes the given world rotation.
            if (randomRotateOnNetObject && netObject != null)
                netObject.transform.localEulerAngles = new Vector3(0,0,UnityEngine.Random.Range(0,360));
            else
                netObject.transform.rotation = rotation;
        }

        public void OnAcquired(Action<GameObject> disposeAction)
        {
            if (disposeCR != null)
                StopCoroutine(disposeCR);
        }

        public void OnDisposed()
        {
            if (disposeCR != null)
                StopCoroutine(disposeCR);
        }

        private IEnumerator ExecuteDispose()
        {
            yield return new WaitForSeconds(aliveTime);
            if (disposeCallback != null)
                disposeCallback(this);
        }
    }
}
