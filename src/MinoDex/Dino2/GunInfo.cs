/*
 * Read-only description of one gun type: its type number, name, interval between shots and the
 * bullet type it fires. All four are fixed at construction and stored as given, without checks.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class GunInfo
    {
        private int _type;
        public int type { get { return _type; } }
        private string _name;
        public string name { get { return _name; } }
        private float _shootInterval;
        public float shootingInterval { get { return _shootInterval; } }
        private int _bulletType;
        public int bulletType { get { return _bulletType;} }

        public GunInfo (int _type, string _name, float _shootingInterval, int _bulletType)
        {
            this._type = _type;
            this._name = _name;
            this._shootInterval = _shootingInterval;
            this._bulletType = _bulletType;
        }
    }
}
