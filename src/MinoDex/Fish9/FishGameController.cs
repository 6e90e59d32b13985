/*
 * Links the fish game's server callbacks and the local player's actions to the scene's views.
 * Player actions such as bet changes, gun moves, shots and gun switches go out through the
 * FishDataManager that Start finds in the scene. Incoming updates go mostly to the pool view pv,
 * with errors shown by ev and the round clock kept by fv. Each frame while gameStart is set,
 * Update advances fv's clock and, unless stunned, drives fish groups, shows the map-change message
 * near the end and ends the round when time runs out. InitGame or OnGameRoundUpdate must set
 * curGame and initialise fv before StartGame, because Update reads curGame's limits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RalmeNo.Common.Connection;

namespace MinoDex.Fish9
{
    public class FishGameController : Fish_ArcadeGameController
    {
        [SerializeField]
        private PoolView pv;

        [SerializeField]
        private FrameView fv;

        [SerializeField]
        private Fish_ErrorView ev;

        /// <summary>
        /// Set once in Start by scene lookup; it stays null when no FishDataManager exists, and
        /// every player-action method here calls through it.
        /// </summary>
        private FishDataManager fishingDataManager;

        /// <summary>
        /// Gates the per-frame countdown: set by StartGame, cleared when round time runs out or a
        /// round 2, phase 2 update arrives.
        /// </summary>
        private bool gameStart;

        /// <summary>
        /// Local player's id, used to drop the player's own shots from broadcast shoot updates.
        /// </summary>
        private int playerId;

        /// <summary>
        /// Round data Update reads for maxGameTime and statusSustainTime; replaced by InitGame and
        /// by every OnGameRoundUpdate.
        /// </summary>
        private Game curGame;

        public GameObject reconnectObj;

        public GameObject changeMapMessage;

        /// <summary>
        /// Gun changes handed to pv one per CheckNextGun call, oldest first.
        /// </summary>
        private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

        /// <summary>
        /// While stunned, Update skips the map-change check, group updates and the end-of-round
        /// check, so a round whose time runs out mid-stun ends only after the stun clears.
        /// </summary>
        private bool isStun = false;
        private float stunTime = 10f;
        
        public FishGameController()
        {
        }

        private void Start()
        {
            FishGameInfo.Init();
            fishingDataManager = FindObjectOfType<FishDataManager>();
            if (fishingDataManager != null)
            {
                // Registers only when this object is top-level or sits directly under an object
                // named "Game"; instances nested anywhere else stay unregistered.
                if(transform.parent == null || transform.parent.gameObject.name == "Game")
                {
                    fishingDataManager.Register(this);
                }
            }
        }

        public void DisconnectBackLobby()
        {
            if(ev != null)
			{
                ev.ShowDisconnect();
            }
        }

        public void Disconnect()
        {
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(true);
            }
        }


        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
        {
            if(reconnectObj != null)
            {
                reconnectObj.SetActive(false);
            }

            Fish_BackgroundBehavior fbb = FindObjectOfType<Fish_BackgroundBehavior>();
            // Remaining time assumes a 300-second round and is clamped at zero; for example
            // curGameTime 120 passes 180 to the background, and curGameTime 320 passes 0.
            float timeLeft = 300 - (float)game.curGameTime;
            if(timeLeft < 0)
            {
                timeLeft = 0;
            }
            fbb.CheckBackground(game.mapId, timeLeft);

            // Shooting status is passed false before pv.Init; Update passes true in the last five
            // seconds, and ReceiveRoundUpdate passes true on round 2.
            pv.PlayerShootStatus(false);
            // The gun table is rebuilt with fixed values on every call; ids 3 and 4 share the name
            // "VipGun" and differ only in id and last argument.
            List<GunInfo> gunList = new List<GunInfo>();
            gunList.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
            gunList.Add(new GunInfo(2, "SpecialGun", 0.1f, 2));
            gunList.Add(new GunInfo(3, "VipGun", 0.1f, 3));
            gunList.Add(new GunInfo(4, "VipGun", 0.1f, 4));

            pv.Init(this, fishList, gunList, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;
            fv.Init(game);

            Debug.Log("Init Game Fish Number : " + fishList.Count);
            // A negative roundId leaves the countdown stopped; curGame is stored first so Update can
            // read it once a round update starts the timer.
            curGame = game;
            // A negative roundId leaves the clock stopped until a later round update calls
            // StartGame.
            if (game.roundId > -1)
            {
                StartGame();
            }
        }

        private void Update()
        {
            if (gameStart)
            {
                // The clock advances before the stun check, so elapsed time keeps running during a
                // stun.
                fv.SetCurTime(Time.deltaTime);
                if (!isStun)
                {
                    // With maxGameTime 300 and curTime 295.2 the gap is 4.8, so the message shows
                    // and shooting status is set true.
                    if ((curGame.maxGameTime - fv.curTime) <= 5)
                    {
                        changeMapMessage.SetActive(true);
                        pv.PlayerShootStatus(true);
                    }
                    else
                    {
                        changeMapMessage.SetActive(false);
                    }
                    // The cast truncates: curTime 299.9 becomes 299, so groups still update, and
                    // the round ends once curTime reaches 300.0.
                    if ((int)fv.curTime < curGame.maxGameTime)
                    {
                        pv.UpdateAllGroup(fv.curTime, curGame.statusSustainTime);
                    }
                    else
                    {
                        // Cleared before EndGame so the end sequence runs once instead of on every
                        // later frame.
                        gameStart = false;
                        EndGame();
                    }
                }
                else
                {
                    stunTime -= Time.deltaTime;
                    if (stunTime <= 0)
                    {
                        isStun = false;
                    }
                }
            }
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // A new stun restarts the full 10 seconds rather than adding to the time left.
            stunTime = 10f;
        }

        public void StartGame()
        {
            gameStart = true;
            fv.StartGame();
        }

        public void EndGame()
        {
            fv.EndGame();
            pv.EndGameGroup();            
        }

        public void PlayerChangeBetAmount(int changeValue)
        {
            fishingDataManager.ChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            fishingDataManager.UpdateGunType(null);
        }

        public void UpdateOwnGunMove(GunMove gunMove)
        {
            fishingDataManager.UpdateGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
			fishingDataManager.UpdateGunShoot(gunShoot);
        }

        public long UpdateSlashGunShoot(GunShoot gunShoot)
        {
            return fishingDataManager.UpdateSlashGun(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            fishingDataManager.UpdateGunType(gunChanged);
        }

        public void UpdateBetAmount(int playerId, int betAmount)
        {
            pv.UpdateBetAmount(playerId, betAmount);
        }

        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);
        }

        public void UpdateAllGunMove(GunMove gunMove)
        {
            pv.UpdateAllGunMove(gunMove);
        }

        public void UpdatePlayerCredit(int playerId, double credit)
        {
            pv.UpdatePlayerCredit(playerId, credit);
        }

        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // Shots from the local player are dropped here; UpdateOwnShoot forwards to the same pv
            // method without this filter.
            if(playerId == gunShoot.playerId)
            {
                return;
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // A gunType of -1 is ignored and nothing reaches pv.
            if(gunChanged.gunType == -1)
            {
                return;
            }
            if (gunChanged.playerId != playerId)
            {
                pv.UpdateAllGunType(gunChanged);
            }
            else
            {
                pv.UpdateAllGunType(gunChanged);
            }
        }

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo)
        {
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            pv.ReceiveOwnGunShoot(gunShoot);
        }

        public void ReceiveRoundUpdate(int roundNum)
        {
            // Only round 2 switches music, changes the background, resets the game area's type and
            // resets pv's dictionary; other round numbers do nothing.
            if (roundNum == 2)
            {
                FishMusicController fmc = FindObjectOfType<FishMusicController>();
                if (fmc != null)
                {
                    StartCoroutine(fmc.PlaySwitchMusic());
                }
                Fish_BackgroundBehavior fbb = FindObjectOfType<Fish_BackgroundBehavior>();
                fbb.ChangeBackground();

                Fish_GameAreaBehavior fgab = FindObjectOfType<Fish_GameAreaBehavior>();
                fgab.ResetType();


                pv.ResetDict();
                pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {
        }

        public void ReceiveSitInFail(int status)
        {
            // Status values other than 1 and 2 show no message.
            if(status == 1)
            {
                ev.Show("An error occurred while joining table. Please try again.");
            }
            else if(status == 2)
            {
                ev.Show("Sit In Fail - Table Full");
            }
        }

        #region Network

        public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime,
            int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
        {
        }

        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
        }

        public override void OnPlayerCreditUpdate(double credit)
        {            
        }        
        public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status)
        {
            pv.OnReceiveTablePlayerLeave(playerId, seatId, status);            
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
            // curGame is replaced before fv.Init and StartGame so the next Update reads the new
            // round's maxGameTime and statusSustainTime.
            this.curGame = curGame;
            pv.RoundUpdate(fishList, curGame);

            Fish_BackgroundBehavior fbb = FindObjectOfType<Fish_BackgroundBehavior>();
            // Unlike InitGame, no remaining time is passed here.
            fbb.CheckBackground(curGame.mapId);

            pv.PlayerShootStatus(false);

            fv.Init(curGame);
            StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum)
        {
            pv.SitInSuccess(playerInfo, thisPlayerSeatNum);            
        }

        public override void UpdateRoundInfo(RoundUpdate roundUpdate)
        {
            // Round 2 phase 1 starts the clock, round 2 phase 2 stops it and ends the game, round
            // 1 phase 1 clears the pool; any other pair is ignored.
            if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1)
            {
                StartGame();
            }
            else if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2)
            {
                gameStart = false;
                EndGame();
            }
            else if (roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1)
            {
                pv.CleanPool();
            }
        }

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
		{
            pv.ReceiveNextBatchFish(fishList, curGame);
		}

        public void ReceiveSwObj(TargetObject swObj)
		{

		}

        public void CheckNextGun()
		{
            // Takes at most one pending change per call, so a caller must call again to apply the
            // rest.
            if(pendingGunList.Count > 0)
			{
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
		}
		
		public void CleanUp()
		{
            dataManager.CleanUp();
		}

        public void CheckPlayerCredit(double credit)
		{
            // A credit below 10 triggers the exit message; 10 itself passes.
            if(credit < 10)
			{
                ev.ShowExit("Credit is Less that Minimun Buy In.");
            }
        }
        #endregion
    }
}
