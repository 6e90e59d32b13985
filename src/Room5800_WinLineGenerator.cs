/*
 * Extends the win-line generator. After the base builds the lines, every object under linesHolder
 * whose name matches whiteLine or whiteDot is moved one level up the hierarchy. It also drives the
 * left and right line-number badges: it can dim them to half alpha, play a per-line Animator
 * state, or return them to Idle. The left and right arrays are indexed together, so they are
 * expected to hold the same number of entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

public class Room5800_WinLineGenerator : WinLineGenerator
{
    [Space (10)]
    public GameObject whiteLine;
    public GameObject whiteDot;

    /// <summary>
    /// Rebuilt on each GenerateLine call and filled by the recursive walk.
    /// </summary>
    private List<GameObject> whiteObjectList;

    public override void GenerateLine ()
    {
        base.GenerateLine ();
        whiteObjectList = new List<GameObject> ();
        // All matches are collected first and only reparented afterwards, so child indices stay
        // stable while the walk is still running.
        GetWhiteObjectRecursive (linesHolder);
        foreach (GameObject whiteObject in whiteObjectList)
        {
            // Moves each match to its grandparent; SetParent's default keeps the object's world
            // position.
            whiteObject.transform.SetParent (whiteObject.transform.parent.parent);
        }
    }

    void GetWhiteObjectRecursive (GameObject target)
    {
        // The node itself is checked before its children, so linesHolder can match too.
        CheckIsWhite (target);
        for (int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive (target.transform.GetChild (i).gameObject);
        }
    }

    void CheckIsWhite (GameObject target)
    {
        // Matching is by exact name only.
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add (target);
        }
    }

    public void DimLine (bool isDim = true)
    {
        for (int i = 0; i < lineNumber_Left.Length; i++)
        {
            // Dimmed badges get alpha 0.5 and others get alpha 1; the colour stays white either
            // way.
            if (isDim == true)
            {
                lineNumber_Left[i].GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
                lineNumber_Right[i].GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
            }
            else if (isDim == false)
            {
                lineNumber_Left[i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
                lineNumber_Right[i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
            }
        }
    }

    public override void PlayLineNumberAnimation (int line)
    {
        if (lineNumber_Left[line] != null)
        {
            lineNumber_Left[line].GetComponent<Animator> ().Play ("Line_" + (line + 1).ToString ());
            lineNumber_Right[line].GetComponent<Animator> ().Play ("Line_" + (line + 1).ToString ());
            // Full alpha here undoes an earlier DimLine for this line.
            lineNumber_Left[line].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
            lineNumber_Right[line].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
        }
    }

    public override void StopLineNumberAnimation ()
    {
        // Only the Idle state is played; colours set by DimLine or the play methods stay as they
        // are.
        if (lineNumber_Left.Length != 0)
        {
            for (int i = 0; i < lineNumber_Left.Length; i++)
            {
                if (lineNumber_Left[i] != null)
                    lineNumber_Left[i].GetComponent<Animator> ().Play ("Idle");
            }
        }

        if (lineNumber_Right.Length != 0)
        {
            for (int i = 0; i < lineNumber_Right.Length; i++)
            {
                if (lineNumber_Right[i] != null)
                    lineNumber_Right[i].GetComponent<Animator> ().Play ("Idle");
            }
        }
    }

    public override void PlayAllLineNumberAnimation ()
    {
        if (lineNumber_Left.Length != 0)
        {
            for (int i = 0; i < lineNumber_Left.Length; i++)
            {
                lineNumber_Left[i].GetComponent<Animator> ().Play ("Line_" + (i + 1).ToString ());
                lineNumber_Right[i].GetComponent<Animator> ().Play ("Line_" + (i + 1).ToString ());
                lineNumber_Left[i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
                lineNumber_Right[i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
            }
        }
    }
}
