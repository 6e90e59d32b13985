/*
 * After the base class builds the win lines, this walks every object under linesHolder and
 * collects each one whose name equals the whiteLine or whiteDot prefab name. It then moves each
 * collected object up one level, to its grandparent. Matching is by name only.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

public class Room5400_WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;

    List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();
        // The list is rebuilt on every call, so objects found on earlier calls are not reparented
        // again.
        whiteObjectList = new List<GameObject>();

        GetWhiteObjectRecursive(linesHolder);

        foreach (var i in whiteObjectList)
        {
            // This needs a grandparent, and collection finishes before any move, so the recursive
            // walk never sees a changing hierarchy.
            i.transform.SetParent(i.transform.parent.parent);
        }

    }
    void GetWhiteObjectRecursive(GameObject target)
    {
        CheckIsWhite(target);
        for (int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    void CheckIsWhite(GameObject target)
    {
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }
}
