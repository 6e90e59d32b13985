/*
 * Holds an inspector reference to a TournamentLeaderboardController; its Awake does nothing.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Tournament;

namespace ValbeTia.SlotMachine.UnityUI.Utils.DevAssist
{
	public class DevInGameTournamentSetup : MonoBehaviour
	{
		[SerializeField] TournamentLeaderboardController controller;


		void Awake ()
		{
		}
	}
}
