/*
 * Plain data carriers passed around the game: gun changes, the login request and reply, credit and
 * balance updates, seats, target groups with their members, and round progress. Each class is
 * filled through its constructor and exposes read-only values. The exceptions are
 * Dino_SeatInfo.betIndex, which is a public field, and Dino_TargetObject, whose member list is
 * attached afterwards through SetTargetInfo.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    [System.Serializable]
    public class Dino_GunTypeChanged 
    {
        int _gunType;
        int _playerId;
        /// <summary>
        /// Parameters come in player-then-gun order, the reverse of the field declarations.
        /// </summary>
        public Dino_GunTypeChanged(int _playerId, int _gunType) 
        {
            this._gunType = _gunType;
            this._playerId = _playerId;
        }

        public int gunType 
        {
            get 
            {
                return this._gunType;
            }
        }

        public int playerId
        {
            get
            {
                return this._playerId;
            }
        }
    }

    /// <summary>
    /// The login pair is held exactly as given, in plain strings.
    /// </summary>
    public class Dino_LoginInfo 
    {
        string _loginId;
        string _loginPassword;

        public Dino_LoginInfo(string _loginId, string _loginPassword)
        {
            this._loginId = _loginId;
            this._loginPassword = _loginPassword;
        }

        public string loginId
        {
            get
            {
                return _loginId;
            }
        }

        public string loginPassword
        {
            get
            {
                return _loginPassword;
            }
        }
    }

    public class Dino_LoginResult
    {
        string _token;
        bool _loginSuccess;
        string _loginDes;

        /// <summary>
        /// loginSuccess reports the outcome; token and loginDes are stored as given, and nothing
        /// here checks them against each other.
        /// </summary>
        public Dino_LoginResult(string _token, bool _loginSuccess, string _loginDes)
        {
            this._token = _token;
            this._loginSuccess = _loginSuccess;
            this._loginDes = _loginDes;
        }

        public string token
        {
            get
            {
                return _token;
            }
        }
        public bool loginSuccess
        {
            get
            {
                return _loginSuccess;
            }
        }

        public string loginDes
        {
            get
            {
                return _loginDes;
            }
        }
    }

    /// <summary>
    /// Setters are private, so the values are fixed once the object is built.
    /// </summary>
    public class Dino_PlayerCredit 
    {
        public Dino_PlayerCredit(int playerId, double credit, int creditAction) 
        {
            this.playerId = playerId;
            this.credit = credit;
            this.creditAction = creditAction;
        }

        public int playerId { get; private set; }
        public double credit { get; private set; }
        public int creditAction { get; private set; }
    }

    public class Dino_PlayerDetail 
    {
        string _playerName;
        double _balance;

        public Dino_PlayerDetail(string _playerName, double _balance, Int32 _betAmountIndex) 
        {
            this._playerName = _playerName;
            this._balance = _balance;

        }

        public string playerName
        {
            get {
                return _playerName;
            }
        }

        public double balance
        {
            get {
                return _balance;
            }
        }
    }
    /// <summary>
    /// Snapshot of one occupied seat, plus betIndex, the position of the previous bet in
    /// Dino_Constants._betAmountArray.
    /// </summary>
    public class Dino_SeatInfo
    {
        public int betIndex;
        public Dino_SeatInfo(int _seatId, int _playerId, string _playerName, int _gunType, double _balance, float _angle, int _previousBetValue)
        {
            this.seatId = _seatId;
            this.playerId = _playerId;
            this.playerName = _playerName;
            this.gunType = _gunType;
            this.balance = _balance;
            this.gunAngle = _angle;
            // This is assigned before the search below, which reads the property rather than the
            // parameter.
            this.previosBetValue = _previousBetValue;
            
            // Linear search for the previous bet value. A value of 5 stops the loop at index 3,
            // while a value not in the table, such as 4, leaves betIndex at 0, the smallest bet.
            betIndex = 0;
            for (int i = 0; i < Dino_Constants._betAmountArray.Length; i++)
            {
                if (Dino_Constants._betAmountArray[i] == previosBetValue)
                {
                    betIndex = i;
                    break;
                }
            }

        }

        public int seatId { get; private set; }
        public int playerId { get; private set; }
        public string playerName { get; private set; }
        public int gunType { get; private set; }
        public double balance { get; private set; }
        public float gunAngle { get; private set; }
        public int previosBetValue { get; private set; }
    }


    /// <summary>
    /// One spawned group of targets sharing a path, an offset from it, a spawn time and a lifetime;
    /// targetInfo stays null until SetTargetInfo is called.
    /// </summary>
    public class Dino_TargetObject 
    {
        public Dino_TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
        {
            this.groupId = _groupId;
            this.pathId = _pathId;
            this.pathOffset = _pathOffset;
            this.spawnTime = _spawnTime;
            this.sustainTime = _sustainTime;
        }

        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }
        /// <summary>
        /// Set only through SetTargetInfo; either overload replaces the whole array.
        /// </summary>
        public TargetInfo[] targetInfo { get; private set; }


        public void SetTargetInfo(TargetInfo[] _targetInfo) 
        {
            this.targetInfo = _targetInfo;
        }

        /// <summary>
        /// Expects a JSON array of triples [targetId, targetType, lifePoint]. For example,
        /// [[7,2,150]] yields one alive target with id 7, type 2, 150 life points and zero payout.
        /// An empty array gives a zero-length array, not null.
        /// </summary>
        public void SetTargetInfo(SimpleJSON.JSONNode _targetInfo)
        {
            targetInfo = new TargetInfo[_targetInfo.Count];
            for (int i = 0; i < _targetInfo.Count; i++)
            {
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
            }
        }

        /// <summary>
        /// One member of the group. The short constructor marks it alive with no payout; the long
        /// one sets any state.
        /// </summary>
        [System.Serializable]
        public class TargetInfo 
        {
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

            public int targetId { get; private set; }
            public int targetType { get; private set; }
            public double lifePoint { get; private set; }
            public bool isAlive { get; private set; }
            public double payout { get; private set; }
        }
    }

    /// <summary>
    /// Round number and phase as plain ints; no range is enforced here.
    /// </summary>
    public class Dino_RoundUpdate
    {
        public Dino_RoundUpdate(int _roundNumber, int _roundPhase)
        {
            this.roundNumber = _roundNumber;
            this.roundPhase = _roundPhase;
        }

        public int roundNumber { get; private set; }
        public int roundPhase { get; private set; }
    }
}
