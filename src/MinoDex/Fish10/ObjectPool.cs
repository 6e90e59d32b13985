/*
 * Reuses instances of one prefab instead of creating and destroying them. A pooled object counts
 * as in use while active and as free while inactive. Init fills the pool with initialCount
 * inactive copies under holder, either in Awake or on the first public call made before it.
 * Acquire activates the first free copy and creates a new one when none is free. Dispose and
 * DisposeAll deactivate copies, move them back under holder and call OnDisposed on an IPoolable
 * component. Acquire also hands that component this pool's Dispose so the object can return
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class ObjectPool : MonoBehaviour
    {
        // data
        [SerializeField]
        private GameObject prefab;
        [SerializeField]
        private int initialCount = 10;
        [SerializeField]
        private Transform holder;

        /// <summary>
        /// Set inside Init so that the pool is built only once, whichever entry point runs first.
        /// </summary>
        private bool initedFlag;

        /// <summary>
        /// Holds every instance this pool ever created, in use or not. The pool never shrinks.
        /// </summary>
        private List<GameObject> pool;

        // methods
        private void Awake()
        {
            this.Init();
        }

        // get an object from pool if any are availabe.
        public GameObject Acquire()
        {
            if (!this.initedFlag)
            {
                this.Init();
            }

            // A linear scan returns the first inactive copy. For example, with 10 created and the
            // first 3 active, index 3 is returned.
            for (int i = 0; i < this.pool.Count; ++i)
            {
                if (!this.pool[i].activeSelf)
                {
                    this.pool[i].SetActive(true);

                    // The IPoolable receives Dispose as its callback, so it can hand itself back
                    // later.
                    this.NotifyAcquired(this.pool[i]);

                    return this.pool[i];
                }
            }

            // if reach here then none is avaliable, instantiate new one
            var obj = InstantiateObject();
            // InstantiateObject has already added the new copy to the pool as inactive, so it is
            // activated here. The pool grows by one each time every copy is in use.
            obj.SetActive(true);

            this.NotifyAcquired(obj);

            return obj;
        }

        // gets all activatedObjects
        public List<GameObject> GetAllActivatedObjects()
        {
            var activatedObjects = new List<GameObject>();

            // The pool is null before Init, which this method does not trigger, so an empty list
            // is returned.
            if (this.pool == null) { return activatedObjects; }

            for (int i = 0; i < this.pool.Count; ++i)
            {
                if (this.pool[i].activeSelf)
                {
                    activatedObjects.Add(this.pool[i]);
                }
            }
            return activatedObjects;
        }

        // dispose the passed in object and put it back to pool, will only put pool one by one if manually called
        public void Dispose(GameObject targetObject)
        {
            if (!this.initedFlag)
            {
                this.Init();
            }

            // Only copies created by this pool match. Any other object is left untouched and stays
            // active.
            for (int i = 0; i < this.pool.Count; ++i)
            {
                if (targetObject == this.pool[i])
                {
                    // Deactivating marks the copy free. Reparenting returns it under holder in
                    // case a user moved it elsewhere.
                    targetObject.SetActive(false);
                    targetObject.transform.SetParent(this.holder);

                    this.NotifyDispose(targetObject);

                    break;
                }
            }
        }

        public void DisposeAll()
        {
            if (!this.initedFlag)
            {
                this.Init();
            }

            for (int i = 0; i < this.pool.Count; ++i)
            {
                // Only active copies are handled, so copies that are already free do not get
                // OnDisposed a second time.
                if (this.pool[i].activeSelf)
                {
                    this.pool[i].SetActive(false);
                    this.pool[i].transform.SetParent(this.holder);

                    this.NotifyDispose(this.pool[i]);
                }
            }
        }

        // prep containers, produce initial objects
        private void Init()
        {
            if (this.initedFlag) { return; }

            this.initedFlag = true;

            // check to see if prefab is assigned
            if (this.prefab == null)
            {
                Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", this.gameObject.name, "Init", "prefab", "please assign prefab!"));
            }

            this.pool = new List<GameObject>();

            // produce initial set
            for (int i = 0; i < this.initialCount; ++i)
            {
                InstantiateObject();
            }
        }

        private GameObject InstantiateObject()
        {
            // SetParent keeps the world position, so a new copy keeps the prefab's position values
            // as world coordinates under holder.
            var obj = Instantiate<GameObject>(this.prefab);
            this.pool.Add(obj);
            obj.transform.SetParent(this.holder);
            obj.SetActive(false);
            return obj;
        }

        private void NotifyDispose(GameObject targetObject)
        {
            // GetComponent finds the first IPoolable on the object, and only that component is
            // notified.
            if (targetObject.GetComponent<IPoolable>() != null)
            {
                targetObject.GetComponent<IPoolable>().OnDisposed();
            }
        }

        private void NotifyAcquired(GameObject targetObject)
        {
            if (targetObject.GetComponent<IPoolable>() != null)
            {
                targetObject.GetComponent<IPoolable>().OnAcquired(this.Dispose);
            }
        }
    }
}
