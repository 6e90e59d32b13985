/*
 * Describes one gun type: its numeric type, display name, shooting interval and the bullet type it
 * fires. Each value is stored once by the constructor and read through getter-only properties.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class GunInfo
    {
        private int _type;
        public int type { get { return _type; } }
        private string _name;
        public string name { get { return _name; } }
        /// <summary>
        /// This field is exposed under the different name shootingInterval. It is stored exactly as
        /// passed in.
        /// </summary>
        private float _shootInterval;
        public float shootingInterval { get { return _shootInterval; } }
        private int _bulletType;
        public int bulletType { get { return _bulletType; } }

        public GunInfo(int _type, string _name, float _shootingInterval, int _bulletType)
        {
            this._type = _type;
            this._name = _name;
            this._shootInterval = _shootingInterval;
            this._bulletType = _bulletType;
        }
    }
}
