/*
 * Builds two tables of straight routes once on Awake and hands them out by string id. Each route
 * is a start and end taken from the serialized point Transforms' localPosition, sometimes shifted
 * on a grid of 2-unit steps, so routes are relative to each point's parent rather than world
 * space. GetPath reads a one-letter prefix and a numeric index. Callers therefore depend on the
 * exact order in which GeneratePath appends routes: inserting or reordering an Add shifts every
 * later id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish5 {

    /// <summary>
    /// Holds a list of defined paths
    /// </summary>
    public class RouteCollection : MonoBehaviour {
        [System.Serializable]

        public class Path {
            public Vector3 start;
            public Vector3 end;
            public Path(Vector3 start, Vector3 end) {
                this.start = start;
                this.end = end;
            }
        }

        /// <summary>
        /// The four base points are the start and end of the linear routes and the starting points
        /// of the special routes.
        /// </summary>
        [Space(15)]
        [SerializeField] private Transform topPoint;
        [SerializeField] private Transform btmPoint;
        [SerializeField] private Transform leftPoint;
        [SerializeField] private Transform rightPoint;

        /// <summary>
        /// These farther points are used only as destinations of the four special routes, S0 to S3.
        /// </summary>
        [Space(15)]
        [SerializeField] private Transform longTopPoint;
        [SerializeField] private Transform longBtmPoint;
        [SerializeField] private Transform longLeftPoint;
        [SerializeField] private Transform longRightPoint;

        private List<Path> linearPathList;
        private List<Path> specialPathList;

        /// <summary>
        /// This is the grid step for offset routes. h_Expend = 5 gives horizontal shifts of 0 to 10
        /// units, and v_Expend = 3 gives vertical shifts of 0 to 6 units.
        /// </summary>
        private float pointSpacing = 2.0f;
        private int h_Expend = 5;
        private int v_Expend = 3;
        private int cornerCount = 2;

        private new void Awake() {
            GeneratePath();
        }

        /// <summary>
        /// Gets path object
        /// </summary>
        public Path GetPath(string pathId) {
            // An id is one prefix letter followed by a decimal index, e.g. "L12" gives "L" and 12.
            // An empty id makes Substring throw, a non-numeric tail makes int.Parse throw, and an
            // index past the list end throws from the indexer. Only an unknown prefix returns
            // null.
            string PrefixType = pathId.Substring(0, 1);
            int Index = int.Parse(pathId.Substring(1));

            switch (PrefixType) {
                case "L":
                    return linearPathList[Index];
                case "S":
                    return specialPathList[Index];
                default:
                    return null;
            }
        }

        /// <summary>
        /// The append order defines the ids. L0 runs left to right, L1 right to left, L2 top to
        /// bottom and L3 bottom to top; S0 to S3 run from the same starts to the far points
        /// opposite. With the current constants the linear list ends with 500 entries (4 + 176 from
        /// the first loop + 320 from the second), so L0 to L499 are valid.
        /// </summary>
        private void GeneratePath() {
            linearPathList = new List<Path>();
            specialPathList = new List<Path>();

            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

            specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
            specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
            specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
            specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));

            for (int v = 0; v <= v_Expend; v++) {
                Vector3 v_Vector = new Vector3(0, v * pointSpacing, 0);

                // Row 0 starts exactly at the side points. It fans out to the top and bottom
                // points shifted toward the far side, and to the opposite side point shifted up
                // and down. For h = 5 the shift is 10 units: left goes to top + (10,0,0) and right
                // goes to top - (10,0,0). This row adds 6*4 + 3*4 = 36 routes.
                if( v == 0) {
                    for (int h = 0; h <= h_Expend; h++) {
                        Vector3 h_Vector = new Vector3(h * pointSpacing, 0, 0);

                        linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + h_Vector));
                        linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + h_Vector));
                        linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - h_Vector));
                        linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - h_Vector));
                    }

                    for (int vp = 1; vp <= v_Expend; vp++) {
                        Vector3 vp_Vector = new Vector3(0, vp * pointSpacing, 0);
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + vp_Vector));
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - vp_Vector));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + vp_Vector));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - vp_Vector));
                    }
                } else {
                    // For v > 0 the start itself is offset. A start above a side point heads to
                    // the bottom point and a start below heads to the top point.
                    for (int h = 0; h <= h_Expend; h++) {
                        Vector3 h_Vector = new Vector3(h * pointSpacing, 0, 0);

                        linearPathList.Add(new Path(leftPoint.localPosition + v_Vector, btmPoint.localPosition + h_Vector));
                        linearPathList.Add(new Path(leftPoint.localPosition - v_Vector, topPoint.localPosition + h_Vector));
                        linearPathList.Add(new Path(rightPoint.localPosition + v_Vector, btmPoint.localPosition - h_Vector));
                        linearPathList.Add(new Path(rightPoint.localPosition - v_Vector, topPoint.localPosition - h_Vector));
                    }

                    // The test keeps all seven targets from -3 to 3 while v <= v_Expend -
                    // cornerCount (here v = 1). For the outer rows it keeps only i >= cornerCount
                    // - v_Expend, that is i from -1 to 3. So v = 1 adds 28 routes here, and v = 2
                    // and v = 3 add 20 each.
                    for (int i = -v_Expend; i <= v_Expend; i++) {
                        if (v <= v_Expend - cornerCount || i >= cornerCount - v_Expend) {
                            Vector3 i_Vector = new Vector3(0, i * pointSpacing, 0);
                            linearPathList.Add(new Path(leftPoint.localPosition + v_Vector, rightPoint.localPosition + i_Vector));
                            linearPathList.Add(new Path(leftPoint.localPosition - v_Vector, rightPoint.localPosition + i_Vector));
                            linearPathList.Add(new Path(rightPoint.localPosition + v_Vector, leftPoint.localPosition + i_Vector));
                            linearPathList.Add(new Path(rightPoint.localPosition - v_Vector, leftPoint.localPosition + i_Vector));
                        }
                    }
                }
            }

            // This mirrors the loop above for the top and bottom points, with sideways shifts of h
            // * pointSpacing. h = 0 adds 36 routes, and h = 1 to 3 add 60 each. h = 4 and 5 add 52
            // each, because there the cornerCount test keeps only i >= -3 out of -5 to 5.
            for (int h = 0; h <= h_Expend; h++) {
                Vector3 h_Vector = new Vector3(h * pointSpacing, 0, 0);

                if(h == 0) {
                    for (int v = 0; v <= v_Expend; v++) {
                        Vector3 v_Vector = new Vector3(0, v * pointSpacing, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - v_Vector));
                        linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - v_Vector));
                        linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + v_Vector));
                        linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + v_Vector));

                    }
                    for (int hp = 1; hp <= h_Expend; hp++) {
                        Vector3 hp_Vector = new Vector3(hp * pointSpacing, 0, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + hp_Vector));
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - hp_Vector));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + hp_Vector));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - hp_Vector));
                    }
                } else {
                    for (int v = 0; v <= v_Expend; v++) {
                        Vector3 v_Vector = new Vector3(0, v * pointSpacing, 0);

                        linearPathList.Add(new Path(topPoint.localPosition + h_Vector, leftPoint.localPosition - v_Vector));
                        linearPathList.Add(new Path(topPoint.localPosition - h_Vector, rightPoint.localPosition - v_Vector));
                        linearPathList.Add(new Path(btmPoint.localPosition + h_Vector, leftPoint.localPosition + v_Vector));
                        linearPathList.Add(new Path(btmPoint.localPosition - h_Vector, rightPoint.localPosition + v_Vector));
                    }

                    for (int i = -h_Expend; i <= h_Expend; i++) {
                        if (h <= h_Expend - cornerCount || i >= cornerCount - h_Expend) {
                            Vector3 i_Vector = new Vector3(i * pointSpacing, 0, 0);
                            linearPathList.Add(new Path(topPoint.localPosition + h_Vector, btmPoint.localPosition + i_Vector));
                            linearPathList.Add(new Path(topPoint.localPosition - h_Vector, btmPoint.localPosition + i_Vector));
                            linearPathList.Add(new Path(btmPoint.localPosition + h_Vector, topPoint.localPosition + i_Vector));
                            linearPathList.Add(new Path(btmPoint.localPosition - h_Vector, topPoint.localPosition + i_Vector));
                        }
                    }
                }
            }
        }
    }
}
