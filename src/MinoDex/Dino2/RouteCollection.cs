/*
 * Builds fixed movement paths from eight scene anchor points once in Awake and serves them by
 * string id. GetPath reads the first character to pick the list, L for linear and S for special,
 * and reads the rest as an index into that list. Paths store the local positions captured at
 * Awake, so moving the anchors later does not change them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino2
{
	public class RouteCollection : MonoBehaviour
	{
		[SerializeField]
		[Space(15)]
		private Transform topPoint;
		[SerializeField]
		private Transform btmPoint;
		[SerializeField]
		private Transform leftPoint;
		[SerializeField]
		private Transform rightPoint;

		[Space(15)]
		[SerializeField]
		private Transform topLeftPoint;
		[SerializeField]
		private Transform topRightPoint;
		[SerializeField]
		private Transform bottomLeftPoint;
		[SerializeField]
		private Transform bottomRightPoint;
		List<Path> linearPathList;
		List<Path> specialPathList;
		// Use this for initialization
		void Awake()
		{
			GeneratePath();
		}

		public Path GetPath(string pathId)
		{
			// Example: "L3" gives list L and index 3, the bottom-to-top path, and "S1" gives the
			// top-right to top-left path. Any other first letter returns null. A non-numeric
			// remainder makes int.Parse throw, and an index past the end of the list throws.
			var item = pathId.Substring(0, 1);
			var id = int.Parse(pathId.Substring(1));
			switch (item)
			{
				case "L":
					return linearPathList[id];
				case "S":
					return specialPathList[id];
				default:
					return null;
			}
		}



		void GeneratePath()
		{
			// The order of the Add calls fixes each path's id, so inserting or reordering entries
			// shifts every later id. The linear list holds 14 paths with ids 0 to 13, and the
			// special list holds 4 with ids 0 to 3.
			linearPathList = new List<Path>();
			specialPathList = new List<Path>();
            // Linear Path
            // Start and End Points are Interchangable
            // Left - Right
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
			// For the first ten linear paths, each even id runs one way and the next odd id runs
			// back along the same line.
			linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            // Bottom - Top
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
			linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));
            // Corner Left(Top) - Corner Right(Bottom)
            linearPathList.Add(new Path(new Vector2(leftPoint.localPosition.x, topPoint.localPosition.y), new Vector2(rightPoint.localPosition.x, btmPoint.localPosition.y)));
			// Corner endpoints are built as Vector2 from one anchor's x and another anchor's y, so
			// their z becomes 0.
			linearPathList.Add(new Path(new Vector2(leftPoint.localPosition.x, btmPoint.localPosition.y), new Vector2(rightPoint.localPosition.x, topPoint.localPosition.y)));
            // Corner Right(Top) - Corner Left(Bottom)
            linearPathList.Add(new Path(new Vector2(rightPoint.localPosition.x, topPoint.localPosition.y), new Vector2(leftPoint.localPosition.x, btmPoint.localPosition.y)));
			linearPathList.Add(new Path(new Vector2(rightPoint.localPosition.x, btmPoint.localPosition.y), new Vector2(leftPoint.localPosition.x, topPoint.localPosition.y)));
            // Extented Left-Right
            linearPathList.Add(new Path(leftPoint.localPosition+new Vector3(-5,0),rightPoint.localPosition+new Vector3(5,0)));
			// Ids 8 and 9 reach 5 units past the left and right anchors on x; for example, a left
			// anchor at x -10 gives a start at -15.
			linearPathList.Add(new Path(rightPoint.localPosition+new Vector3(5,0), leftPoint.localPosition+new Vector3(-5,0)));
            // Slightly Left-Right
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + new Vector3(0,2,0)));
			linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + new Vector3(0,-2,0)));
			
			// Ids 10 to 13 start exactly at one side anchor and end 2 units above or below the
			// opposite one, giving a slight slope.
			linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + new Vector3(0,2,0)));
			linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + new Vector3(0,-2,0)));

            // Special Path
            specialPathList.Add(new Path(topLeftPoint.localPosition, topRightPoint.localPosition));
			specialPathList.Add(new Path(topRightPoint.localPosition, topLeftPoint.localPosition));
			specialPathList.Add(new Path(bottomLeftPoint.localPosition, bottomRightPoint.localPosition));
			specialPathList.Add(new Path(bottomRightPoint.localPosition, bottomLeftPoint.localPosition));

		}

		[Serializable]
		public class Path
		{
			public Vector3 start;
			public Vector3 end;

			public Path(Vector3 start, Vector3 end)
			{
				this.start = start;
				this.end = end;
			}
		}

	}
}
