/*
 * Drives the visible state of one fishing table: it seats players on gun and user-info views,
 * turns a time-sorted queue of server spawn records into swimming fish groups and boss groups, and
 * plays death, payout and coin effects when status updates arrive. Init or RoundUpdate fills the
 * queue, and the per-tick UpdateAllGroup spawns every record whose time has passed, then advances
 * all groups. Spawned fish register themselves through the Add methods into id-keyed dictionaries,
 * which OnFishStatusUpdate and the On...Death methods look up and empty. Seat numbers are 1-based:
 * arrays indexed by seat subtract 1, while gunDict and userDict use the raw seat number. Gun input
 * coming from the views is passed up to the FishGameController.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    /// <summary>
    /// Scene component whose public and SerializeField members are set in the Inspector. Every
    /// array indexed by seat must have an entry for each seat number the server can send, or the
    /// seat lookups below throw IndexOutOfRangeException.
    /// </summary>
    public class PoolView : MonoBehaviour
    {
        /// <summary>
        /// One gun view per seat, indexed by seatId - 1. Init calls Remove on every entry and also
        /// indexes userList with the same counter, so userList must be at least as long as this
        /// array.
        /// </summary>
        [SerializeField]
        public GunView[] gunList;
        /// <summary>
        /// User info views, indexed by seatId - 1 in step with gunList. UpdatePlayerCredit scans
        /// all of them by their own playerId instead of going through userDict, and coin animations
        /// fly towards these views' positions.
        /// </summary>
        [SerializeField]
        public UserInfoView[] userList;
        public RouteCollection rc;
        /// <summary>
        /// Turned to -180 degrees about z together with this object when the local player takes a
        /// seat other than 1 or 2.
        /// </summary>
        public GameObject seatHolder;
        /// <summary>
        /// Read by GetSpawnPosition, which takes the local x from even indices and the local y from
        /// odd ones.
        /// </summary>
        [Space(10)]
        public GameObject[] spawnPoint;
        public GameObject fishHolder;
        /// <summary>
        /// Multi-fish group prefabs, chosen by groupId - 2 in CheckAndSpawnGroup, so groupId 2 uses
        /// element 0 and groupId 3 uses element 1.
        /// </summary>
        [SerializeField]
        private GameObject[] groupPref;
        /// <summary>
        /// Single-fish group prefabs. Init keys each one by the FishType of the FishBehavior found
        /// in its children, so two entries with the same FishType make Dictionary.Add throw, and a
        /// prefab with no FishBehavior child throws NullReferenceException.
        /// </summary>
        [SerializeField]
        private GameObject[] group1Pref;
        /// <summary>
        /// Prefabs for single-target records whose type is above 200, chosen by fishType - 201, so
        /// type 201 uses element 0 and type 203 uses element 2.
        /// </summary>
        [SerializeField]
        private GameObject[] swPref;
        // List for store gun info
        List<GunInfo> gunInfoList = new List<GunInfo>();
        // List to store the targets waiting to spawn
        List<TargetObject> unspawnTarget = new List<TargetObject>();
        // List to store all the swimming fish
        List<GroupBehavior> groupList = new List<GroupBehavior>();
        // List to store all the swimming dragon
        List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior>();
        // List to store all the swimming crab
        List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior>();
        // List to store all the swimming taco
        List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior>();
        // List to store all the swimming bulb fish
        List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior>();
        // List to store all the swimming crocodile
        List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior>();
        // Dict for store seat Num -> gunView
        Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
        // Dict for store seat Num -> userInfoView
        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
        // Dict for store playerId -> seatInfo
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
        // Dict for store fishId -> fish
        Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
        // Dict for store tacoId -> taco
        Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior>();
        // Dict for store dragonId -> dragon
        Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
        // Dict for store crabId -> boss
        Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior>();
        // Dict for store bulbFishId -> boss
        Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();
        // Dict for store crocodileId -> boss
        Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior>();
        // Dict for store fishType -> prefab
        Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

        /// <summary>
        /// Read by ReturnPayoutText with the caller's value used directly as the index, with no
        /// offset of 1 unlike the seat arrays.
        /// </summary>
        public GameObject[] payoutTextPrefab;

        /// <summary>
        /// Set by Init. Every forwarding method below calls through it, so none of them may run
        /// before Init.
        /// </summary>
        FishGameController gvc;
        /// <summary>
        /// Id of the player running this client. Incoming player ids are compared with it to decide
        /// local-only sounds, own-shot handling, the special effect's isPlayer flag and the seat
        /// rotation.
        /// </summary>
        int thisPlayerId;

        /// <summary>
        /// Backing cache for bgBehavior, filled on first access.
        /// </summary>
        Fish_BackgroundBehavior _bgBehavior;

        // special effect for change screen.
        public GameObject[] specialEffectMain;
        // GameObject for instance
        public GameObject _specialobj;



        [Header("Effect")]
        public GameObject coinExplosive;
        /// <summary>
        /// Prefab cloned ten times per boss payout, and also handed to SpecialFishBehavior for its
        /// own coin animation.
        /// </summary>
        public GameObject coin;
        /// <summary>
        /// Each boss has three parts: scene objects chosen by path index in CheckAndSpawnGroup, a
        /// payout text prefab cloned for each win, and a win base per seat indexed by seatId - 1.
        /// The crab, taco, bulb fish and crocodile sections below follow the same layout.
        /// </summary>
        [Header("Dragon")]
        public GameObject[] dragon;
        public GameObject dragonPayoutTextPrefab;
        public GameObject[] dragonWinBase;
        [Header("Crab")]
        public GameObject[] crab;
        public GameObject crabPayoutTextPrefab;
        public GameObject[] crabWinBase;
        [Header("Taco")]
        public GameObject[] taco;
        public GameObject tacoPayoutTextPrefab;
        public GameObject[] tacoWinBase;
        [Header("BulbFish")]
        public GameObject[] bulbFish;
        public GameObject bulbFishPayoutTextPrefab;
        public GameObject[] bulbFishWinBase;
        [Header("CrocodileFish")]
        public GameObject[] crocodile;
        public GameObject crocodilePayoutTextPrefab;
        public GameObject[] crocodileWinBase;
        /// <summary>
        /// Set to true only by SitInSuccess when the pool is turned around. It is passed to every
        /// later SpawnGroup and InitPlayerInfo call. Init does not reset it, so a rotated table
        /// stays rotated across Init calls.
        /// </summary>
        bool rotateC = false;

        /// <summary>
        /// Finds the scene's Fish_BackgroundBehavior on first access and caches it. Unity's null
        /// test also treats a destroyed object as null, so a destroyed instance is looked up again
        /// on the next access.
        /// </summary>
        private Fish_BackgroundBehavior bgBehavior
        {
            get
            {
                if (_bgBehavior == null)
                {
                    _bgBehavior = FindObjectOfType<Fish_BackgroundBehavior>();
                }
                return _bgBehavior;
            }
        }

        /// <summary>
        /// Resets seat state and seats everyone in seatList, then spawns any fish already due at
        /// curGameTime. Seat ids must lie in 1..gunList.Length. The three seat dictionaries are
        /// replaced, but fishDict, the boss dictionaries and the group lists keep their contents.
        /// Other players' guns get -1 as their second Init argument, while SitInSuccess passes this
        /// pool or a seat id in that place.
        /// </summary>
        public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;
            // A fresh queue drops records left pending by an earlier Init before SpawnAllFish adds
            // the new ones.
            unspawnTarget = new List<TargetObject>();
            gunDict = new Dictionary<int, GunView>();
            userDict = new Dictionary<int, UserInfoView>();
            playerDict = new Dictionary<int, SeatInfo>();

            this.gunInfoList = gunInfoList;
            thisPlayerId = playerId;

            // clean gun and userInfo
            for (int i = 0; i < gunList.Length; i++)
            {
                // Every seat is emptied first, including seats that seatList fills again below, so
                // no view keeps a player from an earlier table.
                gunList[i].Remove();
                userList[i].Remove();
            }

            Dictionary<int, SeatInfo> playerInfoDict = new Dictionary<int, SeatInfo>();
            for (int i = 0; seatList != null && i < seatList.Count; i++)
            {
                playerInfoDict.Add(seatList[i].seatId, seatList[i]);
            }

            // Rebuilt on every Init from group1Pref. CheckAndSpawnGroup looks up fish types below
            // 100 here, so such a type with no matching prefab throws KeyNotFoundException when it
            // comes due.
            singleGroupPrefs = new Dictionary<int, GameObject>();
            for (int i = 0; i < group1Pref.Length; i++)
            {
                singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
            }

            if (seatList != null && seatList.Count > 0)
            {
                for (int i = 0; i < seatList.Count; i++)
                {
                    // Each seat fills its gun, its user view and all three dictionaries together.
                    // A repeated seatId or playerId in seatList makes Dictionary.Add throw part
                    // way through, leaving earlier seats filled.
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
                    playerDict.Add(seatList[i].playerId, seatList[i]);
                }
            }
            // Only a non-empty list reaches SpawnAllFish. A null or empty list leaves the queue
            // empty until RoundUpdate or ReceiveNextBatchFish adds to it.
            if (tempFishList != null && tempFishList.Count > 0)
            {
                SpawnAllFish(tempFishList, curGameTime);
            }
        }

        // get payoutTextPrefab
        public GameObject ReturnPayoutText(int seatId)
        {
            // No 1 is subtracted here, unlike the per-seat arrays, so the caller chooses the exact
            // index.
            return payoutTextPrefab[seatId];
        }

        /// <summary>
        /// Spawns the all fish.
        /// </summary>
        /// <param name="targetObjectList">Target object list.</param>
        /// <param name="curGameTime">Current game time.</param>
        private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
        {
            // Appends the records, sorts the whole queue by ascending spawnTime, then spawns
            // whatever is already due, so records whose time has passed appear at once. List.Sort
            // is not stable, so records with equal spawnTime may swap order.
            unspawnTarget.AddRange(targetObjectList);
            unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            CheckAndSpawnGroup(curGameTime);
        }

        /// <summary>
        /// Checks and spawn group.
        /// </summary>
        /// <param name="currentTime">Current time.</param>
        private void CheckAndSpawnGroup(double currentTime)
        {
            // Pops from the head while the earliest record is due. With spawnTimes 3, 5 and 9 and
            // currentTime 6, the records at 3 and 5 are spawned and the one at 9 waits for a later
            // call. The queue must already be sorted, or a due record sitting behind a later one
            // is held back.
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
            {
                // groupId 1 marks a single-target record whose first targetInfo entry chooses the
                // prefab or boss; any other groupId takes a multi-fish prefab from groupPref.
                if (unspawnTarget[0].groupId == 1)
                {
                    int fishType = unspawnTarget[0].targetInfo[0].targetType;
                    // Types below 100 are cloned from singleGroupPrefs. A type of exactly 100, or
                    // from 106 to 200, matches no branch and spawns nothing, but the record is
                    // still removed from the queue below.
                    if (fishType < 100)
                    {
                        GameObject go = Instantiate(singleGroupPrefs[fishType]);
                        GroupBehavior gb = go.GetComponent<GroupBehavior>();
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(gb);
                    }
                    else if (fishType == 101)
                    {
                        string pId = unspawnTarget[0].pathId;
                        // Bosses are not cloned. The first character of pathId is dropped and the
                        // rest is parsed as a 1-based index into crab, so a pathId of one leading
                        // character followed by 2 selects crab[1]. int.Parse throws
                        // FormatException if the remainder is not a whole number.
                        int spawnIndex_crab = int.Parse(pId.Remove(0, 1));
                        // includeInactive is true here, so the crab group is found even on an
                        // inactive child; the dragon, taco and bulb fish lookups below find only
                        // active components.
                        CrabGroupBehavior cgb = crab[spawnIndex_crab - 1].GetComponentInChildren<CrabGroupBehavior>(true);
                        cgb.SpawnCrab(this, unspawnTarget[0], currentTime);
                        crabGroupList.Add(cgb);
                    }
                    else if (fishType == 102)
                    {
                        string pId = unspawnTarget[0].pathId;
                        int spawnIndex_dragon = int.Parse(pId.Remove(0, 1));
                        // Same path-index rule as the crab branch, reading the dragon array.
                        DragonGroupBehavior dgb = dragon[spawnIndex_dragon - 1].GetComponentInChildren<DragonGroupBehavior>();
                        dgb.SpawnDragon(this, unspawnTarget[0], currentTime);
                        dragonGroupList.Add(dgb);
                    }
                    else if (fishType == 103)
                    {
                        string pId = unspawnTarget[0].pathId;
                        int spawnIndex_taco = int.Parse(pId.Remove(0, 1));
                        // Same path-index rule, reading the taco array.
                        TacoGroupBehavior tgb = taco[spawnIndex_taco - 1].GetComponentInChildren<TacoGroupBehavior>();
                        tgb.SpawnTaco(this, unspawnTarget[0], currentTime);
                        tacoGroupList.Add(tgb);
                    }
                    else if (fishType == 104)
                    {
                        string pId = unspawnTarget[0].pathId;
                        int spawnIndex_bulbfish = int.Parse(pId.Remove(0, 1));
                        // Same path-index rule, reading the bulbFish array.
                        BulbFishGroupBehavior bfgb = bulbFish[spawnIndex_bulbfish - 1].GetComponentInChildren<BulbFishGroupBehavior>();
                        bfgb.SpawnBulbFish(this, unspawnTarget[0], currentTime);
                        bulbFishGroupList.Add(bfgb);
                    }
                    else if (fishType == 105)
                    {
                        string pId = unspawnTarget[0].pathId;
                        int spawnIndex_crocodile = int.Parse(pId.Remove(0, 1));
                        // Uses GetComponent rather than GetComponentInChildren, so the
                        // CrocodileGroupBehavior must sit on the crocodile array element itself.
                        CrocodileGroupBehavior cgb = crocodile[spawnIndex_crocodile - 1].GetComponent<CrocodileGroupBehavior>();
                        cgb.SpawnCrocodile(this, unspawnTarget[0], currentTime);
                        crocodileGroupList.Add(cgb);
                    }
                    else if (fishType > 200)
                    {
                        // fishType 201 maps to swPref[0]; a type past the end of the array throws
                        // IndexOutOfRangeException.
                        GameObject go = Instantiate(swPref[fishType - 201]);
                        GroupBehavior gb = go.GetComponent<GroupBehavior>();
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(gb);
                    }
                    // After a crab, taco, bulb fish or crocodile spawn, every gun runs
                    // CheckAndResetDragonSelected. A dragon spawn (102) and the ordinary types do
                    // not trigger it.
                    if (fishType == 105 || fishType == 104 || fishType == 103 || fishType == 101)
                    {
                        for (int i = 0; i < gunList.Length; i++)
                        {
                            gunList[i].CheckAndResetDragonSelected();
                        }
                    }
                }
                else
                {
                    // groupId 2 maps to groupPref[0]. A groupId of 0 or below gives a negative
                    // index and throws.
                    GameObject go = Instantiate(groupPref[unspawnTarget[0].groupId - 2]);
                    GroupBehavior gb = go.GetComponent<GroupBehavior>();
                    gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                    groupList.Add(gb);
                }

                // Removing the head only after spawning keeps index 0 on the record being spawned
                // for the whole branch above.
                unspawnTarget.RemoveAt(0);
            }
        }

        /// <summary>
        /// Sits the in success.
        /// </summary>
        /// <param name="seatInfo">Seat info.</param>
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
        {
            // Added first, so the rotation branch below finds the new player when it walks
            // playerDict. A playerId that is already present makes Add throw before any view
            // changes.
            playerDict.Add(seatInfo.playerId, seatInfo);
            // Three cases follow: the local player at seat 1 or 2, the local player at any other
            // seat, and another player sitting down.
            if (seatInfo.playerId == thisPlayerId)
            {
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
                {
                    // The local gun gets this pool as its second argument and the user view gets
                    // true; other players' seats get a seat id and false.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                }
                else
                {
                    // Turns the whole pool and the seat holder 180 degrees about z, then rebuilds
                    // every occupied seat so each view is initialized again with rotateC set to
                    // true.
                    gameObject.transform.eulerAngles = new Vector3(0, 0, -180);
                    seatHolder.transform.eulerAngles = new Vector3(0, 0, -180);
                    rotateC = true;
                    // Both seat dictionaries are emptied and refilled from playerDict below, and
                    // every user view is Reset first, so views for empty seats keep no old state.
                    gunDict.Clear();
                    userDict.Clear();
                    foreach (UserInfoView u in userList)
                    {
                        u.Reset();
                    }
                    foreach (var item in playerDict)
                    {
                        if (item.Key != seatInfo.playerId)
                        {
                            // Other players' guns receive the local player's seat id as the second
                            // argument, not their own seat id.
                            gunList[item.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, item.Value);
                            userList[item.Value.seatId - 1].InitPlayerInfo(item.Value, false, rotateC);
                        }
                        else
                        {
                            gunList[item.Value.seatId - 1].Init(gunInfoList, this, item.Value);
                            userList[item.Value.seatId - 1].InitPlayerInfo(item.Value, true, rotateC);
                        }
                        // Add here depends on the Clear above, and the seat ids held in playerDict
                        // must be distinct.
                        gunDict.Add(item.Value.seatId, gunList[item.Value.seatId - 1]);
                        userDict.Add(item.Value.seatId, userList[item.Value.seatId - 1]);
                    }
                }
            }
            else
            {
                // Another player's gun receives its own seat id, and nothing is rotated.
                gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        /// <summary>
        /// Shows the taco payout.
        /// </summary>
        /// <param name="winAmount">Win amount.</param>
        /// <param name="playerId">Player identifier.</param>
        public void ShowTacoPayout(double winAmount, int playerId)
        {
            // Unknown players are ignored. seatId is made zero-based, so it indexes tacoWinBase
            // and userList directly.
            if (!playerDict.ContainsKey(playerId)) { return; }
            int seatId = playerDict[playerId].seatId - 1;
            // The cloned text is placed at the world origin with no rotation; it and its
            // TacoSymbol child carry the whole animation.
            GameObject payoutText = Instantiate(tacoPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            var payoutAmtText = payoutText.GetComponentInChildren<Text>();
            var tacoSymbol = payoutText.transform.Find("TacoSymbol").gameObject;
            // The seat's win base is shown at full alpha and shrinks from scale 2 to 1 over 0.5 s,
            // while the symbol fades in over 2 s.
            tacoWinBase[seatId].SetActive(true);
            tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LeanTween.value(tacoWinBase[seatId], 2f, 1f, 0.5f)
            .setOnUpdate((float value) =>
            {
                tacoWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });
            LeanTween.value(tacoSymbol, 0f, 1f, 2f)
            .setOnUpdate((float value) =>
            {
                tacoSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
            })
            .setOnComplete(() =>
            {
                // Once the symbol has faded in, it moves over 1 s to the win base's CoinPosition
                // child, and at the same time the amount counts up over 1 s.
                var targetCoinPos = new Vector2(tacoWinBase[seatId].transform.Find("CoinPosition").transform.position.x, tacoWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                LeanTween.move(tacoSymbol, targetCoinPos, 1f)
                .setOnComplete(() =>
                {
                    // After the move, the symbol fades out over 1 s; only then do the win base
                    // fade and the coins fly.
                    LeanTween.value(tacoSymbol, 1f, 0f, 1f)
                    .setOnUpdate((float value) =>
                    {
                        tacoSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                    })
                    .setOnComplete(() =>
                    {
                        // The win base fades over 1 s, is hidden, and has its alpha set back to 1,
                        // so the next payout for this seat starts fully visible.
                        LeanTween.value(gameObject, 1f, 0f, 1f)
                        .setOnUpdate((float t) =>
                        {
                            tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                        })
                        .setOnComplete(() =>
                        {
                            tacoWinBase[seatId].SetActive(false);
                            tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        });
                        // spawn coin
                        for (int i = 0; i < 10; i++)
                        {
                            // Ten coins start from the symbol's final position and launch 0.1 s
                            // apart, the last one after 0.9 s. Each rises over 0.3 s to 2 units
                            // above the seat's user view, then moves onto that view over 0.3 s and
                            // is destroyed.
                            var tempCoin = Instantiate(coin);
                            // The position is set before parenting. With no parent, localPosition
                            // equals world position, and assigning transform.parent keeps that
                            // world position.
                            tempCoin.transform.localPosition = tacoSymbol.transform.position;
                            tempCoin.transform.parent = gameObject.transform;
                            LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                            {
                                LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f)
                                .setOnComplete(() =>
                                {
                                    LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
                                    .setOnComplete(() =>
                                    {
                                        Destroy(tempCoin);
                                    });
                                });

                            });
                        }
                    });

                });
                // Counts from 0 to winAmount over 1 s. The format prints whole numbers with comma
                // groups and rounds the fraction, so a win of 1000 reads 500 at t = 0.5, and
                // 1234567.6 reads 1,234,568 at the end.
                LeanTween.value(gameObject, 0f, 1f, 1f)
                .setOnUpdate((float t) =>
                {
                    payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {

                    // The exact amount is written again so the text ends on it, and the text
                    // object is destroyed 2 s later.
                    payoutAmtText.text = (winAmount).ToString("###,###,###,##0");
                    Destroy(payoutText, 2);
                });
            });
        }

        /// <summary>
        /// Shows the crab payout.
        /// </summary>
        /// <param name="winAmount">Win amount.</param>
        /// <param name="playerId">Player identifier.</param>
        public void ShowCrabPayout(double winAmount, int playerId)
        {
            // Same timeline as ShowTacoPayout, using crabPayoutTextPrefab, its CrabSymbol child
            // and crabWinBase. Unknown players are ignored, and seatId is zero-based for
            // crabWinBase and userList.
            if (!playerDict.ContainsKey(playerId)) { return; }
            int seatId = playerDict[playerId].seatId - 1;
            GameObject payoutText = Instantiate(crabPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            var payoutAmtText = payoutText.GetComponentInChildren<Text>();
            var crabSymbol = payoutText.transform.Find("CrabSymbol").gameObject;
            crabWinBase[seatId].SetActive(true);
            crabWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LeanTween.value(crabWinBase[seatId], 2f, 1f, 0.5f)
            .setOnUpdate((float value) =>
            {
                crabWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });
            LeanTween.value(crabSymbol, 0f, 1f, 2f)
            .setOnUpdate((float value) =>
            {
                crabSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
            })
            .setOnComplete(() =>
            {
                // The symbol's target is the CoinPosition child of this seat's crab win base, read
                // once when the fade-in completes.
                var targetCoinPos = new Vector2(crabWinBase[seatId].transform.Find("CoinPosition").transform.position.x, crabWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                LeanTween.move(crabSymbol, targetCoinPos, 1f)
                .setOnComplete(() =>
                {
                    LeanTween.value(crabSymbol, 1f, 0f, 1f)
                    .setOnUpdate((float value) =>
                    {
                        crabSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                    })
                    .setOnComplete(() =>
                    {
                        LeanTween.value(gameObject, 1f, 0f, 1f)
                        .setOnUpdate((float t) =>
                        {
                            crabWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                        })
                        .setOnComplete(() =>
                        {
                            crabWinBase[seatId].SetActive(false);
                            crabWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        });
                        // spawn coin
                        for (int i = 0; i < 10; i++)
                        {
                            // Ten coins launched 0.1 s apart from the crab symbol's position fly
                            // to the seat's user view and are destroyed on arrival.
                            var tempCoin = Instantiate(coin);
                            tempCoin.transform.localPosition = crabSymbol.transform.position;
                            tempCoin.transform.parent = gameObject.transform;
                            LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                            {
                                LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f)
                                .setOnComplete(() =>
                                {
                                    LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
                                    .setOnComplete(() =>
                                    {
                                        Destroy(tempCoin);
                                    });
                                });

                            });
                        }
                    });

                });
                // Counts the amount up over 1 s in parallel with the symbol move; the text is
                // destroyed 2 s after the count ends.
                LeanTween.value(gameObject, 0f, 1f, 1f)
                .setOnUpdate((float t) =>
                {
                    payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {

                    payoutAmtText.text = (winAmount).ToString("###,###,###,##0");
                    Destroy(payoutText, 2);
                });
            });
        }

        /// <summary>
        /// Shows the bulb fish payout.
        /// </summary>
        /// <param name="winAmount">Win amount.</param>
        /// <param name="playerId">Player identifier.</param>
        public void ShowBulbFishPayout(double winAmount, int playerId)
        {
            // Same timeline as ShowTacoPayout, using bulbFishPayoutTextPrefab, its BulbSymbol
            // child and bulbFishWinBase, with the same zero-based seat index.
            if (!playerDict.ContainsKey(playerId)) { return; }
            int seatId = playerDict[playerId].seatId - 1;
            GameObject payoutText = Instantiate(bulbFishPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            var payoutAmtText = payoutText.GetComponentInChildren<Text>();
            var bulbFishSymbol = payoutText.transform.Find("BulbSymbol").gameObject;
            bulbFishWinBase[seatId].SetActive(true);
            bulbFishWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LeanTween.value(bulbFishWinBase[seatId], 2f, 1f, 0.5f)
            .setOnUpdate((float value) =>
            {
                bulbFishWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });
            LeanTween.value(bulbFishSymbol, 0f, 1f, 2f)
            .setOnUpdate((float value) =>
            {
                bulbFishSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
            })
            .setOnComplete(() =>
            {
                var targetCoinPos = new Vector2(bulbFishWinBase[seatId].transform.Find("CoinPosition").transform.position.x, bulbFishWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                LeanTween.move(bulbFishSymbol, targetCoinPos, 1f)
                .setOnComplete(() =>
                {
                    LeanTween.value(bulbFishSymbol, 1f, 0f, 1f)
                    .setOnUpdate((float value) =>
                    {
                        bulbFishSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                    })
                    .setOnComplete(() =>
                    {
                        // Fades the bulb fish win base over 1 s, then hides it and sets its alpha
                        // back to 1 for the next payout.
                        LeanTween.value(gameObject, 1f, 0f, 1f)
                        .setOnUpdate((float t) =>
                        {
                            bulbFishWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                        })
                        .setOnComplete(() =>
                        {
                            bulbFishWinBase[seatId].SetActive(false);
                            bulbFishWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        });
                        // spawn coin
                        for (int i = 0; i < 10; i++)
                        {
                            // Coins follow the same staggered rise-then-land path towards
                            // userList[seatId] as in the other payouts.
                            var tempCoin = Instantiate(coin);
                            tempCoin.transform.localPosition = bulbFishSymbol.transform.position;
                            tempCoin.transform.parent = gameObject.transform;
                            LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                            {
                                LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f)
                                .setOnComplete(() =>
                                {
                                    LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
                                    .setOnComplete(() =>
                                    {
                                        Destroy(tempCoin);
                                    });
                                });

                            });
                        }
                    });

                });
                LeanTween.value(gameObject, 0f, 1f, 1f)
                .setOnUpdate((float t) =>
                {
                    payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {

                    payoutAmtText.text = (winAmount).ToString("###,###,###,##0");
                    Destroy(payoutText, 2);
                });
            });
        }

        /// <summary>
        /// Shows the crocodile payout.
        /// </summary>
        /// <param name="winAmount">Win amount.</param>
        /// <param name="playerId">Player identifier.</param>
        public void ShowCrocodilePayout(double winAmount, int playerId)
        {
            // Same timeline as ShowTacoPayout, using crocodilePayoutTextPrefab, its
            // CrocodileSymbol child and crocodileWinBase, with the same zero-based seat index.
            if (!playerDict.ContainsKey(playerId)) { return; }
            int seatId = playerDict[playerId].seatId - 1;
            GameObject payoutText = Instantiate(crocodilePayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            var payoutAmtText = payoutText.GetComponentInChildren<Text>();
            var crocodileSymbol = payoutText.transform.Find("CrocodileSymbol").gameObject;
            crocodileWinBase[seatId].SetActive(true);
            crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LeanTween.value(crocodileWinBase[seatId], 2f, 1f, 0.5f)
            .setOnUpdate((float value) =>
            {
                crocodileWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });
            LeanTween.value(crocodileSymbol, 0f, 1f, 2f)
            .setOnUpdate((float value) =>
            {
                crocodileSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
            })
            .setOnComplete(() =>
            {
                var targetCoinPos = new Vector2(crocodileWinBase[seatId].transform.Find("CoinPosition").transform.position.x, crocodileWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                LeanTween.move(crocodileSymbol, targetCoinPos, 1f)
                .setOnComplete(() =>
                {
                    LeanTween.value(crocodileSymbol, 1f, 0f, 1f)
                    .setOnUpdate((float value) =>
                    {
                        crocodileSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                    })
                    .setOnComplete(() =>
                    {
                        // Fades the crocodile win base over 1 s, then hides it and sets its alpha
                        // back to 1 for the next payout.
                        LeanTween.value(gameObject, 1f, 0f, 1f)
                        .setOnUpdate((float t) =>
                        {
                            crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                        })
                        .setOnComplete(() =>
                        {
                            crocodileWinBase[seatId].SetActive(false);
                            crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        });
                        // spawn coin
                        for (int i = 0; i < 10; i++)
                        {
                            // Coins follow the same staggered rise-then-land path towards
                            // userList[seatId] as in the other payouts.
                            var tempCoin = Instantiate(coin);
                            tempCoin.transform.localPosition = crocodileSymbol.transform.position;
                            tempCoin.transform.parent = gameObject.transform;
                            LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                            {
                                LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f)
                                .setOnComplete(() =>
                                {
                                    LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
                                    .setOnComplete(() =>
                                    {
                                        Destroy(tempCoin);
                                    });
                                });

                            });
                        }
                    });

                });
                LeanTween.value(gameObject, 0f, 1f, 1f)
                .setOnUpdate((float t) =>
                {
                    payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {

                    payoutAmtText.text = (winAmount).ToString("###,###,###,##0");
                    Destroy(payoutText, 2);
                });
            });
        }

        /// <summary>
        /// Shows the dragon payout.
        /// </summary>
        /// <param name="winAmount">Win amount.</param>
        /// <param name="playerId">Player identifier.</param>
        public void ShowDragonPayout(double winAmount, int playerId)
        {
            // Same timeline as ShowTacoPayout, using dragonPayoutTextPrefab, its DragonSymbol
            // child and dragonWinBase, with the same zero-based seat index.
            if (!playerDict.ContainsKey(playerId)) { return; }
            int seatId = playerDict[playerId].seatId - 1;
            GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            var payoutAmtText = payoutText.GetComponentInChildren<Text>();
            var dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
            dragonWinBase[seatId].SetActive(true);
            dragonWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LeanTween.value(dragonWinBase[seatId], 2f, 1f, 0.5f)
            .setOnUpdate((float value) =>
            {
                dragonWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });
            LeanTween.value(dragonSymbol, 0f, 1f, 2f)
            .setOnUpdate((float value) =>
            {
                dragonSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
            })
            .setOnComplete(() =>
            {
                var targetCoinPos = new Vector2(dragonWinBase[seatId].transform.Find("CoinPosition").transform.position.x, dragonWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                LeanTween.move(dragonSymbol, targetCoinPos, 1f)
                .setOnComplete(() =>
                {
                    LeanTween.value(dragonSymbol, 1f, 0f, 1f)
                    .setOnUpdate((float value) =>
                    {
                        dragonSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                    })
                    .setOnComplete(() =>
                    {
                        // Fades the dragon win base over 1 s, then hides it and sets its alpha
                        // back to 1 for the next payout.
                        LeanTween.value(gameObject, 1f, 0f, 1f)
                        .setOnUpdate((float t) =>
                        {
                            dragonWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                        })
                        .setOnComplete(() =>
                        {
                            dragonWinBase[seatId].SetActive(false);
                            dragonWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        });
                        // spawn coin
                        for (int i = 0; i < 10; i++)
                        {
                            // Coins follow the same staggered rise-then-land path towards
                            // userList[seatId] as in the other payouts.
                            var tempCoin = Instantiate(coin);
                            tempCoin.transform.localPosition = dragonSymbol.transform.position;
                            tempCoin.transform.parent = gameObject.transform;
                            LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                            {
                                LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f)
                                .setOnComplete(() =>
                                {
                                    LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
                                    .setOnComplete(() =>
                                    {
                                        Destroy(tempCoin);
                                    });
                                });

                            });
                        }
                    });
                });
                LeanTween.value(gameObject, 0f, 1f, 1f)
                .setOnUpdate((float t) =>
                {
                    payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {

                    payoutAmtText.text = (winAmount).ToString("###,###,###,##0");
                    Destroy(payoutText, 2);
                });
            });
        }

        /// <summary>
        /// Gets the spawn position.
        /// </summary>
        /// <returns>The spawn position.</returns>
        /// <param name="edge">Edge.</param>
        public float GetSpawnPosition(int edge)
        {
            // Even edges return the x of that spawn point's local position and odd edges return
            // its y; edge 2 gives spawnPoint[2] x and edge 3 gives spawnPoint[3] y. edge must be a
            // valid index into spawnPoint.
            return edge % 2 == 0 ? spawnPoint[edge].transform.localPosition.x : spawnPoint[edge].transform.localPosition.y;
        }

        /// <summary>
        /// Checks the next gun.
        /// </summary>
        public void CheckNextGun()
        {
            // Forwards to the game controller, so Init must already have set gvc.
            gvc.CheckNextGun();
        }

        /// <summary>
        /// Updates the bet amount.
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="betAmount">Bet amount.</param>
        public void UpdateBetAmount(int playerId, int betAmount)
        {
            // playerId must already be in playerDict, because only the seat's gun is checked
            // before the lookup; a known player whose seat has no gun is ignored.
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
                gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
        }

        /// <summary>
        /// Update the player credit in local UI
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="credit"></param>
        public void UpdatePlayerCredit(int playerId, double credit)
        {
            // Matches on each view's own playerId, so the credit updates whether or not the seat
            // is in userDict.
            foreach (UserInfoView item in userList)
            {
                if (item.playerId == playerId)
                    item.UpdatePlayerCredit(credit);
            }
        }

        /// <summary>
        /// Players the change bet amount.
        /// </summary>
        /// <param name="changeValue">Change value.</param>
        public void PlayerChangeBetAmount(int changeValue)
        {
            // Forwards the bet change to the game controller unchanged.
            gvc.PlayerChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Players the change weapon.
        /// </summary>
        public void PlayerChangeWeapon()
        {
            // Forwards the weapon change request to the game controller.
            gvc.PlayerChangeWeapon();
        }

        /// <summary>
        /// Rounds the update from RoundData.
        /// </summary>
        public void RoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            // Replaces all target dictionaries and disposes bullets, then drops every pending
            // record before spawning the new round's list at curGame.curGameTime. Groups already
            // in the lists keep swimming. curGame must be non-null whenever fishList is.
            ResetDict();

            unspawnTarget = new List<TargetObject>();

            if (fishList != null)
            {

                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }
        /// <summary>
        /// Round Update After Stop once
        /// </summary>
        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            // Only merges and re-sorts the queue; nothing spawns here, so the next UpdateAllGroup
            // call spawns whatever is due.
            if (fishList != null && fishList.Count > 0)
            {
                unspawnTarget.AddRange(fishList);
                unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            }
        }

        /// <summary>
        /// Adds the fish.
        /// </summary>
        /// <param name="id">Fish identifier.</param>
        /// <param name="fish">Fish.</param>
        public void AddFish(int id, FishBehavior fish)
        {
            // The first registration for an id wins; a repeated id is ignored rather than
            // replacing the stored fish.
            if (fishDict != null && !fishDict.ContainsKey(id))
            {
                fishDict.Add(id, fish);
            }
        }

        /// <summary>
        /// Same first-wins rule for dragons.
        /// </summary>
        public void AddDragon(int id, DragonBehavior db)
        {
            if (dragonDict != null && !dragonDict.ContainsKey(id))
            {
                dragonDict.Add(id, db);
            }
        }

        /// <summary>
        /// Same first-wins rule for crabs.
        /// </summary>
        public void AddCrab(int id, CrabBehavior cb)
        {
            if (crabDict != null && !crabDict.ContainsKey(id))
            {
                crabDict.Add(id, cb);
            }
        }

        /// <summary>
        /// Same first-wins rule for tacos.
        /// </summary>
        public void AddTaco(int id, TacoBehavior tb)
        {
            if (tacoDict != null && !tacoDict.ContainsKey(id))
            {
                tacoDict.Add(id, tb);
            }
        }

        /// <summary>
        /// Same first-wins rule for bulb fish.
        /// </summary>
        public void AddBulbFish(int id, BulbFishBehavior tb)
        {
            if (bulbFishDict != null && !bulbFishDict.ContainsKey(id))
            {
                bulbFishDict.Add(id, tb);
            }
        }

        /// <summary>
        /// Same first-wins rule for crocodiles.
        /// </summary>
        public void AddCrocodile(int id, CrocodileBehavior tb)
        {
            if (crocodileDict != null && !crocodileDict.ContainsKey(id))
            {
                crocodileDict.Add(id, tb);
            }
        }

        /// <summary>
        /// New dictionaries are created instead of clearing the old ones, so anything still holding
        /// an old dictionary keeps its contents. Bullets are disposed only for guns in gunDict,
        /// meaning the seated ones.
        /// </summary>
        public void ResetDict()
        {
            fishDict = new Dictionary<int, FishBehavior>();
            dragonDict = new Dictionary<int, DragonBehavior>();
            crabDict = new Dictionary<int, CrabBehavior>();
            tacoDict = new Dictionary<int, TacoBehavior>();
            bulbFishDict = new Dictionary<int, BulbFishBehavior>();
            crocodileDict = new Dictionary<int, CrocodileBehavior>();
            if (gunDict != null)
            {
                foreach (GunView gun in gunDict.Values)
                {
                    gun.DisposeBullet();
                }
            }
        }

        /// <summary>
        /// Plays the death on the registered dragon and forgets its id. An unknown id, or one
        /// already removed, is ignored, so a second notice for the same dragon does nothing.
        /// </summary>
        public void OnDragonDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (dragonDict.ContainsKey(deathInfo.targetId))
            {
                dragonDict[deathInfo.targetId].Death(playerId, deathInfo);
                dragonDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Same lookup, Death and removal for crabs.
        /// </summary>
        public void OnCrabDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crabDict.ContainsKey(deathInfo.targetId))
            {
                crabDict[deathInfo.targetId].Death(playerId, deathInfo);
                crabDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Same lookup, Death and removal for tacos.
        /// </summary>
        public void OnTacoDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (tacoDict.ContainsKey(deathInfo.targetId))
            {
                tacoDict[deathInfo.targetId].Death(playerId, deathInfo);
                tacoDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Same lookup, Death and removal for bulb fish.
        /// </summary>
        public void OnBulbFishDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (bulbFishDict.ContainsKey(deathInfo.targetId))
            {
                bulbFishDict[deathInfo.targetId].Death(playerId, deathInfo);
                bulbFishDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Same lookup, Death and removal for crocodiles.
        /// </summary>
        public void OnCrocodileDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crocodileDict.ContainsKey(deathInfo.targetId))
            {
                crocodileDict[deathInfo.targetId].Death(playerId, deathInfo);
                crocodileDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Removes the group.
        /// </summary>
        /// <param name="gb">Group behaviour.</param>
        public void RemoveGroup(GroupBehavior gb)
        {
            // Only regular groups are destroyed here, because CheckAndSpawnGroup cloned them. Boss
            // groups live on existing scene objects, so the Remove...Group methods below only drop
            // them from their lists.
            if (groupList.Contains(gb))
            {
                groupList.Remove(gb);
                Destroy(gb.gameObject);
            }
        }

        /// <summary>
        /// Removes the dragon group.
        /// </summary>
        /// <param name="dgb">Dgb.</param>
        public void RemoveDragonGroup(DragonGroupBehavior dgb)
        {
            // Drops the dragon group from the update list without destroying its object.
            if (dragonGroupList.Contains(dgb))
            {
                dragonGroupList.Remove(dgb);
            }
        }

        /// <summary>
        /// Removes the crab group.
        /// </summary>
        /// <param name="cgb">Cgb.</param>
        public void RemoveCrabGroup(CrabGroupBehavior cgb)
        {
            // Drops the crab group from the update list without destroying its object.
            if (crabGroupList.Contains(cgb))
            {
                crabGroupList.Remove(cgb);
            }
        }

        /// <summary>
        /// Removes the taco group.
        /// </summary>
        /// <param name="tgb">Tgb.</param>
        public void RemoveTacoGroup(TacoGroupBehavior tgb)
        {
            // Drops the taco group from the update list without destroying its object.
            if (tacoGroupList.Contains(tgb))
            {
                tacoGroupList.Remove(tgb);
            }
        }

        /// <summary>
        /// Removes the bulbfish group.
        /// </summary>
        /// <param name="bfgb">Bfgb.</param>
        public void RemoveBulbFishGroup(BulbFishGroupBehavior bfgb)
        {
            // Drops the bulb fish group from the update list without destroying its object.
            if (bulbFishGroupList.Contains(bfgb))
            {
                bulbFishGroupList.Remove(bfgb);
            }
        }

        /// <summary>
        /// Removes the crocodile group.
        /// </summary>
        /// <param name="cgb">Cgb.</param>
        public void RemoveCrocodileGroup(CrocodileGroupBehavior cgb)
        {
            // Drops the crocodile group from the update list without destroying its object.
            if (crocodileGroupList.Contains(cgb))
            {
                crocodileGroupList.Remove(cgb);
            }
        }

        /// <summary>
        /// Updates the fish status by spawnGroud.
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="credit">Credit.</param>
        /// <param name="fishStatusList">Fish status list.</param>
        public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
        {
            // The shooter must be known and seated; otherwise the whole update is ignored.
            if (!playerDict.ContainsKey(playerId) || !gunDict.ContainsKey(playerDict[playerId].seatId)) { return; }
            // When another player's weapon id is 3, OtherPlayerLightning runs on that player's
            // gun, aimed at the first listed target.
            if (playerId != thisPlayerId && weaponId == 3 && fishStatusList.Length > 0)
            {
                gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
            }
            // The special path runs when the weapon id, or the first element of the first entry's
            // specialParam array, is 7 or 8; weaponId 5 with a first specialParam of 8 takes it,
            // for example. It ends with return, so boss dictionaries are never checked on this
            // path.
            if (fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0)
            {
                if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7 || weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                {
                    // Collects only targets that are in fishDict, dead and paid; bosses and
                    // zero-payout kills are left out.
                    List<TargetObject.TargetInfo> _specialfish = new List<TargetObject.TargetInfo>();
                    for (int i = 0; i < fishStatusList.Length; ++i)
                    {
                        if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive && fishStatusList[i].payout > 0)
                        {
                            _specialfish.Add(fishStatusList[i]);
                        }
                    }
                    // With no effect running and at least one paid kill, a new effect is created.
                    // The 7 test comes first, so 7 wins when both 7 and 8 apply.
                    if (_specialobj == null && _specialfish.Count > 0)
                    {
                        if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                        {
                            gunDict[playerDict[playerId].seatId].OnInSpecialFish();
                            // Parented to this object's parent, so the pool's own 180-degree turn
                            // does not apply to the effect.
                            _specialobj = Instantiate(specialEffectMain[0], gameObject.transform.parent);
                            // The effect starts from the shooter gun's lightingPos; the 8 branch
                            // below uses votexPos instead.
                            _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        }
                        else if (weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                        {
                            gunDict[playerDict[playerId].seatId].OnInSpecialFish2();
                            _specialobj = Instantiate(specialEffectMain[1], gameObject.transform.parent);
                            _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].votexPos.transform.position;
                        }
                        for (int i = 0; i < _specialfish.Count; ++i)
                        {
                            // Each fish stores its death info and hands its position, type and
                            // payout to the effect; the payout is truncated to int, so 12.9
                            // becomes 12.
                            fishDict[_specialfish[i].targetId].StoreDeathInfo(playerId, _specialfish[i]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[_specialfish[i].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[_specialfish[i].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)_specialfish[i].payout);
                            // Death is called here only when the specialParam value is 7 or 8; a
                            // kill flagged only through weaponId has its info stored, but Death is
                            // not called in this loop.
                            if (fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                            {
                                FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                                if (_fishSfxController != null && playerId == thisPlayerId)
                                {
                                    _fishSfxController.PlayFish();
                                    _fishSfxController.PlayCoin();
                                    _fishSfxController.PlayMove();
                                }
                                // Unity's null test also catches a fish whose object was destroyed
                                // after it registered.
                                if (fishDict[_specialfish[i].targetId] != null)
                                {
                                    fishDict[_specialfish[i].targetId].Death(playerId, _specialfish[i]);
                                }
                            }
                            else if (fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                            {
                                FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                                if (_fishSfxController != null && playerId == thisPlayerId)
                                {
                                    _fishSfxController.PlayFish();
                                    _fishSfxController.PlayCoin();
                                    _fishSfxController.PlayMove();
                                }
                                if (fishDict[_specialfish[i].targetId] != null)
                                {
                                    fishDict[_specialfish[i].targetId].Death(playerId, _specialfish[i]);
                                }
                            }
                            // Removing the id keeps later status updates from handling the same
                            // fish again.
                            fishDict.Remove(_specialfish[i].targetId);
                        }
                        // Before AnimateFish starts, the effect receives the gun, this pool,
                        // whether the shooter is local, and the shooter's user view position as
                        // the coin target.
                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin = coin;
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                    }
                    else if (_specialobj != null)
                    {
                        // While an effect is already running, new kills are appended to it and
                        // AnimateFish is called again. These fish only get StoreDeathInfo, not
                        // Death, and the effect is refreshed even when no new kill was collected.
                        for (int i = 0; i < _specialfish.Count; ++i)
                        {
                            fishDict[_specialfish[i].targetId].StoreDeathInfo(playerId, _specialfish[i]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[_specialfish[i].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[_specialfish[i].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)_specialfish[i].payout);
                            fishDict.Remove(_specialfish[i].targetId);
                        }
                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                        if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                        {
                            _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        }
                        else if (weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                        {
                            _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].votexPos.transform.position;
                        }
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin = coin;
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                    }
                    return;
                }
            }
            // Ordinary path: each dead target is checked against every dictionary in turn. A match
            // credits the payout to the shooter's gun through AddFreeWeaponWin, plays sounds for
            // local kills, calls Death and removes the id.
            for (int i = 0; i < fishStatusList.Length; i++)
            {
                if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    // Sounds play only for the local player's kills, and FindObjectOfType searches
                    // the scene again for each dead target.
                    FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                    if (_fishSfxController != null && playerId == thisPlayerId)
                    {
                        _fishSfxController.PlayFish();
                        _fishSfxController.PlayCoin();
                        _fishSfxController.PlayMove();
                    }
                    // The payout is credited before Death, so the gun's total already includes it
                    // when the death plays.
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (fishDict[fishStatusList[i].targetId] != null)
                    {
                        fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    fishDict.Remove(fishStatusList[i].targetId);
                }
                if (tacoDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    // Boss kills play PlayBoss instead of PlayFish; the other steps match the fish
                    // case.
                    FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                    if (_fishSfxController != null && playerId == thisPlayerId)
                    {
                        _fishSfxController.PlayBoss();
                        _fishSfxController.PlayCoin();
                        _fishSfxController.PlayMove();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (tacoDict[fishStatusList[i].targetId] != null)
                    {
                        tacoDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    tacoDict.Remove(fishStatusList[i].targetId);
                }
                // Same boss steps for crabs.
                if (crabDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                    if (_fishSfxController != null && playerId == thisPlayerId)
                    {
                        _fishSfxController.PlayBoss();
                        _fishSfxController.PlayCoin();
                        _fishSfxController.PlayMove();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (crabDict[fishStatusList[i].targetId] != null)
                    {
                        crabDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    crabDict.Remove(fishStatusList[i].targetId);
                }
                // Same boss steps for dragons.
                if (dragonDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                    if (_fishSfxController != null && playerId == thisPlayerId)
                    {
                        _fishSfxController.PlayBoss();
                        _fishSfxController.PlayCoin();
                        _fishSfxController.PlayMove();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (dragonDict[fishStatusList[i].targetId] != null)
                    {
                        dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    dragonDict.Remove(fishStatusList[i].targetId);
                }
                // Same boss steps for bulb fish.
                if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                    if (_fishSfxController != null && playerId == thisPlayerId)
                    {
                        _fishSfxController.PlayBoss();
                        _fishSfxController.PlayCoin();
                        _fishSfxController.PlayMove();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (bulbFishDict[fishStatusList[i].targetId] != null)
                    {
                        bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    bulbFishDict.Remove(fishStatusList[i].targetId);
                }
                // Same boss steps for crocodiles.
                if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController _fishSfxController = FindObjectOfType<FishSfxController>();
                    if (_fishSfxController != null && playerId == thisPlayerId)
                    {
                        _fishSfxController.PlayBoss();
                        _fishSfxController.PlayCoin();
                        _fishSfxController.PlayMove();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (crocodileDict[fishStatusList[i].targetId] != null)
                    {
                        crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    crocodileDict.Remove(fishStatusList[i].targetId);
                }
            }
        }

        /// <summary>
        /// Updates all group.
        /// </summary>
        public void UpdateAllGroup(double curGameTime)
        {
            // Due records are spawned before any group moves, so new groups start swimming in the
            // same tick.
            CheckAndSpawnGroup(curGameTime);
            if (groupList != null)
            {
                // Finished groups are collected first and removed after the loop, because removing
                // from groupList while enumerating it throws InvalidOperationException.
                List<GroupBehavior> tempList = new List<GroupBehavior>();
                foreach (GroupBehavior gb in groupList)
                {
                    // SwimGroup returning true marks the group as done; RemoveGroup then destroys
                    // it.
                    if (gb.SwimGroup(curGameTime))
                    {
                        tempList.Add(gb);
                    }
                }
                while (tempList.Count > 0)
                {
                    RemoveGroup(tempList[0]);
                    tempList.RemoveAt(0);
                }
            }
            if (dragonGroupList != null)
            {
                // Boss lists are iterated over a copy, so a list can change during the loop
                // without breaking the enumerator. Their SwimGroup results are not used; boss
                // groups leave their lists only through the Remove...Group methods.
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray())
                {
                    dgb.SwimGroup(curGameTime);
                }
            }
            if (crabGroupList != null)
            {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray())
                {
                    cgb.SwimGroup(curGameTime);
                }
            }
            if (tacoGroupList != null)
            {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray())
                {
                    tgb.SwimGroup(curGameTime);
                }
            }
            if (bulbFishGroupList != null)
            {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray())
                {
                    bfgb.SwimGroup(curGameTime);
                }
            }
            if (crocodileGroupList != null)
            {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray())
                {
                    cgb.SwimGroup(curGameTime);
                }
            }
        }

        /// <summary>
        /// End game group
        /// </summary>
        public void EndGameGroup()
        {
            // Calls SpeedUpGroupPosition on every group and boss group, skipping null or destroyed
            // entries, then clears every gun's selection with ResetAllSelected.
            if (groupList != null)
            {
                foreach (GroupBehavior gb in groupList)
                {
                    if (gb != null)
                    {
                        gb.SpeedUpGroupPosition();
                    }
                }
            }
            if (dragonGroupList != null)
            {
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray())
                {
                    if (dgb != null)
                    {
                        dgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (crabGroupList != null)
            {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray())
                {
                    if (cgb != null)
                    {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (tacoGroupList != null)
            {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray())
                {
                    if (tgb != null)
                    {
                        tgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (bulbFishGroupList != null)
            {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray())
                {
                    if (bfgb != null)
                    {
                        bfgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (crocodileGroupList != null)
            {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray())
                {
                    if (cgb != null)
                    {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].ResetAllSelected();
            }

        }

        /// <summary>
        /// Cleans the pool.
        /// </summary>
        public void CleanPool()
        {
            // Needs a Fish_GameAreaBehavior in the scene; if there is none, FindObjectOfType
            // returns null and ResetType throws.
            Fish_GameAreaBehavior gab = FindObjectOfType<Fish_GameAreaBehavior>();
            gab.ResetType();
            bgBehavior.ChangeBackground();
            // The lists are cleared without destroying the group objects, and fishDict and the
            // boss dictionaries are left as they are; ResetDict handles those.
            groupList.Clear();
            // clean boss groups
            tacoGroupList.Clear();
            dragonGroupList.Clear();
            crabGroupList.Clear();
            bulbFishGroupList.Clear();
            crocodileGroupList.Clear();
        }

        /// <summary>
        /// Updates the hited fishes.
        /// </summary>
        /// <param name="fishes">Fishes.</param>
        /// <param name="weaponType">Weapon type.</param>
        /// <param name="shootId">Shoot identifier.</param>
        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            // Passes the hit list to the game controller unchanged.
            gvc.UpdateHitedFishes(fishes, weaponType, shootId);
        }

        /// <summary>
        /// Raises the update own gun move event to gunView.
        /// </summary>
        /// <param name="gunMove">Gun move.</param>
        public void UpdateOwnGunMove(GunMove gunMove)
        {
            // Passes the local gun move to the game controller.
            gvc.UpdateOwnGunMove(gunMove);
        }

        /// <summary>
        /// Raises the update own gun shoot event.
        /// </summary>
        /// <param name="gunShoot">Gun shoot.</param>
        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
            // Passes the local gun shot to the game controller.
            gvc.UpdateOwnGunShoot(gunShoot);
        }

        /// <summary>
        /// Raises the update own gun type event.
        /// </summary>
        /// <param name="gunChanged">Gun changed.</param>
        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            // Passes the local gun type change to the game controller.
            gvc.UpdateOwnGunType(gunChanged);
        }

        /// <summary>
        /// Updates the gun move of the matching seat.
        /// </summary>
        /// <param name="gunMove">Gun move.</param>
        public void UpdateAllGunMove(GunMove gunMove)
        {
            // Keyed by gunSeatNum directly, without going through playerDict; moves for empty
            // seats are ignored.
            if (gunDict.ContainsKey(gunMove.gunSeatNum))
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
        }

        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // Another player's shot fires a bullet on that player's seat gun; the local player's
            // own shot goes through ReceiveOwnGunShoot to PressFireButton.
            if (gunShoot.playerId != thisPlayerId)
            {
                if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                {
                    gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet(gunShoot);
                }
            }
            else
            {
                ReceiveOwnGunShoot(gunShoot);
            }
        }

        public void UpdateLightningLock(int value)
        {
            // Applies only to the local player's gun, and only once that player is seated.
            if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId))
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
        }

        /// <summary>
        /// Updates the gun type of the matching player.
        /// </summary>
        /// <param name="gunChanged">Gun changed.</param>
        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // Ignored unless the player is known and the seat has a gun.
            if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
        }

        /// <summary>
        /// Receives the this player set gun shoot send to GunView.
        /// </summary>
        /// <param name="gunShoot">Gun shoot.</param>
        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            // Handles the local player's shots; a shooter with no seated gun is ignored.
            if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
        }

        /// <summary>
        /// Gets the gun view.
        /// </summary>
        /// <returns>The gun view.</returns>
        /// <param name="playerId">Player identifier.</param>
        public GunView GetGunView(int playerId)
        {
            // playerId must be in playerDict, or the lookup throws; a known player without a gun
            // returns null.
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
                return gunDict[playerDict[playerId].seatId];
            return null;
        }

        /// <summary>
        /// Read-only access to the id set by Init.
        /// </summary>
        public int ThisPlayerId
        {
            get { return thisPlayerId; }
        }

        public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
        {
            // Seat ids of 0 or less are ignored. Otherwise the seat's gun and user view are
            // removed by index even if the dictionaries no longer hold them, and each dictionary
            // entry is removed only if it is present.
            if (seatId <= 0) { return; }
            gunList[seatId - 1].Remove();
            if (gunDict.ContainsKey(seatId))
            {
                gunDict.Remove(seatId);
            }
            userList[seatId - 1].Remove();
            if (userDict.ContainsKey(seatId))
            {
                userDict.Remove(seatId);
            }
            if (playerDict.ContainsKey(playerId))
            {
                playerDict.Remove(playerId);
            }
        }

        public void PlayerShootStatus(bool condition)
        {
            // Sets ShootLocked on every seated gun; guns outside gunDict keep their previous
            // value.
            if (gunDict != null)
            {
                foreach (GunView gun in gunDict.Values)
                {
                    gun.ShootLocked = condition;
                }
            }
        }
    }
}
