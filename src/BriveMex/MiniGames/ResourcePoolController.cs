/*
 * Keeps named object pools under this GameObject. InitPool creates a pool once per name, and
 * GetObjectFromPool takes the next free object from it. ReturnObjectToPool sends an object back to
 * the pool named by its PoolableObject component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriveMex.MiniGames {
  public class ResourcePoolController : MonoBehaviour {
    Dictionary<string, Pool> poolDict = new Dictionary<string, Pool> ();

    public void InitPool(string poolName, GameObject _prefab, int size, PoolInflationType type = PoolInflationType.DOUBLE) {
			// A repeated name keeps the existing pool, and the new prefab, size and growth type
			// are ignored.
			if (poolDict.ContainsKey (poolName)) {
				return;
			}

			poolDict [poolName] = new Pool (poolName, _prefab, gameObject, size, type);
		}

		/// <summary>
		/// Returns null when no pool has that name.
		/// </summary>
		public GameObject GetObjectFromPool(string poolName, bool autoActive = true, int autoCreate = 0) {
			GameObject trans = null;

			if (poolDict.ContainsKey (poolName)) {
				Pool _pool = poolDict [poolName];

  			trans = _pool.NextAvailableObject (autoActive);
			}

			return trans;
		}

		public void RemoveObjectFromPool(string poolName) {
			if (poolDict.ContainsKey (poolName)) {
				poolDict [poolName].DestroyThisPool ();
				poolDict.Remove (poolName);
			}
		}

		public void ReturnObjectToPool(GameObject go) {
			// An object with no PoolableObject, or whose pool has been removed, is left as it is.
			PoolableObject po = go.GetComponent<PoolableObject> ();
			if (po == null) {
				return;
			}

			Pool _pool = null;
			if (poolDict.TryGetValue (po.poolName, out _pool)) {
				_pool.ReturnObjectToPool (po);
			}
		}

    public void ReturnTransformToPool(Transform t) {
      if (t == null) {
        return;
      }

      ReturnObjectToPool(t.gameObject);
    }
  }
}
