// Joined from MinoDex.Fish4.PoolView (the family copy of the shared fish framework), namespace changed to MinoDex.MicroFish; BurstCoin added for this family's DragonBehavior.
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

namespace MinoDex.MicroFish {
    /// <summary>
    /// Holds the table's seats and its fish pool. Init rebuilds the seat views and queues the
    /// server's targets sorted by spawnTime. UpdateAllGroup, driven each frame by
    /// FishGameController, spawns every queued target that is due and swims every group. Spawned
    /// targets register through the Add* methods into one dictionary per kind keyed by target id,
    /// and OnFishStatusUpdate finds dead ones there to run deaths, win tallies and sounds. Seats
    /// count from 1 and index gunList and userList at seatId - 1. gunDict and userDict are keyed by
    /// seatId, and playerDict is keyed by playerId.
    /// </summary>
    public class PoolView : MonoBehaviour {
        public RouteCollection rc;
        public GameObject seatHolder;
        public GameObject fishHolder;
        /// <summary>
        /// Index 0 is this client's payout text and index 1 everyone else's, as ReturnPayoutText
        /// picks.
        /// </summary>
        public GameObject[] payoutTextPrefab;
        /// <summary>
        /// One gun per seat, indexed at seatId - 1. Init walks this array and empties the same
        /// index of userList, so userList needs at least as many entries.
        /// </summary>
        [SerializeField] public GunView[] gunList;
        [SerializeField] public UserInfoView[] userList;
        /// <summary>
        /// GetSpawnPosition reads x from even-numbered points and y from odd ones.
        /// </summary>
        [Space(10)] public GameObject[] spawnPoint;

        /// <summary>
        /// Prefabs for multi-target groups, indexed by groupId - 2, so groupId 2 uses groupPref[0]
        /// and groupId 3 uses groupPref[1].
        /// </summary>
        [SerializeField] private GameObject[] groupPref;
        /// <summary>
        /// Single-target prefabs. Init maps each one by its child FishBehavior.FishType, so every
        /// entry needs one, and two entries with the same FishType make Dictionary.Add throw.
        /// </summary>
        [SerializeField] private GameObject[] group1Pref;
        /// <summary>
        /// Prefabs for targetType above 200 that no boss branch caught, indexed by targetType -
        /// 201, so 201 uses swPref[0].
        /// </summary>
        [SerializeField] private GameObject[] swPref;

        /// <summary>
        /// coinExplosive is the fallback that BurstCoin returns. coin and coin2 are the coins for
        /// this client and for other players, as CheckPlayerCoin chooses.
        /// </summary>
        [Header ("Effect")]
        public GameObject coinExplosive;
        public GameObject coin;
        public GameObject coin2;

        [Header ("Dragon")]
        public GameObject[] dragon;
        public GameObject dragonPayoutTextPrefab;
        public GameObject[] dragonWinBase;
        public GameObject[] dragonPowerWinBase;
        private List<GunInfo> gunInfoList = new List<GunInfo> ();
        /// <summary>
        /// Targets not yet spawned, kept sorted by spawnTime so that CheckAndSpawnGroup only looks
        /// at the front.
        /// </summary>
        private List<TargetObject> unspawnTarget = new List<TargetObject> ();
        /// <summary>
        /// Instantiated groups, which RemoveGroup destroys. The boss group lists below hold scene
        /// objects that are only dropped from their list.
        /// </summary>
        private List<GroupBehavior> groupList = new List<GroupBehavior> ();
        private List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior> ();
        private List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior> ();
        private List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior> ();
        private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior> ();
        private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior> ();
        private List<TurtleGroupBehavior> turtleGroupList = new List<TurtleGroupBehavior> ();
        private List<Dragon2GroupBehavior> dragon2GroupList = new List<Dragon2GroupBehavior> ();
        /// <summary>
        /// Guns keyed by seatId, holding only seats with a gun. Lookups by player go from playerId
        /// to its seatId in playerDict and then into this dictionary.
        /// </summary>
        private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView> ();

        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView> ();

        /// <summary>
        /// Seat info keyed by playerId. Most gun and panel lookups go through its seatId.
        /// </summary>
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo> ();

        /// <summary>
        /// One dictionary per target kind, keyed by target id and filled by the Add* methods as
        /// behaviours spawn. ResetDict replaces them all with new, empty ones.
        /// </summary>
        private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior> ();
        private Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior> ();
        private Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior> ();
        private Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior> ();
        private Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior> ();
        private Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior> ();
        private Dictionary<int, TurtleBehavior> turtleDict = new Dictionary<int, TurtleBehavior> ();
        private Dictionary<int, Dragon2Behavior> dragon2Dict = new Dictionary<int, Dragon2Behavior> ();

        [Header ("Crab")]
        public GameObject[] crab;
        public GameObject crabPayoutTextPrefab;
        public GameObject[] crabWinBase;
        public GameObject[] crabPowerWinBase;

        [Header ("Taco")]
        public GameObject[] taco;
        public GameObject tacoPayoutTextPrefab;
        public GameObject[] tacoWinBase;
        public GameObject[] tacoPowerWinBase;

        [Header ("BulbFish")]
        public GameObject[] bulbFish;
        public GameObject bulbFishPayoutTextPrefab;
        public GameObject[] bulbFishWinBase;
        public GameObject[] bulbPowerWinBase;

        [Header ("CrocodileFish")]
        public GameObject[] crocodile;
        public GameObject crocodilePayoutTextPrefab;
        public GameObject[] crocodileWinBase;
        public GameObject[] crocodilePowerWinBase;

        [Header ("TurtleFish")]
        public GameObject[] turtle;
        public GameObject turtlePayoutTextPrefab;
        public GameObject[] turtleWinBase;
        public GameObject[] turtlePowerWinBase;

        [Header ("Dragon2Fish")]
        public GameObject[] dragon2;
        public GameObject dragon2PayoutTextPrefab;
        public GameObject[] dragon2WinBase;
        public GameObject[] dragon2PowerWinBase;

        [Header ("Boss Boom Effect")]
        public GameObject[] bossBoomEffect;

        /// <summary>
        /// The controller passed to Init. Own gun actions, hits and CheckNextGun go back through
        /// it.
        /// </summary>
        private FishGameController gvc;
        private int thisPlayerId;
        private Fish_BackgroundBehavior _bgBehavior;
        /// <summary>
        /// Looked up once by type and cached. If the cached background is destroyed, Unity's null
        /// comparison treats it as null and it is found again.
        /// </summary>
        private Fish_BackgroundBehavior bgBehavior {
            get {
                if (_bgBehavior == null) {
                    _bgBehavior = FindObjectOfType<Fish_BackgroundBehavior> ();
                }
                return _bgBehavior;
            }
        }
        /// <summary>
        /// Used for normal deaths, with a null check. The special-weapon path finds its own
        /// controller by type instead.
        /// </summary>
        public FishSfxController sfxController;

        /// <summary>
        /// Single-target prefabs keyed by FishType, rebuilt from group1Pref on each Init.
        /// </summary>
        private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject> ();

        /// <summary>
        /// Set in SitInSuccess when this client takes a seat other than 1 or 2. It is passed to
        /// every spawn and user panel so they match the rotated pool.
        /// </summary>
        private bool rotateC = false;
        public GameObject[] specialEffectMain;
        /// <summary>
        /// The one running special-effect object. While it exists, further special deaths are
        /// appended to it instead of creating another.
        /// </summary>
        public GameObject _specialobj;
        public Fish_GameAreaBehavior gameArea;

        public PoolView () { }

        public void Init (FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId) {
            // Init order: clear the per-table collections, empty every seat view, map the single
            // prefabs, seat the players already present, then spawn the targets that are already
            // due.
            gvc = gameController;

            unspawnTarget = new List<TargetObject> ();
            gunDict = new Dictionary<int, GunView> ();
            userDict = new Dictionary<int, UserInfoView> ();
            playerDict = new Dictionary<int, SeatInfo> ();
            this.gunInfoList = gunInfoList;

            thisPlayerId = playerId;

            // Every seat view is emptied by index before re-seating, so a rejoin keeps nothing
            // from the earlier seating.
            for (int i = 0; i < gunList.Length; ++i) {
                gunList[i].Remove ();
                userList[i].Remove ();
            }

            Dictionary<int, SeatInfo> placeDic = new Dictionary<int, SeatInfo> ();

            for (int c = 0; c < seatList.Count; c++) {
                placeDic.Add (seatList[c].seatId, seatList[c]);
            }

            singleGroupPrefs = new Dictionary<int, GameObject> ();

            for (int c = 0; c < group1Pref.Length; c++) {
                singleGroupPrefs.Add (group1Pref[c].GetComponentInChildren<FishBehavior> ().FishType, group1Pref[c]);
            }

            // re-arrange seat to player
            if (seatList != null && seatList.Count > 0) {
                // Players already seated get -1 as the second GunView.Init argument, whereas this
                // client's gun gets this pool view in SitInSuccess. seatId 1 maps to index 0. A
                // repeated seatId or playerId throws on Add.
                for (int j = 0; j < seatList.Count; ++j) {
                    gunList[seatList[j].seatId - 1].Init (gunInfoList, -1, seatList[j]);
                    gunDict.Add (seatList[j].seatId, gunList[seatList[j].seatId - 1]);

                    userList[seatList[j].seatId - 1].InitPlayerInfo (seatList[j], false, rotateC);
                    userDict.Add (seatList[j].seatId, userList[seatList[j].seatId - 1]);
                    playerDict.Add (seatList[j].playerId, seatList[j]);
                }
            }

            // With a null or empty list, nothing is queued until RoundUpdate or
            // ReceiveNextBatchFish brings targets.
            if (tempFishList != null && tempFishList.Count > 0) {
                SpawnAllFish (tempFishList, curGameTime);
            }
        }

        public GameObject ReturnPayoutText (int playerId) {
            // The choice depends only on whether the id is this client's.
            if (thisPlayerId == playerId) {
                return payoutTextPrefab[0];
            } else {
                return payoutTextPrefab[1];
            }
        }

        public bool CheckIsPlayer (int playerId) {
            if (thisPlayerId == playerId) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// New targets are merged and re-sorted, then anything due by curGameTime spawns at once,
        /// so a rejoin shows targets already on their way. For example, with spawnTimes 5, 20 and
        /// 40 and curGameTime 25, the first two spawn now and 40 waits for UpdateAllGroup.
        /// </summary>
        void SpawnAllFish (List<TargetObject> targetObjectList, double curGameTime) {

            unspawnTarget.AddRange (targetObjectList);
            unspawnTarget.Sort ((a, b) => a.spawnTime.CompareTo (b.spawnTime));

            CheckAndSpawnGroup (curGameTime);
        }

        /// <summary>
        /// Drains the queue from the front while the front target's spawnTime is at or before
        /// currentTime. List.Sort is not stable, so targets with equal spawnTime may spawn in
        /// either order.
        /// </summary>
        void CheckAndSpawnGroup (double currentTime) {

            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime) {

                // groupId 1 is a single target chosen by the targetType of its first targetInfo
                // entry. Every other groupId uses a group prefab.
                if (unspawnTarget[0].groupId == 1) {
                    int targetType = unspawnTarget[0].targetInfo[0].targetType;
                    // Types below 100 instantiate the prefab mapped to that type. A type with no
                    // mapped prefab throws KeyNotFoundException.
                    if (targetType < 100) {
                        var go = Instantiate (singleGroupPrefs[targetType]);
                        var behavior = go.GetComponent<GroupBehavior> ();
                        behavior.SpawnGroup (this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add (behavior);
                    } else if (targetType == 101 || targetType == 301) //CRAB
                    {
                        // Each boss branch drops the pathId's first character and parses the rest
                        // as a 1-based index into that boss's scene objects, so a tail of "2"
                        // selects crab[1]. A tail that is not an integer makes int.Parse throw.
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int dragonTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        CrabGroupBehavior crabGroup = crab[dragonTemp - 1].GetComponentInChildren<CrabGroupBehavior> ();
                        crabGroup.SpawnCrab (this, unspawnTarget[0], currentTime);
                        crabGroupList.Add (crabGroup);
                    } else if (targetType == 102 || targetType == 302) {
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int dragonTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        DragonGroupBehavior dragonGroup = dragon[dragonTemp - 1].GetComponentInChildren<DragonGroupBehavior> ();
                        dragonGroup.SpawnDragon (this, unspawnTarget[0], currentTime);
                        dragonGroupList.Add (dragonGroup);
                    } else if (targetType == 103 || targetType == 303) {
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int dragonTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        TacoGroupBehavior tacoGroup = taco[dragonTemp - 1].GetComponentInChildren<TacoGroupBehavior> ();
                        tacoGroup.SpawnTaco (this, unspawnTarget[0], currentTime);
                        tacoGroupList.Add (tacoGroup);
                    } else if (targetType == 104 || targetType == 304) {
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int fishTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        BulbFishGroupBehavior bulbFishGroup = bulbFish[fishTemp - 1].GetComponentInChildren<BulbFishGroupBehavior> ();
                        bulbFishGroup.SpawnBulbFish (this, unspawnTarget[0], currentTime);
                        bulbFishGroupList.Add (bulbFishGroup);
                    } else if (targetType == 105 || targetType == 305) {
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int fishTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        // The crocodile, turtle and second dragon branches read the group
                        // component from the object itself, while the crab, dragon, taco and bulb
                        // fish branches search its children.
                        CrocodileGroupBehavior group = crocodile[fishTemp - 1].GetComponent<CrocodileGroupBehavior> ();
                        group.SpawnCrocodile (this, unspawnTarget[0], currentTime);
                        crocodileGroupList.Add (group);
                    } else if (targetType == 106 || targetType == 306) {
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int fishTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        TurtleGroupBehavior group = turtle[fishTemp - 1].GetComponent<TurtleGroupBehavior> ();
                        group.SpawnCrocodile (this, unspawnTarget[0], currentTime);
                        turtleGroupList.Add (group);
                    } else if (targetType == 107 || targetType == 307) {
                        string pathIdTemp = unspawnTarget[0].pathId;
                        int fishTemp = int.Parse (pathIdTemp.Remove (0, 1));

                        Dragon2GroupBehavior group = dragon2[fishTemp - 1].GetComponent<Dragon2GroupBehavior> ();
                        group.SpawnDragon (this, unspawnTarget[0], currentTime);
                        dragon2GroupList.Add (group);
                    } else if (targetType > 200) {
                        // For example, targetType 201 instantiates swPref[0] and 202 instantiates
                        // swPref[1]. Types 301 to 307 never reach this branch because the boss
                        // branches above take them.
                        var go = Instantiate (swPref[targetType - 201]);
                        var behavior = go.GetComponent<GroupBehavior> ();
                        behavior.SpawnGroup (this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add (behavior);
                    }

                    // Only boss types 101 to 107 reset every gun's dragon selection; their 30x
                    // variants do not.
                    if (targetType == 105 || targetType == 104 || targetType == 103 || targetType == 101 || targetType == 102 || targetType == 107 || targetType == 106) {
                        for (int gV = 0; gV < gunList.Length; gV++) {
                            gunList[gV].CheckAndResetDragonSelected ();
                        }
                    }

                } else {
                    // Multi-target groups: groupId 2 instantiates groupPref[0] and groupId 4
                    // instantiates groupPref[2].
                    var go = Instantiate (groupPref[unspawnTarget[0].groupId - 2]);
                    var behavior = go.GetComponent<GroupBehavior> ();
                    behavior.SpawnGroup (this, unspawnTarget[0], currentTime, rotateC);
                    groupList.Add (behavior);
                }

                // remove from unspawnTarget
                unspawnTarget.RemoveAt (0);

            }
        }

        /// <summary>
        /// Three cases: this client in seat 1 or 2, this client in another seat (which rotates the
        /// whole pool), or another player joining. playerDict.Add runs first and throws if the
        /// player is already listed.
        /// </summary>
        public void SitInSuccess (SeatInfo seatInfo, int playerSeat) {
            playerDict.Add (seatInfo.playerId, seatInfo);

            if (seatInfo.playerId == thisPlayerId) {
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2) //TopSeat && BottomSeat
                {
                    // This client's own gun gets this pool view as its second argument, and its
                    // panel gets true.
                    gunList[seatInfo.seatId - 1].Init (gunInfoList, this, seatInfo);
                    gunDict.Add (seatInfo.seatId, gunList[seatInfo.seatId - 1]);

                    userList[seatInfo.seatId - 1].InitPlayerInfo (seatInfo, true, rotateC);
                    userDict.Add (seatInfo.seatId, userList[seatInfo.seatId - 1]);
                } else {
                    // Any other seat rotates the pool and the seat holder by -180 degrees about z.
                    // Every listed player is then set up again from playerDict so that existing
                    // guns and panels pick up the rotation: other players' guns get this client's
                    // seatId, and this client's gun gets this pool view.
                    this.gameObject.transform.eulerAngles = new Vector3 (0, 0, -180);
                    seatHolder.transform.eulerAngles = new Vector3 (0, 0, -180);
                    rotateC = true;

                    // Both dictionaries are emptied and refilled in the loop below for every
                    // listed player, including this client.
                    gunDict.Clear ();
                    userDict.Clear ();

                    foreach (UserInfoView t in userList) {
                        t.Reset ();
                    }

                    foreach (KeyValuePair<int, SeatInfo> a in playerDict) {
                        if (a.Key != seatInfo.playerId) {
                            gunList[a.Value.seatId - 1].Init (gunInfoList, seatInfo.seatId, a.Value);
                            userList[a.Value.seatId - 1].InitPlayerInfo (a.Value, false, rotateC);
                        } else {
                            gunList[a.Value.seatId - 1].Init (gunInfoList, this, a.Value);
                            userList[a.Value.seatId - 1].InitPlayerInfo (a.Value, true, rotateC);
                        }

                        gunDict.Add (a.Value.seatId, gunList[a.Value.seatId - 1]);
                        userDict.Add (a.Value.seatId, userList[a.Value.seatId - 1]);
                    }
                }
            } else {
                // Another player's gun gets its own seatId as the second argument.
                gunList[seatInfo.seatId - 1].Init (gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add (seatInfo.seatId, gunList[seatInfo.seatId - 1]);

                userList[seatInfo.seatId - 1].InitPlayerInfo (seatInfo, false, rotateC);
                userDict.Add (seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        /// <summary>
        /// Each boss wrapper passes only its own win-base array and text prefab to ShowBossPayout.
        /// </summary>
        public void ShowTacoPayout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, tacoWinBase, tacoPayoutTextPrefab);
        }
        public void ShowCrabPayout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, crabWinBase, crabPayoutTextPrefab);
        }
        public void ShowBulbFishPayout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, bulbFishWinBase, bulbFishPayoutTextPrefab);
        }
        public void ShowCrocodilePayout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, crocodileWinBase, crocodilePayoutTextPrefab);
        }
        public void ShowDragonPayout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, dragonWinBase, dragonPayoutTextPrefab);
        }

        public void ShowDragon2Payout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, dragon2WinBase, dragon2PayoutTextPrefab);
        }
        public void ShowTurtlePayout (double winAmount, int playerId) {
            ShowBossPayout (winAmount, playerId, turtleWinBase, turtlePayoutTextPrefab);
        }

        public void ShowBossPayout (double winAmount, int playerId, GameObject[] winbase, GameObject payoutTextPrefab) {
            // Unknown players are ignored. The seat's win base scales from 2 to 1 in 0.5 s while
            // the symbol fades in over 2 s. The symbol then moves to the win base's CoinPosition
            // in 1 s, waits 1 s and fades out in 1 s. After that the win base fades and hides, and
            // five coins fly to the seat's panel. The amount counts up while the symbol moves.
            if (!playerDict.ContainsKey (playerId)) {
                return;
            }

            int seatId = playerDict[playerId].seatId - 1;

            // The text prefab needs a Text child and a child named Symbol with a SpriteRenderer.
            // Each win base needs an Image and a child named CoinPosition.
            GameObject payoutText = Instantiate (payoutTextPrefab);
            payoutText.transform.position = new Vector3 (0, 0, 0);

            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive (true);

            Text payoutAmtText = payoutText.GetComponentInChildren<Text> ();
            GameObject dragonSymbol = payoutText.transform.Find ("Symbol").gameObject;

            winbase[seatId].SetActive (true);
            // Alpha is set to 1 each time, so a win base reused from an earlier payout starts
            // fully visible.
            winbase[seatId].GetComponent<Image> ().color = new Color (1, 1, 1, 1);

            LeanTween.value (winbase[seatId], 2f, 1f, 0.5f).setOnUpdate ((float value) => {
                winbase[seatId].transform.localScale = new Vector3 (value, value, 1);
            });

            LeanTween.value (dragonSymbol, 0f, 1f, 2f).setOnUpdate ((float value) => {
                dragonSymbol.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, value);
            }).setOnComplete (() => {
                Vector2 posTemp = new Vector2 (winbase[seatId].transform.Find ("CoinPosition").transform.position.x,
                    winbase[seatId].transform.Find ("CoinPosition").transform.position.y);

                LeanTween.move (dragonSymbol, posTemp, 1f).setOnComplete (() => {
                    LeanTween.delayedCall (dragonSymbol, 1f, () => {
                        LeanTween.value (dragonSymbol, 1f, 0f, 1f).setOnUpdate ((float value) => {
                            dragonSymbol.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, value);
                        }).setOnComplete (() => {
                            LeanTween.value (gameObject, 1f, 0f, 1f).setOnUpdate ((float t) => {
                                winbase[seatId].GetComponent<Image> ().color = new Color (1, 1, 1, t);
                            }).setOnComplete (() => {
                                winbase[seatId].SetActive (false);
                                winbase[seatId].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
                            });

                            // coin move to target
                            for (int i = 0; i < 5; i++) {
                                // Coins start with delays of 0, 0.1, 0.2, 0.3 and 0.4 s. Each
                                // rises to 2 units above the seat's panel in 0.3 s, moves onto it
                                // in 0.3 s, and is destroyed.
                                GameObject coinTemp = CheckPlayerCoin (playerId);
                                GameObject tempCoin = Instantiate (coinTemp);
                                tempCoin.transform.localPosition = dragonSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                LeanTween.delayedCall (gameObject, i * 0.1f, () => {
                                    LeanTween.moveY (tempCoin, userList[seatId].transform.position.y + 2, 0.3f).setOnComplete (() => {
                                        LeanTween.move (tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete (() => {
                                            Destroy (tempCoin);
                                        });
                                    });
                                });
                            }
                        });
                    });
                });

                LeanTween.value (gameObject, 0f, 1f, 1f).setOnUpdate ((float t) => {
                    // The shown amount is winAmount scaled by progress t, so 1234567 at t = 0.25
                    // is 308641.75, shown as "308,642". The final text shows the full amount, and
                    // the payout text is destroyed 3 s later.
                    payoutAmtText.text = (winAmount * t).ToString ("###,###,###,##0");
                }).setOnComplete (() => {
                    payoutAmtText.text = winAmount.ToString ("###,###,###,##0");
                    Destroy (payoutText, 3);
                });
            });
        }

        // Coin burst a caught MicroFish dragon shows for the killer's seat (index from 0): the
        // seat's own prefab when the scene gives one, else coinExplosive.
        public GameObject[] burstCoinPrefab;

        public GameObject BurstCoin(int seatId) {
            // With burstCoinPrefab holding {A, null}, seat 0 returns A, while seat 1, seat 5 and
            // seat -1 all return coinExplosive.
            if (burstCoinPrefab != null && seatId >= 0 && seatId < burstCoinPrefab.Length && burstCoinPrefab[seatId] != null) {
                return burstCoinPrefab[seatId];
            }
            return coinExplosive;
        }

        public GameObject CheckPlayerCoin (int playerId) {
            if (playerId == thisPlayerId) {
                return coin;
            } else {
                return coin2;
            }
        }

        public float GetSpawnPosition (int edge) {
            // Edge 0 returns the local x of spawnPoint[0], edge 1 the local y of spawnPoint[1],
            // and edge 2 the local x of spawnPoint[2].
            return (edge % 2 == 0) ? spawnPoint[edge].transform.localPosition.x : spawnPoint[edge].transform.localPosition.y;
        }

        public void CheckNextGun () {
            gvc.CheckNextGun ();
        }

        public void UpdateBetAmount (int playerId, int betAmount) {
            // playerDict is read without a ContainsKey check, so the player must be listed. Only a
            // seat with a gun takes the new bet.
            if (gunDict.ContainsKey (playerDict[playerId].seatId)) {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount (betAmount);
            }
        }

        public void UpdatePlayerCredit (int playerId, double credit) {
            // Panels are matched by their own playerId rather than through the seat dictionaries.
            // If no panel matches, nothing changes.
            foreach (UserInfoView user in userList) {
                if (user.playerId == playerId) {
                    user.UpdatePlayerCredit (credit);
                }
            }
        }

        public void PlayerChangeBetAmount (int changeValue) {
            gvc.PlayerChangeBetAmount (changeValue);
        }

        public void PlayerChangeWeapon () {
            gvc.PlayerChangeWeapon ();
        }

        public void RoundUpdate (List<TargetObject> fishList, Game curGame) {
            // Target dictionaries and bullets are reset and queued targets dropped before the new
            // list is queued. Existing group objects and group lists stay; CleanPool is what
            // empties those lists.
            ResetDict ();
            unspawnTarget = new List<TargetObject> ();

            // A null list leaves the queue empty, and an empty list spawns nothing.
            if (fishList != null) {
                SpawnAllFish (fishList, curGame.curGameTime);
            }
        }

        public void ReceiveNextBatchFish (List<TargetObject> fishList, Game curGame) {
            // Only queues and re-sorts. Due targets spawn on the next UpdateAllGroup, and curGame
            // is not read.
            if (fishList != null && fishList.Count > 0) {
                unspawnTarget.AddRange (fishList);
                unspawnTarget.Sort ((a, b) => a.spawnTime.CompareTo (b.spawnTime));
            }
        }

        public void AddFish (int id, FishBehavior fish) {
            // The first registration for an id wins and later ones are ignored. Every Add* method
            // below keeps this rule for its own dictionary.
            if (fishDict != null) {
                if (!fishDict.ContainsKey (id)) {
                    fishDict.Add (id, fish);
                }
            }
        }

        public void AddDragon (int id, DragonBehavior db) {
            if (dragonDict != null) {
                if (!dragonDict.ContainsKey (id)) {
                    dragonDict.Add (id, db);
                }
            }
        }

        public void AddCrab (int id, CrabBehavior cb) {
            if (crabDict != null) {
                if (!crabDict.ContainsKey (id)) {
                    crabDict.Add (id, cb);
                }
            }
        }

        public void AddTaco (int id, TacoBehavior tb) {
            if (tacoDict != null) {
                if (!tacoDict.ContainsKey (id)) {
                    tacoDict.Add (id, tb);
                }
            }
        }

        public void AddBulbFish (int id, BulbFishBehavior tb) {
            if (bulbFishDict != null) {
                if (!bulbFishDict.ContainsKey (id)) {
                    bulbFishDict.Add (id, tb);
                }
            }
        }

        public void AddCrocodile (int id, CrocodileBehavior tb) {
            if (crocodileDict != null) {
                if (!crocodileDict.ContainsKey (id)) {
                    crocodileDict.Add (id, tb);
                }
            }
        }
        public void AddDragon2 (int id, Dragon2Behavior boss) {
            if (dragon2Dict != null) {
                if (!dragon2Dict.ContainsKey (id)) {
                    dragon2Dict.Add (id, boss);
                }
            }
        }

        public void AddTurtle(int id, TurtleBehavior boss)
        {
            if (turtleDict != null)
            {
                if (!turtleDict.ContainsKey(id))
                {
                    turtleDict.Add(id, boss);
                }
            }
        }

        public void ResetDict () {
            // New dictionaries replace the old ones, so behaviours still swimming can no longer be
            // reached by death updates. Every seated gun then disposes its bullets.
            fishDict = new Dictionary<int, FishBehavior> ();
            dragonDict = new Dictionary<int, DragonBehavior> ();
            crabDict = new Dictionary<int, CrabBehavior> ();
            tacoDict = new Dictionary<int, TacoBehavior> ();
            bulbFishDict = new Dictionary<int, BulbFishBehavior> ();
            crocodileDict = new Dictionary<int, CrocodileBehavior> ();
            turtleDict = new Dictionary<int, TurtleBehavior> ();
            dragon2Dict = new Dictionary<int, Dragon2Behavior> ();

            if (gunDict != null) {
                foreach (GunView gun in gunDict.Values) {
                    gun.DisposeBullet ();
                }
            }
        }

        public void OnDragonDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            // An unknown id is ignored. The entry is removed after Death, so a repeated update for
            // the same id does nothing; the other On*Death methods follow the same steps.
            if (dragonDict.ContainsKey (deathInfo.targetId)) {
                dragonDict[deathInfo.targetId].Death (playerId, deathInfo);
                dragonDict.Remove (deathInfo.targetId);
            }
        }

        public void OnCrabDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (crabDict.ContainsKey (deathInfo.targetId)) {
                crabDict[deathInfo.targetId].Death (playerId, deathInfo);
                crabDict.Remove (deathInfo.targetId);
            }
        }

        public void OnTacoDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (tacoDict.ContainsKey (deathInfo.targetId)) {
                tacoDict[deathInfo.targetId].Death (playerId, deathInfo);
                tacoDict.Remove (deathInfo.targetId);
            }
        }

        public void OnBulbFishDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (bulbFishDict.ContainsKey (deathInfo.targetId)) {
                bulbFishDict[deathInfo.targetId].Death (playerId, deathInfo);
                bulbFishDict.Remove (deathInfo.targetId);
            }
        }

        public void OnCrocodileDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (crocodileDict.ContainsKey (deathInfo.targetId)) {
                crocodileDict[deathInfo.targetId].Death (playerId, deathInfo);
                crocodileDict.Remove (deathInfo.targetId);
            }
        }

        public void RemoveGroup (GroupBehavior gb) {
            // Only groups in groupList are destroyed. The boss overloads below only drop the
            // reference.
            if (groupList.Contains (gb)) {
                groupList.Remove (gb);
                Destroy (gb.gameObject);
            }
        }

        public void RemoveDragonGroup (DragonGroupBehavior dgb) {
            if (dragonGroupList.Contains (dgb)) {
                dragonGroupList.Remove (dgb);
            }
        }

        public void RemoveCrabGroup (CrabGroupBehavior cgb) {
            if (crabGroupList.Contains (cgb)) {
                crabGroupList.Remove (cgb);
            }
        }

        public void RemoveTacoGroup (TacoGroupBehavior tgb) {
            if (tacoGroupList.Contains (tgb)) {
                tacoGroupList.Remove (tgb);
            }
        }

        public void RemoveBulbFishGroup (BulbFishGroupBehavior bfgb) {
            if (bulbFishGroupList.Contains (bfgb)) {
                bulbFishGroupList.Remove (bfgb);
            }
        }

        public void RemoveCrocodileGroup (CrocodileGroupBehavior cgb) {
            if (crocodileGroupList.Contains (cgb)) {
                crocodileGroupList.Remove (cgb);
            }
        }

        public void RemoveGroup (Dragon2GroupBehavior group) {
            if (dragon2GroupList.Contains (group)) {
                dragon2GroupList.Remove (group);
            }
        }

        public void RemoveGroup (TurtleGroupBehavior group) {
            if (turtleGroupList.Contains (group)) {
                turtleGroupList.Remove (group);
            }
        }

        public void OnFishStatusUpdate (int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList) {
            // An unknown player, or a known player without a seated gun, makes the update a
            // no-op.
            if (!playerDict.ContainsKey (playerId) || !gunDict.ContainsKey (playerDict[playerId].seatId)) {
                return;
            }
            // Another player's weapon 3 shows lightning on the first target, when the list is
            // not empty.
            if (playerId != thisPlayerId && weaponId == 3 && fishStatusList.Length > 0) {
                gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
            }

            // The special path needs a non-empty specialParam array on the first status, and
            // either weaponId or that array's first int must be 7 or 8. Once inside, the method
            // returns without running the normal loop, so bosses in the same update are not
            // handled.
            if (fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0) {
                if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7 || weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8) {
                    List<TargetObject.TargetInfo> fishDeadList = new List<TargetObject.TargetInfo>();
                    for (int i = 0; i < fishStatusList.Length; i++) {
                        // Only ordinary fish in fishDict that are dead and have a payout above
                        // zero join the special effect.
                        if (fishDict.ContainsKey (fishStatusList[i].targetId) && !fishStatusList[i].isAlive && fishStatusList[i].payout > 0) {
                            fishDeadList.Add(fishStatusList[i]);
                        }
                    }
                    // A new effect object starts only when none is running and at least one fish
                    // qualifies. A 7 from either source wins over 8, so weaponId 7 with param 8
                    // uses specialEffectMain[0] and OnInSpecialFish. With no effect running and no
                    // qualifying fish, nothing happens.
                    if (_specialobj == null && fishDeadList.Count > 0) {

                        if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7) {
                            gunDict[playerDict[playerId].seatId].OnInSpecialFish();
                            // The effect is parented to this object's parent, so the -180 degree
                            // pool rotation from SitInSuccess is not applied to it through this
                            // object.
                            _specialobj = Instantiate (specialEffectMain[0], gameObject.transform.parent);
                        } else if (weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8) {
                            gunDict[playerDict[playerId].seatId].OnInSpecialFish2();
                            _specialobj = Instantiate (specialEffectMain[1], gameObject.transform.parent);
                        }
                        
                        for (int i = 0; i < fishDeadList.Count; i++) {
                            fishDict[fishDeadList[i].targetId].StoreDeathInfo (playerId, fishDeadList[i]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add (fishDict[fishDeadList[i].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add (fishDict[fishDeadList[i].targetId].FishType);
                            // The payout is truncated to int for the effect, so 12.9 becomes 12.
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add ((int)fishDeadList[i].payout);
                            
                            // The sounds and the Death call depend on the first param being 7 or
                            // 8, not on weaponId. The fish leaves fishDict either way.
                            if (fishStatusList[0].specialParam.AsArray[0].AsInt == 7) {
                                FishSfxController fish = FindObjectOfType<FishSfxController> ();
                                if (fish != null && playerId == thisPlayerId) {
                                    fish.PlayFish ();
                                    fish.PlayCoin();
                                    fish.PlayMove();
                                }
                                if (fishDict[fishDeadList[i].targetId] != null) {
                                    fishDict[fishDeadList[i].targetId].Death (playerId, fishDeadList[i]);
                                }
                            } else if (fishStatusList[0].specialParam.AsArray[0].AsInt == 8) {
                                FishSfxController fish = FindObjectOfType<FishSfxController> ();
                                if (fish != null && playerId == thisPlayerId) {
                                    fish.PlayFish ();
                                    fish.PlayCoin();
                                    fish.PlayMove();
                                }
                                if (fishDict[fishDeadList[i].targetId] != null) {
                                    fishDict[fishDeadList[i].targetId].Death (playerId, fishDeadList[i]);
                                }
                            }
                            
                            fishDict.Remove (fishDeadList[i].targetId);
                        }

                        // Once the lists are filled, the effect gets the killer's gun, this pool,
                        // whether the killer is this client, the gun's lightingPos position, the
                        // seat panel's position and the coin prefab. Then AnimateFish starts.
                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = (playerId == thisPlayerId);
                        _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId-1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin = CheckPlayerCoin(playerId);
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                    } else if (_specialobj != null) {
                        // With an effect already running, new fish are appended without sounds or
                        // Death calls. The effect is then set up and animated again with this
                        // killer's data.
                        for (int i = 0; i < fishDeadList.Count; i++) {
                            fishDict[fishDeadList[i].targetId].StoreDeathInfo (playerId, fishDeadList[i]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add (fishDict[fishDeadList[i].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add (fishDict[fishDeadList[i].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add ((int)fishDeadList[i].payout);
                            fishDict.Remove (fishDeadList[i].targetId);
                        }

                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = (playerId == thisPlayerId);
                        _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId-1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin = CheckPlayerCoin(playerId);
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                    }
                    return;
                }
            }
            

            // Normal path: each status is checked against every dictionary, and a listed target
            // with isAlive false dies.
            for (int s = 0; s < fishStatusList.Length; s++) { 
                if (fishDict.ContainsKey(fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    // Ordinary fish play PlayFish while the boss kinds below play PlayBoss. Sounds
                    // play only for this client's kills.
                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayFish ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    // Every death adds its payout to the free-weapon win. weaponId 100 or more
                    // also adds it to the power-up win, 4 to 99 adds it to the super win, and
                    // below 4 adds it to neither. For example, weaponId 5 with payout 20 adds 20
                    // to both the free-weapon and super wins.
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    // A behaviour destroyed by Unity compares equal to null and skips Death, but
                    // its entry is still removed.
                    if (fishDict[fishStatusList[s].targetId] != null) {
                        fishDict[fishStatusList[s].targetId].Death(playerId, fishStatusList[s]);
                    }

                    fishDict.Remove(fishStatusList[s].targetId);
                }

                // Each boss kind repeats the same tally, sound set and removal with its own
                // dictionary.
                if (tacoDict.ContainsKey (fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (tacoDict[fishStatusList[s].targetId] != null) {
                        tacoDict[fishStatusList[s].targetId].Death (playerId, fishStatusList[s]);
                    }

                    tacoDict.Remove (fishStatusList[s].targetId);
                }

                if (crabDict.ContainsKey (fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (crabDict[fishStatusList[s].targetId] != null) {
                        crabDict[fishStatusList[s].targetId].Death (playerId, fishStatusList[s]);
                    }

                    crabDict.Remove (fishStatusList[s].targetId);
                }

                if (dragonDict.ContainsKey (fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (dragonDict[fishStatusList[s].targetId] != null) {
                        dragonDict[fishStatusList[s].targetId].Death (playerId, fishStatusList[s]);
                    }

                    dragonDict.Remove (fishStatusList[s].targetId);
                }

                if (bulbFishDict.ContainsKey (fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (bulbFishDict[fishStatusList[s].targetId] != null) {
                        bulbFishDict[fishStatusList[s].targetId].Death (playerId, fishStatusList[s]);
                    }

                    bulbFishDict.Remove (fishStatusList[s].targetId);
                }

                if (crocodileDict.ContainsKey (fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (crocodileDict[fishStatusList[s].targetId] != null) {
                        crocodileDict[fishStatusList[s].targetId].Death (playerId, fishStatusList[s]);
                    }

                    crocodileDict.Remove (fishStatusList[s].targetId);
                }
                if (dragon2Dict.ContainsKey (fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {

                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss ();
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (dragon2Dict[fishStatusList[s].targetId] != null) {
                        dragon2Dict[fishStatusList[s].targetId].Death (playerId, fishStatusList[s]);
                    }

                    dragon2Dict.Remove (fishStatusList[s].targetId);
                }

                if (turtleDict.ContainsKey(fishStatusList[s].targetId) && !fishStatusList[s].isAlive) {
                    
                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss();
                        sfxController.PlayCoin();
                        sfxController.PlayMove();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[s].payout);

                    if (weaponId >= 100) {
                        gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[s].payout);
                    } else if (weaponId >= 4) {
                        gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[s].payout);
                    }

                    if (turtleDict[fishStatusList[s].targetId] != null)
                    {
                        turtleDict[fishStatusList[s].targetId].Death(playerId, fishStatusList[s]);
                    }

                    turtleDict.Remove(fishStatusList[s].targetId);
                }
            }
        }

        public void UpdateAllGroup (double curGameTime) {
            // Due targets spawn before swimming, so new groups move in the same frame.
            CheckAndSpawnGroup (curGameTime);

            if (groupList != null) {
                List<GroupBehavior> removeList = new List<GroupBehavior> ();
                foreach (GroupBehavior gb in groupList) {
                    // Groups whose SwimGroup returns true are collected and removed after the
                    // loop, because removing from groupList inside the foreach would throw.
                    if (gb.SwimGroup (curGameTime)) {
                        removeList.Add (gb);
                    }
                }
                while (removeList.Count > 0) {
                    RemoveGroup (removeList[0]);
                    removeList.RemoveAt (0);
                }
            }

            if (dragonGroupList != null) {
                // Boss lists are iterated through a ToArray snapshot, so a group that calls its
                // Remove*Group method during SwimGroup does not break the loop. Their SwimGroup
                // result is not used.
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray()) {
                    dgb.SwimGroup (curGameTime);
                }
            }

            if (crabGroupList != null) {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray()) {
                    cgb.SwimGroup (curGameTime);
                }
            }

            if (tacoGroupList != null) {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray()) {
                    tgb.SwimGroup (curGameTime);
                }
            }

            if (bulbFishGroupList != null) {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray()) {
                    bfgb.SwimGroup (curGameTime);
                }
            }

            if (crocodileGroupList != null) {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray()) {
                    cgb.SwimGroup (curGameTime);
                }
            }
            if (turtleGroupList != null) {
                foreach (TurtleGroupBehavior cgb in turtleGroupList.ToArray()) {
                    cgb.SwimGroup(curGameTime);
                }
            }
            if (dragon2GroupList != null) {
                foreach (Dragon2GroupBehavior dgroup in dragon2GroupList.ToArray()) {
                    dgroup.SwimGroup (curGameTime);
                }
            }
        }

        public void EndGameGroup () {
            // Every group is sped up, and the null checks skip entries Unity has destroyed. The
            // lists are left as they are, and afterwards every gun's selection is reset.
            if (groupList != null) {
                foreach (GroupBehavior gb in groupList) {
                    if (gb != null) {
                        gb.SpeedUpGroupPosition ();
                    }
                }
            }

            if (dragonGroupList != null) {
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray()) {
                    if (dgb != null) {
                        dgb.SpeedUpGroupPosition ();
                    }
                }
            }

            if (crabGroupList != null) {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray()) {
                    if (cgb != null) {
                        cgb.SpeedUpGroupPosition ();
                    }
                }
            }

            if (tacoGroupList != null) {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray()) {
                    if (tgb != null) {
                        tgb.SpeedUpGroupPosition ();
                    }
                }
            }

            if (bulbFishGroupList != null) {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray()) {
                    if (bfgb != null) {
                        bfgb.SpeedUpGroupPosition ();
                    }
                }
            }

            if (crocodileGroupList != null) {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray()) {
                    if (cgb != null) {
                        cgb.SpeedUpGroupPosition ();
                    }
                }
            }
            if (dragon2GroupList != null) {
                foreach (Dragon2GroupBehavior dgroup in dragon2GroupList.ToArray()) {
                    if (dgroup != null) {
                        dgroup.SpeedUpGroupPosition ();
                    }
                }
            }
            if (turtleGroupList != null)
            {
                foreach (TurtleGroupBehavior cgb in turtleGroupList.ToArray())
                {
                    if (cgb != null)
                    {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }
            for (int gV = 0; gV < gunList.Length; gV++) {
                gunList[gV].ResetAllSelected ();
            }
        }

        public void CleanPool () {
            // Background and game area are reset and the group lists emptied without destroying
            // any group object. The target dictionaries are left for ResetDict.
            gameArea.ResetType();
            bgBehavior.ChangeBackground ();

            groupList.Clear ();
            tacoGroupList.Clear ();
            dragonGroupList.Clear ();
            crabGroupList.Clear ();
            bulbFishGroupList.Clear ();
            crocodileGroupList.Clear ();
            turtleGroupList.Clear();
            dragon2GroupList.Clear ();
        }
        public void UpdateHitedFishes (int[] fishes, int weaponType, long shootId) {
            gvc.UpdateHitedFishes (fishes, weaponType, shootId);
        }

        public void UpdateOwnGunMove (GunMove gunMove) {
            gvc.UpdateOwnGunMove (gunMove);
        }

        public void UpdateOwnGunShoot (GunShoot gunShoot) {
            gvc.UpdateOwnGunShoot (gunShoot);
        }

        public void UpdateOwnGunType (GunTypeChanged gunChanged) {
            gvc.UpdateOwnGunType (gunChanged);
        }

        public void UpdateAllGunMove (GunMove gunMove) {
            // Keyed directly by the move's gunSeatNum. A seat without a gun ignores the move.
            if (gunDict.ContainsKey (gunMove.gunSeatNum)) {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition (gunMove);
            }
        }

        public void UpdateAllGunShoot (GunShoot gunShoot) {
            // This client's shots go to PressFireButton through ReceiveOwnGunShoot. Other players'
            // shots fire through ThisGunFireBullet only when their seat has a gun.
            if (gunShoot.playerId == thisPlayerId) {
                ReceiveOwnGunShoot (gunShoot);
            } else {
                if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict[gunShoot.playerId].seatId)) {
                    gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet (gunShoot);
                }
            }
        }

        public void UpdateLightningLock (int value) {
            // Applies only to this client's own gun.
            if (playerDict.ContainsKey (thisPlayerId) && gunDict.ContainsKey (playerDict[thisPlayerId].seatId)) {
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType (value);
            }
        }

        public void UpdateAllGunType (GunTypeChanged gunChanged) {
            if(playerDict.ContainsKey (gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId)) {
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType (gunChanged);
            }
        }

        public void ReceiveOwnGunShoot (GunShoot gunShoot) {
            if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict[gunShoot.playerId].seatId)) {
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton (gunShoot);
            }
        }

        public GunView GetGunView(int playerId)
        {
            // playerId must be in playerDict. A listed player whose seat has no gun returns null.
            if(gunDict.ContainsKey(playerDict[playerId].seatId)){
                return gunDict[playerDict[playerId].seatId];
            }
            return null;
        }

        public int ThisPlayerId {
            get {
                return thisPlayerId;
            }
        }

        public void OnReceiveTablePlayerLeave (int playerId, int seatId, int status) {
            // A seatId of 0 or below is ignored. Otherwise seat n empties gunList[n - 1] and
            // userList[n - 1] even when the dictionaries do not hold that seat.
            if (seatId <= 0) {
                return;
            }
            gunList[seatId - 1].Remove ();
            if (gunDict.ContainsKey (seatId)) {
                gunDict.Remove (seatId);
            }

            userList[seatId - 1].Remove ();
            if (userDict.ContainsKey (seatId)) {
                userDict.Remove (seatId);
            }

            if (playerDict.ContainsKey (playerId)) {
                playerDict.Remove (playerId);
            }
        }

        /// <summary> Lock fire button </summary>
        /// <param name="condition"> true : can not be fired </param>
        public void PlayerShootStatus (bool condition) {
            // Only guns currently in gunDict are locked or unlocked.
            if (gunDict != null) {
                foreach (GunView gun in gunDict.Values) {
                    gun.ShootLocked = condition;
                }
            }
        }
    }
}
