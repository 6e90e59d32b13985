/*
 * After the base class builds the win lines, walks the whole hierarchy under linesHolder
 * depth-first and collects every object whose name equals the name of the whiteLine or whiteDot
 * prefab. Each collected object is then moved up one level, to its grandparent. The other methods
 * drive the line-number images in lineNumber_All, changing their tint alpha for dimming and
 * playing a per-line Animator state or "Idle".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using ValbeTia.Utils;

public class Room6000_WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;

    /// <summary>
    /// Rebuilt on every GenerateLine call; only CheckIsWhite adds to it during the recursive walk.
    /// </summary>
    List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();

        whiteObjectList = new List<GameObject>();
        // Matches are collected first and moved afterwards, because reparenting during the walk
        // would change childCount and child indices while they are being iterated.
        GetWhiteObjectRecursive(linesHolder);

        foreach (var item in whiteObjectList)
        {
            // For example, linesHolder/Line3/WhiteDot becomes a direct child of linesHolder;
            // SetParent's default keeps its world position.
            item.transform.SetParent(item.transform.parent.parent);
        }
    }

    void GetWhiteObjectRecursive(GameObject target)
    {
        // The node is checked before its children, so linesHolder itself can match.
        CheckIsWhite(target);

        for (int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    void CheckIsWhite(GameObject target)
    {
        // Matching is by exact name string, not by prefab reference.
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }

    public void DimLine(bool isDim = true)
    {
        for (int i = 0; i < lineNumber_All.Length; i++)
        {
            if (isDim)
            {
                // Only alpha changes, 0.5 for dim and 1 for full, with RGB kept white.
                lineNumber_All[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                lineNumber_All[i].GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            }
        }
    }

    public override void PlayLineNumberAnimation(int line)
    {
        // The guard covers only an empty array; line must still be a valid index.
        if (lineNumber_All.Length == 0) return;

        if (lineNumber_All[line] != null)
        {
            // State names are one-based: line index 0 plays "Line_1".
            lineNumber_All[line].GetComponent<Animator>().Play("Line_" + (line + 1));
            lineNumber_All[line].GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    public override void StopLineNumberAnimation()
    {
        if (lineNumber_All.Length == 0) return;

        for (int i = 0; i < lineNumber_All.Length; i++)
        {
            if (lineNumber_All[i] != null)
                lineNumber_All[i].GetComponent<Animator>().Play("Idle");
        }
    }

    public override void PlayAllLineNumberAnimation()
    {
        // Unlike PlayLineNumberAnimation, this loop has no null check per entry.
        if (lineNumber_All.Length == 0) return;

        for (int i = 0; i < lineNumber_All.Length; i++)
        {
            lineNumber_All[i].GetComponent<Animator>().Play("Line_" + (i + 1));
            lineNumber_All[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }
}
