/*
 * Describes a group of targets that follow a path: group id, path id and offset, plus a time
 * window that starts at spawnTime and lasts sustainTime. The targets are attached after
 * construction through one of the SetTargetInfo overloads, so targetInfo is null until then. Each
 * TargetInfo starts alive with zero payout unless its full state is given.
 */
using SimpleJSON;
using UnityEngine;

namespace MinoDex.Dino2
{
    public class TargetObject
    {
        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }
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
        /// Keeps the caller's array itself, so later changes to that array show here too.
        /// </summary>
        public void SetTargetInfo(TargetInfo[] _targetInfo)
        {
            this.targetInfo = _targetInfo;
        }

        /// <summary>
        /// Each entry is an array read by position: 0 id, 1 type, 2 life points. For [[7,3,50]] the
        /// result is one target with id 7, type 3, life 50, alive and with payout 0; any earlier
        /// array is replaced, not extended.
        /// </summary>
        public void SetTargetInfo(JSONNode _targetInfo)
        {
            targetInfo = new TargetInfo[_targetInfo.Count];
            for(int i = 0; i < _targetInfo.Count; i++)
            {
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
            }
        }

        // targetInfo : [[1,1,100],[2,1,200]]

        public class TargetInfo
        {
            public int targetId { get; private set; }
            public int targetType { get; private set; }
            public double lifePoint { get; private set; }
            public bool isAlive { get; private set; } 
            public double payout { get; private set; }

            public TargetInfo(int _targetId, int _targetType, double _lifePoint)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = true;
                this.payout = 0;
            }
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = _isAlive;
                this.payout = _payout;
            }

            /// <summary>
            /// Only marks the target dead; lifePoint and payout keep their values.
            /// </summary>
            public void thisFishDeath() {
                this.isAlive = false;
            }

            public void setPayout(double payOut) {
                this.payout = payOut;
            }

        }
    }
}
