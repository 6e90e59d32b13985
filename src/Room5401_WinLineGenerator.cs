/*
 * After the base class builds the win lines under linesHolder, this moves every object named like
 * the whiteLine or whiteDot prefab up one level in the hierarchy, from its parent to its
 * grandparent.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

public class Room5401_WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;

    List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();

        whiteObjectList = new List<GameObject>();
        // Matches are collected over the whole tree, linesHolder included, before any reparenting,
        // so moving objects cannot disturb the depth-first walk.
        GetWhiteObjectRecursive(linesHolder);

        foreach (var white in whiteObjectList)
            white.transform.SetParent(white.transform.parent.parent);
    }

    private void GetWhiteObjectRecursive(GameObject target)
    {
        CheckIsWhite(target);

        for (int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    private void CheckIsWhite(GameObject target)
    {
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }
}
