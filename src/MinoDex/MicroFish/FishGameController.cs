// Joined from MinoDex.Fish4.FishGameController (the family copy of the shared fish framework), namespace changed to MinoDex.MicroFish; ShowError added for this family's FishDataManager, messages shown with this family's Fish_ErrorView.Show.
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace MinoDex.MicroFish
{
    /// <summary>
    /// Connects a FishDataManager found in the scene with the PoolView and FrameView that draw the
    /// table. Player actions such as bet changes, gun moves, shots, gun changes and hits go out to
    /// the data manager. Server updates come back through the public methods and overrides and are
    /// handed to the pool view. InitGame rebuilds the table and starts the clock only when the
    /// game's roundId is above -1. Once StartGame has run, Update advances the frame clock each
    /// frame, lets PoolView spawn and swim targets, and calls EndGame when the clock reaches the
    /// game's maxGameTime.
    /// </summary>
    public class FishGameController : Fish_ArcadeGameController
    {
        /// <summary>
        /// The table's pool view. InitGame, Update and the forwarding handlers call it without a
        /// null check, so it has to be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private PoolView pv;

        /// <summary>
        /// Frame view holding the running game clock. Update reads its curTime both to show the
        /// closing warning and to decide when the game ends.
        /// </summary>
        [SerializeField]
        private FrameView fv;

        /// <summary>
        /// Error view. ShowError and DisconnectBackLobby check it for null first; the sit, join,
        /// kick and credit messages call it directly.
        /// </summary>
        [SerializeField]
        private Fish_ErrorView ev;

        /// <summary>
        /// Set in Start only when a FishDataManager is in the scene. The Player* and UpdateOwn*
        /// forwards use it without a null check.
        /// </summary>
        private FishDataManager fishingDataManager;

        /// <summary>
        /// Gate for Update. StartGame sets it, and it is cleared just before EndGame when the clock
        /// runs out or round 2 reaches phase 2, so EndGame runs once per stop.
        /// </summary>
        private bool gameStart = false;

        /// <summary>
        /// Gun changes waiting to be shown. CheckNextGun takes them oldest first, one per call.
        /// </summary>
        private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

        /// <summary>
        /// This client's player id, set by InitGame. It tells this client's own shots apart from
        /// other players' shots.
        /// </summary>
        private int playerId;

        /// <summary>
        /// The latest Game from InitGame or OnGameRoundUpdate. Update compares its maxGameTime with
        /// the frame clock.
        /// </summary>
        private Game curGame;

        /// <summary>
        /// Shown by Disconnect and hidden again at the start of InitGame when fresh table data
        /// arrives.
        /// </summary>
        public GameObject reconnectObj;

        /// <summary>
        /// Shown while the clock is inside the closing window and hidden otherwise. Update sets it
        /// without a null check.
        /// </summary>
        public GameObject messageObj;

        void Start()
        {
            // FishGameInfo.Init runs before the data manager lookup, so it is called even when no
            // manager is found.
            FishGameInfo.Init();

            fishingDataManager = FindObjectOfType<FishDataManager>();

            if (fishingDataManager != null)
            {
                // Registration happens only when this object is at the scene root or its parent is
                // named "Game". A controller under any other parent is not registered with the
                // data manager.
                if (transform.parent == null || transform.parent.gameObject.name == "Game")
                {
                    fishingDataManager.Register(this);
                }
            }


        }

        /// <summary>
        /// Socket or verify failure reported by FishDataManager.
        /// </summary>
        public void ShowError(string message)
        {
            // With no error view assigned, the message is dropped.
            if (ev != null)
            {
                ev.Show(message);
            }
        }

        public void DisconnectBackLobby()
        {
            if (ev != null)
            {
                ev.Show("Disconnected from the server.");
            }
        }

        public void Disconnect()
        {
            // Only shows the reconnect object. InitGame hides it again.
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(true);
            }
        }

        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
        {
            // Hiding the reconnect object first clears the disconnected state before the table is
            // rebuilt.
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(false);
            }
            //特有話
            Fish_BackgroundBehavior fbBehavior = FindObjectOfType<Fish_BackgroundBehavior>();

            // Remaining time is 300 minus the game's current time, floored at zero. For example,
            // curGameTime 120 gives 180, and 350 would give -50, which is clamped to 0.
            float remainTime = 300 - (float)game.curGameTime;
            if (remainTime < 0)
                remainTime = 0;

            // The background is found by type and used without a null check. OnGameRoundUpdate
            // calls the overload that takes no remaining time.
            fbBehavior.CheckBackground(game.mapId, remainTime);

            //test broadcast
            pv.PlayerShootStatus(false);

            // A fixed list of four gun entries is built here on every InitGame and passed through
            // PoolView.Init to each seat's GunView. Two entries share the name VipGun but have
            // different ids.
            List<GunInfo> gunList = new List<GunInfo>();
            gunList.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
            gunList.Add(new GunInfo(2, "SpecialGun", 0.15f, 2));
            gunList.Add(new GunInfo(3, "VipGun", 0.35f, 3));
            gunList.Add(new GunInfo(4, "VipGun", 0.15f, 4));

            // Passing this controller lets the pool call back for own gun moves, shots, gun
            // changes, hits and CheckNextGun. Fish already due at curGameTime spawn inside this
            // call.
            pv.Init(this, fishList, gunList, seatInfoList, game.curGameTime, playerId);
            // The field is set after pv.Init, which receives the id as its own argument.
            this.playerId = playerId;

            // fv.Init receives the same Game whose curGameTime pv.Init used for the first spawn.
            fv.Init(game);

            Debug.Log("Init Game Fish Number : " + fishList.Count);

            //reconnect GSC
            this.curGame = game;
            // A roundId of -1 leaves gameStart false, so Update does nothing until
            // OnGameRoundUpdate or UpdateRoundInfo calls StartGame. Any larger id restarts the
            // clock at once on a rejoin.
            if (game.roundId > -1)
            {
                StartGame();
            }
        }

        void Update()
        {
            // Nothing runs before StartGame or after the clock stops.
            if (gameStart)
            {
                // fv is given this frame's Time.deltaTime before curTime is read below.
                fv.SetCurTime(Time.deltaTime);

                // Closing window example: with maxGameTime 300, curTime 292.5 leaves 7.5, which is
                // 8 or less, so firing is locked and the message is shown. At 291 the gap is 9 and
                // the message is hidden. The else branch only hides the message and leaves the
                // firing lock as it is.
                if (this.curGame.maxGameTime - fv.curTime <= 8d)
                {
                    pv.PlayerShootStatus(true);
                    messageObj.SetActive(true);
                }
                else
                {
                    messageObj.SetActive(false);
                }

                // curTime is truncated before the compare. For example, 299.9 becomes 299, which
                // is still below 300, so targets keep updating until curTime reaches 300.0.
                if ((int)fv.curTime < this.curGame.maxGameTime)
                {
                    pv.UpdateAllGroup(fv.curTime);
                }
                else
                {
                    //process kick out
                    gameStart = false;
                    // gameStart was cleared just before this call, so the end runs once.
                    EndGame();
                }
            }
        }

        /// <summary>
        /// Called from InitGame on a rejoin, from OnGameRoundUpdate, and from UpdateRoundInfo for
        /// round 2 phase 1.
        /// </summary>
        public void StartGame()
        {
            gameStart = true;
            fv.StartGame();
        }

        /// <summary>
        /// Does not clear gameStart itself. Both callers clear it first so that Update stops
        /// driving the pool.
        /// </summary>
        public void EndGame()
        {
            fv.EndGame();
            pv.EndGameGroup();
        }

        //call update bet amount
        public void PlayerChangeBetAmount(int changeValue)
        {
            fishingDataManager.ChangeBetAmount(changeValue);
        }
        //call update gun
        public void PlayerChangeWeapon()
        {
            fishingDataManager.UpdateGunType(null);
        }
        //call update gun
        public void UpdateOwnGunMove(GunMove gunMove)
        {
            fishingDataManager.UpdateGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
            fishingDataManager.UpdateGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            fishingDataManager.UpdateGunType(gunChanged);
        }

        public void UpdateBetAmount(int playerId, int betAmount)
        {
            pv.UpdateBetAmount(playerId, betAmount);
        }

        /// <summary>
        /// PoolView.UpdateHitedFishes forwards hits here, and they go straight to the data manager
        /// with the weapon type and shot id.
        /// </summary>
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
            // This client's own shot is skipped here because UpdateOwnShoot and ReceiveOwnGunShoot
            // already draw it.
            if (playerId == gunShoot.playerId)
                return;
            pv.UpdateAllGunShoot(gunShoot);

        }

        /// <summary>
        /// Sound plays only for this client's shots: gunType below 3 plays PlayShoot, 3 plays
        /// PlayLaser, and higher types are silent. The shot then goes to pv.UpdateAllGunShoot,
        /// which sends an own shot to the fire-button path.
        /// </summary>
        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                if (playerId == gunShoot.playerId &&
                    gunShoot.gunType < 3)
                {
                    sfxController.PlayShoot();
                }
                else if (playerId == gunShoot.playerId &&
                    gunShoot.gunType == 3)
                {
                    sfxController.PlayLaser();
                }
            }

            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // A gunType of -1 is dropped before any seat lookup.
            if (gunChanged.gunType == -1)
                return;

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
            // All death handling happens in PoolView.OnFishStatusUpdate.
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            pv.ReceiveOwnGunShoot(gunShoot);
        }

        public void ReceiveRoundUpdate(int roundNum)
        {
              
            //清洗魚池 並開始第二回合
            if (roundNum == 2)
            {
                // Only round 2 does anything here. It switches the music when a music controller
                // exists, changes the background, resets the game area, empties the target
                // dictionaries and locks firing. The background and game-area lookups are not
                // null-checked.
                FishMusicController musicBehavior = FindObjectOfType<FishMusicController>();

                if (musicBehavior != null)
                {
                    StartCoroutine(musicBehavior.PlaySwitchMusic());
                }

                Fish_BackgroundBehavior bgBehavior = FindObjectOfType<Fish_BackgroundBehavior>();

                bgBehavior.ChangeBackground();

                Fish_GameAreaBehavior gaBaheavior = FindObjectOfType<Fish_GameAreaBehavior>();

                gaBaheavior.ResetType();

                pv.ResetDict();

                // Firing stays locked until OnGameRoundUpdate unlocks it for the new round.
                pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {

        }

        public void ReceiveSitInFail(int status)
        {
            // Only statuses 1 and 2 have messages; any other status shows nothing.
            if (status == 1)
            {
                ev.Show("An error occurred while joining table. Please try again.");
            }
            else if (status == 2)
            {
                ev.Show("Sit In Fail - Table Full");
            }
        }

        public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
        {
        }

        public override void OnConnectionClosed(RalmeNo.Common.Connection.GSConnectionErrorType type, RalmeNo.Common.Connection.GSGameState gameState)
        {
        }

        public override void OnPlayerCreditUpdate(double credit)
        {
        }

        public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status)
        {
            // The override receives seatId first, but PoolView takes playerId first, so the two
            // arguments change places here.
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
            // curGame is replaced first, so Update's maxGameTime check uses the new round.
            this.curGame = curGame;

            // RoundUpdate empties the target dictionaries, drops queued targets, and spawns the
            // new list up to curGame.curGameTime.
            pv.RoundUpdate(fishList, curGame);

            //特有話
            Fish_BackgroundBehavior fbBehavior = FindObjectOfType<Fish_BackgroundBehavior>();

            // No remaining time is passed here, unlike in InitGame.
            fbBehavior.CheckBackground(curGame.mapId);

            //test broadcast
            pv.PlayerShootStatus(false);

            // fv is reinitialised from the new Game just before StartGame restarts the clock.
            fv.Init(curGame);

            StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum)
        {
            pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
        }

        public override void UpdateRoundInfo(RoundUpdate roundUpdate)
        {
            // Three (roundNumber, roundPhase) pairs act. (2,1) starts the clock, (2,2) stops it
            // and ends the game, and (1,1) empties the pool's group lists and changes its
            // background. Any other pair is ignored.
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
                //empty fish pool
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
            //繼續變換下一把槍
            if (pendingGunList.Count > 0)
            {
                // PoolView.CheckNextGun calls this. The front entry is applied and then removed,
                // so an empty queue makes the call a no-op.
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
            // Any credit below 10 shows the message: 9.5 shows it and 10 does not. Nothing else
            // happens.
            if (credit < 10)
            {
                ev.Show("Credit is Less that Minimun Buy In.");
            }
        }
    }
}
