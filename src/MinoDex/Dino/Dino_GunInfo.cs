namespace MinoDex.Dino {
	/// <summary>
	/// Immutable gun definition: type, name, shooting interval and bullet type, all set once by the
	/// constructor.
	/// </summary>
	public class Dino_GunInfo
	{

		private int _type;
		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public int type
		{
			get { return _type; }
		}

		private string _name;
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string name
		{
			get { return _name; }
		}

		private float _shootInterval;
		/// <summary>
		/// Gets the shooting interval.
		/// </summary>
		/// <value>The shooting interval.</value>
		public float shootingInterval
		{
			get { return _shootInterval; }
		}

		private int _bulletType;

		/// <summary>
		/// Gets the type of the bullet.
		/// </summary>
		/// <value>The type of the bullet.</value>
		public int bulletType
		{
			get { return _bulletType; }
		}

		public Dino_GunInfo(int _type, string _name, float _shootingInterval, int _bulletType)
		{
			this._type = _type;
			this._name = _name;
			this._shootInterval = _shootingInterval;
			this._bulletType = _bulletType;
		}
	}
}
