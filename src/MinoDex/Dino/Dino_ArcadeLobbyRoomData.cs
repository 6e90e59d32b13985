/*
 * Read-only snapshot of one lobby room parsed from a JSON array. Values are set once in the
 * constructor and exposed through getters with private setters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;

namespace MinoDex.Dino
{
	public class Dino_ArcadeLobbyRoomData
	{
		/// <summary>
		/// Fields are read by position, not by key, from index 0 (room id) to index 7 (category
		/// id), so the server's array order must match this layout. Buy-in and stay are read as
		/// doubles and the rest as ints.
		/// </summary>
		public Dino_ArcadeLobbyRoomData(JSONNode dataNode)
		{
			roomId = dataNode[0].AsInt;
			seatedPlayer = dataNode[1].AsInt;
			maxPlayer = dataNode[2].AsInt;
			gameDelay = dataNode[3].AsInt;
			multiplier = dataNode[4].AsInt;
			minBuyIn = dataNode[5].AsDouble;
			minStay = dataNode[6].AsDouble;
			categoryId = dataNode[7].AsInt;
		}

		public int roomId
		{
			get;
			private set;
		}

		public int seatedPlayer
		{
			get;
			private set;
		}

		public int maxPlayer
		{
			get;
			private set;
		}

		public int gameDelay
		{
			get;
			private set;
		}

		public int multiplier
		{
			get;
			private set;
		}

		public double minBuyIn
		{
			get;
			private set;
		}

		public double minStay
		{
			get;
			private set;
		}

		public int categoryId
		{
			get;
			private set;
		}
	}
}
