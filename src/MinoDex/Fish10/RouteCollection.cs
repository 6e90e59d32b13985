// Joined from MinoDex.Fish9.RouteCollection (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

using Path = MinoDex.Fish10.RouteCollection.Path;

namespace MinoDex.Fish10 {
	/// <summary>
	/// Builds two indexed lists of start/end position pairs once in Awake. The positions come from
	/// the localPosition of eight points set in the inspector, and GetPath hands the pairs out by a
	/// string id.
	/// </summary>
	public class RouteCollection : MonoBehaviour {
		/// <summary>
		/// A serializable pair of positions. GeneratePath reads localPosition, so both ends are in
		/// the local space of the point Transforms' parents.
		/// </summary>
		[Serializable]
		public class Path
		{
			public Vector3 start;
			public Vector3 end;

			public Path(Vector3 start, Vector3 end) {
				this.start = start;
				this.end = end;
			}
		}
		[Space(15)]
		[SerializeField] private Transform topPoint;
		[SerializeField] private Transform btmPoint;
		[SerializeField] private Transform leftPoint;
		[SerializeField] private Transform rightPoint;
		[Space(15)]
		[SerializeField] private Transform longTopPoint;
		[SerializeField] private Transform longBtmPoint;
		[SerializeField] private Transform longLeftPoint;
		[SerializeField] private Transform longRightPoint;
		/// <summary>
		/// Filled by GeneratePath. With the fixed values of the four private fields below, it ends
		/// up with 500 entries, read through GetPath as L0 to L499.
		/// </summary>
		private List<Path> linearPathList;
		/// <summary>
		/// Holds exactly four entries, S0 to S3, each running from a near side point to the long
		/// point on the opposite side.
		/// </summary>
		private List<Path> specialPathList;
		/// <summary>
		/// These four fields are private and not serialized, so their values are fixed here. Each
		/// offset step is 2 units.
		/// </summary>
		private float pointSpacing = 2;
		/// <summary>
		/// Number of horizontal steps used to fan the top and bottom points (0 to 10 units with
		/// these values). It is also the last round of the second pass.
		/// </summary>
		private int h_Expend = 5;
		/// <summary>
		/// Number of vertical steps used to fan the side points (0 to 6 units). It is also the last
		/// round of the first pass.
		/// </summary>
		private int v_Expend = 3;
		private int cornerCount = 2;

		/// <summary>
		/// Both lists are null until this runs, so GetPath works only after Awake.
		/// </summary>
		private void Awake() {
			GeneratePath();
		}

		/// <summary>
		/// Splits the id after its first character: "L12" gives linearPathList[12], "S3" gives
		/// specialPathList[3], and any other prefix returns null. An empty id makes Substring
		/// throw, a non-numeric tail makes int.Parse throw, and an index past the end throws from
		/// the List indexer.
		/// </summary>
		public Path GetPath(string pathId) {
			string listId = pathId.Substring(0, 1);
			int index = int.Parse(pathId.Substring(1));
			switch (listId) {
				case "L":
					return linearPathList[index];
				case "S":
					return specialPathList[index];
				default:
					return null;
			}
		}

		/// <summary>
		/// The order of the Add calls is the id scheme. First come the straight crossings: L0 left
		/// to right, L1 right to left, L2 top to bottom, L3 bottom to top. Next is a pass over
		/// vertical offsets, then a pass over horizontal offsets. Moving any Add shifts every later
		/// L index.
		/// </summary>
		private void GeneratePath() {
			//	Linear
			linearPathList = new List<Path>();
			specialPathList = new List<Path>();
			//	main line
			linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
			linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
			linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
			linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));
			//	special line
			specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
			specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
			specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
			specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));
			//	main line expand
			for (int i = 0; i <= v_Expend; ++i) {
				// Vertical offset of the side start points in this round: 0, 2, 4 or 6 units.
				Vector3 vExpandDis = new Vector3(0, pointSpacing * i, 0);
				//	main line
				if (i == 0) {
					// Round 0 runs from the unshifted left or right point to each top or bottom
					// point, shifted 0 to 10 units. The shift goes right for left starts and left
					// for right starts.
					for (int j = 0; j <= h_Expend; ++j) {
						Vector3 hExpandDis = new Vector3(pointSpacing * j, 0, 0);
						//	LtoT
						linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + hExpandDis));
						//	LtoB
						linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + hExpandDis));
						//	RtoT
						linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - hExpandDis));
						//	RtoB
						linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - hExpandDis));
					}
					// Side-to-side paths whose end is raised or lowered by 1 to 3 steps. j starts
					// at 1 because the level crossings are already L0 and L1.
					for (int j = 1; j <= v_Expend; ++j) {
						Vector3 vExpandDis2 = new Vector3(0, pointSpacing * j, 0);
						//	LtoR
						linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + vExpandDis2));
						linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - vExpandDis2));
						//	RtoL
						linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + vExpandDis2));
						linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - vExpandDis2));
					}
				}
				else {
					//	others
					for (int j = 0; j <= h_Expend; ++j) {
						// Rounds 1 to 3 move each side start up for paths to the bottom and down
						// for paths to the top. The start is then aimed at the same fan of bottom
						// or top points.
						Vector3 hExpandDis = new Vector3(pointSpacing * j, 0, 0);
						//	LLtoBB
						linearPathList.Add(new Path(leftPoint.localPosition + vExpandDis, btmPoint.localPosition + hExpandDis));
						//	LLtoTT
						linearPathList.Add(new Path(leftPoint.localPosition - vExpandDis, topPoint.localPosition + hExpandDis));
						//	RRtoBB
						linearPathList.Add(new Path(rightPoint.localPosition + vExpandDis, btmPoint.localPosition - hExpandDis));
						//	RRtoTT
						linearPathList.Add(new Path(rightPoint.localPosition - vExpandDis, topPoint.localPosition - hExpandDis));
					}
					for (int j = -v_Expend; j <= v_Expend; ++j) {
						// Every end offset is kept while i is at most v_Expend - cornerCount,
						// which is 1 here. Later rounds keep only j from cornerCount - v_Expend
						// (-1) upward. For example, at i = 2 the values j = -3 and -2 are skipped,
						// so 5 end points are used instead of 7.
						if (i <= v_Expend - cornerCount || j >= cornerCount - v_Expend) {
							Vector3 vExpandDis2 = new Vector3(0, pointSpacing * j, 0);
							//	LLtoRR
							linearPathList.Add(new Path(leftPoint.localPosition + vExpandDis, rightPoint.localPosition + vExpandDis2));
							//	LLtoR
							linearPathList.Add(new Path(leftPoint.localPosition - vExpandDis, rightPoint.localPosition + vExpandDis2));
							//	RRtoLL
							linearPathList.Add(new Path(rightPoint.localPosition + vExpandDis, leftPoint.localPosition + vExpandDis2));
							//	RRtoL
							linearPathList.Add(new Path(rightPoint.localPosition - vExpandDis, leftPoint.localPosition + vExpandDis2));
						}
					}
				}
			}
			//	main line
			for (int i = 0; i <= h_Expend; ++i) {
				// The second pass mirrors the first with the axes swapped: horizontal offsets of 0
				// to 10 units on the top and bottom start points.
				Vector3 hExpandDis = new Vector3(pointSpacing * i, 0, 0);
				if (i == 0) {
					for (int j = 0; j <= v_Expend; ++j) {
						//	TtoL
						linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - hExpandDis));
						//	TtoR
						linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - hExpandDis));
						//	BtoL
						linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + hExpandDis));
						//	BtoR
						linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + hExpandDis));
					}
					// Top-to-bottom and bottom-to-top paths with the end shifted 1 to 5 steps
					// either way. The straight versions are L2 and L3.
					for (int j = 1; j <= h_Expend; ++j) {
						Vector3 hExpandDis2 = new Vector3(pointSpacing * j, 0, 0);
						//	TtoB
						linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + hExpandDis2));
						linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition  - hExpandDis2));
						//	BtoT
						linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + hExpandDis2));
						linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - hExpandDis2));
					}
				}
				else {
					//	others
					for (int j = 0; j <= v_Expend; ++j) {
						// Rounds 1 to 5 aim the shifted top starts at lowered side points and the
						// shifted bottom starts at raised side points, by 0 to 6 units.
						Vector3 vExpandDis = new Vector3(0, pointSpacing * j, 0);
						//	TTtoLL
						linearPathList.Add(new Path(topPoint.localPosition + hExpandDis, leftPoint.localPosition - vExpandDis));
						//	TTtoRR
						linearPathList.Add(new Path(topPoint.localPosition - hExpandDis, rightPoint.localPosition - vExpandDis));
						//	BBtoLL
						linearPathList.Add(new Path(btmPoint.localPosition + hExpandDis, leftPoint.localPosition + vExpandDis));
						//	BBtoRR
						linearPathList.Add(new Path(btmPoint.localPosition - hExpandDis, rightPoint.localPosition + vExpandDis));
					}
					for (int j = -h_Expend; j <= h_Expend; ++j) {
						// The same trim as the first pass. Rounds up to h_Expend - cornerCount (3)
						// keep all 11 end offsets, while rounds 4 and 5 keep only j from -3 up,
						// which is 9 offsets.
						if (i <= h_Expend - cornerCount || j >= cornerCount - h_Expend) {
							Vector3 hExpandDis2 = new Vector3(pointSpacing * j, 0, 0);
							//	TTtoBB
							linearPathList.Add(new Path(topPoint.localPosition + hExpandDis, btmPoint.localPosition + hExpandDis2));
							//	TTtoB
							linearPathList.Add(new Path(topPoint.localPosition - hExpandDis, btmPoint.localPosition + hExpandDis2));
							//	BBtoTT
							linearPathList.Add(new Path(btmPoint.localPosition + hExpandDis, topPoint.localPosition + hExpandDis2));
							//	BBtoT
							linearPathList.Add(new Path(btmPoint.localPosition - hExpandDis, topPoint.localPosition + hExpandDis2));
						}
					}
				}
			}
		}
	}
}
