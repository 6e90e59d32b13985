// Project class (was missing): the RalmeNo enum: why a login or a game-server connection failed or closed.
namespace RalmeNo.Common.Connection
{
	public enum GSConnectionErrorType
	{
		NONE,
		DIS_SERVER,
		SESSION_EXPIRED,
		FORCE_OUT,
		TIME_OUT,
		GAME_LOCK,
		ERROR_GS_DUP,
		ERROR_GS_VERI,
		ERROR_LOGIN_LINK,
		ERROR_LOGIN_VERI,
		ERROR_REQUIRE_NICKNAME,
		ERROR_CREATE_NICKNAME,
		ERROR_SUSPENDED,
		ERROR_NO_PERMISSION,
		ERROR_SPECIAL_FIRST_LOGIN,
		USER_INITIATE_DISCONNECT
	}
}
