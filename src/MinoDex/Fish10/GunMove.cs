/*
 * Immutable record for one seat's gun: the seat number, the move rate, and the starting and ending
 * angles, all fixed in the constructor.
 */
using UnityEngine;


namespace MinoDex.Fish10
{
    /***
     *     Class that store gun auto movement info.
     */
    public class GunMove
    {
        private int _gunSeatNum;
        private float _moveRate;
        private float _startingAngle;
        private float _endingAngle;

        public int gunSeatNum
        {
            get { return _gunSeatNum; }
        }

        public float moveRate
        {
            get { return _moveRate; }
        }

        public float startingAngle
        {
            get { return _startingAngle; }
        }


        public float endingAngle
        {
            get { return _endingAngle; }
        }

        /// <summary>
        /// Nothing orders the angles, so the ending angle may be smaller than the starting one.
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
