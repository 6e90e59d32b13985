/*
 * Runs the client side of one table's fish pool: it places the seated players' guns and info
 * panels, spawns fish groups and boss creatures from server target lists when their spawn time
 * comes, moves them on each update, and applies server kill results with sounds, payouts and death
 * effects. Incoming targets wait in a list sorted by spawn time until the first spawn or
 * UpdateAllGroup takes them. Spawned creatures register themselves by target id through the Add
 * methods, which is how status updates find them. Seats are tracked in two maps, player id to seat
 * and seat id to views, so most player-level calls go through playerDict and then gunDict. Init
 * must run before the rest, and the local player's shooting, bet and weapon actions are passed on
 * to the game controller.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace MinoDex.Fish9 {
    /// <summary>
    /// Scene component that owns every view and lookup table for one pool; behaviours it spawns
    /// call back into it to register, unregister and report.
    /// </summary>
    public class PoolView : MonoBehaviour {
        /// <summary>
        /// Route data for this pool, set in the inspector.
        /// </summary>
        public RouteCollection rc;
        /// <summary>
        /// seatHolder is rotated together with this object when the local player sits in seat 3 or
        /// higher; fishHolder is set in the inspector.
        /// </summary>
        public GameObject seatHolder, fishHolder;
        /// <summary>
        /// Two payout label prefabs: entry 0 is for the local player and entry 1 for everyone else,
        /// as chosen by ReturnPayoutText.
        /// </summary>
        public GameObject[] payoutTextPrefab;
        /// <summary>
        /// Gun views by seat: seat id N uses gunList[N - 1]. userList is read with the same
        /// indexes, so it must be at least as long as this array.
        /// </summary>
        [SerializeField]
        public GunView[] gunList;
        [SerializeField]
        public UserInfoView[] userList;
        [Space (10)]
        public GameObject[] spawnPoint;
        /// <summary>
        /// Group prefabs for multi-fish formations, indexed by groupId - 3 in CheckAndSpawnGroup
        /// (groupId 10 uses entry 7).
        /// </summary>
        [SerializeField]
        GameObject[] groupPref;
        /// <summary>
        /// Single-fish group prefabs. Init keys them by the FishType of the FishBehavior in their
        /// children, so each prefab needs one and no two may share a type.
        /// </summary>
        [SerializeField]
        GameObject[] group1Pref;
        [SerializeField]
        GameObject[] swPref;

        [Header ("Effect")]
        public GameObject coinExplosive;
        public GameObject[] coin;

        /// <summary>
        /// Dragon objects already in the scene, one per path; a dragon target's pathId picks one,
        /// and it is reused rather than instantiated. The crab, bulb fish and crocodile arrays
        /// below work the same way.
        /// </summary>
        [Header ("Dragon")]
        public GameObject[] dragon;
        public GameObject dragonPayoutTextPrefab;
        public GameObject[] dragonWinBase;

        [Header ("Crab")]
        public GameObject[] crab;
        public GameObject crabPayoutTextPrefab;
        public GameObject[] crabWinBase;

        [Header ("Taco")]
        public GameObject[] taco;
        public GameObject tacoPayoutTextPrefab;
        public GameObject[] tacoWinBase;

        [Header ("BulbFish")]
        public GameObject[] bulbFish;
        public GameObject bulbFishPayoutTextPrefab;
        public GameObject[] bulbFishWinBase;

        [Header ("CrocodileFish")]
        public GameObject[] crocodile;
        public GameObject crocodilePayoutTextPrefab;
        public GameObject[] crocodileWinBase;

        [Header ("Boss Boom Effect")]
        public GameObject[] bossBoomEffect;

        /// <summary>
        /// Controller that receives forwarded local-player actions; set by Init and null before
        /// then.
        /// </summary>
        FishGameController gvc;
        int thisPlayerId;
        /// <summary>
        /// Background behaviour found lazily on first use through FindObjectOfType, then cached;
        /// CleanPool is its only reader here.
        /// </summary>
        Fish_BackgroundBehavior _bgBehavior;
        Fish_BackgroundBehavior bgBehavior {
            get {
                if (_bgBehavior == null) {
                    _bgBehavior = GameObject.FindObjectOfType<Fish_BackgroundBehavior> ();
                }
                return _bgBehavior;
            }
        }

        public Fish_GameAreaBehavior gameArea;
        public FishSfxController sfxController;

        /// <summary>
        /// Message objects shown briefly. Indexes 0 to 2 match single-fish special types 10 to 12,
        /// and index 3 is used for group fish types above 200 that are not a boss type.
        /// </summary>
        public GameObject[] specialMessage;

        /// <summary>
        /// Shows message i and hides it 1.4 seconds later, with the delayed call tied to the
        /// message object. An index past the array throws; a null entry is skipped.
        /// </summary>
        public void EnableSpecialMessage (int i) {
            if (specialMessage[i] != null) {
                specialMessage[i].SetActive (true);
                LeanTween.delayedCall (specialMessage[i], 1.4f, () => specialMessage[i].SetActive (false));
            }

        }

        /// <summary>
        /// Gun configuration from Init, passed to every GunView.Init call when seats are filled.
        /// </summary>
        List<GunInfo> gunInfoList = new List<GunInfo> ();
        public Fish_SlashBehavior sb;
        /// <summary>
        /// Targets not yet spawned, kept in ascending spawnTime order so CheckAndSpawnGroup only
        /// needs to look at the head.
        /// </summary>
        List<TargetObject> unspawnTarget = new List<TargetObject> ();
        /// <summary>
        /// Live group behaviours by kind. UpdateAllGroup moves them and EnableStunEffect and
        /// EndGameGroup reach them through these lists. Regular groups are destroyed when removed;
        /// boss groups are only taken off their list.
        /// </summary>
        List<GroupBehavior> groupList = new List<GroupBehavior> ();
        List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior> ();
        List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior> ();
        List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior> ();
        List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior> ();
        List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior> ();
        /// <summary>
        /// gunDict and userDict are keyed by seat id, and playerDict is keyed by player id with the
        /// SeatInfo as value. Lookups by player go playerId, then seatId, then the view.
        /// </summary>
        Dictionary<int, GunView> gunDict = new Dictionary<int, GunView> ();
        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView> ();
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo> ();
        /// <summary>
        /// Live creatures by server target id, filled by the Add methods and emptied as deaths are
        /// handled; ResetDict replaces them all with empty maps.
        /// </summary>
        Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior> ();
        Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior> ();
        Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior> ();
        Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior> ();
        Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior> ();
        Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior> ();
        /// <summary>
        /// Single-fish group prefab per fish type, rebuilt from group1Pref on each Init.
        /// </summary>
        Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject> ();
        /// <summary>
        /// Regular fish killed by the lightning or magnet effect. They wait here until the shared
        /// effect's 5 second timer calls SpecialDie on each, then the list is cleared.
        /// </summary>
        public List<FishBehavior> lightningFishList = new List<FishBehavior> ();

        /// <summary>
        /// True once the local player has sat in seat 3 or higher and the view has been turned 180
        /// degrees; passed to player panels and spawned groups so they can fit the flipped layout.
        /// </summary>
        private bool rotateC = false;
        public GameObject[] specialEffectMain;
        /// <summary>
        /// The one live lightning or magnet effect. Later kills reuse it while it exists, and it
        /// becomes null in Unity's sense once the timer destroys it, which lets the next kill
        /// create a new one.
        /// </summary>
        public GameObject _specialobj;
        public GameObject lightningPrefab;
        public GameObject lightningPrefab2;

        /// <summary>
        /// Overlay shown by EnableStunEffect and hidden again on every UpdateAllGroup call.
        /// </summary>
        public GameObject stunBg;
        public ShakeCamera sc;

        /// <summary>
        /// Coin burst objects read by BurstCoin with the seat id as the index, not seat id - 1.
        /// </summary>
        public GameObject[] coinsExplosive;

        /// <summary>
        /// Resets seats and the pending queue for a new table state, then spawns any targets whose
        /// time has passed. Each gun and panel is cleared first, then each seat in seatList is
        /// filled as a non-local player; the local player is seated later through SitInSuccess. A
        /// seat or player id appearing twice makes Dictionary.Add throw. The creature maps are not
        /// reset here.
        /// </summary>
        public void Init (FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList,
            double curGameTime, int playerId) {
            this.gvc = gameController;
            unspawnTarget = new List<TargetObject> ();
            gunDict = new Dictionary<int, GunView> ();
            userDict = new Dictionary<int, UserInfoView> ();
            playerDict = new Dictionary<int, SeatInfo> ();

            this.gunInfoList = gunInfoList;

            this.thisPlayerId = playerId;

            // Clears every seat view before filling, so seats missing from seatList stay empty.
            for (int i = 0; i < gunList.Length; i++) {
                gunList[i].Remove ();
                userList[i].Remove ();
            }

            Dictionary<int, SeatInfo> seatInfoDict = new Dictionary<int, SeatInfo> ();
            for (int i = 0; seatList != null && i < seatList.Count; i++) {
                seatInfoDict.Add (seatList[i].seatId, seatList[i]);
            }

            // Rebuilt on each call, because Add throws if a key from an earlier Init is still
            // there.
            singleGroupPrefs = new Dictionary<int, GameObject> ();
            for (int i = 0; i < group1Pref.Length; i++) {
                singleGroupPrefs.Add (group1Pref[i].GetComponentInChildren<FishBehavior> ().FishType, group1Pref[i]);
            }

            if (seatList != null && seatList.Count > 0) {
                for (int i = 0; i < seatList.Count; i++) {
                    // seatId is 1-based: seat 1 uses gunList[0], and a seatId of 0 or one past the
                    // array length throws.
                    gunList[seatList[i].seatId - 1].Init (gunInfoList, -1, seatList[i]);
                    gunDict.Add (seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo (seatList[i], false, rotateC);
                    userDict.Add (seatList[i].seatId, userList[seatList[i].seatId - 1]);
                    playerDict.Add (seatList[i].playerId, seatList[i]);
                }
            }

            // Targets due at curGameTime spawn now and later ones stay queued; CheckAndSpawnGroup
            // decides which is which.
            if (tempFishList != null && tempFishList.Count > 0) {
                SpawnAllFish (tempFishList, curGameTime);
            }
        }

        /// <summary>
        /// Picks the local-player label (entry 0) when playerId matches the id given to Init, and
        /// entry 1 otherwise.
        /// </summary>
        public GameObject ReturnPayoutText(int playerId)
        {
            if (playerId == thisPlayerId)
            {
                return payoutTextPrefab[0];
            }
            else
            {
                return payoutTextPrefab[1];
            } 
        }

        /// <summary>
        /// Seats a player who just sat down. For another player, or for the local player in seat 1
        /// or 2, only that seat's gun and panel are set up. When the local player takes seat 3 or
        /// higher, the pool and seat holder turn 180 degrees and every known player is seated again
        /// so the views match the flipped layout. Adding a player or seat that is already known
        /// throws.
        /// </summary>
        public void SitInSuccess (SeatInfo seatInfo, int playerSeat) {
            // Added first so the rebuild loop below includes the player who just sat down.
            playerDict.Add (seatInfo.playerId, seatInfo);
            if (seatInfo.playerId == thisPlayerId) {

                if (seatInfo.seatId == 1 || seatInfo.seatId == 2) {
                    gunList[seatInfo.seatId - 1].Init (gunInfoList, this, seatInfo);
                    gunDict.Add (seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo (seatInfo, true, rotateC);
                    userDict.Add (seatInfo.seatId, userList[seatInfo.seatId - 1]);
                } else {
                    // Turns the whole pool and the seat ring upside down so seats 3 and up appear
                    // at the bottom for the local player.
                    gameObject.transform.eulerAngles = new Vector3 (0, 0, -180f);
                    seatHolder.transform.eulerAngles = new Vector3 (0, 0, -180f);
                    rotateC = true;

                    // Emptied before rebuilding because the loop below calls Add again for every
                    // seated player.
                    gunDict.Clear ();
                    userDict.Clear ();
                    foreach (var i in userList) {
                        i.Reset ();
                    }
                    foreach (KeyValuePair<int, SeatInfo> pair in playerDict) {
                        if (pair.Key != seatInfo.playerId) {
                            gunList[pair.Value.seatId - 1].Init (gunInfoList, seatInfo.seatId, pair.Value);
                            userList[pair.Value.seatId - 1].InitPlayerInfo (pair.Value, false, rotateC);
                        } else {
                            gunList[pair.Value.seatId - 1].Init (gunInfoList, this, pair.Value);
                            userList[pair.Value.seatId - 1].InitPlayerInfo (pair.Value, true, rotateC);
                        }
                        gunDict.Add (pair.Value.seatId, gunList[pair.Value.seatId - 1]);
                        userDict.Add (pair.Value.seatId, userList[pair.Value.seatId - 1]);
                    }
                }
            } else {
                gunList[seatInfo.seatId - 1].Init (gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add (seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo (seatInfo, false, rotateC);
                userDict.Add (seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        /// <summary>
        /// Adds targets to the pending queue, sorts by spawn time and spawns the ones already due.
        /// List.Sort is not stable, so targets with the same spawnTime may spawn in any order among
        /// themselves.
        /// </summary>
        private void SpawnAllFish (List<TargetObject> targetObjectList, double curGameTime) {
            unspawnTarget.AddRange (targetObjectList);
            unspawnTarget.Sort ((TargetObject a, TargetObject b) => {
                return a.spawnTime.CompareTo (b.spawnTime);
            });
            CheckAndSpawnGroup (curGameTime);
        }

        /// <summary>
        /// Takes targets from the head of the time-sorted queue while their spawnTime is at or
        /// before currentTime and spawns each one; a target later than currentTime ends the loop.
        /// groupId 1 is a single creature picked by the type of its first target info, groupId 10
        /// or more is a formation prefab, and any other groupId is dropped without spawning.
        /// Example: with pending times 5, 8 and 12 and currentTime 9, the first two spawn and 12
        /// waits. sustainTime becomes the stun time of boss groups spawned here.
        /// </summary>
        private void CheckAndSpawnGroup (double currentTime, double sustainTime = 0) {
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime) {
                TargetObject next = unspawnTarget[0];
                if (next.groupId == 1) {
                    int fishType = next.targetInfo[0].targetType;
                    // Regular fish types below 100 use their single-fish prefab and take their
                    // stun time from the target itself, so fish queued during a stun come in
                    // stunned. A type with no prefab in singleGroupPrefs throws
                    // KeyNotFoundException.
                    if (fishType < 100) {
                        GameObject groupObj = Instantiate (singleGroupPrefs[fishType]);
                        GroupBehavior gb = groupObj.GetComponent<GroupBehavior> ();
                        gb.stunTime = next.targetInfo[0].stunTime;
                        int specialType = next.targetInfo[0].specialType;
                        if (specialType == 10) {
                            EnableSpecialMessage (0);
                        } else if (specialType == 11) {
                            EnableSpecialMessage (1);
                        } else if (specialType == 12) {
                            EnableSpecialMessage (2);
                        }
                        gb.SpawnGroup (this, next, currentTime, rotateC, gameArea);
                        groupList.Add (gb);
                    } else if (fishType == 101 || fishType == 301) {
                        // pathId loses its first character and the rest is read as a 1-based path
                        // number: a remainder of "3" uses crab[2]. A remainder that is not a
                        // number makes int.Parse throw.
                        int pathIndex = int.Parse (next.pathId.Remove (0, 1));
                        CrabGroupBehavior cgb = crab[pathIndex - 1].GetComponentInChildren<CrabGroupBehavior> ();
                        cgb.SpawnCrab (this, next, currentTime);
                        cgb.stunTime = sustainTime;
                        crabGroupList.Add (cgb);
                    } else if (fishType == 102 || fishType == 302) {
                        int pathIndex = int.Parse (next.pathId.Remove (0, 1));
                        DragonGroupBehavior dgb = dragon[pathIndex - 1].GetComponentInChildren<DragonGroupBehavior> ();
                        dgb.SpawnDragon (this, next, currentTime);
                        dgb.stunTime = sustainTime;
                        dragonGroupList.Add (dgb);
                    } else if (fishType == 103 || fishType == 303) {
                        int pathIndex = int.Parse (next.pathId.Remove (0, 1));
                        BulbFishGroupBehavior bfgb = bulbFish[pathIndex - 1].GetComponentInChildren<BulbFishGroupBehavior> ();
                        bfgb.SpawnBulbFish (this, next, currentTime);
                        bfgb.stunTime = sustainTime;
                        bulbFishGroupList.Add (bfgb);
                    } else if (fishType == 104 || fishType == 304) {
                        int pathIndex = int.Parse (next.pathId.Remove (0, 1));
                        // Unlike the other bosses, the crocodile group is read from the path
                        // object itself, not from its children.
                        CrocodileGroupBehavior crgb = crocodile[pathIndex - 1].GetComponent<CrocodileGroupBehavior> ();
                        crgb.SpawnCrocodile (this, next, currentTime);
                        crgb.stunTime = sustainTime;
                        crocodileGroupList.Add (crgb);
                    } else if (fishType > 200) {
                        EnableSpecialMessage (3);
                    }

                    // When a type 101, 103, 104 or 105 target arrives, each gun drops a stored
                    // dragon selection, whether or not the seat is filled.
                    if (fishType == 105 || fishType == 104 || fishType == 103 || fishType == 101) {
                        for (int i = 0; i < gunList.Length; i++) {
                            gunList[i].CheckAndResetDragonSelected ();
                        }
                    }
                } else if (next.groupId >= 10) {
                    // Formation prefabs start at groupId 10 and are read at groupId - 3, so
                    // groupPref needs at least groupId - 2 entries.
                    GameObject groupObj = Instantiate (groupPref[next.groupId - 3]);
                    GroupBehavior gb = groupObj.GetComponent<GroupBehavior> ();
                    gb.SpawnGroup (this, next, currentTime, rotateC, gameArea);
                    groupList.Add (gb);
                }
                // Taken off the queue only after handling, so an exception above leaves the target
                // at the head.
                unspawnTarget.RemoveAt (0);
            }
        }

        public void ShowTacoPayout (double winAmount, int playerId) {
            if (!playerDict.ContainsKey (playerId)) {
                return;
            }
        }
        public void ShowCrabPayout (double winAmount, int playerId) {
            if (!playerDict.ContainsKey (playerId)) {
                return;
            }
        }

        public void ShowBulbFishPayout (double winAmount, int playerId) {
            if (!playerDict.ContainsKey (playerId)) {
                return;
            }
        }
        public void ShowCrocodilePayout (double winAmount, int playerId) {
            if (!playerDict.ContainsKey (playerId)) {
                return;
            }
        }
        public void ShowDragonPayout (double winAmount, int playerId) {
            if (!playerDict.ContainsKey (playerId)) {
                return;
            }
        }

        /// <summary>
        /// An even edge index returns the anchor's local x and an odd index its local y: edge 2
        /// gives spawnPoint[2].x and edge 3 gives spawnPoint[3].y.
        /// </summary>
        public float GetSpawnPosition (int edge) {
            return edge % 2 == 0 ? spawnPoint[edge].transform.localPosition.x : spawnPoint[edge].transform.localPosition.y;
        }

        public void CheckNextGun () {
            gvc.CheckNextGun ();
        }

        /// <summary>
        /// Updates the bet shown on the player's gun if the seat has one. A playerId not in
        /// playerDict throws KeyNotFoundException.
        /// </summary>
        public void UpdateBetAmount (int playerId, int betAmount) {
            if (gunDict.ContainsKey (playerDict[playerId].seatId)) {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount (betAmount);
            }
        }

        /// <summary>
        /// Matches on the player id stored in each panel, so an empty seat is never updated.
        /// </summary>
        public void UpdatePlayerCredit (int playerId, double credit) {
            foreach (var i in userList) {
                if (i.playerId == playerId) {
                    i.UpdatePlayerCredit (credit);
                }
            }
        }

        public void PlayerChangeBetAmount (int changeValue) {
            gvc.PlayerChangeBetAmount (changeValue);
        }

        public void PlayerChangeWeapon () {
            gvc.PlayerChangeWeapon ();
        }

        /// <summary>
        /// Starts a new round: every target id lookup is dropped and seated guns dispose their
        /// bullets, the pending queue is replaced, then the new list is queued and due targets
        /// spawn. curGame is only read when fishList is not null.
        /// </summary>
        public void RoundUpdate (List<TargetObject> fishList, Game curGame) {
            ResetDict ();
            unspawnTarget = new List<TargetObject> ();
            if (fishList != null) {
                SpawnAllFish (fishList, curGame.curGameTime);
            }
        }

        /// <summary>
        /// Queues extra targets in time order without spawning them; the next UpdateAllGroup spawns
        /// any that are due.
        /// </summary>
        public void ReceiveNextBatchFish (List<TargetObject> fishList, Game curGame) {
            if (fishList != null && fishList.Count > 0) {
                unspawnTarget.AddRange (fishList);
                unspawnTarget.Sort ((TargetObject a, TargetObject b) => {
                    return a.spawnTime.CompareTo (b.spawnTime);
                });
            }
        }

        /// <summary>
        /// Registers a spawned fish under its target id. A duplicate id is ignored and the first
        /// registration is kept. The other Add methods below follow the same rule.
        /// </summary>
        public void AddFish (int id, FishBehavior fish) {
            if (fishDict != null && !fishDict.ContainsKey (id)) {
                fishDict.Add (id, fish);
            }
        }

        public void AddDragon (int id, DragonBehavior db) {
            if (dragonDict != null && !dragonDict.ContainsKey (id)) {
                dragonDict.Add (id, db);
            }
        }
        public void AddCrab (int id, CrabBehavior cb) {
            if (crabDict != null && !crabDict.ContainsKey (id)) {
                crabDict.Add (id, cb);
            }
        }
        public void AddTaco (int id, TacoBehavior tb) {
            if (tacoDict != null && !tacoDict.ContainsKey (id)) {
                tacoDict.Add (id, tb);
            }
        }

        public void AddBulbFish (int id, BulbFishBehavior tb) {
            if (bulbFishDict != null && !bulbFishDict.ContainsKey (id)) {
                bulbFishDict.Add (id, tb);
            }
        }
        public void AddCrocodile (int id, CrocodileBehavior tb) {
            if (crocodileDict != null && !crocodileDict.ContainsKey (id)) {
                crocodileDict.Add (id, tb);
            }
        }

        /// <summary>
        /// Replaces every creature map with an empty one so later status updates ignore creatures
        /// from the previous round, and makes each seated gun dispose its bullets. Group lists are
        /// not touched; CleanPool empties those.
        /// </summary>
        public void ResetDict () {
            fishDict = new Dictionary<int, FishBehavior> ();
            dragonDict = new Dictionary<int, DragonBehavior> ();
            crabDict = new Dictionary<int, CrabBehavior> ();
            tacoDict = new Dictionary<int, TacoBehavior> ();
            bulbFishDict = new Dictionary<int, BulbFishBehavior> ();
            crocodileDict = new Dictionary<int, CrocodileBehavior> ();

            if (gunDict != null) {
                foreach (GunView gv in gunDict.Values) {
                    gv.DisposeBullet ();
                }
            }
        }

        /// <summary>
        /// Runs the dragon's death with a flag telling whether the killer is the local player, then
        /// drops its id so a second report does nothing. An unknown id is ignored. The crab, bulb
        /// fish and crocodile versions below work alike.
        /// </summary>
        public void OnDragonDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (dragonDict.ContainsKey (deathInfo.targetId)) {
                dragonDict[deathInfo.targetId].Death (playerId, deathInfo, playerId == thisPlayerId);
                dragonDict.Remove (deathInfo.targetId);
            }
        }
        public void OnCrabDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (crabDict.ContainsKey (deathInfo.targetId)) {
                crabDict[deathInfo.targetId].Death (playerId, deathInfo, playerId == thisPlayerId);
                crabDict.Remove (deathInfo.targetId);
            }
        }

        /// <summary>
        /// Same as the other death handlers, but the taco's Death takes no local-player flag.
        /// </summary>
        public void OnTacoDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (tacoDict.ContainsKey (deathInfo.targetId)) {
                tacoDict[deathInfo.targetId].Death (playerId, deathInfo);
                tacoDict.Remove (deathInfo.targetId);
            }
        }
        public void OnBulbFishDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (bulbFishDict.ContainsKey (deathInfo.targetId)) {
                bulbFishDict[deathInfo.targetId].Death (playerId, deathInfo, playerId == thisPlayerId);
                bulbFishDict.Remove (deathInfo.targetId);
            }
        }
        public void OnCrocodileDeath (int playerId, TargetObject.TargetInfo deathInfo) {
            if (crocodileDict.ContainsKey (deathInfo.targetId)) {
                crocodileDict[deathInfo.targetId].Death (playerId, deathInfo, playerId == thisPlayerId);
                crocodileDict.Remove (deathInfo.targetId);
            }
        }

        /// <summary>
        /// Regular group objects are instantiated per spawn, so removal also destroys the
        /// GameObject. A group not in the list is left alone.
        /// </summary>
        public void RemoveGroup (GroupBehavior gb) {
            if (groupList.Contains (gb)) {
                groupList.Remove (gb);
                Destroy (gb.gameObject);
            }
        }
        /// <summary>
        /// Boss groups live on reused scene objects, so removal only stops UpdateAllGroup and the
        /// stun and end-of-game passes from reaching them.
        /// </summary>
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

        public void RemoveCrocodileGroup(CrocodileGroupBehavior cgb)
        {
            if (crocodileGroupList.Contains(cgb))
            {
                crocodileGroupList.Remove(cgb);
            }
        }

        /// <summary>
        /// Applies one server report of targets hit by a player's shot. If the first entry's
        /// specialParam array is not empty and the shot or that first parameter is Lightning or
        /// Magnet, matching regular fish are handed to the shared delayed effect and the method
        /// returns. Otherwise each dead target is looked up in every creature map, then sound,
        /// payout and death are applied. An unknown playerId throws KeyNotFoundException at the
        /// first check, and a player without a gun view or an empty list is ignored.
        /// </summary>
        public void OnFishStatusUpdate (int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList) {
            if (!gunDict.ContainsKey (playerDict[playerId].seatId)) {
                return;
            }
            if (fishStatusList.Length == 0) {
                return;
            }
            // Another player's weapon 3 shot shows its effect on that player's gun, aimed at the
            // first reported target.
            if (playerId != thisPlayerId && weaponId == 3) {
                gunDict[playerDict[playerId].seatId].OtherPlayerLightning (fishStatusList[0].targetId);
            }
            if (fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0) {

                // Both the shot's weapon and the first target's first parameter are checked, so a
                // lightning kill is handled here even if the firing weapon was something else.
                if (weaponId == (int) Fish9.WeaponType.Lightning ||
                    fishStatusList[0].specialParam.AsArray[0].AsInt == (int) Fish9.WeaponType.Lightning) {
                    List<TargetObject.TargetInfo> deadFish = new List<TargetObject.TargetInfo>();
                    for (int i = 0; i < fishStatusList.Length; i++)
                    {
                        // Only regular fish that the report marks dead with a payout above zero
                        // join the effect; boss entries in the same report are skipped because the
                        // branch returns at the end.
                        if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive && fishStatusList[i].payout > 0)
                        {
                            // special effect
                            if (_specialobj == null)
                            {
                                // The first qualifying fish creates the effect at its own
                                // position, under this object's parent so it is not rotated with
                                // the pool. Sound volume comes from the GameImpl setting when one
                                // exists, and is 1 otherwise.
                                _specialobj = Instantiate(lightningPrefab, gameObject.transform.parent);
                                _specialobj.transform.position = fishDict[fishStatusList[i].targetId].gameObject.transform.position;

                                GameImpl game = FindObjectOfType<GameImpl>();
                                float volume = 1f;
                                if (game != null)
                                {
                                    volume = game.sfxVolume;
                                }
                                _specialobj.GetComponent<LightningOneTime>().PlaySound(volume);
                            }

                            deadFish.Add(fishStatusList[i]);
                            // Death details are stored now and the fish stays visible; the value
                            // 10 is passed to StoreDeathInfo for lightning kills and 11 for magnet
                            // kills.
                            fishDict[fishStatusList[i].targetId].StoreDeathInfo(playerId, fishStatusList[i], playerId == thisPlayerId, 10);
                            lightningFishList.Add(fishDict[fishStatusList[i].targetId]);
                            _specialobj.GetComponent<LightningOneTime>().AddLightning(fishDict[fishStatusList[i].targetId].gameObject.transform);
                            // Removed from the map at once so a later report for the same id skips
                            // this fish.
                            fishDict.Remove(fishStatusList[i].targetId);
                        }
                    }

                    if (deadFish.Count > 0)
                    {
                        // Cancelling earlier tweens on the effect moves the finish point: kills
                        // that arrive within 5 seconds join the same effect and all die 5 seconds
                        // after the latest one. Example: kills at t=0 and t=3 both die at t=8.
                        LeanTween.cancel(_specialobj);
                        LeanTween.delayedCall(_specialobj, 5f, () =>
                        {
                            // Kill sounds play only for the local player; SpecialDie and
                            // destroying the effect happen for every player.
                            if (sfxController != null && playerId == thisPlayerId)
                            {
                                sfxController.PlayHitFish();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }

                            for (int j = 0; j < lightningFishList.Count; j++)
                            {

                                // Entries that Unity has already destroyed compare equal to null
                                // and are skipped.
                                if (lightningFishList[j] != null)
                                {
                                    lightningFishList[j].SpecialDie();
                                }
                            }
                            lightningFishList.Clear();

                            _specialobj.GetComponent<LightningOneTime>().StopSound();
                            Destroy(_specialobj);

                        });
                    }

                    return;
                } else if (weaponId == (int) Fish9.WeaponType.Magnet ||
                    fishStatusList[0].specialParam.AsArray[0].AsInt == (int) Fish9.WeaponType.Magnet) {
                    List<TargetObject.TargetInfo> deadFish = new List<TargetObject.TargetInfo>();
                    // Writes the report length to the Unity console.
                    Debug.Log(fishStatusList.Length);
                    for (int i = 0; i < fishStatusList.Length; i++)
                    {
                        if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive && fishStatusList[i].payout > 0)
                        {
                            // special effect
                            if (_specialobj == null)
                            {
                                _specialobj = Instantiate(lightningPrefab2, gameObject.transform.parent);
                                _specialobj.transform.position = fishDict[fishStatusList[i].targetId].gameObject.transform.position;

                                GameImpl game = FindObjectOfType<GameImpl>();
                                float volume = 1f;
                                if (game != null)
                                {
                                    volume = game.sfxVolume;
                                }
                                _specialobj.GetComponent<LightningOneTime>().PlaySound(volume);
                                _specialobj.GetComponent<LightningOneTime>().EnableHole();
                            }

                            deadFish.Add(fishStatusList[i]);
                            fishDict[fishStatusList[i].targetId].StoreDeathInfo(playerId, fishStatusList[i], playerId == thisPlayerId, 11);

                            // The pull tween runs only when other fish are already waiting in the
                            // list. A fish that goes into an empty list is not moved and stays
                            // where it is; when it is the one that created the effect, that is the
                            // effect's own position. Others move to the effect over 3 seconds and
                            // spin 360 degrees per second for 10 loops.
                            if (lightningFishList.Count > 0)
                            {
                                LeanTween.move(fishDict[fishStatusList[i].targetId].gameObject, _specialobj.transform.position, 3);
                                LeanTween.rotateAroundLocal(fishDict[fishStatusList[i].targetId].gameObject, Vector3.forward, 360f, 1f).setLoopCount(10);
                            }

                            lightningFishList.Add(fishDict[fishStatusList[i].targetId]);
                            fishDict.Remove(fishStatusList[i].targetId);
                        }
                    }

                    if (deadFish.Count > 0)
                    {
                        LeanTween.cancel(_specialobj);
                        LeanTween.delayedCall(_specialobj, 5f, () =>  {
                            if (sfxController != null && playerId == thisPlayerId)
                            {
                                sfxController.PlayHitFish();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }

                            for (int j = 0; j < lightningFishList.Count; j++)
                            {

                                if (lightningFishList[j] != null)
                                {
                                    lightningFishList[j].SpecialDie();
                                }
                            }
                            lightningFishList.Clear();

                            _specialobj.GetComponent<LightningOneTime>().StopSound();
                            Destroy(_specialobj);

                        });
                    }
               
                    return;
                }
            }

            // Normal path: each dead target is checked against every creature map in turn, and the
            // matching handler plays sounds, adds the payout to the killer's gun as free weapon
            // winnings, runs Death on the creature if it still exists, and drops its id.
            for (int i = 0; i < fishStatusList.Length; i++) {
                if (fishDict.ContainsKey (fishStatusList[i].targetId) && !fishStatusList[i].isAlive) {
                    if (sfxController != null && playerId == thisPlayerId) {
                        // Fish types 16 to 20 have their own kill sound; other regular fish use
                        // the generic hit sound.
                        if (fishStatusList[i].targetType >= 16 && fishStatusList[i].targetType <= 20) {
                            sfxController.PlayFish (fishStatusList[i].targetType);
                        } else {
                            sfxController.PlayHitFish ();
                        }
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }
                    // A stun magnet kill, read from the first specialParam entry, vibrates the
                    // device, plays the stun sound whoever fired, and turns on stun in both the
                    // controller and this pool.
                    if(fishStatusList[i].specialParam.AsArray[0].AsInt == (int) Fish9.WeaponType.StunMagnet)
                    {
                        Debug.Log("Stun Weapon!!!!");
                        Handheld.Vibrate();
                        if (sfxController != null)
                        {
                            sfxController.PlayStun();
                        }
                        gvc.EnableStunEffect();
                        EnableStunEffect();
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    // The map can hold an entry whose object Unity has destroyed; Death is skipped
                    // then, but the id is still removed.
                    if (fishDict[fishStatusList[i].targetId] != null) {
                        fishDict[fishStatusList[i].targetId].Death (playerId, fishStatusList[i], playerId == thisPlayerId);
                    }
                    fishDict.Remove (fishStatusList[i].targetId);
                }
                if (tacoDict.ContainsKey (fishStatusList[i].targetId) && !fishStatusList[i].isAlive) {
                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (tacoDict[fishStatusList[i].targetId] != null) {
                        tacoDict[fishStatusList[i].targetId].Death (playerId, fishStatusList[i]);
                    }
                    tacoDict.Remove (fishStatusList[i].targetId);
                }

                if (crabDict.ContainsKey (fishStatusList[i].targetId) && !fishStatusList[i].isAlive) {
                    if (sfxController != null && playerId == thisPlayerId) {
                        // Each boss kind has its own boss sound index: 0 crab, 1 dragon, 2 bulb
                        // fish, 3 crocodile.
                        sfxController.PlayBoss (0);
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (crabDict[fishStatusList[i].targetId] != null) {
                        crabDict[fishStatusList[i].targetId].Death (playerId, fishStatusList[i], playerId == thisPlayerId);
                    }
                    crabDict.Remove (fishStatusList[i].targetId);

                }
                if (dragonDict.ContainsKey (fishStatusList[i].targetId) && !fishStatusList[i].isAlive) {
                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss (1);
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (dragonDict[fishStatusList[i].targetId] != null) {
                        dragonDict[fishStatusList[i].targetId].Death (playerId, fishStatusList[i], playerId == thisPlayerId);
                    }
                    dragonDict.Remove (fishStatusList[i].targetId);
                }
                if (bulbFishDict.ContainsKey (fishStatusList[i].targetId) && !fishStatusList[i].isAlive) {
                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss (2);
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (bulbFishDict[fishStatusList[i].targetId] != null) {
                        bulbFishDict[fishStatusList[i].targetId].Death (playerId, fishStatusList[i], playerId == thisPlayerId);
                    }
                    bulbFishDict.Remove (fishStatusList[i].targetId);
                }
                if(crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    if (sfxController != null && playerId == thisPlayerId) {
                        sfxController.PlayBoss (3);
                        sfxController.PlayCoin ();
                        sfxController.PlayMove ();
                    }
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (crocodileDict[fishStatusList[i].targetId] != null) {
                        crocodileDict[fishStatusList[i].targetId].Death (playerId, fishStatusList[i], playerId == thisPlayerId);
                    }
                    crocodileDict.Remove (fishStatusList[i].targetId);
                }
            }
        }

        /// <summary>
        /// Shows the stun overlay and ice sound, sets a 10 second stun on the first target info of
        /// each queued target, and stuns every active regular, crab, crocodile, bulb fish and
        /// dragon group. Only single-fish groups read the queued value when they spawn; bosses
        /// spawned later get UpdateAllGroup's sustainTime. Throws if stunBg or sfxController is not
        /// assigned.
        /// </summary>
        public void EnableStunEffect()
        {
            stunBg.SetActive(true);
            sfxController.PlayIce();
            for (int i = 0; i < unspawnTarget.Count; i++)
            {
                // A target with an empty targetInfo array throws here.
                unspawnTarget[i].targetInfo[0].stunTime = 10f;
            }

            for (int i = 0; i < groupList.Count; i++)
            {
                groupList[i].EnableStunEffect();
            }

            for (int i = 0; i < crabGroupList.Count; i++)
            {
                crabGroupList[i].EnableStunEffect();
            }

            for (int i = 0; i < crocodileGroupList.Count; i++)
            {
                crocodileGroupList[i].EnableStunEffect();
            }

            for (int i = 0; i < bulbFishGroupList.Count; i++)
            {
                bulbFishGroupList[i].EnableStunEffect();
            }

            for (int i = 0; i < dragonGroupList.Count; i++)
            {
                dragonGroupList[i].EnableStunEffect();
            }
        }

        /// <summary>
        /// Per-tick driver called with the server game time. It hides the stun overlay and stops
        /// the ice sound, spawns every target that is now due with sustainTime as the boss stun
        /// time, then moves each group. Regular groups whose SwimGroup returns true are collected
        /// and destroyed after the loop, since the list cannot change while it is being walked.
        /// </summary>
        public void UpdateAllGroup (double curGameTime, double sustainTime) {
            stunBg.SetActive(false);
            sfxController.StopIce();

            CheckAndSpawnGroup (curGameTime, sustainTime);
            if (groupList != null) {
                List<GroupBehavior> removeList = new List<GroupBehavior> ();
                foreach (GroupBehavior g in groupList) {
                    if (g.SwimGroup (curGameTime)) {
                        removeList.Add (g);
                    }
                }
                while (removeList.Count > 0) {
                    RemoveGroup (removeList[0]);
                    removeList.RemoveAt (0);
                }
            }
            if (dragonGroupList != null) {
                // Boss lists are walked over a copy because SwimGroup may call back into the
                // Remove methods, which change the list mid-walk.
                foreach (DragonGroupBehavior dgc in dragonGroupList.ToArray ()) {
                    dgc.SwimGroup (curGameTime);
                }
            }
            if (crabGroupList != null) {
                foreach (CrabGroupBehavior cgc in crabGroupList.ToArray ()) {
                    cgc.SwimGroup (curGameTime);
                }
            }
            if (tacoGroupList != null) {
                foreach (TacoGroupBehavior tgc in tacoGroupList.ToArray ()) {
                    tgc.SwimGroup (curGameTime);
                }
            }
            if (bulbFishGroupList != null) {
                foreach (BulbFishGroupBehavior bfgc in bulbFishGroupList.ToArray ()) {
                    bfgc.SwimGroup (curGameTime);
                }
            }
            if (crocodileGroupList != null) {
                foreach (CrocodileGroupBehavior cgc in crocodileGroupList.ToArray ()) {
                    cgc.SwimGroup (curGameTime);
                }
            }
        }

        /// <summary>
        /// Speeds every live group off the screen at the end of a game, skipping entries Unity has
        /// destroyed, then clears each gun's target selection.
        /// </summary>
        public void EndGameGroup () {
            if (groupList != null) {
                foreach (GroupBehavior g in groupList) {
                    if (g != null) {
                        g.SpeedUpGroupPosition ();
                    }
                }
            }
            if (dragonGroupList != null) {
                foreach (DragonGroupBehavior dgc in dragonGroupList.ToArray ()) {
                    if (dgc != null) {
                        dgc.SpeedUpGroupPosition ();
                    }
                }
            }
            if (crabGroupList != null) {
                foreach (CrabGroupBehavior cgc in crabGroupList.ToArray ()) {
                    if (cgc != null) {
                        cgc.SpeedUpGroupPosition ();
                    }
                }
            }
            if (tacoGroupList != null) {
                foreach (TacoGroupBehavior tgc in tacoGroupList.ToArray ()) {
                    if (tgc != null) {
                        tgc.SpeedUpGroupPosition ();
                    }
                }
            }
            if (bulbFishGroupList != null) {
                foreach (BulbFishGroupBehavior bfgc in bulbFishGroupList.ToArray ()) {
                    if (bfgc != null) {
                        bfgc.SpeedUpGroupPosition ();
                    }
                }
            }
            if (crocodileGroupList != null) {
                foreach (CrocodileGroupBehavior cgc in crocodileGroupList.ToArray ()) {
                    if (cgc != null) {
                        cgc.SpeedUpGroupPosition ();
                    }
                }
            }
            
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].ResetAllSelected();
            }
        }

        /// <summary>
        /// Resets the game area type, changes the background and empties every group list. Group
        /// objects are not destroyed here, so callers that need them gone must do that elsewhere.
        /// Throws if no Fish_GameAreaBehavior exists in the scene.
        /// </summary>
        public void CleanPool () {
            Fish_GameAreaBehavior gameBg = FindObjectOfType<Fish_GameAreaBehavior> ();
            gameBg.ResetType ();
            bgBehavior.ChangeBackground ();
            groupList.Clear ();
            tacoGroupList.Clear ();
            dragonGroupList.Clear ();
            crabGroupList.Clear ();
            bulbFishGroupList.Clear ();
            crocodileGroupList.Clear ();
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

        /// <summary>
        /// Returns the value given back by the controller for a slash shot.
        /// </summary>
        public long UpdateOwnSlashGunShoot(GunShoot gunShoot){
            return gvc.UpdateSlashGunShoot(gunShoot);
        }

        public void UpdateOwnGunType (GunTypeChanged gunChanged) {
            gvc.UpdateOwnGunType (gunChanged);
        }

        /// <summary>
        /// Moves the gun at the reported seat number; a seat with no gun view is ignored.
        /// </summary>
        public void UpdateAllGunMove (GunMove gunMove) {
            if (gunDict.ContainsKey (gunMove.gunSeatNum)) {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition (gunMove);
            }
        }

        /// <summary>
        /// Another player's shot is fired by that player's gun if the player and seat are known.
        /// The local player's own shot goes to ReceiveOwnGunShoot instead.
        /// </summary>
        public void UpdateAllGunShoot (GunShoot gunShoot) {
            if (gunShoot.playerId != thisPlayerId) {

                if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict[gunShoot.playerId].seatId)) {
                    gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet (gunShoot);
                }
            } else {
                ReceiveOwnGunShoot (gunShoot);
            }
        }

        /// <summary>
        /// Sets the fish type the local player's gun locks on to, if that player is seated.
        /// </summary>
        public void UpdateLightningLock (int value) {
            if (playerDict.ContainsKey (thisPlayerId) && gunDict.ContainsKey (playerDict[thisPlayerId].seatId)) {
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType (value);
            }
        }

        public void UpdateAllGunType (GunTypeChanged gunChanged) {
            if (playerDict.ContainsKey (gunChanged.playerId) && gunDict.ContainsKey (playerDict[gunChanged.playerId].seatId)) {
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType (gunChanged);
            }
        }

        /// <summary>
        /// Presses the fire button on the shooter's gun; an unknown player or empty seat is
        /// ignored.
        /// </summary>
        public void ReceiveOwnGunShoot (GunShoot gunShoot) {
            if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict[gunShoot.playerId].seatId)) {
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton (gunShoot);
            }
        }

        /// <summary>
        /// Returns the player's gun view, or null when the seat has no view. A playerId not in
        /// playerDict throws KeyNotFoundException instead of returning null.
        /// </summary>
        public GunView GetGunView (int playerId) {
            if (gunDict.ContainsKey (playerDict[playerId].seatId)) {
                return gunDict[playerDict[playerId].seatId];
            } else {
                return null;
            }
        }

        public int ThisPlayerId {
            get {
                return thisPlayerId;
            }
        }

        /// <summary>
        /// Clears the leaving player's seat views and drops the seat and player entries. A seatId
        /// of 0 or less is ignored. The views are cleared whether or not they were in the maps, and
        /// the player entry is removed even if it belongs to a different seat.
        /// </summary>
        public void OnReceiveTablePlayerLeave (int playerId, int seatId, int status) {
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

        /// <summary>
        /// Locks or unlocks shooting on every seated gun; empty seats are not changed.
        /// </summary>
        public void PlayerShootStatus (bool condition) {
            if (gunDict != null) {
                foreach (GunView gv in gunDict.Values) {
                    gv.ShootLocked = condition;
                }
            }
        }

        /// <summary>
        /// Shakes the camera assigned in the inspector.
        /// </summary>
        public void ShakeEffect()
        {
            sc.Shake();
        }


        /// <summary>
        /// Returns the coin burst object for the seat, read at seatId itself; an index past the
        /// array throws.
        /// </summary>
        public GameObject BurstCoin(int seatId)
        {
            return coinsExplosive[seatId];
        }
    }
}
