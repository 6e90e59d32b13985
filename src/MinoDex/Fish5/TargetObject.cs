/*
 * Describes one spawned group of targets: its group id, the path it follows with an offset, its
 * spawn and sustain times, and a TargetInfo entry for each member. The constructor does not fill
 * the member array, so targetInfo stays null until one of the SetTargetInfo overloads runs. Each
 * TargetInfo holds one target's id, type, life points, alive flag and payout. After construction,
 * only thisFishDeath and setPayout change them.
 */
using UnityEngine;
using MinoDex.Fish5;
using SimpleJSON;

namespace MinoDex.Fish5{
    public class TargetObject{

        public TargetObject(
            int _groupId,
            string _pathId,
            Vector2 _pathOffset,
            double _spawnTime,
            double _sustainTime
        ){
            this.groupId = _groupId;
            this.pathId = _pathId;
            this.pathOffset = _pathOffset;
            this.spawnTime = _spawnTime;
            this.sustainTime = _sustainTime;
        }
        public int groupId{get; private set;}
        public string pathId{get; private set;}
        public Vector2 pathOffset{get; private set;}
        public double spawnTime{get; private set;}
        public double sustainTime{get; private set;}
        /// <summary>
        /// Replaced as a whole by either SetTargetInfo overload, never merged.
        /// </summary>
        public TargetInfo[] targetInfo{get; private set;}

        public void SetTargetInfo(TargetInfo[] _targetInfo){
            this.targetInfo = _targetInfo;
        }

        /// <summary>
        /// Expects an array of three-element arrays holding id, type and life points. Example:
        /// [[5,2,30]] gives one entry with targetId 5, targetType 2 and lifePoint 30, which starts
        /// alive with payout 0.
        /// </summary>
        public void SetTargetInfo(JSONNode _targetInfo){
            targetInfo = new TargetInfo[_targetInfo.Count];
            for(int i = 0; i < _targetInfo.Count; i++){
                targetInfo[i] = new TargetInfo(
                        _targetInfo[i].AsArray[0].AsInt, 
                        _targetInfo[i].AsArray[1].AsInt, 
                        _targetInfo[i].AsArray[2].AsDouble
                        );
            }
        }

        public class TargetInfo{
            /// <summary>
            /// None of the constructors sets this public field, so it starts at 0.
            /// </summary>
            public float stunTime;
            public TargetInfo(
                int _targetId,
                int _targetType,
                double _lifePoint
            ){
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                // The basic constructor always starts a target alive with no payout.
                isAlive = true;
                payout = 0;
            }

            /// <summary>
            /// This is the only overload that records a specialType.
            /// </summary>
            public TargetInfo(
                int _targetId,
                int _targetType,
                double _lifePoint,
                double _payout,
                int _specialType
            ){
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                isAlive = true;
                payout = _payout;
                specialType = _specialType;
            }


            /// <summary>
            /// Lets a target be built already dead, with its payout known.
            /// </summary>
            public TargetInfo(
                int _targetId,
                int _targetType,
                double _lifePoint,
                bool _isAlive,
                double _payout
            ){
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                isAlive = _isAlive;
                payout = _payout;
            }

            /// <summary>
            /// Stores the given JSON array as specialParam. specialType stays 0.
            /// </summary>
            public TargetInfo(
                int _targetId,
                int _targetType,
                double _lifePoint,
                bool _isAlive,
                double _payout,
                JSONArray _specialParam
            ){
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                isAlive = _isAlive;
                payout = _payout;
                this.specialParam = _specialParam;
            }



            public int targetId {get; private set;}
            public int targetType {get; private set;}
            public double lifePoint {get; private set;}
            public bool isAlive {get; private set;}
            public double payout {get; private set;}
            public int specialType {get; private set;}
            public JSONArray specialParam {get; private set;}
            /// <summary>
            /// One-way: no member sets isAlive back to true.
            /// </summary>
            public void thisFishDeath(){
                this.isAlive = false;
            }

            public void setPayout(double payOut){
                this.payout = payOut;
            }

            
            
        }

    }
}
