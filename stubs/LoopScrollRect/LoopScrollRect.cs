// Stand-in for LoopScrollRect (qiankanglai): a ScrollRect that builds one cell a data index from its prefab source and sends each cell "ScrollCellIndex"(index).
// Cells are not recycled while scrolling here: RefillCells builds the cells from the offset to totalCount.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName = "";
        public int poolSize = 5;
        public GameObject prefab;

        public virtual GameObject GetObject()
        {
            GameObject source = prefab;
            if (source == null) source = Resources.Load<GameObject>(prefabName);
            return source == null ? new GameObject(prefabName) : Object.Instantiate(source);
        }

        public virtual void ReturnObject(Transform go)
        {
            Object.Destroy(go.gameObject);
        }
    }

    public abstract class LoopScrollRect : ScrollRect
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        public int totalCount;
        public bool reverseDirection;

        readonly List<Transform> cells = new List<Transform>();
        int itemTypeStart;

        public int ItemTypeStart { get { return itemTypeStart; } }

        public void ClearCells()
        {
            foreach (Transform t in cells)
            {
                if (t != null) prefabSource.ReturnObject(t);
            }
            cells.Clear();
            itemTypeStart = 0;
        }

        public void RefillCells(int offset = 0)
        {
            ClearCells();
            if (content == null) return;
            itemTypeStart = Mathf.Max(0, offset);
            for (int i = itemTypeStart; i < totalCount; i++)
            {
                GameObject cell = prefabSource.GetObject();
                cell.transform.SetParent(content, false);
                cells.Add(cell.transform);
                cell.SendMessage("ScrollCellIndex", i, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void RefreshCells()
        {
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i] != null) cells[i].SendMessage("ScrollCellIndex", itemTypeStart + i, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect
    {
    }

    public class LoopHorizontalScrollRect : LoopScrollRect
    {
    }
}
