/*
 * Extends the base win-line generator: after the base class builds the line objects under
 * linesHolder, it walks that whole hierarchy and lifts each object named like the whiteLine or
 * whiteDot prefab up one level, out of its own parent. It also dims or brightens the line-number
 * images and drives their Animator states. Entry i of lineNumber_Left is always handled together
 * with entry i of lineNumber_Right, so the right array needs at least as many entries as the left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class Room5500_WinLineGenerator : WinLineGenerator
{
	[Space (10)]
	public GameObject whiteLine;
	public GameObject whiteDot;

	/// <summary>
	/// Rebuilt on every GenerateLine call and filled by CheckIsWhite during the recursive walk.
	/// </summary>
	List<GameObject> whiteObjectList;

	public override void GenerateLine ()
	{
		base.GenerateLine ();
		whiteObjectList = new List<GameObject>();
		GetWhiteObjectRecursive(linesHolder);
		// Matches are collected first and reparented afterwards, so the walk never changes the
		// child lists it is still iterating; each match moves to its grandparent.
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
		// Matching is by name only, so an instance whose name differs from the prefab's name is
		// not collected.
		if(target.name == whiteLine.name || target.name == whiteDot.name)
		{
			whiteObjectList.Add(target);
		}
	}

	/// <summary>
	/// true sets alpha 0.5 on every left and right number image; false restores alpha 1. The colour
	/// channels stay white either way.
	/// </summary>
	public void DimLine(bool isDim = true)
	{
		for(int i = 0; i < lineNumber_Left.Length; i ++)
		{
			if(isDim)
			{
				lineNumber_Left[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f );
				lineNumber_Right[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f );
			}else
			{
				lineNumber_Left[i].GetComponent<Image>().color = new Color(1, 1, 1, 1 );
				lineNumber_Right[i].GetComponent<Image>().color = new Color(1, 1, 1, 1 );
			}
		}
	}

	public override void PlayLineNumberAnimation (int line)
	{
		if(lineNumber_Left[line] != null)
		{
			lineNumber_Left[line].GetComponent<Animator>().Play("Line_" + (line+1));
			lineNumber_Right[line].GetComponent<Animator>().Play("Line_" + (line+1));
			lineNumber_Left[line].GetComponent<Image>().color = new Color(1, 1, 1, 1);
			lineNumber_Right[line].GetComponent<Image>().color = new Color(1, 1, 1, 1);
		}
	}

	public override void StopLineNumberAnimation ()
	{
		if(lineNumber_Left.Length > 0)
		{
			for(int i = 0; i < lineNumber_Left.Length; i ++)
			{
				lineNumber_Left[i].GetComponent<Animator>().Play("Idle");
			}
		}

		if(lineNumber_Right.Length > 0)
		{
			for(int i = 0; i < lineNumber_Right.Length; i ++)
			{
				lineNumber_Right[i].GetComponent<Animator>().Play("Idle");
			}
		}
	}

	public override void PlayAllLineNumberAnimation ()
	{
		if(lineNumber_Left.Length > 0)
		{
			for(int i = 0; i < lineNumber_Left.Length; i ++)
			{
				lineNumber_Left[i].GetComponent<Animator>().Play("Line_" + (i+1));
				lineNumber_Right[i].GetComponent<Animator>().Play("Line_" + (i+1));
				lineNumber_Left[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
				lineNumber_Right[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
			}
		}
	}
}
