/*
 * Keeps named object pools on this GameObject: each name maps to one Pool built from a prefab and
 * a size, objects are handed out by name, and they are routed back by the pool name stored on
 * their PoolableObject component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriveMex
{
    public class ResourcePoolController : MonoBehaviour
    {
        Dictionary<string, Pool> poolDict = new Dictionary<string, Pool>();

        public void InitPool(string poolName, GameObject _prefab, int size, PoolInflationType type = PoolInflationType.DOUBLE)
        {
            // An existing name is kept as it is, so a second InitPool with a different prefab or
            // size has no effect.
            if (poolDict.ContainsKey(poolName))
                return;

            poolDict[poolName] = new Pool(poolName, _prefab, this.gameObject, size, type);
        }

        public GameObject GetObjectFromPool(string poolName, bool autoActive = true, int autoCreate = 0)
        {
            GameObject result = null;

            // An unknown name gives null.
            if (poolDict.ContainsKey(poolName))
            {
                Pool pool = poolDict[poolName];
                result = pool.NextAvailableObject(autoActive);
            }
            return result;
        }

        public void RemoveObjectFromPool(string poolName)
        {
            if (poolDict.ContainsKey(poolName))
            {
                // The pool is destroyed before its entry is dropped, so later returns for that
                // name are ignored.
                poolDict[poolName].DestroyThisPool();
                poolDict.Remove(poolName);
            }
        }

        public void ReturnObjectToPool(GameObject go)
        {
            PoolableObject po = go.GetComponent<PoolableObject>();
            // Objects without a PoolableObject, or whose pool is no longer registered, are left
            // untouched.
            if (po==null)
            {
                return;
            }
            Pool pool = null;
            if (poolDict.TryGetValue(po.poolName, out pool))
            {
                pool.ReturnObjectToPool(po);
            }
        }

        public void ReturnTransformToPool(Transform t)
        {
            if (t == null)
                return;

            ReturnObjectToPool(t.gameObject);
        }
    }
}
