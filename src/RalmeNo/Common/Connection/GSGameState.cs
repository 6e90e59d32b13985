// Stand-in for the project's missing RalmeNo enum: the game state passed with a connection-closed notice.
namespace RalmeNo.Common.Connection
{
	public enum GSGameState
	{
		Disconnected
	}
}
