/*
 * Describes a group of targets spawned on a path: the group id, path id and offset, spawn time and
 * sustain time, plus the targets in the group. The targets are either given as ready-made
 * TargetInfo objects or parsed from a JSON array. Each TargetInfo then tracks its own alive flag
 * and payout, which change only through thisFishDeath and setPayout.
 */
using SimpleJSON;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class TargetObject
    {
        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }

        /// <summary>
        /// Stays null until one of the SetTargetInfo overloads runs.
        /// </summary>
        public TargetInfo[] targetInfo { get; private set; }

        public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
        {
            groupId = _groupId;
            pathId = _pathId;
            pathOffset = _pathOffset;
            spawnTime = _spawnTime;
            sustainTime = _sustainTime;
        }

        public void SetTargetInfo(TargetInfo[] _targetInfo)
        {
            targetInfo = _targetInfo;
        }

        public void SetTargetInfo(JSONNode _targetInfo)
        {
            // Each element must be an array of [id, type, lifePoint]. For example, [[5,2,30.5]]
            // gives one live target with id 5, type 2, 30.5 life points and payout 0. An empty
            // node gives an empty array, and any earlier targets are replaced.
            targetInfo = new TargetInfo[_targetInfo.Count];

            for (int i = 0; i < _targetInfo.Count; ++i)
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
        }

        public class TargetInfo
        {
            public int targetId { get; private set; }
            public int targetType { get; private set; }
            public double lifePoint { get; private set; }
            public bool isAlive { get; private set; }
            public double payout { get; private set; }
            public int specialType { get; private set; }
            public JSONArray specialParam { get; private set; }

            /// <summary>
            /// The four constructors set different fields. The first two start the target alive,
            /// only the second sets specialType and only the last sets specialParam; unset fields
            /// keep 0 or null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = true;
                payout = 0;
            }

            public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout, int _specialType)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = true;
                payout = _payout;
                specialType = _specialType;
            }

            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = _isAlive;
                payout = _payout;
            }

            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout, JSONArray _specialParam)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = _isAlive;
                payout = _payout;
                specialParam = _specialParam;
            }

            /// <summary>
            /// This is one-way: no member sets isAlive back to true.
            /// </summary>
            public void thisFishDeath()
            {
                isAlive = false;
            }

            public void setPayout(double payOut)
            {
                payout = payOut;
            }
        }
    }
}
