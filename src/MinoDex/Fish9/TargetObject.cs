/*
 * Models a group of targets (fish) that travel along a named path with an offset. The group spawns
 * at a given time and stays for a set span. The nested TargetInfo holds each member's id, type,
 * life points, alive flag and payout. The group gets its members later, through SetTargetInfo,
 * either from a ready array or by parsing JSON. Until then targetInfo is null.
 */
using UnityEngine;


namespace MinoDex.Fish9
{
	public class TargetObject
	{
        public class TargetInfo
        {
            /// <summary>
            /// Minimal form: the target starts alive with payout 0. specialType stays 0 and
            /// specialParam stays null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = true;
                payout = 0;
            }

            /// <summary>
            /// Sets a payout and a special type. The target starts alive and specialParam stays
            /// null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout, int _specialType)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = true;
                this.payout = _payout;
                this.specialType = _specialType;
            }

            /// <summary>
            /// The caller sets the alive flag, so an already dead target can be restored.
            /// specialType stays 0 and specialParam stays null.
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
            /// Like the form above, and it also stores a JSON array of special parameters.
            /// specialType stays 0.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout, SimpleJSON.JSONArray _specialParam)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = _isAlive;
                this.payout = _payout;
                this.specialParam = _specialParam;
            }

            public int targetId { get; private set; }
            public int targetType { get; private set; }
            public double lifePoint { get; private set; }
            public bool isAlive { get; private set; }
            public double payout { get; private set; }
            public int specialType { get; private set; }
            public SimpleJSON.JSONArray specialParam { get; private set; }

            /// <summary>
            /// A public field that outside code sets directly. No constructor here assigns it, so
            /// it starts at 0.
            /// </summary>
            public float stunTime;          

            /// <summary>
            /// One-way change: nothing in this class sets isAlive back to true on an existing
            /// object.
            /// </summary>
            public void thisFishDeath()
            {
                isAlive = false;
            }
            /// <summary>
            /// Replaces the payout. Use it when the amount is learned only after the target is
            /// created.
            /// </summary>
            public void setPayout(double payOut)
            {
                this.payout = payOut;
            }
        }


        /// <summary>
        /// Builds the group without members. Call one of the SetTargetInfo overloads before reading
        /// targetInfo.
        /// </summary>
        public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
        {
            groupId = _groupId;
            pathId = _pathId;
            pathOffset = _pathOffset;
            spawnTime = _spawnTime;
            sustainTime = _sustainTime;
        }
        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }


        public TargetInfo[] targetInfo { get; private set; }
           


        /// <summary>
        /// Keeps a reference to the caller's array, not a copy. Later changes made through that
        /// array show up here too.
        /// </summary>
        public void SetTargetInfo(TargetInfo[] _targetInfo)     {  targetInfo = _targetInfo;    }

        /// <summary>
        /// Each element must be an array of the form [targetId, targetType, lifePoint]. For
        /// example, [[5,2,100],[6,2,100]] gives two alive targets, ids 5 and 6, each with 100 life
        /// points and payout 0. The old contents are replaced in full.
        /// </summary>
        public void SetTargetInfo(SimpleJSON.JSONNode _targetInfo)
        {
            targetInfo = new TargetInfo[_targetInfo.Count];

            for (int i = 0; i < _targetInfo.Count; ++i)
            {
                // Uses the three-argument constructor, so every parsed target starts alive, with
                // no payout and no special data.
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
            }
        }




    }
}
