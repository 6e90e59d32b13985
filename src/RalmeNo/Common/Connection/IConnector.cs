// Project class (was missing): the RalmeNo connection interface: what a DataManager tells its screens when the game-server connection closes.
namespace RalmeNo.Common.Connection
{
	/// <summary>
	/// Implemented by the screens that register with a DataManager; the DataManager calls it when
	/// the game-server connection is closed.
	/// </summary>
	public interface IConnector
	{
		void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState);
	}
}
