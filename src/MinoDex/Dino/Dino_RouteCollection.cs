/*
 * Builds a fixed set of straight routes from anchor transforms and hands them out by id. Awake
 * fills a linear list and a special list from the anchors' local positions. GetPath reads a
 * one-letter prefix and an index, such as "L3" or "S0", to pick a route from one of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MinoDex.Dino
{
    public class Dino_RouteCollection : MonoBehaviour
    {

        [Space(15)]
        [SerializeField] Transform topPoint;
        [SerializeField] Transform btmPoint;
        [SerializeField] Transform leftPoint;
        [SerializeField] Transform rightPoint;

        [Space(15)]
        [SerializeField] Transform topLeftPoint;
        [SerializeField] Transform topRightPoint;
        [SerializeField] Transform bottomLeftPoint;
        [SerializeField] Transform bottomRightPoint;
        List<Path> linearPathList;
        List<Path> specialPathList;
        // Use this for initialization
        void Awake()
        {
            GeneratePath();
        }

        /// <summary>
        /// The first character picks the list and the rest is parsed as the index, so "L3" runs
        /// bottom to top and "S1" top-right to top-left. Any other prefix returns null, and a
        /// non-numeric or out-of-range index throws. Each call returns the same shared Path, so
        /// callers should read its fields rather than change them.
        /// </summary>
        public Path GetPath(string pathId)
        {
            string type = pathId.Substring(0, 1);
            int index = int.Parse(pathId.Substring(1));
            switch (type)
            {
                case "L":
                    return linearPathList[index];
                case "S":
                    return specialPathList[index];
                default:
                    return null;
            }
        }

        /// <summary>
        /// List positions are the route ids, so new routes must be appended to keep existing ids
        /// valid. Linear 0 to 3 join opposite sides, 4 to 7 cross between corners built from side x
        /// and top or bottom y, 8 and 9 run 5 units past each side, and 10 to 13 end 2 units above
        /// or below the far side.
        /// </summary>
        void GeneratePath()
        {
            linearPathList = new List<Path>();
            specialPathList = new List<Path>();
            //linear
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

            // The Vector2 ends convert to Vector3 with z set to 0.
            linearPathList.Add(new Path(new Vector2(leftPoint.localPosition.x, topPoint.localPosition.y), new Vector2(rightPoint.localPosition.x, btmPoint.localPosition.y)));
            linearPathList.Add(new Path(new Vector2(leftPoint.localPosition.x, btmPoint.localPosition.y), new Vector2(rightPoint.localPosition.x, topPoint.localPosition.y)));
            linearPathList.Add(new Path(new Vector2(rightPoint.localPosition.x, topPoint.localPosition.y), new Vector2(leftPoint.localPosition.x, btmPoint.localPosition.y)));
            linearPathList.Add(new Path(new Vector2(rightPoint.localPosition.x, btmPoint.localPosition.y), new Vector2(leftPoint.localPosition.x, topPoint.localPosition.y)));

            linearPathList.Add(new Path(leftPoint.localPosition + new Vector3(-5, 0), rightPoint.localPosition + new Vector3(5, 0)));
            linearPathList.Add(new Path(rightPoint.localPosition + new Vector3(5, 0), leftPoint.localPosition + new Vector3(-5, 0)));

            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + new Vector3(0, 2, 0)));
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + new Vector3(0, -2, 0)));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + new Vector3(0, 2, 0)));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + new Vector3(0, -2, 0)));

            //special
            specialPathList.Add(new Path(topLeftPoint.localPosition, topRightPoint.localPosition));
            specialPathList.Add(new Path(topRightPoint.localPosition, topLeftPoint.localPosition));
            specialPathList.Add(new Path(bottomLeftPoint.localPosition, bottomRightPoint.localPosition));
            specialPathList.Add(new Path(bottomRightPoint.localPosition, bottomLeftPoint.localPosition));
        }

        /// <summary>
        /// Start and end points, in the anchors' local space.
        /// </summary>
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
