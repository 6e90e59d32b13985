/*
 * After the base class builds the win lines, walks the whole hierarchy under linesHolder and
 * collects every object whose name equals the name of the whiteLine or whiteDot template. It then
 * lifts each collected object one level up to its grandparent. All objects are collected before
 * any is moved, so the recursive walk never sees child lists change under it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;

public class Room2200WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;    //for adjust line order
    public GameObject whiteDot;    //for adjust line order

    private List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();
        // A fresh list on each call means objects collected by an earlier generation are not moved
        // a second time.
        whiteObjectList = new List<GameObject>();
        GetWhiteObjectRecursive(linesHolder);
        foreach(GameObject whiteObj in whiteObjectList)
        {
            // Done after the full walk because reparenting during it would shift the childCount
            // and GetChild indices the recursion relies on.
            whiteObj.transform.SetParent(whiteObj.transform.parent.parent);
        }

    }

    private void GetWhiteObjectRecursive(GameObject target)
    {
        CheckIsWhite(target);
        for (int i =0;i< target.transform.childCount;i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    private void CheckIsWhite(GameObject target)
    {
        // Matching is by name only, so any object under linesHolder that carries one of these
        // names is collected, whatever it is.
        if(target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }
}
