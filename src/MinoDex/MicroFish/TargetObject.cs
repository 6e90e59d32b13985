/*
 * Models a group of targets sent by the server that share one path: group id, path id and offset,
 * spawn and sustain times, and an array of per-target entries. The constructor sets the group
 * data, and targetInfo stays null until one of the SetTargetInfo overloads fills it, either from a
 * ready array or by parsing a JSON list. Each nested TargetInfo tracks one target's id, type, life
 * points, alive flag, payout and optional special data. It can later be marked dead or given a new
 * payout.
 */
using SimpleJSON;
using UnityEngine;

namespace MinoDex.MicroFish
{
    /// <summary>
    /// This is data from server; 'for example target list'
    /// </summary>
    public class TargetObject
    {
        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }
        /// <summary>
        /// This stays null until SetTargetInfo is called, so anything reading it must run after
        /// that call.
        /// </summary>
        public TargetInfo[] targetInfo { get; private set; }

        public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
        {
            this.groupId = _groupId;
            this.pathId = _pathId;
            this.pathOffset = _pathOffset;
            this.spawnTime = _spawnTime;
            this.sustainTime = _sustainTime;
        }
        /// <summary>
        /// Keeps the caller's array reference as it is and replaces any earlier entries.
        /// </summary>
        public void SetTargetInfo(TargetInfo[] _targetInfo)
        {
            targetInfo = _targetInfo;
        }

        /// <summary>
        /// Builds a new array sized to the node's Count, replacing any earlier one, so an empty
        /// node gives an empty array. Each element must be an array of [id, type, lifePoint]. For
        /// example, [[7, 2, 30.5]] gives one TargetInfo with targetId 7, targetType 2 and lifePoint
        /// 30.5, which is alive and has payout 0.
        /// </summary>
        public void SetTargetInfo(JSONNode _targetInfo)
        {
            targetInfo = new TargetInfo[_targetInfo.Count];
            for (int i = 0; i < _targetInfo.Count; i++)
            {
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
            }
        }

        /// <summary>
        /// Holds the state of one target within a group. After construction, only thisFishDeath and
        /// setPayout change it.
        /// </summary>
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
            /// Starts the target alive with zero payout. specialType stays 0 and specialParam stays
            /// null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                isAlive = true;
                payout = 0;
            }

            /// <summary>
            /// Like the basic form, but also sets a starting payout and a special type.
            /// specialParam stays null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout, int _specialType)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                isAlive = true;
                payout = _payout;
                specialType = _specialType;
            }

            /// <summary>
            /// Lets the caller set the alive flag directly. specialType stays 0 and specialParam
            /// stays null.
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
            /// Same as the form above, but also keeps the array of special parameters. specialType
            /// stays 0.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout, JSONArray _specialParam)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = _isAlive;
                this.payout = _payout;
                this.specialParam = _specialParam;
            }

            /// <summary>
            /// Nothing in this class sets isAlive back to true after this call.
            /// </summary>
            public void thisFishDeath()
            {
                this.isAlive = false;
            }

            /// <summary>
            /// Replaces the stored payout instead of adding to it.
            /// </summary>
            public void setPayout(double payOut)
            {
                this.payout = payOut;
            }
        }
    }
}
