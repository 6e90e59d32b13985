/*
 * Holds a notice that a player switched guns, with the player id and the new gun type, both set
 * once in the constructor.
 */
using UnityEngine;

namespace MinoDex.Fish5{
    public class GunTypeChanged{

        private int _playerId;
        private int _gunType;

        public GunTypeChanged(
            int _playerId,
            int _gunType
        ){
            this._playerId = _playerId;
            this._gunType = _gunType;
        }
        
        public int playerId{
            get{
                return _playerId;
            }
        }

        public int gunType{
            get{
                return _gunType;
            }
        }
    }
}
