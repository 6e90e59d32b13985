// Joined from MinoDex.Fish4.TargetObject (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish
{
    /// <summary>
    ///  서버에서 생성될 어류에 대한 object
    /// </summary>
    public class TargetObject
    {
        //어류의 생성 시간 카운팅을 위해 id를 이용
        public int groupId { get; private set; }
        //어류의 이동 경로 좌표
        public string pathId { get; private set; }
        //어류들 간 위치의 변화를 위해 offset값 추가
        public Vector2 pathOffset { get; private set; }
        //어류 생성 시간
        public double spawnTime { get; private set; }
        //어류가 생성되어 있는 시간
        public double sustainTime { get; private set; }
        //targetinfo가 포함하는 어류 상세정보
        public TargetInfo[] targetInfo { get; private set; }

        /// <summary>
        /// targetInfo stays null until SetTargetInfo is called, so readers must handle that case.
        /// </summary>
        public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
        {
            groupId = _groupId;
            pathId = _pathId;
            pathOffset = _pathOffset;
            spawnTime = _spawnTime;
            sustainTime = _sustainTime;
        }

        /// <summary>
        /// Keeps the caller's array reference instead of copying it, so later changes to that array
        /// show up here.
        /// </summary>
        public void SetTargetInfo(TargetInfo[] _targetInfo)
        {
            targetInfo = _targetInfo;
        }

        /// <summary>
        /// Each element must be an array of at least three items: id, type and life point. For
        /// example [12, 3, 50.0] gives target 12 of type 3 with 50 life. Earlier contents are
        /// replaced.
        /// </summary>
        public void SetTargetInfo(JSONNode _targetInfo)
        {
            targetInfo = new TargetInfo[_targetInfo.Count];

            // An empty node gives an empty array, not null.
            for (int i = 0; i < _targetInfo.Count; i++)
            {
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
            }

        }

        /// <summary>
        /// 어류의 상세 정보와 정산된 페이아웃에 대한 object
        /// </summary>
        public class TargetInfo
        {
            //서버에서 생성되는 어류의 고유값
            public int targetId { get; private set; }
            //어류의 타입
            public int targetType { get; private set; }
            //어류의 체력
            public double lifePoint { get; private set; }
            //어류의 생존유무
            public bool isAlive { get; private set; }
            //어류 정산 페이아웃
            public double payout { get; private set; }
            //애니메이션 표출 방식(어종별로 어떤 애니메이션을 넣을지)
            public int specialType { get; private set; }
            //애니메이션에서 표기할 정보(폭탄:range, 링크:linked, 키:key)
            public JSONArray specialParam { get; private set; }

            /// <summary>
            /// A new fish starts alive with zero payout; its special type stays zero and its
            /// special parameters stay null.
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
            /// Sets payout and special type while still marking the fish alive; special parameters
            /// stay null.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout, int _specialType)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = true;
                payout = _payout;
                specialType = _specialType;
            }

            /// <summary>
            /// Used when alive state is already known, for example for fish that are already dead;
            /// special type stays zero.
            /// </summary>
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout)
            {
                targetId = _targetId;
                targetType = _targetType;
                lifePoint = _lifePoint;
                isAlive = _isAlive;
                payout = _payout;
            }

            /// <summary>
            /// Stores the special parameter array by reference, not as a copy.
            /// </summary>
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
            /// 죽은 어류 표시를 위해 죽었다는 표기를 bool 값으로 처리
            /// </summary>
            public void thisFishDeath()
            {
                isAlive = false;
            }

            /// <summary>
            /// Overwrites any earlier payout instead of adding to it.
            /// </summary>
            public void setPayout(double payOut)
            {
                payout = payOut;
            }
        }
    }
}
