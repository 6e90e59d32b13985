/*
 * Fetches jackpot pools from the lobby service with a GET request that carries the shared token,
 * and turns the JSON reply into JackpotData objects keyed by jackpot id. Resolve checks the
 * reply's status, stores the returned token for every lobby connector and rebuilds the dictionary.
 * The two static builders each convert one JSON node, from two different reply shapes.
 */
using OneSDK.StarterPack.Net;
using SimpleJSON;
using System.Collections.Generic;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using UnityEngine;

public class PlayerJackpotConnector : LobbyServiceConnectionManager
{
	/// <summary>
	/// Written only by Resolve: cleared and rebuilt on every reply with status 200, left as it was
	/// otherwise.
	/// </summary>
	public Dictionary<string, JackpotData> AllJackpotDataDictionary = new Dictionary<string, JackpotData>();

	public PlayerJackpotConnector() : base()
	{
	}

	public override string GetUrl()
	{
		return DataManager.Instance.serviceManager.lobbyServiceUrl +
		DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.jackpot] + AppendToken();
	}

	public override RequestMethod GetRequestMethod()
	{
		return RequestMethod.GET;
	}

	public override string InitParameters()
	{
		return string.Empty;
	}

	string AppendToken()
	{
		string finalUrl = "?t=" + LobbyServiceToken;
		return finalUrl;
	}

	public bool Resolve(string response)
	{
		bool convertSuccess = false;

		JSONNode jsonNode = JSON.Parse(response);

		int status = jsonNode["details"]["status"].AsInt;

		// Only a details.status of 200 counts as success; any other value returns false without
		// touching the token or the dictionary.
		if (status == 200)
		{
			convertSuccess = true;

			// Assign the token.
			LobbyServiceToken = jsonNode["details"]["token"];

			JSONArray jsonArray = jsonNode["jackpots"].AsArray;

			// Clearing first drops jackpots missing from this reply instead of keeping them from
			// an earlier one.
			AllJackpotDataDictionary.Clear();

			foreach (JSONNode node in jsonArray)
			{
				var jackpot = BuildJackpotDataFrom(node);
				// Any entry already stored under this id is removed before the add.
				if (AllJackpotDataDictionary.ContainsKey(jackpot.id))
				{
					AllJackpotDataDictionary.Remove(jackpot.id);
				}

				AllJackpotDataDictionary.Add(jackpot.Id, jackpot);
			}
		}

		return convertSuccess;
	}

	public static JackpotData BuildJackpotDataFrom(JSONNode node)
	{
		JackpotData convertedData = new JackpotData();

		// Amount is read as four numbers in the order grand, major, minor, mini; the cast to long
		// drops any fraction, so 1234.9 becomes 1234.
		var values = node["Amount"].AsArray;
		convertedData.grand = (long)values[0].AsDouble;
		convertedData.major = (long)values[1].AsDouble;
		convertedData.minor = (long)values[2].AsDouble;
		convertedData.mini = (long)values[3].AsDouble;
		convertedData.id = node["JackpotID"];
		convertedData.name= node["JackpotName"];

		return convertedData;
	}

  public static JackpotData MakeJackpotDataFromLobbyService(JSONNode node)
  {
    JackpotData convertedData = new JackpotData();

    var subJackpot = node["SubJackpot"];

    for(int index=0; index < subJackpot.Count; index++)
    {
      // Each entry sets the tier named by its name field from its value text via long.Parse; any
      // other name makes the whole method return null, and unlisted tiers keep their default.
      switch ((string)subJackpot[index]["name"])
      {
        case "Grand":
            convertedData.grand = long.Parse(subJackpot[index]["value"]);
            break;

        case "Major":
            convertedData.major = long.Parse(subJackpot[index]["value"]);
            break;

        case "Minor":
            convertedData.minor = long.Parse(subJackpot[index]["value"]);
            break;

        case "Mini":
            convertedData.mini = long.Parse(subJackpot[index]["value"]);
            break;

        default:
            return null;
      }
    }

    return convertedData;
  }
}
