/*
 * Builds a grid of reel columns under parent from a symbol prefab and lays it out. Generate
 * removes all of parent's children, then creates numCol column objects named Reel1, Reel2 and so
 * on, each holding numRow prefab instances showing the given sprite, and finally calls Arrange.
 * Arrange can be run alone to reposition existing columns and symbols with the current spacing and
 * size.
 */
using UnityEngine;

public class ReelGenerator : MonoBehaviour
{
    public int numRow;
    public int numCol;

    public float startingXaxis;
    public float diffYDistance;
    public float diffXDistance;

    public Transform parent;
    public GameObject symbolPrefab;
    public Sprite texture;

    public float size = 1.0f;

    public void Generate()
    {
        // Runs backwards because DestroyImmediate removes each child at once, which shifts the
        // indices of later children.
        for(int i = parent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(parent.transform.GetChild(i).gameObject, true);
        }
        for (int i = 0; i < numCol; i++)
        {
            GameObject col = new GameObject();
            col.transform.parent = parent.transform;
            col.transform.localScale = Vector3.one;

            float xAxisDistance = startingXaxis + diffXDistance * i;
            col.name = "Reel" + (i + 1);
            col.transform.localPosition = new Vector3(xAxisDistance, 0, 0);
            for (int j = 0; j < numRow; j++)
            {
                GameObject symbol = Instantiate(symbolPrefab, col.transform);
                symbol.transform.localScale = Vector3.one;
                symbol.name = "Symbol" + (j + 1);

                // Needs a SpriteRenderer on the prefab or one of its children, otherwise this
                // throws NullReferenceException.
                symbol.transform.GetComponentInChildren<SpriteRenderer>().sprite = texture;
            }
        }

        Arrange();

    }



    public void Arrange()
    {
        Debug.Log("Arrange the reels");
        for(int i = 0; i < parent.childCount; i ++)
        {
            // Column i sits at startingXaxis + i × diffXDistance; for example a start of -4 and a
            // step of 2 give -4, -2, 0. Symbol j sits at height j × diffYDistance inside its
            // column.
            float xAxisDistance = startingXaxis + diffXDistance * i;
            parent.GetChild(i).transform.localPosition = new Vector3(xAxisDistance, 0, 0);
            for (int j = 0; j < parent.GetChild(i).childCount; j++)
            {
                GameObject symbol = parent.GetChild(i).GetChild(j).gameObject;

                // The column's X and Y scale are set to size. This runs inside the symbol loop, so
                // a column with no symbols keeps its old scale.
                parent.GetChild(i).transform.localScale = new Vector3(size, size, 1);
                symbol.transform.localScale = Vector3.one;
                symbol.transform.localPosition = new Vector3(0, j * diffYDistance, 0);
            }
        }
    }
}
