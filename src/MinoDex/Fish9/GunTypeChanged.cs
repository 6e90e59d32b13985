/*
 * Notes that a player switched to another gun type, keyed by player id.
 */
namespace MinoDex.Fish9
{
	public class GunTypeChanged
	{
        public GunTypeChanged(int _playerId, int _gunType)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
        }
        private int _playerId; public int playerId { get { return _playerId; } }
        private int _gunType; public int gunType { get { return _gunType; } }
    }
}
