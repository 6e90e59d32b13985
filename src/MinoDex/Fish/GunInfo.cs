// Joined from MinoDex.Fish4.GunInfo (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish
{
    /// <summary>
    /// 메시지 타입 SvrMsgTypes.SYNCHRONIZE의 gunTypeInfo에 대한 object
    /// </summary>
    public class GunInfo
    {

		private int _type;
        public int type
        {
            get { return _type; }
        }
		private string _name;
        public string name
        {
            get { return _name; }
        }
		private float _shootInterval;
        public float shootingInterval
        {
            get { return _shootInterval; }
        }
		private int _bulletType;
        public int bulletType
        {
            get { return _bulletType; }
        }




        /// <summary>
        /// 총 정보를 생성자
        /// </summary>
        public GunInfo(int _type, string _name, float _shootingInterval, int _bulletType)
        {
            this._type = _type;
			this._name = _name;
            _shootInterval = _shootingInterval;
			this._bulletType = _bulletType;
        }
    }
}
