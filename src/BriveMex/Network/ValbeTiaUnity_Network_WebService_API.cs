namespace BriveMex.Network
{
	/// <summary>
	/// Response data type.
	/// </summary>
	public enum ResponseDataType
	{
		/// <summary>
		/// Picks how a response body is handled: JSON text, image, or streamed prefab.
		/// </summary>
		text,	// SimpleJSON.JSON
		image,	// UnityEtxure2D;
		prefab	// GamePrefab.cs for streaming asset prefab
	}

	/// <summary>
	/// Request priority. To quick/not sensitive to just interrupt lobby normal function 
	/// </summary>
	public enum RequestPriority
	{
		/// <summary>
		/// Lobby service calls have priority 1, thumbnail images 2.
		/// </summary>
		lobbyService	= 1,
		thumbnailImage	= 2,
	}

	/// <summary>
	/// Explicit values are the service call ids; keep each number unchanged when adding calls, and
	/// custom = 0 is for calls outside this list.
	/// </summary>
	public enum LobbyServiceAPI
	{
		custom		= 0,
		version		= 1,
		status		= 2,
		login		= 3,
		logout		= 4,
		playerinfo	= 5,
		statement	= 6,
		jackpot		= 7,
		gamelogin	= 8,
		gamelist	= 9,
		gamemode	= 10,
		jCasinoForward	= 11,
		cashOut		=12,
		uploadProfileImg =13,
		updatePlayerProfile = 14,
		favourite	= 15,
		grabThumbnail = 16,
		fakeOpLogin = 17,
		announcement = 18,
		specialEvent = 19,
		bonusStartQuest = 20,
		bonusCompleteQuest = 21,
		language = 22,
		miniGameLogin = 23,
		promotion = 24,
		survey = 25,
		contactUs = 26,
    }
}
