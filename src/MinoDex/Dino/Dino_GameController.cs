/*
 * Connects a Unity scene's pool view, frame view and error view to the Dino_DataManager found at
 * start-up, relaying the local player's actions outward and server events inward. Outgoing actions
 * (bet choice, gun move, shot, gun type, hits) go to dinoDataManager, while incoming updates go to
 * the pool view pv, or to the error view ev for failures. While a round runs, Update feeds frame
 * time to the frame view, drives group movement and ends the round once curTime reaches
 * maxGameTime. The local player's gun-type changes pass through a pending flag and a queue that
 * CheckNextGun drains. curGame must be set by InitGame or OnGameRoundUpdate before StartGame runs,
 * because Update reads it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino {
	public class Dino_GameController : Dino_ArcadeGameController {
		[SerializeField]
		private Dino_PoolView pv = null;
		[SerializeField]
		private Dino_FrameView fv = null;
		[SerializeField]
		private Dino_ErrorView ev = null;

		private Dino_DataManager dinoDataManager;
		/// <summary>
		/// Set by StartGame and cleared in Update when time runs out; it alone gates the per-frame
		/// work.
		/// </summary>
		private bool gameStart;

		/// <summary>
		/// Stays -1 until OnReceivePlayerSitIn sees this client's own seat; UpdateAllGunType uses
		/// it to tell own gun changes from others'.
		/// </summary>
		private int playerId = -1;
		/// <summary>
		/// Own gun-type changes that arrive while pendingGun is false wait here in arrival order
		/// until CheckNextGun applies them.
		/// </summary>
		private List<Dino_GunTypeChanged> pendingGunList;
		private bool pendingGun;
		private Dino_Game curGame;

		private List<Dino_GunInfo> testGunInfoList;
		void Start () {
			dinoDataManager = FindObjectOfType<Dino_DataManager>();
			if( dinoDataManager != null ) {
				// Registers only when this object is at the scene root or its parent is named
				// "Game"; otherwise the data manager is found but never told about this
				// controller.
				if( transform.parent == null || transform.parent.gameObject.name == "Game" ) {
					dinoDataManager.Register(this);
				}
			}
			pendingGunList = new List<Dino_GunTypeChanged>();
		}

		public void InitGame( Dino_Game game, List<Dino_TargetObject> fishList, List<Dino_SeatInfo> seatInfoList, int playerId ){
			// Three gun entries are built here on every call and handed to the pool view with the
			// rest of the table state.
			testGunInfoList = new List<Dino_GunInfo>();
			testGunInfoList.Add(new Dino_GunInfo(0, "NormalGun", 0.25f, 0));
			testGunInfoList.Add(new Dino_GunInfo(1, "SpecialGun", 0.15f, 1));
			testGunInfoList.Add(new Dino_GunInfo(2, "VipGun", 0.35f, 2));
			
			pv.Init( this, game, fishList, testGunInfoList, seatInfoList, game.curGameTime, playerId );
			fv.Init( game );
			curGame = game;
			// A roundId of -1 means no round is running yet, so play waits for OnGameRoundUpdate
			// or UpdateRoundInfo to call StartGame.
			if( game.roundId > -1 ) {
				StartGame();
			}
		}

		private void Update() {
			if( gameStart ) {
				// The frame view receives this frame's elapsed time, and its curTime is the clock
				// compared against maxGameTime below.
				fv.SetCurTime( Time.deltaTime );
				if( fv.curTime < curGame.maxGameTime  ) {
					pv.UpdateAllGroup( fv.curTime );
				} else {
					// The flag is cleared before EndGame so the end-of-round calls run once, not
					// on every later frame.
					gameStart = false;
					EndGame();
				}
			}
		}

		public void StartGame() {
			gameStart = true;
			fv.StartGame();
		}

		public void EndGame() {
			fv.EndGame();
			pv.EndGameGroup();
		}

		public void PlayerSelectBetAmountIndex( int betAmountIndex ) {
			// The index selects from the shared bet table; an index outside it throws
			// IndexOutOfRangeException.
			int betAmount = Dino_Constants._betAmountArray[ betAmountIndex ];
			dinoDataManager.ChangeBetAmount( betAmount );
		}

		public void UpdateOwnGunMove( Dino_GunMove gunMove ) {
			dinoDataManager.UpdateGunMove( gunMove );
		}

		public void UpdateOwnGunShoot( Dino_GunShoot gunShoot ) {
			dinoDataManager.UpdateGunShoot( gunShoot );
		}

		public void UpdateOwnGunType( Dino_GunTypeChanged gunChanged ) {
			// Marks that an echo of this change is expected, so UpdateAllGunType applies the
			// player's own next change at once instead of queuing it.
			pendingGun = true;
			dinoDataManager.UpdateGunType( gunChanged );
		}

		public void UpdateBetAmount( int playerId, double betAmount ) {
			
			// Maps a server amount back to its table index. The amount is nudged by 0.1 and
			// truncated, so if the table held 10, a betAmount of 9.95 would become 10 and match.
			// With duplicates the last index wins, and with no match index 0 is used.
			int amount = 0;
			for(int i = 0; i < Dino_Constants._betAmountArray.Length; i++ ) {
				if( Dino_Constants._betAmountArray[i] == (int)(betAmount+0.1f) ) {
					amount = i;
				}
			}
			pv.UpdateBetAmount( playerId, amount );
		}

		public void UpdateHitedFishes( int[] fishes, int weaponType, long shootId ) {
			dinoDataManager.UpdateHitedFishes( fishes, weaponType, shootId );
		}

		public void UpdateAllGunMove( Dino_GunMove gunMove ) {
			pv.UpdateAllGunMove( gunMove );
		}

		public void UpdateAllGunShoot( Dino_GunShoot gunShoot ) {
			pv.UpdateAllGunShoot( gunShoot );
		}

		public void UpdateAllGunType( Dino_GunTypeChanged gunChanged ) {
			Debug.Log("Update Gun Type : " + gunChanged.playerId + " - " + gunChanged.gunType + " - " + pendingGun);
			// Other players' changes are applied directly. The local player's change is applied
			// only while pendingGun is set, which is then cleared. Otherwise it is queued, except
			// type 6, which is dropped.
			if( gunChanged.playerId != playerId ){
				pv.UpdateAllGunType( gunChanged );
			}else{
				if( pendingGun ) {
					pv.UpdateAllGunType( gunChanged );
					pendingGun = false;
				}else {
					if( gunChanged.gunType != 6 ){
						pendingGunList.Add( gunChanged );
					}
				}
			}
		}

		public void UpdatePlayerCredit( Dino_PlayerCredit playerCredit ) {
			pv.UpdatePlayerCredit( playerCredit );
		}

		public void UpdateFishDeath( int playerId, int weaponId, double credit, Dino_TargetObject.TargetInfo[] fishStatus ) {
			pv.OnFishDeath(playerId, weaponId, credit, fishStatus );
		}

		public void ReceiveSwObj( Dino_TargetObject obj ) {}

		public void ReceiveSwFired( Dino_GunShoot gunShoot ) {
			pv.ReceiveSwFired( gunShoot );
		}

		public void CheckNextGun() {
			// Applies the oldest queued change first. With nothing queued it reopens pendingGun,
			// so the next own change is applied without waiting.
			if( pendingGunList.Count > 0 ) {
				pv.UpdateAllGunType( pendingGunList[0] );
				pendingGunList.RemoveAt(0);
			}else{
				pendingGun = true;
			}
		}

		public void ReceiveOwnGunShoot( Dino_GunShoot gunShoot ) {
			pv.ReceiveOwnGunShoot( gunShoot );
		}

		public void ReceiveSpecialWeapon( long shootId, int weaponType, bool isOwnSw ) {}

		public void ReceiveRoundUpdate( int roundNum ) {
			if( roundNum == 2 ) {
				
			}
		}

		public void ReceiveSitInFail( int status ) {
			// Only statuses 1 and 2 show a message; any other status is ignored.
			if( status == 1 ) {
				ev.Show("An error occurred while joining table. Please try again.");
			}else if( status == 2 ) {
				ev.Show("Sit In Fail - Table Full");
			}
		}

		public override void OnRequestReconnect() {
			// Looks up the scene's GameImpl on each request and calls it directly.
			GameImpl gameImpl = FindObjectOfType<GameImpl>();
			gameImpl.RequestReconnect();
		}

		public override void OnReceiveSystemConnected( long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode ) {}

		public override void OnConnectionClosed( RalmeNo.Common.Connection.GSConnectionErrorType type, RalmeNo.Common.Connection.GSGameState gameState ) {
			ev.Show("Please check your network connection or contact customer service.");
		}

		public override void OnPlayerCreditUpdate( double credit ) {}

		public override void OnReceiveTablePlayerLeave( int playerId, int seatId, int status ) {
			pv.OnReceiveTablePlayerLeave( playerId, seatId );
		}

		public override void OnUpdateServerRespondTime( double range ) {}

		public override void OnReceiveSystemMaintenance( int type, string message, string fromDate, string toDate ) {}

		public override void OnReceiveJoinTableReject( string errorMsg ) {
			ev.Show( errorMsg );
		}

		public override void OnReceiveTableSitError( string message ) {
			ev.Show( "An error occurred while sitting the table. Please try again.");
		}

		public override void OnRecieveTableKick() {
			ev.Show("You have been kicked out from the table.");
		}

		public override void OnGameRoundUpdate( List<Dino_TargetObject> fishList, Dino_Game curGame ) {
			// A new round replaces curGame before the views re-initialise, because Update compares
			// against its maxGameTime.
			this.curGame = curGame;
			pv.RoundUpdate( fishList, curGame );
			fv.Init( curGame );
			StartGame();
		}
		public override void OnReceivePlayerSitIn( Dino_SeatInfo playerInfo, int thisPlayerSeatNum ) {
			// Only the entry for this client's own seat sets playerId; every sit-in is still
			// passed to the pool view.
			if( playerInfo.seatId == thisPlayerSeatNum ){
				playerId = playerInfo.playerId;
			}
			pv.SitInSuccess( playerInfo, thisPlayerSeatNum );
		}
		public override void UpdateRoundInfo( Dino_RoundUpdate roundUpdate ) {
			// Round 2 phase 1 starts play, round 2 phase 2 ends it, and round 1 phase 1 clears the
			// pool; other combinations do nothing.
			if( roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1 ){
				StartGame();
			}else if( roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2 ){
				EndGame();
			}else if( roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1 ){
				pv.CleanPool();
			}
		}
		public void ReceiveNextBatchFish( List<Dino_TargetObject> fishList, Dino_Game curGame ) {
			pv.ReceiveNextBatchFish( fishList, curGame );
		}

		public void LoadGameScene() {
			UnityEngine.SceneManagement.SceneManager.LoadScene("SM_AC_Dino_Map");
		}

		public void BackToDinoLobby() {
			// Uses the inherited dataManager, whereas OnApplicationQuit uses the dinoDataManager
			// found in Start.
			dataManager.OnRequestLeaveTable();
		}

		public void CleanUp() {
			dataManager.CleanUp();
		}

		void OnApplicationQuit () {
			dinoDataManager.OnRequestLeaveTable();
		}

		public void ForceQuit() {
			dataManager.ForceDisconnect();
		}

		void OnDestroy () {
			// Unregisters through the inherited dataManager and skips the call when it is null.
			if( dataManager != null ) {
				dataManager.Unregister( this );
			}
		}
	}
}
