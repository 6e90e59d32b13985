/*
 * Holds one gun type as a fixed record: its type number, name, shooting interval and the bullet
 * type it fires. All four values are set once by the constructor and read through properties.
 */
using UnityEngine;
using MinoDex.Fish5;

namespace MinoDex.Fish5{
    public class GunInfo{
        private int _type;
        private string _name;
        private float _shootInterval;
        private int _bulletType;
        public GunInfo(
            int _type,
            string _name,
            float _shootingInterval,
            int _bulletType
        ){
            this._type = _type;
            this._name = _name;
            // The constructor argument _shootingInterval is stored here and read back through
            // shootingInterval.
            this._shootInterval = _shootingInterval;
            this._bulletType = _bulletType;
        }

        public int type{
            get{
                return _type;
            }
        }


        public string name{
            get{
                return _name;
            }
        }
        public float shootingInterval{
            get{
                return _shootInterval;
            }
        }
        public int bulletType{
            get{
                return _bulletType;
            }
        }
    }

}
