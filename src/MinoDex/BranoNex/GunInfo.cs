/*
 * Immutable description of a gun: its type, its name, the shooting interval passed to the
 * constructor and the bullet type it fires, each read through a getter.
 */
namespace MinoDex.BranoNex
{
    public class GunInfo
    {
        private int _type;
        private string _name;
        private float _shootInterval;

        private int _bulletType;

        public int type
        {
            get { return _type; }
        }

        public string name
        {
            get { return _name; }
        }

        public float shootingInterval
        {
            get { return _shootInterval; }
        }

        public int bulletType
        {
            get { return _bulletType; }
        }

        public GunInfo(int _type, string _name, float _shootingInterval, int _bulletType)
        {
            this._type = _type;
            this._name = _name;
            _shootInterval = _shootingInterval;
            this._bulletType = _bulletType;
        }
    }
}
