// Project class (was missing): the RalmeNo enum: the game state passed with a connection-closed notice.
namespace RalmeNo.Common.Connection
{
	public enum GSGameState
	{
		Disconnected
	}
}
