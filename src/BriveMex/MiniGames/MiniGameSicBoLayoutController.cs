/*
 * Lays out result items on a fixed grid of local positions, using pooled copies of per-variant
 * prefabs. Awake creates the pools and precomputes the grid, so it has to run before
 * PopulateLayout. Each populate call returns the previous items to the pool and turns the item
 * data into (row, column) targets using the arrangement that layOutType selects. It then takes one
 * pooled object per target, labels it with the item's value and places it. AddItem keeps a running
 * list in tempItemDatas and redraws the whole layout from that list on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.MiniGames;

namespace BriveMex.MiniGames
{
    public class MiniGameSicBoLayoutController : MonoBehaviour
    {
        [SerializeField] LayoutType layOutType;

        /// <summary>
        /// Grid size in rows and columns; together they cap how many items one layout can show.
        /// </summary>
        [SerializeField] int rowCount;
        [SerializeField] int colCount;
        /// <summary>
        /// Spacing between neighbouring grid points, in this object's local units.
        /// </summary>
        [SerializeField] float itemDistance;
        /// <summary>
        /// Maps each variant id to a prefab; the prefab's name doubles as its pool key.
        /// </summary>
        [SerializeField] ItemVariantProperties[] itemVariantPropertieses;
        [SerializeField] bool highLightLastItem;

        /// <summary>
        /// Local position of each grid cell, indexed [row, column]; filled once in Awake.
        /// </summary>
        Vector2[,] pointPositions;
        /// <summary>
        /// Objects currently on screen, kept so the next populate can hand them back to the pool.
        /// </summary>
        List<GameObject> generatedItems;
        [SerializeField] ResourcePoolController poolControl;

        [System.Serializable]
        public class ItemVariantProperties
        {
            public int itemVariantId;
            public GameObject prefab;
        }

        [System.Serializable]
        public class ItemData
        {
            public int itemId;
            public int value;
            public int itemVariant;

            public ItemData(int itemId, int value, int itemVariant)
            {
                this.itemId = itemId;
                this.value = value;
                this.itemVariant = itemVariant;
            }
        }

        /// <summary>
        /// Pairs one item with its grid target; targetPoint.x holds the row and targetPoint.y the
        /// column, not screen coordinates.
        /// </summary>
        public class ItemGenerationProperties
        {
            public ItemData itemData;
            public Vector2 targetPoint;

            public ItemGenerationProperties(ItemData itemData, Vector2 targetPoint)
            {
                this.itemData = itemData;
                this.targetPoint = targetPoint;
            }
        }

        /// <summary>
        /// Accumulated data that AddItem appends to and redraws from.
        /// </summary>
        List<ItemData> tempItemDatas;

        public enum LayoutType
        {
            Standard_RowThenCol,
            BillByColor
        }

        private void Awake()
        {
            // Pools are created only for the first two variant entries, keyed by prefab name and
            // starting at 100 objects each, so the array must hold at least two entries.
            poolControl.InitPool(itemVariantPropertieses[0].prefab.name, itemVariantPropertieses[0].prefab, 100, PoolInflationType.DOUBLE);
            poolControl.InitPool(itemVariantPropertieses[1].prefab.name, itemVariantPropertieses[1].prefab, 100, PoolInflationType.DOUBLE);

            for (int i = 0; i < itemVariantPropertieses.Length; i++)
            {
                // The source prefabs are set inactive; GenerateItem explicitly activates each
                // object it takes from the pool.
                itemVariantPropertieses[i].prefab.SetActive(false);
            }

            generatedItems = new List<GameObject>();
            tempItemDatas = new List<ItemData>();

            CapturePointPositions();
        }

        private void CapturePointPositions()
        {
            pointPositions = new Vector2[rowCount, colCount];

            // Example: rowCount 6, colCount 4 and itemDistance 10 give a start of (-20, 30), so
            // cell [y, x] sits at (-20 + 10x, 30 - 10y): rows run downward and columns to the
            // right.
            Vector2 startPoint = new Vector2(colCount * itemDistance / -2, rowCount * itemDistance / 2);

            for (int y = 0; y < rowCount; y++)
            {
                for (int x = 0; x < colCount; x++)
                {
                    pointPositions[y, x] = startPoint + new Vector2(x * itemDistance, y * -itemDistance);
                }
            }
        }

        public void PopulateLayout(ItemData[] itemDatas)
        {
            // Previous items go back to the pool first, so every call rebuilds the layout from the
            // full data it is given.
            ClearGeneratedItems();

            List<ItemGenerationProperties> propertieses = null;
            if (layOutType == LayoutType.BillByColor)
            {
                propertieses = ArrangeItemByBillByColor(itemDatas);
            }
            else if (layOutType == LayoutType.Standard_RowThenCol)
            {
                propertieses = ArrangeItemByStandardRowThenCol(itemDatas);
            }
            else
            {
                Debug.LogError("No item arrangement method found!");
            }

            if (propertieses != null)
            {
                for (int i = 0; i < propertieses.Count; i++)
                {
                    GenerateItem(propertieses[i]);
                }

                // Only the last generated object is highlighted, and only when it carries a
                // ResultBallTaiXiu.
                if (highLightLastItem && generatedItems.Count > 0)
                {
                    ResultBallTaiXiu ball = generatedItems[generatedItems.Count - 1].GetComponent<ResultBallTaiXiu>();
                    if (ball != null)
                    {
                        ball.HighLight();
                    }
                }
            }
        }

        public void AddItem(int diceSum, int variant)
        {
            // The item id is always 0 here; only the value and the variant matter to layout and
            // labels.
            tempItemDatas.Add(new ItemData(0, diceSum, variant));
            PopulateLayout(tempItemDatas.ToArray());
        }

        public void ClearItemData()
        {
            // Only the data is reset; items on screen stay until the next PopulateLayout call.
            tempItemDatas = new List<ItemData>();
        }

        /// <summary>
        /// Stacks each run of same-variant items down one column, and a variant change starts a new
        /// column at row 0. When the cell below is taken or past the last row, the item stays on
        /// the current row and moves right instead. Example with rowCount 3 and four items of one
        /// variant: (0,0), (1,0), (2,0); for the fourth, row 3 is out of range and
        /// IsVerticallyBlocked returns 3, so offset = 3 - (3 - 1) = 1 and it lands at (2,1), with a
        /// fifth at (2,2).
        /// </summary>
        private List<ItemGenerationProperties> ArrangeItemByBillByColor(ItemData[] itemDatas)
        {
            List<ItemGenerationProperties> propertieses = new List<ItemGenerationProperties>();
            int currentColor = -1;
            int currentRow = 0;
            int currentCol = -1;
            int currenConsecutiveItems = 0;

            for (int i = 0; i < itemDatas.Length; i++)
            {
                ItemData currentData = itemDatas[i];
                Vector2 targetPoint;
                int verticalOffset = 0;

                if (currentData.itemVariant != currentColor)
                {
                    currentColor = currentData.itemVariant;
                    currentCol++;
                    currentRow = 0;
                    currenConsecutiveItems = 0;

                    // Only row 0 is checked, because a new column always starts at the top.
                    while (GenerationPropertiesPointOccupied(propertieses, currentRow, currentCol))
                    {
                        currentCol++;
                    }
                }
                else if (currentData.itemVariant == currentColor)
                {
                    currenConsecutiveItems++;
                    // targetRow is at least 1 here, so a zero result can only mean the cell below
                    // is free.
                    int blockResult = IsVerticallyBlocked(propertieses, currentRow + 1, currentCol);
                    if (blockResult != 0 )
                    {
                        // currentRow and currentCol stay put, so each further item of the run
                        // shifts one more column right along the same row.
                        verticalOffset = currenConsecutiveItems - (blockResult - 1);
                    }
                    else
                    {
                        currentRow++;
                    }
                }

                targetPoint = new Vector2(currentRow, currentCol + verticalOffset);

                propertieses.Add(new ItemGenerationProperties(currentData, targetPoint));
            }

            // Columns past the grid width are trimmed afterwards, keeping the newest columns
            // visible.
            CropColGenerationProperties(propertieses);

            return propertieses;
        }

        /// <summary>
        /// Fills each column top to bottom before moving right, after keeping only the newest
        /// rowCount * colCount items. Example with rowCount 6: items 0 to 5 take column 0 and item
        /// 6 goes to (0,1).
        /// </summary>
        private List<ItemGenerationProperties> ArrangeItemByStandardRowThenCol(ItemData[] itemDatas)
        {
            List<ItemGenerationProperties> propertieses = new List<ItemGenerationProperties>();
            // Starts at -1 so the first increment puts the first item on row 0.
            int row = -1;
            int col = 0;
            List<ItemData> unfilteredData = new List<ItemData>(itemDatas);
            unfilteredData = CropOlderGenerationProperties(unfilteredData);
            for (int i = 0; i < unfilteredData.Count; i++)
            {
                row += 1;
                if (row >= rowCount)
                {
                    row = 0;
                    col += 1;
                }

                Vector2 targetPoint = new Vector2(row, col);

                propertieses.Add(new ItemGenerationProperties(unfilteredData[i], targetPoint));
            }

            return propertieses;
        }

        /// <summary>
        /// Returns rowCount when targetRow is past the last row, the occupied row when the cell is
        /// taken, and 0 when it is free.
        /// </summary>
        private int IsVerticallyBlocked(List<ItemGenerationProperties> datas, int targetRow, int targetCol)
        {
            if (targetRow >= rowCount)
            {
                return rowCount;
            }

            for (int i = 0; i < datas.Count; i++)
            {
                ItemGenerationProperties currentData = datas[i];
                if (currentData.targetPoint.y == targetCol && currentData.targetPoint.x == targetRow)
                {
                    return (int)currentData.targetPoint.x;
                }
            }

            return 0;
        }

        /// <summary>
        /// Keeps the last maxItemCount entries in order; on a 6 by 4 grid with 30 entries, indices
        /// 6 to 29 remain.
        /// </summary>
        private List<ItemData> CropOlderGenerationProperties(List<ItemData> unfilterdPropertieses)
        {
            int maxItemCount = rowCount * colCount;
            if (unfilterdPropertieses.Count <= maxItemCount)
            {
                return unfilterdPropertieses;
            }

            List<ItemData> propertieses = new List<ItemData>();

            for (int i = unfilterdPropertieses.Count - maxItemCount; i < unfilterdPropertieses.Count; i++)
            {
                propertieses.Add(unfilterdPropertieses[i]);
            }

            return propertieses;
        }

        /// <summary>
        /// Works in place. When the highest column index reaches colCount, the leftmost columns are
        /// dropped and the rest are shifted so the highest column lands on colCount - 1. Example:
        /// colCount 4 and highest column 5 give removeCount 2, so columns 0 and 1 are removed and
        /// columns 2 to 5 become 0 to 3.
        /// </summary>
        private void CropColGenerationProperties(List<ItemGenerationProperties> unfilterdPropertieses)
        {
            int maxColCount = 0;
            for (int i = 0; i < unfilterdPropertieses.Count; i++)
            {
                var item = unfilterdPropertieses[i];
                if (item.targetPoint.y > maxColCount)
                {
                    maxColCount = (int)item.targetPoint.y;
                }
            }

            if (maxColCount >= colCount)
            {
                int removeCount = (maxColCount - colCount) + 1;
                // Walks backwards so that RemoveAt does not shift entries that are still to be
                // visited.
                for (int i = unfilterdPropertieses.Count - 1; i >= 0; i--)
                {
                    var item = unfilterdPropertieses[i];
                    if (item.targetPoint.y < removeCount)
                    {
                        unfilterdPropertieses.RemoveAt(i);
                    }
                    else
                    {
                        // ItemGenerationProperties is a class, so replacing targetPoint through
                        // item updates the entry held in the list.
                        item.targetPoint = new Vector2(item.targetPoint.x, item.targetPoint.y - removeCount);
                    }
                }
            }
        }    

        private bool GenerationPropertiesPointOccupied(List<ItemGenerationProperties> propertieses, int targetRow, int targetCol)
        {
            for (int i = 0; i < propertieses.Count; i++)
            {
                ItemGenerationProperties currentProperty = propertieses[i];

                if (currentProperty.targetPoint.x == targetRow && currentProperty.targetPoint.y == targetCol)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first entry whose id matches. With no match it logs an error and returns
        /// null, and GenerateItem reads a name from the result without a check, so an unmatched
        /// variant throws there.
        /// </summary>
        private GameObject GetItemVariantPrefab(int id)
        {
            for (int i = 0; i < itemVariantPropertieses.Length; i++)
            {
                if (itemVariantPropertieses[i].itemVariantId == id)
                {
                    return itemVariantPropertieses[i].prefab.gameObject;
                }
            }
            Debug.LogError("missing item prefab reference!");
            return null;
        }

        private void GenerateItem(ItemGenerationProperties generateProperties)
        {
            // The pool key is the prefab's name, the same key that Awake passed to InitPool.
            GameObject go = poolControl.GetObjectFromPool(GetItemVariantPrefab(generateProperties.itemData.itemVariant).name);
            go.SetActive(true);
            go.transform.SetParent(transform);
            // SetParent keeps world scale by default, so the local scale is reset to one after
            // reparenting.
            go.transform.localScale = Vector3.one;

            generatedItems.Add(go);

            Text textItem = go.GetComponentInChildren<Text>();
            if (textItem != null)
            {
                textItem.text = generateProperties.itemData.value.ToString();
            }

            // targetPoint.x is the row and .y the column, matching the [row, column] order of
            // pointPositions; a target outside the grid throws here.
            go.transform.localPosition = pointPositions[(int)generateProperties.targetPoint.x, (int)generateProperties.targetPoint.y];

            ResultBallTaiXiu ball = go.GetComponent<ResultBallTaiXiu>();
            if (ball != null)
            {
                ball.Reset();
            }
        }

        private void ClearGeneratedItems()
        {
            // Guards against calls made before Awake has created the list.
            if (generatedItems == null)
            {
                return;
            }

            for (int i = 0; i < generatedItems.Count; i++)
            {
                poolControl.ReturnObjectToPool(generatedItems[i]);
            }

            generatedItems.Clear();
        }
    }
}
