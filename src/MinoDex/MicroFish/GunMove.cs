/*
 * Carries the sweep of the gun at one seat: the seat number, a move rate, and a starting and
 * ending angle. The constructor stores these once, and they are read-only afterwards.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class GunMove
    {
        private int _gunSeatNum;
        public int gunSeatNum { get { return _gunSeatNum; } }
        private float _moveRate;
        public float moveRate { get { return _moveRate; } }
        private float _startingAngle;
        public float startingAngle { get { return _startingAngle; } }
        private float _endingAngle;
        public float endingAngle { get { return _endingAngle; } }

        /// <summary>
        /// The angles are stored exactly as given. Nothing orders or clamps them, so startingAngle
        /// may be larger than endingAngle.
        /// </summary>
        public GunMove(int _gunSeatNum, float _moveRate, float _startingAngle, float _endingAngle)
        {
            this._gunSeatNum = _gunSeatNum;
            this._moveRate = _moveRate;
            this._startingAngle = _startingAngle;
            this._endingAngle = _endingAngle;
        }
    }
}
