/*
 * Connects data manager and table events to the scene views for one fishing table. Start registers
 * the controller with FishDataManager. InitGame then sets up the background, the three gun types
 * and the pool view, and starts the timer unless roundId is negative. Each frame, Update advances
 * FrameView's clock and moves the pool view's groups until maxGameTime, then ends the game. The
 * local player's actions (bet, weapon, move, shoot, hits) go out through fishingDataManager.
 * Table-wide updates go to pv, to fv, or to ev for error messages. Round updates restart or stop
 * the timer and change the background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Dino2
{
	public class FishGameController:Fish_ArcadeGameController
	{
		[SerializeField]
		private PoolView pv;
		[SerializeField]
		private FrameView fv;
		[SerializeField]
		private Fish_ErrorView ev;

		private FishDataManager fishingDataManager;
		private bool gameStart;
		private bool pendingGun;
		/// <summary>
		/// Queued gun type changes that CheckNextGun applies one per call, oldest first.
		/// </summary>
		private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged> ();
		private int playerId;
		private Game curGame;
		//---------------------------------------------------------------
		//				Inherited methods							 
		//---------------------------------------------------------------
		void Start()                                                        
		{
			FishGameInfo.Init ();
			fishingDataManager = FindObjectOfType<FishDataManager> ();

			//Register to DataManager(SingleTon)
			if (fishingDataManager != null && (transform.parent==null || transform.parent.gameObject.name=="Game"))
			{
				fishingDataManager.Register (this);
			}

		}

		public void InitGame(Game game,List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
		{
			Fish_BackgroundBehavior bg = FindObjectOfType<Fish_BackgroundBehavior> ();

			// The background start time counts down from 300 by the elapsed game time and is
			// clamped at 0: curGameTime 120 gives 180, and 350 gives 0.
			float startTime = 300f - (float)game.curGameTime;
			if (startTime < 0) startTime = 0;

			bg.CheckBackground (game.mapId,startTime);

			// Shooting is disabled during setup; ReceiveRoundUpdate(2) turns it back on.
			pv.PlayerShootStatus (false);
			List<GunInfo> gunInfos = new List<GunInfo> ();
			// Three gun types with ids 1 to 3; id 3 is the type for which UpdateAllGunShoot plays
			// the laser sound on own shots.
			gunInfos.Add (new GunInfo (1, "NormalGun", 0.25f, 1));
			gunInfos.Add (new GunInfo (2, "SpecialGun", 0.15f, 2));
			gunInfos.Add (new GunInfo (3, "VipGun", 0.5f, 3));
			pv.Init (this, fishList, gunInfos, seatInfoList,game.curGameTime,playerId);

			// The local player's id, compared with the shooter id of incoming shots.
			this.playerId = playerId;

			fv.Init(game);
			Debug.Log("Init Game Fish Number : " + fishList.Count);

			// A negative roundId leaves the timer stopped until a round update starts it; curGame
			// is stored first so Update can read it once the timer runs.
			curGame = game;
			if (game.roundId>-1) {
				StartGame ();
			}
		}

		void Update()
		{
			if (gameStart)
			{
				// fv advances first, then its time is truncated and compared: with max 300, a time
				// of 299.9 truncates to 299 and still moves groups, while 300.0 ends the game.
				fv.SetCurTime (Time.deltaTime);
				if ((int)fv.curTime < curGame.maxGameTime) {
					pv.UpdateAllGroup (fv.curTime);
				} else {
					// Cleared before EndGame so the end runs only once.
					gameStart = false;
					EndGame ();
				}
			}
		}

		public void StartGame()
		{
			gameStart = true;
			fv.StartGame ();
		}

		public void EndGame()
		{
			fv.EndGame ();
			pv.EndGameGroup ();
		}

		public void PlayerChangeBetAmount(int changeValue)
		{
			fishingDataManager.ChangeBetAmount (changeValue);
		}

		public void PlayerChangeWeapon()
		{
			// Marks a change as pending and sends a null gun type change to the data manager.
			pendingGun = true;
			fishingDataManager.UpdateGunType (null);
		}

		public void UpdateOwnGunMove(GunMove gunMove)
		{
			fishingDataManager.UpdateGunMove (gunMove);
		}

		public void UpdateOwnGunShoot(GunShoot gunShoot)
		{
			fishingDataManager.UpdateGunShoot (gunShoot);
		}

		public void UpdateOwnGunType(GunTypeChanged gunChanged)
		{
			fishingDataManager.UpdateGunType (gunChanged);
		}

		public void UpdateBetAmount(int playerId, int betAmount)
		{
			pv.UpdateBetAmount (playerId, betAmount);
		}

		public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
		{
			fishingDataManager.UpdateFishGetHit (fishes, weaponType, shootId);
		}

		public void UpdateAllGunMove(GunMove gunMove)
		{
			pv.UpdateAllGunMove (gunMove);
		}

		public void UpdatePlayerCredit(int playerId, double credit)
		{
			pv.UpdatePlayerCredit (playerId, credit);
		}

		public void UpdateAllGunShoot(GunShoot gunShoot)
		{
			//play laser sound for players with vip weapon
			FishSfxController fsc = FindObjectOfType<FishSfxController>();
			// The laser sound plays only for the local player's own shots with gun type 3.
			if(fsc!=null && playerId == gunShoot.playerId && gunShoot.gunType == 3)
			{
				fsc.PlayLaser();
			}
			pv.UpdateAllGunShoot (gunShoot);
		}

		public void UpdateAllGunType(GunTypeChanged gunChanged)
		{
			Debug.Log ("UPDATE ALL GUN TYPE   " + gunChanged.gunType);
			if(gunChanged.playerId != playerId){
				pv.UpdateAllGunType (gunChanged);
			}else{
				pv.UpdateAllGunType (gunChanged);
			}

		}

		public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo)
		{
			pv.OnFishStatusUpdate (playerId, weaponId, credit, deathInfo);
		}

		public void ReceiveOwnGunShoot(GunShoot gunShoot)
		{

			pv.ReceiveOwnGunShoot (gunShoot);
		}

		public void ReceiveRoundUpdate(int roundNum)
		{
			// Only round 2 acts here: it starts the music switch coroutine if a music controller
			// exists, changes the background, resets the game area types and the pool view
			// dictionary, and re-enables shooting.
			if (roundNum == 2) {
			FishMusicController fmc = FindObjectOfType<FishMusicController> ();
			if (fmc!=null) {
				StartCoroutine(fmc.PlaySwitchMusic());
			}

				Fish_BackgroundBehavior bg = FindObjectOfType<Fish_BackgroundBehavior> ();
				bg.ChangeBackground ();
				Fish_GameAreaBehavior gb = FindObjectOfType<Fish_GameAreaBehavior>();
				gb.ResetType ();
				pv.ResetDict ();
				pv.PlayerShootStatus (true);
			}
		}

		public void ReceiveSpecialWeapon(Int64 shootId, int weaponType, bool isOwnSw)
		{

		}

		public void ReceiveSitInFail(int status)
		{
			// Status 1 and status 2 each show a message; any other value shows nothing.
			if (status == 1) {
				ev.Show("An error occurred while joining table. Please try again.");
			} else if(status == 2){
				ev.Show("Sit In Fail - Table Full");
			}
		}
		public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
		{

		}
		public override void OnConnectionClosed(RalmeNo.Common.Connection.GSConnectionErrorType type, RalmeNo.Common.Connection.GSGameState gameState)
		{
			ev.Show ("Connection close, please back to lobby resume game again.");
		}
		public override void OnPlayerCreditUpdate(double credit)
		{

		}
		public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status)
		{
			pv.OnReceiveTablePlayerLeave (playerId, seatId, status);
		}
		public override void OnUpdateServerRespondTime(double range)
		{

		}
		public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate)
		{

		}
		public override void OnReceiveJoinTableReject(string errorMsg)
		{
			ev.Show("An error occurred while joining the table. Please try again.");
		}
		public override void OnReceiveTableSitError(string message)
		{
			ev.Show("An error occurred while sitting the table. Please try again.");
		}
		public override void OnRecieveTableKick()
		{
			ev.Show("You have been kicked out from the table.");
		}

		public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame)
		{
			// Stored before the restart so Update compares against this round's maxGameTime;
			// fv.Init resets the clock to the round's curGameTime.
			this.curGame = curGame;
			pv.RoundUpdate (fishList, curGame);

			Fish_BackgroundBehavior bg = FindObjectOfType<Fish_BackgroundBehavior> ();
			bg.CheckBackground(curGame.mapId);
			pv.PlayerShootStatus (false);
			fv.Init (curGame);
			StartGame ();
		}

		public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum)
		{
			pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
		}

		public override void UpdateRoundInfo(RoundUpdate roundUpdate)
		{
			// Round 2 phase 1 starts the timer, round 2 phase 2 stops it and ends the game, and
			// round 1 phase 1 clears the pool; other combinations are ignored.
			if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1){
				StartGame();
			}else if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2){
				gameStart = false;
				EndGame();
			}else if(roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1){
				pv.CleanPool ();
			}
		}

		public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
		{
			pv.ReceiveNextBatchFish (fishList, curGame);
		}

		public void ReceiveSwObj(TargetObject swObj)
		{
		}

		public void CheckNextGun()
		{
			// Applies the oldest queued change and removes it; when the queue is empty, it only
			// sets pendingGun.
			if (pendingGunList.Count > 0) {
				pv.UpdateAllGunType (pendingGunList [0]);
				pendingGunList.RemoveAt (0);
			} else {
				pendingGun = true;
			}
		}

		public void CleanUp()
		{
			// Calls CleanUp on dataManager, which is not the fishingDataManager field found in
			// Start.
			dataManager.CleanUp ();
		}
	}
}
