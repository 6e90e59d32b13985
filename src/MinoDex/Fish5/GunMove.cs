/*
 * Holds one seat's gun sweep as a fixed record: the seat number, the move rate, and the angles
 * where the sweep starts and ends. The constructor sets the values once.
 */
using UnityEngine;

namespace MinoDex.Fish5{
    public class GunMove{

        private int _gunSeatNum;
        private float _moveRate;
        /// <summary>
        /// The angles are stored as given. No range or ordering between start and end is enforced.
        /// </summary>
        private float _startingAngle;
        private float _endingAngle;
        public GunMove(
            int _gunSeatNum,
            float _moveRate,
            float _startingAngle,
            float _endingAngle
        ){
            this._gunSeatNum = _gunSeatNum;
            this._moveRate = _moveRate;
            this._startingAngle = _startingAngle;
            this._endingAngle = _endingAngle;
        }

        public int gunSeatNum{
            get{
                return _gunSeatNum;
            }
        } 

        public float moveRate{
            get{
                return _moveRate;
            }
        }

        public float startingAngle{
            get{
                return _startingAngle;
            }
        }

        public float endingAngle{
            get{
                return _endingAngle;
            }
        }
    }
}
