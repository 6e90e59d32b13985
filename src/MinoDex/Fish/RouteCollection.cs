/*
 * Builds, once in Awake, two lists of start/end point pairs from eight marker transforms and hands
 * them out by string id. GeneratePath fills specialPathList with four edge-to-far-edge paths and
 * linearPathList with 500 entries: four straight crossings, then a side-origin pass and a
 * top/bottom-origin pass that offset the markers in steps of pointSpacing. GetPath reads ids such
 * as "L12" or "S3", so every id depends on the exact order in which GeneratePath adds entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish
{
    public class RouteCollection : MonoBehaviour
    {
        /// <summary>
        /// Positions are copied from the markers' localPosition plus offsets, so they are relative
        /// to the markers' parent rather than world space.
        /// </summary>
        [System.Serializable]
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

        /// <summary>
        /// Edge markers: every path starts at one of these, and the offset endpoints are measured
        /// from them. All four must be assigned before Awake, as GeneratePath reads them directly.
        /// </summary>
        [Space(15)]
        [SerializeField]
        private Transform topPoint;
        [SerializeField]
        private Transform btmPoint;
        [SerializeField]
        private Transform leftPoint;
        [SerializeField]
        private Transform rightPoint;

        /// <summary>
        /// Far-edge markers, used only as end points of the four special paths.
        /// </summary>
        [Space(15)]
        [SerializeField]
        private Transform longTopPoint;
        [SerializeField]
        private Transform longBtmPoint;
        [SerializeField]
        private Transform longLeftPoint;
        [SerializeField]
        private Transform longRightPoint;

        /// <summary>
        /// Null until Awake runs GeneratePath, so a GetPath call before that throws.
        /// </summary>
        private List<Path> linearPathList;
        private List<Path> specialPathList;

        /// <summary>
        /// Lane spacing in local units. h_Expend and v_Expend count lanes out from a marker, and
        /// cornerCount is how many far lanes are trimmed near corners.
        /// </summary>
        private float pointSpacing = 2f;
        private int h_Expend = 5;
        private int v_Expend = 3;
        private int cornerCount = 2;

        private void Awake()
        {
            GeneratePath();
        }

        /// <summary>
        /// The first character picks the list: "L" is linear, "S" is special, and anything else
        /// returns null. The rest is parsed as the index, so "L7" gives linearPathList[7]. An empty
        /// id, a non-numeric tail, or an index outside 0-499 for L or 0-3 for S throws.
        /// </summary>
        public Path GetPath(string pathId)
        {
            var pathType = pathId.Substring(0, 1);
            var index = int.Parse(pathId.Substring(1));

            switch (pathType)
            {
                case "L":
                    return linearPathList[index];
                case "S":
                    return specialPathList[index];
                default:
                    return null;
            }
        }

        private void GeneratePath()
        {
            // Order defines ids: L0 left to right, L1 right to left, L2 top to bottom, L3 bottom
            // to top. S0-S3 use the same four starts but end at the opposite far marker.
            linearPathList = new List<Path>();
            specialPathList = new List<Path>();

            //Set Main Walking Path
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

            //Set Special/Boss Walking Path
            specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
            specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
            specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
            specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));

            // Side-origin pass, adding 176 entries (L4-L179). For v = 0 paths start on the left or
            // right marker; for v > 0 they start v lanes above or below it.
            for (int v = 0; v <= v_Expend; v++)
            {
                Vector3 v_shift = new Vector3(0, v * pointSpacing, 0);

                if (v == 0)
                {
                    for (int h = 0; h <= h_Expend; h++)
                    {
                        Vector3 h_shift = new Vector3(h * pointSpacing, 0, 0);

                        // The end slides h lanes away from the start side: rightwards for left
                        // starts, leftwards for right starts. That gives 6 × 4 = 24 paths.
                        linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + h_shift));
                        linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + h_shift));
                        linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - h_shift));
                        linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - h_shift));
                    }

                    // Straight across with the end raised or lowered 1 to 3 lanes (lane 0 is
                    // L0/L1): 12 paths.
                    for (int v_expend = 1; v_expend <= v_Expend; v_expend++)
                    {
                        Vector3 v_expend_shift = new Vector3(0, v_expend * pointSpacing, 0);
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + v_expend_shift));
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - v_expend_shift));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + v_expend_shift));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - v_expend_shift));
                    }
                }
                else
                {
                    for (int h = 0; h <= h_Expend; h++)
                    {
                        Vector3 h_shift = new Vector3(h * pointSpacing, 0, 0);

                        // Starts above a side marker head to the bottom edge, and starts below it
                        // head to the top edge.
                        linearPathList.Add(new Path(leftPoint.localPosition + v_shift, btmPoint.localPosition + h_shift));
                        linearPathList.Add(new Path(leftPoint.localPosition - v_shift, topPoint.localPosition + h_shift));
                        linearPathList.Add(new Path(rightPoint.localPosition + v_shift, btmPoint.localPosition - h_shift));
                        linearPathList.Add(new Path(rightPoint.localPosition - v_shift, topPoint.localPosition - h_shift));
                    }

                    // Corner trim: once v exceeds v_Expend - cornerCount (v = 2 or 3), only end
                    // offsets rl >= cornerCount - v_Expend = -1 are kept. For v = 3, rl = -3 and
                    // -2 are skipped, giving 20 paths instead of 28.
                    for (int rl = -v_Expend; rl <= v_Expend; rl++)
                    {
                        if (v <= v_Expend - cornerCount || rl >= cornerCount - v_Expend)
                        {
                            Vector3 v_expend_shift = new Vector3(0, rl * pointSpacing, 0);
                            linearPathList.Add(new Path(leftPoint.localPosition + v_shift, rightPoint.localPosition + v_expend_shift));
                            linearPathList.Add(new Path(leftPoint.localPosition - v_shift, rightPoint.localPosition + v_expend_shift));
                            linearPathList.Add(new Path(rightPoint.localPosition + v_shift, leftPoint.localPosition + v_expend_shift));
                            linearPathList.Add(new Path(rightPoint.localPosition - v_shift, leftPoint.localPosition + v_expend_shift));
                        } 
                    }
                }
            }

            // Top/bottom-origin pass, the same scheme turned 90 degrees, adding 320 entries
            // (L180-L499).
            for (int h = 0; h <= h_Expend; h++)
            {
                Vector3 h_shift = new Vector3(h * pointSpacing, 0, 0);

                if (h == 0)
                {
                    for (int v = 0; v <= v_Expend; v++)
                    {
                        linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - h_shift));
                        linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - h_shift));
                        linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + h_shift));
                        linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + h_shift));
                    }

                    for (int h_expend = 1; h_expend <= h_Expend; h_expend++)
                    {
                        Vector3 h_expend_shift = new Vector3(h_expend * pointSpacing, 0, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + h_expend_shift));
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - h_expend_shift));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + h_expend_shift));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - h_expend_shift));
                    }
                }
                else
                {
                    for (int v = 0; v <= v_Expend; v++)
                    {
                        Vector3 v_shift = new Vector3(0, v * pointSpacing, 0);

                        // Starts beside the top marker go to a side marker v lanes lower; starts
                        // beside the bottom marker go to one v lanes higher.
                        linearPathList.Add(new Path(topPoint.localPosition + h_shift, leftPoint.localPosition - v_shift));
                        linearPathList.Add(new Path(topPoint.localPosition - h_shift, rightPoint.localPosition - v_shift));
                        linearPathList.Add(new Path(btmPoint.localPosition + h_shift, leftPoint.localPosition + v_shift));
                        linearPathList.Add(new Path(btmPoint.localPosition - h_shift, rightPoint.localPosition + v_shift));
                    }

                    // Same corner trim: for h = 4 or 5 only lr >= -3 is kept, which is 9 of 11
                    // offsets and 36 paths instead of 44.
                    for (int lr = -h_Expend; lr <= h_Expend; lr++)
                    {
                        if (h <= h_Expend - cornerCount || lr >= cornerCount - h_Expend)
                        {
                            Vector3 h_expend_shift = new Vector3(lr * pointSpacing, 0, 0);

                            linearPathList.Add(new Path(topPoint.localPosition + h_shift, btmPoint.localPosition + h_expend_shift));
                            linearPathList.Add(new Path(topPoint.localPosition - h_shift, btmPoint.localPosition + h_expend_shift));
                            linearPathList.Add(new Path(btmPoint.localPosition + h_shift, topPoint.localPosition + h_expend_shift));
                            linearPathList.Add(new Path(btmPoint.localPosition - h_shift, topPoint.localPosition + h_expend_shift));
                        } 
                    }
                }
            }

        }
    }
}
