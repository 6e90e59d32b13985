/*
 * Describes a group of targets spawned on one path: the group id, path id and offset, the spawn
 * time and how long the group lasts, plus the targets themselves. The constructor sets the group
 * values, and targets are attached afterwards through either SetTargetInfo overload, so targetInfo
 * is null until one of them runs. Each TargetInfo tracks one target's id, type, life points, alive
 * flag, payout and special data. After construction, only thisFishDeath and setPayout change it.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace MinoDex.Fish10
{
    /***
     *  Base class that store target spawn info.
     */
    public class TargetObject
    {
        public TargetInfo[] targetInfo { get; private set; }

        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }

        /// <summary>
        /// Keeps the given array itself, so later edits made through the caller's reference show
        /// here too.
        /// </summary>
        public void SetTargetInfo(TargetInfo[] _targetInfo)
        {
            this.targetInfo = _targetInfo;
        }

        /// <summary>
        /// Expects an array whose entries are each shaped [targetId, targetType, lifePoint]. For
        /// example, [[5, 2, 30]] yields one alive target 5 of type 2 with 30 life points and payout
        /// 0. An empty array gives an empty targetInfo.
        /// </summary>
        public void SetTargetInfo(JSONNode _targetInfo)
        {
            targetInfo = new TargetInfo[_targetInfo.Count];

            for (int i = 0; i < _targetInfo.Count; i++)
            {
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
            }
        }

        public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
        {
            this.groupId = _groupId;
            this.pathId = _pathId;
            this.pathOffset = _pathOffset;
            this.spawnTime = _spawnTime;
            this.sustainTime = _sustainTime;

        }

        /***
         *  class that store target info.
         */
        [Serializable]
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
            /// Starts alive with payout 0; specialType and specialParam keep their defaults of 0
            /// and null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = true;
                this.payout = 0;
            }

            /// <summary>
            /// Also sets payout and specialType; specialParam stays null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout , int _specialType )
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = true;
                this.payout = _payout;
                this.specialType = _specialType;
            }

            /// <summary>
            /// Lets the caller set the alive flag; specialType stays 0 and specialParam stays null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = _isAlive;
                this.payout = _payout;
            }

            /// <summary>
            /// The only constructor that sets specialParam; specialType stays 0.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout , JSONArray _specialParam)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = _isAlive;
                this.payout = _payout;
                this.specialParam = _specialParam;
            }

            /// <summary>
            /// Marks the target dead; no member here sets it alive again.
            /// </summary>
            public void thisFishDeath()
            {
                this.isAlive = false;
            }

             /// <summary>
             /// Replaces any earlier payout.
             /// </summary>
             public void setPayout (double payOut) {
                 this.payout = payOut;
             }

        }
    }
}
