/*
 * After the base class builds the win lines, this walks everything under linesHolder, collects
 * each object named like the whiteLine or whiteDot prefab, and moves each one up one level in the
 * hierarchy. The list is rebuilt on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.Utils;

public class Room5900_WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;

    List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();

        whiteObjectList = new List<GameObject>();
        GetWhiteObjectRecursive(linesHolder);

        // Reparenting waits until the walk has finished, so no child index shifts while the
        // recursion is still reading the hierarchy.
        foreach(GameObject whiteObject in whiteObjectList)
        {
            whiteObject.transform.SetParent(whiteObject.transform.parent.parent);
        }
    }

    private void GetWhiteObjectRecursive(GameObject target)
    {
        CheckIsWhite(target);

        for(int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    private void CheckIsWhite(GameObject target)
    {
        if (target.name == whiteLine.name || target.name == whiteDot.name)
            whiteObjectList.Add(target);
    }
}
