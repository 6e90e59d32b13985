// Missing own class (BriveMex): one named pool of prefab copies, written from its callers (the two ResourcePoolControllers).
using System.Collections.Generic;
using UnityEngine;

namespace BriveMex
{
    /// <summary>
    /// Copies of one prefab kept under a parent object. A copy is handed out by NextAvailableObject
    /// and comes back through ReturnObjectToPool; when none is free the pool grows by one
    /// (INCREMENT) or to twice its size (DOUBLE).
    /// </summary>
    public class Pool
    {
        private string poolName;
        private GameObject prefab;
        private GameObject parent;
        private PoolInflationType inflationType;
        private int totalCount;
        private Stack<PoolableObject> available = new Stack<PoolableObject>();
        private List<PoolableObject> all = new List<PoolableObject>();

        public Pool(string _poolName, GameObject _prefab, GameObject _parent, int _initialCount, PoolInflationType _type)
        {
            poolName = _poolName;
            prefab = _prefab;
            parent = _parent;
            inflationType = _type;

            AddObjects(Mathf.Max(_initialCount, 1));
        }

        public GameObject NextAvailableObject(bool _autoActive)
        {
            if (available.Count == 0)
            {
                AddObjects(inflationType == PoolInflationType.DOUBLE ? Mathf.Max(totalCount, 1) : 1);
            }

            PoolableObject po = available.Pop();
            po.isPooled = false;
            if (_autoActive)
            {
                po.EnableBehaviour(true);
            }
            return po.gameObject;
        }

        public void ReturnObjectToPool(PoolableObject _po)
        {
            if (_po == null || _po.isPooled || _po.poolName != poolName)
            {
                return;
            }
            _po.isPooled = true;
            _po.EnableBehaviour(false);
            _po.transform.SetParent(parent.transform, false);
            available.Push(_po);
        }

        public void DestroyThisPool()
        {
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i] != null)
                {
                    Object.Destroy(all[i].gameObject);
                }
            }
            all.Clear();
            available.Clear();
            totalCount = 0;
        }

        private void AddObjects(int _count)
        {
            for (int i = 0; i < _count; i++)
            {
                GameObject go = Object.Instantiate(prefab, parent.transform);
                go.name = prefab.name + "_" + totalCount;
                PoolableObject po = go.GetComponent<PoolableObject>();
                if (po == null)
                {
                    po = go.AddComponent<PoolableObject>();
                }
                po.poolName = poolName;
                po.isPooled = true;
                po.EnableBehaviour(false);
                available.Push(po);
                all.Add(po);
                totalCount++;
            }
        }
    }
}
