/*
 * Drives one game table's view. It seats players on gun and user-panel slots, queues spawn targets
 * by time and turns them into moving groups. It also routes gun, bet, credit and unit-death
 * updates to the right seat, and plays background music and voice lines. Init must run first,
 * since it creates the lookups; nothing spawns until SitInSuccess seats this player, and after
 * that each UpdateAllGroup call spawns due targets and removes finished groups. Seat ids are
 * 1-based and map to slots directly or, once this player sits outside seats 1 and 2, mirrored with
 * the unit holder turned 180 degrees.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MinoDex.Dino
{
    public class Dino_PoolView :MonoBehaviour {
        /// <summary>
        /// Seconds left in the voice-line cooldown. FixedUpdate counts it down only while
        /// VoCondition is set, and each throttled line resets it to 20.
        /// </summary>
        float VoCount = 20f;
        public Dino_RouteCollection rc;
        public Dino_BackgroundBehavior bb;
        public GameObject fishHolder;
        public GameObject payoutTextPrefab;
        public GameObject coinEffectPrefab;
        public GameObject coinFlyDestination;
        public Camera playerViewCamera;
        public Dino_UserInfoView currentUser;

        /// <summary>
        /// Both arrays are indexed by seatId - 1, or by Length - 1 - (seatId - 1) once rotateC is
        /// set, so they need a slot for every seat id that can arrive.
        /// </summary>
        [SerializeField] Dino_GunView[] gunList;
        [SerializeField] Dino_UserInfoView[] userList;

        #region Prefab
        [Header("Sound Obj")]
        public Sound[] bgm;

        public AudioClip[] swEnterSfx;

        public Dino_VoiceOverInfo newPlayerVo;
        public Dino_VoiceOverInfo normalAppearVo;
        public Dino_VoiceOverInfo normalDeadVo;
        public Dino_VoiceOverInfo normalLeaveVo;
        public Dino_VoiceOverInfo highPayAppearVo;
        public Dino_VoiceOverInfo highPayDeadVo;
        public Dino_VoiceOverInfo highPayLeaveVo;
        public Dino_VoiceOverInfo bossAppearVo;
        public Dino_VoiceOverInfo bossLeaveVo;
        public AudioClip[] bossAppearSfx;
        public Dino_VoiceOverInfo bossDeadVo;

        private Sound swEnterSound;
        /// <summary>
        /// True while the cooldown runs. The normal appear, death and leave lines and the
        /// new-player line each play only when this is false, so one of them starts per cooldown at
        /// most.
        /// </summary>
        private bool VoCondition = false;

        [Header("Prefab Obj")]
        public GameObject[] groupPrefab;

        public Dino_PrefabUnitInfo[] unitPrefab;

        public Dino_PrefabUnitInfo[] bossPrefab;

        public Dino_PrefabUnitInfo[] swPrefab;
        #endregion

        Dino_GameController gvc;
        Dino_Game game;
        List<Dino_GunInfo> gunInfoList;
        List<Dino_TargetObject> unspawnTarget;
        List<Dino_GroupBehavior> groupList;

        /// <summary>
        /// Keyed by seatId, while playerDict maps playerId to its seat, so player-based lookups go
        /// playerId → seatId → view.
        /// </summary>
        Dictionary<int, Dino_GunView> gunDict;
        public Dictionary<int, Dino_UserInfoView> userDict;
        Dictionary<int, Dino_SeatInfo> playerDict;
        int _thisPlayerId;
        public int thisPlayerId
        {
            get
            {
                return _thisPlayerId;
            }
        }

        Dictionary<int, Dino_UnitBehavior> fishDict;

        /// <summary>
        /// Set when this player sits outside seats 1 and 2. From then on seats map to mirrored
        /// slots, and new groups are spawned with this flag.
        /// </summary>
        bool rotateC = false;
        private Dino_BackgroundBehavior _bgBehavior;
        /// <summary>
        /// Caches the first Dino_BackgroundBehavior found in the scene. A null result, or a
        /// destroyed object that compares equal to null under Unity's operator, is searched for
        /// again on the next read.
        /// </summary>
        private Dino_BackgroundBehavior bgBehavior
        {
            get
            {
                if (_bgBehavior == null)
                {
                    _bgBehavior = FindObjectOfType<Dino_BackgroundBehavior>();
                }
                return _bgBehavior;
            }
        }

        #region Event
        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the static event from reaching a
        /// disabled or destroyed view.
        /// </summary>
        private void OnEnable()
        {
            Dino_GameAreaBehavior.onSuperWeaponEnter += OnSuperWeaponEnter;
        }

        private void OnDisable()
        {
            Dino_GameAreaBehavior.onSuperWeaponEnter -= OnSuperWeaponEnter;
        }
        #endregion
        /// <summary>
        /// Set only when this player's own seat arrives in SitInSuccess. CheckAndSpawnGroup returns
        /// early until then, so targets stay queued.
        /// </summary>
        bool isMySelf;

        /// <summary>
        /// With VoCondition set, about 20 seconds of fixed steps bring VoCount to 0 or below, which
        /// clears the flag and rearms the counter. At a 0.02 s step that takes 1000 calls.
        /// </summary>
        private void FixedUpdate()
        {
            if (VoCondition)
            {
                VoCount -= Time.fixedDeltaTime;

                if(VoCount <= 0)
                {
                    VoCondition = false;
                    VoCount = 20f;
                }
            }
        }

        /// <summary>
        /// Builds the seat lookups, binds each seated gun and panel at slot seatId - 1, and queues
        /// the given targets. It then creates the background and loops the music for the map.
        /// </summary>
        public void Init(Dino_GameController gameController, Dino_Game game, List<Dino_TargetObject> tempFishList, List<Dino_GunInfo> gunInfoList, List<Dino_SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;
            this.game = game;
            gunDict = new Dictionary<int, Dino_GunView>();
            userDict = new Dictionary<int, Dino_UserInfoView>();
            playerDict = new Dictionary<int, Dino_SeatInfo>();
            this.gunInfoList = gunInfoList;
            _thisPlayerId = playerId;

            Dictionary<int, Dino_SeatInfo> tempSeatDict = new Dictionary<int, Dino_SeatInfo>();
            for (int i = 0; i < seatList.Count; i++)
            {
                tempSeatDict.Add(seatList[i].seatId, seatList[i]);
            }

            //调节BGM;
            MusicManager soundManager = FindObjectOfType<MusicManager>();
            
            //根据座位列表初始化玩家炮台，用户信息面板
            if (seatList != null && seatList.Count > 0)
            {
                for (int i = 0; i < seatList.Count; i++)
                {
                    // Seat 1 fills gunList[0] and userList[0]. A repeated seatId or playerId in
                    // seatList makes the dictionary Add throw.
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);

                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);


                    playerDict.Add(seatList[i].playerId, seatList[i]);
                    Debug.Log("sadsakjdhsakjhdkjsahdkjh" + seatList[i].playerId);
                }
            }

            //根据鱼的列表生成鱼
            if (tempFishList != null && tempFishList.Count > 0)
            {
                // Spawns only what is already due, and only if isMySelf is set, which only
                // SitInSuccess does. The rest waits in the queue for UpdateAllGroup.
                SpawnAllFish(tempFishList, curGameTime);
            }

            // Map ids 1, 2 and 3 become background and music indexes 0, 1 and 2. Any other id is
            // used unchanged, so mapId 0 also picks index 0.
            int mapIndex = game.mapId;
            Debug.Log(mapIndex);
            if (mapIndex == 1)
                mapIndex = 0;
            else if (mapIndex == 2)
                mapIndex = 1;
            else if (mapIndex == 3)
                mapIndex = 2;
            bb.CreateBg(mapIndex);
            // soundManager here is the MusicManager found above, and bgm needs an entry at
            // mapIndex.
            soundManager.PlayLoop(bgm[mapIndex].clip);
        }

        //根据鱼的列表和时间生成鱼
        void SpawnAllFish(List<Dino_TargetObject> targetObjectList, double curGameTime)
        {
            groupList = new List<Dino_GroupBehavior>();
            fishDict = new Dictionary<int, Dino_UnitBehavior>();

            // The caller's list becomes the queue and is sorted in place by ascending spawnTime,
            // so CheckAndSpawnGroup can stop at the first entry that is not yet due.
            unspawnTarget = targetObjectList;
            unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            CheckAndSpawnGroup(curGameTime);
        }

        //判断什么时候生成鱼
        void CheckAndSpawnGroup(double currentTime)
        {
            if (!isMySelf)
                return;
            // Takes due targets from the head of the sorted queue. For example, spawn times 1.0,
            // 2.5 and 4.0 with currentTime 3 spawn the first two and leave 4.0 for a later call.
            while (unspawnTarget != null && unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
            {
                // The first unit's targetType picks the branch. Types below 200 build a group
                // here; 200 and up go through ReceiveSwObj, which builds it the same way.
                if (unspawnTarget[0].targetInfo[0].targetType < 200)
                {
                    Dino_RouteCollection.Path path = rc.GetPath(unspawnTarget[0].pathId);
                    // The offset's x and y shift both ends of the route, so the group travels
                    // parallel to the stored path.
                    Vector3 pathOffset = new Vector3(unspawnTarget[0].pathOffset.x, unspawnTarget[0].pathOffset.y);

                    Vector3 start = path.start + pathOffset;
                    Vector3 end = path.end + pathOffset;

                    // groupId is 1-based, so groupId 1 instantiates groupPrefab[0].
                    Dino_GroupBehavior gb = Instantiate(groupPrefab[unspawnTarget[0].groupId - 1]).GetComponent<Dino_GroupBehavior>();
                    gb.SpawnGroup(this, unspawnTarget[0], start, end, currentTime, rotateC);
                    if (!groupList.Contains(gb))
                    {
                        groupList.Add(gb);
                    }
                }
                else
                {
                    //Super Weapon Object
                    ReceiveSwObj(unspawnTarget[0], currentTime);
                }
                // The head is removed only after spawning, so the loop condition then checks the
                // next earliest target.
                unspawnTarget.RemoveAt(0);
            }
        }

        #region Payment/Player Update
        //加入房间
        public void SitInSuccess(Dino_SeatInfo seatInfo, int playerSeat)
        {
            // Registers a player who has just sat down and binds their gun and panel; playerSeat
            // is this player's own seat. A playerId already in playerDict makes Add throw.
            playerDict.Add(seatInfo.playerId, seatInfo);
            
            //判断是否为自身
            if (seatInfo.playerId == _thisPlayerId)
            {
                // The panel is flagged as this player's own only when seatInfo.seatId equals
                // playerSeat.
                currentUser.InitPlayerInfo(seatInfo, seatInfo.seatId == playerSeat ? true : false);
                //判断是否上座 坐上座
                if (playerSeat == 1 || playerSeat == 2)
                {
                    // Seats 1 and 2 keep the direct layout, slot seatId - 1.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);

                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                }
                else
                {
                    //坐下座 翻转炮台、用户面板
                    fishHolder.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                    rotateC = true;

                    // Everything bound so far used the direct layout, so the lookups and panels
                    // are cleared and every known player is rebound at mirrored slots. With four
                    // guns, seat 1 moves to gunList[3] and seat 3 to gunList[1].
                    gunDict.Clear();
                    userDict.Clear();
                    foreach (Dino_UserInfoView uInfo in userList)
                    {
                        uInfo.Reset();
                    }

                    int lastSeatIndex = gunList.Length - 1;
                    foreach (var playerInfo in playerDict)
                    {
                        if (playerInfo.Key != seatInfo.playerId)
                        {
                            // Other players' guns get playerSeat while this player's gun gets this
                            // view, the same split as in the direct-layout branches.
                            gunList[lastSeatIndex - (playerInfo.Value.seatId - 1)].Init(gunInfoList, playerSeat, playerInfo.Value);
                            userList[lastSeatIndex - (playerInfo.Value.seatId - 1)].InitPlayerInfo(playerInfo.Value, false);
                        }
                        else
                        {
                            gunList[lastSeatIndex - (playerInfo.Value.seatId - 1)].Init(gunInfoList, this, playerInfo.Value);
                            userList[lastSeatIndex - (playerInfo.Value.seatId - 1)].InitPlayerInfo(playerInfo.Value, true);
                        }
                        gunDict.Add(playerInfo.Value.seatId, gunList[lastSeatIndex - (playerInfo.Value.seatId - 1)]);
                        userDict.Add(playerInfo.Value.seatId, userList[lastSeatIndex - (playerInfo.Value.seatId - 1)]);
                    }
                }

                // From here on, CheckAndSpawnGroup spawns queued targets.
                isMySelf = true;
            }
            else
            {
                //判断自身是否需要翻转
                if (!rotateC)
                {
                    // Until this player takes a mirrored seat, other players use slot seatId - 1.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, playerSeat, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);

                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                }
                else
                {
                    int lastSeatIndex = gunList.Length - 1;
                    // Mirrored layout, with the same slot mapping as the rebind above.
                    gunList[lastSeatIndex - (seatInfo.seatId - 1)].Init(gunInfoList, playerSeat, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[lastSeatIndex - (seatInfo.seatId - 1)]);

                    userList[lastSeatIndex - (seatInfo.seatId - 1)].InitPlayerInfo(seatInfo, false);
                    userDict.Add(seatInfo.seatId, userList[lastSeatIndex - (seatInfo.seatId - 1)]);
                }
            }

            if (playerViewCamera != null)
            {
                // Seats 1 and 4 put the camera at negative x and any other seat at positive x; y
                // and z stay the same.
                if (playerSeat == 1 || playerSeat == 4)
                {
                    playerViewCamera.transform.localPosition = new Vector3(-8.889f, -5f, -100f);
                }
                else
                {
                    playerViewCamera.transform.localPosition = new Vector3(8.889f, -5f, -100f);
                }
            }

            // The new-player line plays only while this is the sole registered player, and only
            // outside the cooldown.
            if (playerDict.Count == 1)
            {
                SoundManager sound = FindObjectOfType<SoundManager>();

                if (!VoCondition) 
                {
                    VoCondition = true;
                    VoCount = 20f;

                    StartCoroutine(sound.PlaySfx(newPlayerVo.GetAudioClip(), 1f, 1f));
                }

            }
        }

        //玩家离开桌台
        public void OnReceiveTablePlayerLeave(int playerId, int seatId)
        {
            // Removing an unknown playerId does nothing. When this player leaves, only the
            // playerDict entry goes and the slots stay bound.
            playerDict.Remove(playerId);
            //判断如果玩家是自身就不执行
            if (playerId != _thisPlayerId)
            {
                //判断是否需要翻转座位
                if (!rotateC)
                {
                    // Resets the slot that SitInSuccess used for this seat, so it follows the same
                    // rotateC mapping.
                    gunList[seatId - 1].Reset();
                    userList[seatId - 1].Reset();
                }
                else
                {
                    int lastSeatIndex = gunList.Length - 1;
                    gunList[lastSeatIndex - (seatId - 1)].Reset();
                    userList[lastSeatIndex - (seatId - 1)].Reset();
                }
                // gunDict and userDict are keyed by seat, so the entries go by seatId whichever
                // slot was reset.
                if (gunDict.ContainsKey(seatId))
                {
                    gunDict.Remove(seatId);
                }
                if (userDict.ContainsKey(seatId))
                {
                    userDict.Remove(seatId);
                }
            }
        }

        //更新玩家余额
        public void UpdatePlayerCredit(Dino_PlayerCredit playerCredit)
        {
            // currentUser and the seat panels are separate views, so a matching credit updates
            // both. Only the first panel with that playerId changes.
            if (currentUser.playerId == playerCredit.playerId)
            {
                currentUser.UpdateCoin(playerCredit.credit);
            }
                for (int ai = 0; ai < userList.Length; ai++)
                {
                    if (userList[ai].playerId == playerCredit.playerId)
                    {
                        userList[ai].UpdateCoin(playerCredit.credit);
                        break;
                    }
                }
        }

        #endregion

        #region Fish Update

        /// <summary>
        /// Builds a group exactly as CheckAndSpawnGroup does for normal targets. groupList must
        /// already exist, which SpawnAllFish ensures.
        /// </summary>
        public void ReceiveSwObj(Dino_TargetObject obj, double currentTime)
        {
            Dino_RouteCollection.Path path = rc.GetPath(obj.pathId);
            Vector3 pathOffset = new Vector3(obj.pathOffset.x, obj.pathOffset.y);

            Vector3 start = path.start + pathOffset;
            Vector3 end = path.end + pathOffset;

            Dino_GroupBehavior gb = Instantiate(groupPrefab[obj.groupId - 1]).GetComponent<Dino_GroupBehavior>();
            gb.SpawnGroup(this, obj, start, end, currentTime, rotateC);
            if (!groupList.Contains(gb))
            {
                groupList.Add(gb);
            }
        }
        public void ReceiveSwFired(Dino_GunShoot gunShoot)
        {

        }

        public void StopSwEnterSound()
        {
            // Cancelling the delayed stop and stopping the loop ends the entry sound early.
            // Setting the id back to -1 makes a second call do nothing.
            if (swSoundTweenId != -1)
            {
                LeanTween.cancel(swSoundTweenId);
                SoundManager soundManager = FindObjectOfType<SoundManager>();

                soundManager.StopLoop(swEnterSound.clip);
                swSoundTweenId = -1;
            }
        }

        /// <summary>
        /// Id of the LeanTween delayed call that stops the entry loop, or -1 when none is pending.
        /// </summary>
        int swSoundTweenId = -1;
        /// <summary>
        /// Weapon types start at 3, so weaponType 3 plays swEnterSfx[0] and 4 plays swEnterSfx[1].
        /// The clip loops, and a delayed call stops it after one clip length unless
        /// StopSwEnterSound stops it first.
        /// </summary>
        public void OnSuperWeaponEnter(int weaponType)
        {
            if (swEnterSound == null) {
                // One Sound object is kept so StopSwEnterSound can stop the same clip later.
                swEnterSound = new Sound();
            }
            swEnterSound.clip = swEnterSfx[weaponType - 3];
            SoundManager soundManager = FindObjectOfType<SoundManager>();

            soundManager.PlayLoop(swEnterSound.clip);
            swSoundTweenId = LeanTween.delayedCall(gameObject, swEnterSfx[weaponType - 3].length, () =>
            {
                soundManager.StopLoop(swEnterSound.clip);
                swSoundTweenId = -1;
            }).id;
        }

        #endregion

        #region Buttons Callback

        public void CheckNextGun()
        {
            gvc.CheckNextGun();
        }

        /// <summary>
        /// Updates the bet shown on the player's gun, ignoring unknown players and unbound seats.
        /// Only this player's change also updates the scene's Dino_BetBehavior.
        /// </summary>
        public void UpdateBetAmount(int playerId, int betIndex)
        {
                if (playerDict.ContainsKey(playerId))
                {
                    if (gunDict.ContainsKey(playerDict[playerId].seatId))
                    {
                        gunDict[playerDict[playerId].seatId].UpdateBetAmount(betIndex);
                        if (playerId == thisPlayerId)
                        {
                            FindObjectOfType<Dino_BetBehavior>().UpdateBetAmountIndex(betIndex);
                        }
                    }
                }
        }


        public void PlayerSelectBetAmountIndex(int betAmountIndex)
        {
            gvc.PlayerSelectBetAmountIndex(betAmountIndex);
        }

        #endregion

        /// <summary>
        /// Returns null when the player is not seated or their seat has no bound gun.
        /// </summary>
        public Dino_GunView GetGunView(int playerId)
        {
            if (playerDict.ContainsKey(playerId))
            {
                if (gunDict.ContainsKey(playerDict[playerId].seatId))
                {
                    return gunDict[playerDict[playerId].seatId];
                }
            }
            return null;
        }

        //更新房间内信息
        public void RoundUpdate(List<Dino_TargetObject> fishList, Dino_Game curGame)
        {
            // Starts the round from an empty queue and unit lookup. A null fishList leaves them
            // empty; otherwise SpawnAllFish rebuilds the queue, unit lookup and group list.
            unspawnTarget = new List<Dino_TargetObject>();
            fishDict = new Dictionary<int, Dino_UnitBehavior>();
            if (fishList != null)
            {
                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }

        public void ReceiveNextBatchFish(List<Dino_TargetObject> fishList, Dino_Game curGame)
        {
            // There is no queue before the first spawn list, so a batch that arrives earlier is
            // dropped.
            if (unspawnTarget == null)
            {
                return;
            }
            if (fishList != null && fishList.Count > 0)
            {
                unspawnTarget.AddRange(fishList);
                // Re-sorting keeps the queue ordered after appending out-of-order times. List.Sort
                // is not stable, so entries with equal spawnTime may swap.
                unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            }
        }

        /// <summary>
        /// A second unit with the same id leaves the first registration in place.
        /// </summary>
        public void AddFish(int id, Dino_UnitBehavior fish)
        {
            if (!fishDict.ContainsKey(id))
            {
                fishDict.Add(id, fish);
            }
        }

        /// <summary>
        /// Unregisters each unit of the group from fishDict, drops the group from groupList and
        /// destroys its object. A null group is ignored.
        /// </summary>
        public void RemoveGroup(Dino_GroupBehavior gb)
        {
            if (gb == null)
            {
                return;
            }
            foreach (Dino_UnitBehavior fb in gb.dinoList)
            {
                if (fishDict.ContainsKey(fb.dinoInfo.targetId))
                {
                    fishDict.Remove(fb.dinoInfo.targetId);
                }
            }
            if (groupList.Contains(gb))
            {
                groupList.Remove(gb);
            }
            Destroy(gb.gameObject);
        }

        //鱼死亡
        public void OnFishDeath(int playerId, int weaponId, double credit, Dino_TargetObject.TargetInfo[] fishStatus)
        {
            // Units not in fishDict, either already removed or never spawned, are skipped. Each
            // dead one gets Death and is then removed, so a repeated report cannot run Death
            // twice; living entries stay.
            for (int i = 0; i < fishStatus.Length; i++)
            {
                if (!fishDict.ContainsKey(fishStatus[i].targetId))
                {
                    continue;
                }
                if (!fishStatus[i].isAlive)
                {
                    fishDict[fishStatus[i].targetId].Death(playerId, fishStatus[i]);
                    fishDict.Remove(fishStatus[i].targetId);
                }
            }
        }

        public void PlayDinoDeathSound(int type)
        {
            Dino_PrefabUnitInfo tempFishPrefab = null;
            SoundManager soundManager = FindObjectOfType<SoundManager>();

            // 100..200 plays the boss voice, 1..16 the throttled normal voice, 17..99 the high-pay
            // voice, above 200 only the super weapon sound. Boss types read their prefab as
            // CheckUnitPrefab does.
            if (type <= 200)
            {
                if (type >= 100)
                {
                    tempFishPrefab = CheckUnitPrefab(type);
                    soundManager.PlayOnce(tempFishPrefab.deathSfx);

                    StartCoroutine(soundManager.PlaySfx(bossDeadVo.GetAudioClip()));
                }
                else
                {
                    if (type < 17)
                    {
                        // For example, type 5 plays unitPrefab[4]'s death sound every time, while
                        // its voice line waits on the cooldown.
                        tempFishPrefab = unitPrefab[type - 1];
                        soundManager.PlayOnce(tempFishPrefab.deathSfx);

                        if (!VoCondition)
                        {
                            VoCondition = true;
                            VoCount = 20f;

                            StartCoroutine(soundManager.PlaySfx(normalDeadVo.GetAudioClip()));
                        }

                    }
                    else
                    {
                        tempFishPrefab = unitPrefab[type - 1];
                        soundManager.PlayOnce(tempFishPrefab.deathSfx);
                        StartCoroutine(soundManager.PlaySfx(highPayDeadVo.GetAudioClip()));
                    }
                }
            }else {
                // For example, type 203 reads swPrefab[2].
                tempFishPrefab = swPrefab[type - 201];
                soundManager.PlayOnce(tempFishPrefab.deathSfx);
            }
        }

        //更新所有Group
        public void UpdateAllGroup(double curGameTime)
        {
            // Spawning first means groups that fall due on this tick are also moved in the same
            // pass.
            CheckAndSpawnGroup(curGameTime);

            // groupList is null until SpawnAllFish has run once.
            if (groupList == null)
            {
                return;
            }

            // Finished groups are collected and removed after the loop, because RemoveGroup edits
            // groupList and changing a List during foreach throws.
            List<Dino_GroupBehavior> removeGroup = new List<Dino_GroupBehavior>();
            foreach (Dino_GroupBehavior gb in groupList)
            {
                                            // MoveGroup returning true marks a group as done.
                                            // Destroyed groups compare equal to null and are
                                            // skipped.
                                            if (gb != null && gb.MoveGroup(curGameTime))
                {
                    if (!removeGroup.Contains(gb))
                    {
                        removeGroup.Add(gb);
                    }
                }
            }
            while (removeGroup.Count > 0)
            {
                RemoveGroup(removeGroup[0]);
                removeGroup.RemoveAt(0);
            }
        }

        /// <summary>
        /// Calls SpeedUpGroupPosition on every tracked group; removing them is still left to
        /// UpdateAllGroup.
        /// </summary>
        public void EndGameGroup()
        {
            if (groupList != null)
            {
                foreach (Dino_GroupBehavior gb in groupList)
                {
                    gb.SpeedUpGroupPosition();
                }
            }
        }

        /// <summary>
        /// Destroys every tracked group and empties the list. fishDict keeps its entries until
        /// SpawnAllFish or RoundUpdate replaces it.
        /// </summary>
        public void CleanPool()
        {
            if (groupList != null)
            {
                foreach (Dino_GroupBehavior gb in groupList)
                {
                    Destroy(gb.gameObject);
                }
                groupList.Clear();
            }
        }

        #region 受到服务器方法
        /// <summary>
        /// Passes weaponType before shootId to the controller.
        /// </summary>
        public void UpdateHitedFishes(int[] dino, long shootId, int weaponType) {
            gvc.UpdateHitedFishes(dino, weaponType, shootId);
        }

        public void UpdateOwnGunMove(Dino_GunMove gunMove)
        {
            gvc.UpdateOwnGunMove(gunMove);
        }

        /// <summary>
        /// Finds the shooter's gun through playerDict and gunDict and fires it. Unseated players
        /// and unbound seats are ignored.
        /// </summary>
        public void ReceiveOwnGunShoot(Dino_GunShoot gunShoot)
        {
            if (playerDict.ContainsKey(gunShoot.playerId))
            {
                if (gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                {
                    gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
                }
            }
        }


        public void UpdateOwnGunShoot(Dino_GunShoot gunShoot)
        {
            gvc.UpdateOwnGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(Dino_GunTypeChanged gunChanged)
        {
            gvc.UpdateOwnGunType(gunChanged);
        }
        /// <summary>
        /// gunSeatNum is used directly as the seatId key, and moves for unbound seats are ignored.
        /// </summary>
        public void UpdateAllGunMove(Dino_GunMove gunMove)
        {
            if (gunDict.ContainsKey(gunMove.gunSeatNum))
            {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
            }
        }
        /// <summary>
        /// Only this player's shots are handled; shots from other players are ignored here.
        /// </summary>
        public void UpdateAllGunShoot(Dino_GunShoot gunShoot)
        {
            if (gunShoot.playerId == _thisPlayerId)
                ReceiveOwnGunShoot(gunShoot);
        }
        /// <summary>
        /// Uses the same playerId → seatId → gun lookup as the bet update, ignoring misses.
        /// </summary>
        public void UpdateAllGunType(Dino_GunTypeChanged gunChanged)
        {
            if (playerDict.ContainsKey(gunChanged.playerId))
            {
                if (gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
                {
                    gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
                }
            }
        }

        #endregion
        #region 如果没有对象池用的方法
        //检查鱼资源
        public Dino_PrefabUnitInfo CheckUnitPrefab(int targetType)
        {
            // Picks the table by range. For example, 150 gives bossPrefab[49], 205 gives
            // swPrefab[4], and 100 still reads unitPrefab[99]. Types below 1 give a negative
            // index, which throws.
            Dino_PrefabUnitInfo tempFishPrefab = null;
            if (targetType <= 100)
            {
                tempFishPrefab = unitPrefab[targetType-1];
            }
            else if (targetType <= 200)
            {
                tempFishPrefab = bossPrefab[targetType-101];
            }
            else
            {
                tempFishPrefab = swPrefab[targetType-201];
            }
            return tempFishPrefab;
        }

        /// <summary>
        /// Appearance lines by type: 100 to 200 play the boss line and 18 to 99 the high-pay line,
        /// neither throttled. Up to 17 plays the normal line under the cooldown, and types above
        /// 200 play nothing.
        /// </summary>
        public void CheckVoPrefab(int targetType)
        {
            SoundManager sound = FindObjectOfType<SoundManager>();

            if(targetType <= 200)
            {
                if(targetType>= 100)
                {
                    StartCoroutine(sound.PlaySfx(bossAppearVo.GetAudioClip()));
                }
                else
                {
                    if(targetType > 17)
                    {
                        StartCoroutine(sound.PlaySfx(highPayAppearVo.GetAudioClip()));
                    }else if (!VoCondition)
                    {
                        VoCondition = true;
                        VoCount = 20f;

                        StartCoroutine(sound.PlaySfx(normalAppearVo.GetAudioClip()));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same ranges as CheckVoPrefab, with the leave lines.
        /// </summary>
        public void CheckVoLeavePrefab(int targetType)
        {
            SoundManager sound = FindObjectOfType<SoundManager>();

            if (targetType <= 200)
            {
                if (targetType >= 100)
                {
                    StartCoroutine(sound.PlaySfx(bossLeaveVo.GetAudioClip()));
                }
                else
                {
                    if (targetType > 17)
                    {
                        StartCoroutine(sound.PlaySfx(highPayLeaveVo.GetAudioClip()));
                    }
                    else if (!VoCondition)
                    {
                        VoCondition = true;
                        VoCount = 20f;

                        StartCoroutine(sound.PlaySfx(normalLeaveVo.GetAudioClip()));
                    }
                }
            }
        }

        #endregion
    }


    /// <summary>
    /// Inspector entry for one unit kind: its death sound and one or two prefabs.
    /// </summary>
    [System.Serializable]
    public class Dino_PrefabUnitInfo : PropertyAttribute
    {
        public AudioClip deathSfx;
        public bool rotateUnit;
        public GameObject[] prefab;

        /// <summary>
        /// With two prefabs, |angle| up to 90 picks prefab[0] and anything larger picks prefab[1],
        /// and rotateC swaps them. For example, angle 120 gives prefab[1], or prefab[0] in a
        /// mirrored view. Any count other than one or two returns null.
        /// </summary>
        public GameObject GetPrefab(float angle, bool rotateC)
        {
            if (prefab.Length == 1)
            {
                return prefab[0];
            }
            else if (prefab.Length == 2)
            {
                if (!rotateC)
                {
                    return prefab[Mathf.Abs(angle) <= 90 ? 0 : 1];
                }
                else
                {
                    return prefab[Mathf.Abs(angle) <= 90 ? 1 : 0];
                }
            }
            else
            {
                return null;
            }
        }
    }
}
