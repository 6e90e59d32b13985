/*
 * Links the network-side FishDataManager with the fish scene views. Player actions are forwarded
 * out to the data manager. Server broadcasts and base-class callbacks come in and mostly go to
 * PoolView, while FrameView keeps the round clock and Fish_ErrorView shows messages. Update runs
 * only while gameStart is set and reads curGame, so a Game must be stored first. InitGame stores
 * it when roundId is above -1, and OnGameRoundUpdate also stores it. Each frame the clock advances
 * and all groups move to the current time until maxGameTime ends the round.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using RalmeNo.Common.Connection;
using UnityEngine;

namespace MinoDex.Fish {
    public class FishGameController : Fish_ArcadeGameController {
        [SerializeField]
        PoolView pv;
        [SerializeField]
        FrameView fv;
        [SerializeField]
        Fish_ErrorView ev;
        /// <summary>
        /// Queue of pending gun changes; CheckNextGun applies the oldest one first.
        /// </summary>
        List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();
        FishDataManager fishingDataManager;
        bool gameStart;
        /// <summary>
        /// Local player's id, set in InitGame. It separates this player's shots and gun changes
        /// from other players'.
        /// </summary>
        int playerId;
        
        Game curGame;

        public GameObject reconnectObj;

        /// <summary>
        /// Registers with the data manager only when this object sits at the scene root or directly
        /// under an object named "Game"; under any other parent it stays unregistered.
        /// </summary>
        void Start() {
            FishGameInfo.Init();
            fishingDataManager = FindObjectOfType<FishDataManager>();

            if (fishingDataManager != null) {
                if (transform.parent != null) {
                    if (transform.parent.gameObject.name == "Game") {
                        fishingDataManager.Register(this);
                    }
                }
                else {
                    fishingDataManager.Register(this);
                }
            }
        }

        public void Disconnect() {
            if (reconnectObj != null) {
                reconnectObj.SetActive(true);
            }
        }

        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId) {
            if (reconnectObj != null) {
                reconnectObj.SetActive(false);
            }

            Fish_BackgroundBehavior fb = FindObjectOfType<Fish_BackgroundBehavior>();
            // Remaining background time is 300 minus the elapsed game time, clamped at 0. For
            // example, an elapsed time of 120 gives 180, and 350 gives 0.
            float backgroundTime = 300 - (float) game.curGameTime;
            if (backgroundTime < 0) {
                backgroundTime = 0;
            }
            fb.CheckBackground(game.mapId, backgroundTime);

            // Shooting stays off until ReceiveRoundUpdate reports round 2.
            pv.PlayerShootStatus(false);

            // Fixed gun table handed to PoolView.Init, with ids 1 to 4; ids 3 and 4 share the same
            // name.
            List<GunInfo> gunInfo = new List<GunInfo>();
            gunInfo.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
            gunInfo.Add(new GunInfo(2, "SpecialGun", 0.15f, 2));
            gunInfo.Add(new GunInfo(3, "VipGun", 0.35f, 3));
            gunInfo.Add(new GunInfo(4, "VipGun", 0.15f, 4));

            pv.Init(this, fishList, gunInfo, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;
            fv.Init(game);
            Debug.Log("Init Game Fish Number : " + fishList.Count);
            // With a roundId of -1 or below, the clock is not started and curGame stays unset
            // until a later round update.
            if (game.roundId > -1) {
                StartGame();
                curGame = game;
            }
        }

        void Update() {
            if (gameStart) {
                fv.SetCurTime(Time.deltaTime);
                // The cast truncates, so with a maxGameTime of 180, a curTime of 179.9 still moves
                // the groups, and reaching 180 ends the game.
                if ((int) fv.curTime < curGame.maxGameTime) {
                    pv.UpdateAllGroup(fv.curTime);
                }
                else {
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
            gameStart = false;
            fv.EndGame();
            pv.EndGameGroup();
        }

        #region Player Client Action
        
        /// <summary>
        /// Player actions only go to the data manager; on-screen changes come back later through
        /// the broadcast methods below.
        /// </summary>
        public void PlayerChangeBetAmount(int changeValue) {
            fishingDataManager.ChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon() {
            // A null change is passed to the data manager's UpdateGunType.
            fishingDataManager.UpdateGunType(null);
        }

        public void UpdateOwnGunMove(GunMove gunMove) {
            fishingDataManager.UpdateGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot) {
            fishingDataManager.UpdateGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged) {
            fishingDataManager.UpdateGunType(gunChanged);
        }

        #endregion

        #region Via Server Broadcast

        public void UpdateBetAmount(int playerId, int betAmount) {
            pv.UpdateBetAmount(playerId, betAmount);
        }

        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId) {
            fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);
        }

        public void UpdateAllGunMove(GunMove gunMove) {
            pv.UpdateAllGunMove(gunMove);
        }

        public void UpdatePlayerCredit(int playerId, double credit) {
            pv.UpdatePlayerCredit(playerId, credit);
        }

        /// <summary>
        /// Broadcast shots from the local player are dropped, because UpdateOwnShoot already draws
        /// them.
        /// </summary>
        public void UpdateAllGunShoot(GunShoot gunShoot) {
            if (playerId == gunShoot.playerId) {
                return;
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// Plays a sound only for the local player: gun types below 3 play the shot sound and type
        /// 3 plays the laser. The shot is drawn in every case.
        /// </summary>
        public void UpdateOwnShoot(GunShoot gunShoot) {
            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null && playerId == gunShoot.playerId && gunShoot.gunType < 3) {
                sfxController.PlayShoot();
            }
            else if (sfxController != null && playerId == gunShoot.playerId && gunShoot.gunType == 3) {
                sfxController.PlayLaser();
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// A gunType of -1 is ignored. Any other change goes to PoolView whether it belongs to this
        /// player or to another.
        /// </summary>
        public void UpdateAllGunType(GunTypeChanged gunChanged) {
            if (gunChanged.gunType == -1) {
                return;
            }
            if (gunChanged.playerId != playerId) {
                pv.UpdateAllGunType(gunChanged);
            }
            else {
                pv.UpdateAllGunType(gunChanged);
            }
        }

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo) {
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot) {
            pv.ReceiveOwnGunShoot(gunShoot);
        }

        /// <summary>
        /// Only round 2 acts here. It switches the music and background, resets the game area types
        /// and PoolView's dictionary, and then enables shooting.
        /// </summary>
        public void ReceiveRoundUpdate(int roundNum) {
            if (roundNum == 2) {
                FishMusicController fmc = FindObjectOfType<FishMusicController>();
                if (fmc != null) {
                    StartCoroutine(fmc.PlaySwitchMusic());
                }
                Fish_BackgroundBehavior fb = FindObjectOfType<Fish_BackgroundBehavior>();
                fb.ChangeBackground();
                Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                gameArea.ResetType();
                pv.ResetDict();
                pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw) {

        }

        /// <summary>
        /// Status 1 and status 2 show different messages; any other status shows nothing.
        /// </summary>
        public void ReceiveSitInFail(int status) {
            if (status == 1) {
                ev.Show("An error occurred while joining table. Please try again.");
            }
            else if (status == 2) {
                ev.Show("Sit In Fail - Table Full");
            }
        }
        #endregion

        #region Override Function
        public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode) {
        }

        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState) {
        }

        public override void OnPlayerCreditUpdate(double credit) {
        }
                       
        /// <summary>
        /// PoolView takes playerId before seatId, so the arguments are passed in swapped order.
        /// </summary>
        public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status) {
            pv.OnReceiveTablePlayerLeave(playerId, seatId, status);
        }

        public override void OnUpdateServerRespondTime(double range) {
        }
        
        public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate) {
        }

        public override void OnReceiveJoinTableReject(string errorMsg) {
            ev.Show("An error occurred while joining the table. Please try again.");
        }

        public override void OnReceiveTableSitError(string message) {
            ev.Show("An error occurred while sitting the table. Please try again.");
        }

        public override void OnRecieveTableKick() {
            ev.Show("You have been kicked out from the table.");
        }

        /// <summary>
        /// Starts a new round: it rebuilds the pool, sets the map background, disables shooting,
        /// resets the clock from the new Game and starts it.
        /// </summary>
        public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame) {
            this.curGame = curGame;
            pv.RoundUpdate(fishList, curGame);
            Fish_BackgroundBehavior fb = FindObjectOfType<Fish_BackgroundBehavior>();
            fb.CheckBackground(curGame.mapId);
            pv.PlayerShootStatus(false);
            fv.Init(curGame);
            StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum) {
            pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
        }

        /// <summary>
        /// Round 2 phase 1 starts the clock, round 2 phase 2 ends it, and round 1 phase 1 clears
        /// the pool; every other pair is ignored.
        /// </summary>
        public override void UpdateRoundInfo(RoundUpdate roundUpdate) {
            if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1) {
                StartGame();
            }
            else if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2) {
                EndGame();
            }
            else if (roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1) {
                pv.CleanPool();
            }
        }

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame) {
            pv.ReceiveNextBatchFish(fishList, curGame);
        }

        public void ReceiveSwObj(TargetObject swObj) {
        }
        #endregion

        public void CheckNextGun() {
            // Applies at most one queued gun change per call.
            if (pendingGunList.Count > 0) {
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }

        public void CleanUp() {
            // Goes through dataManager, which comes from the base controller, not through
            // fishingDataManager.
            dataManager.CleanUp();
        }

        public void CheckPlayerCredit(double credit) {
            // A credit below 10 shows the error; any other credit does nothing.
            if (credit < 10) {
                ev.Show("Credit is Less that Minimun Buy In.");
            }
        }
    }
}
