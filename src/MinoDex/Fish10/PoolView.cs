/*
 * Drives a multi-seat fish-shooting table. Init fills the seat, gun and user panels from server
 * seat data and queues fish groups by spawn time. UpdateAllGroup, given the game time, spawns
 * groups that have come due, moves the live ones and destroys those that time out. Lookups chain
 * playerDict (player id to SeatInfo) into gunDict and userDict (seat id to view), so a player must
 * be in playerDict before gun calls for them work. Kills arrive through OnFishStatusUpdate, which
 * plays effects and sounds through nested handlers that pick pooled objects by fish type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;

namespace MinoDex.Fish10
{
    public class PoolView : MonoBehaviour
    {
        public RouteCollection rc;
        public GameObject seatHolder;
        public GameObject fishHolder;
        /// <summary>
        /// gunList and userList are parallel arrays indexed by seat id minus one, so seat 1 uses
        /// element 0. Init walks gunList.Length and indexes userList with the same i, so userList
        /// must be at least as long as gunList.
        /// </summary>
        [SerializeField]
        public GunView[] gunList;
        [SerializeField]
        public UserInfoView[] userList;

        /// <summary>
        /// Read by GetSpawnPosition, which takes the local x coordinate for even edge indices and
        /// the local y for odd ones.
        /// </summary>
        [Space(10)]
        public GameObject[] spawnPoint;

        /// <summary>
        /// Indexed by group id minus two for multi-fish groups. Group id 1 instead goes through
        /// singleGroupPrefs, specialFishPref or swPref, depending on the fish type.
        /// </summary>
        [SerializeField]
        private GameObject[] groupPref;
        /// <summary>
        /// Keyed into singleGroupPrefs by the FishType of the FishBehavior found in each prefab's
        /// children, so two prefabs with the same fish type make Init throw.
        /// </summary>
        [SerializeField]
        private GameObject[] group1Pref;
        /// <summary>
        /// Indexed by fish type minus 22, so type 22 uses element 0 and type 25 uses element 3.
        /// </summary>
        [SerializeField]
        private GameObject[] specialFishPref;
        /// <summary>
        /// Weapon-fish prefabs: type 201 uses element 0 and type 206 uses element 1.
        /// </summary>
        [SerializeField]
        private GameObject[] swPref;

        private FishGameController gvc;

        [Header("Effect")]
        public GameObject coinExplosive;
        public GameObject coin;

        /// <summary>
        /// The gun info list handed to every GunView.Init call; it is replaced by the list passed
        /// to Init.
        /// </summary>
        List<GunInfo> gunInfoList = new List<GunInfo>();
        /// <summary>
        /// Fish groups waiting to spawn, kept sorted by ascending spawnTime so that
        /// CheckAndSpawnGroup only ever needs to look at the first entry.
        /// </summary>
        List<TargetObject> unspawnTarget = new List<TargetObject>();

        /// <summary>
        /// Live spawned groups. UpdateAllGroup swims each one and removes those that report a
        /// timeout.
        /// </summary>
        List<GroupBehavior> groupList = new List<GroupBehavior>();
        /// <summary>
        /// gunDict and userDict map seat id to the view in use, while playerDict maps player id to
        /// its SeatInfo. Resolving a player's gun goes through playerDict first, then gunDict.
        /// </summary>
        Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
        /// <summary>
        /// Live fish by target id, filled by AddFish and drained as OnFishStatusUpdate reports
        /// deaths; ResetDict replaces it with an empty map.
        /// </summary>
        Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
        /// <summary>
        /// Single-fish prefabs keyed by fish type, rebuilt from group1Pref on every Init.
        /// </summary>
        Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

        private int thisPlayerId;

        // reference from game area
        [SerializeField]
        private Fish_BackgroundBehavior _bgBehavior;
        /// <summary>
        /// Falls back to a scene search when the serialized reference is unset. Unity's overloaded
        /// null check also makes a destroyed reference trigger the search again.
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

        [SerializeField]
        public GameObject[] specialEffectMain;
        public GameObject _specialobj;
        [SerializeField]
        private Fish_GameAreaBehavior gameArea;

        /// <summary>
        /// True while the local player sits in seat 3 or 4 and the table and seat holder are turned
        /// 180 degrees. It is passed into every group spawn and user panel setup.
        /// </summary>
        private bool rotateC = false;

        #region Payout
        [Header("Payout")]

        [SerializeField]
        private PayoutObjectHandler payoutObjectHandler;


        [SerializeField]
        private ObjectPool balanceBarCoinObjectPool;

        [SerializeField]
        private PayoutCoinHandler payoutCoinHandler;

        [SerializeField]
        private WinIndicatorHandler winIndicatorHandler;

        [SerializeField]
        private SpecialWinFeatureHandler specialWinFeatureHandler;

        [SerializeField]
        private FishEnteranceHandler fishEnteranceHandler;

        [SerializeField]
        private AudioHandler audioHandler;
        #endregion

        #region Response
        /// <summary>
        /// Bundles a payout object with the coin pool's acquire and dispose delegates, so the
        /// receiver can spawn and return coins without holding a reference to PayoutCoinHandler.
        /// </summary>
        public class PayoutGenerateInfo
        {
            public PayoutObject payoutObject;
            public GameObjectAcquireFunction coinSpawnAction;
            public System.Action<PayoutCoin> coinDisposeAction;

            public PayoutGenerateInfo(PayoutObject payoutObject, GameObjectAcquireFunction coinSpawnAction, System.Action<PayoutCoin> coinDisposeAction)
            {
                this.payoutObject = payoutObject;
                this.coinSpawnAction = coinSpawnAction;
                this.coinDisposeAction = coinDisposeAction;
            }
        }
        #endregion

        #region Payout Object Handler

        [System.Serializable]
        public class PayoutObjectHandler
        {
            /// <summary>
            /// Own is picked for the local player and Others for everyone else; GetPayoutObject
            /// chooses by comparing the player id with thisPlayerId.
            /// </summary>
            public enum Variant
            {
                Own = 0, Others = 1
            }

            [System.Serializable]
            public class VariantProperties
            {
                public Variant TargetVariant { get { return targetVariant; } }

                [SerializeField]
                private Variant targetVariant;

                [SerializeField]
                private PoolProperties[] poolProperties;

                [SerializeField]
                private ObjectPool fallbackPool;

                /// <summary>
                /// Access the spawn object on its pool properties
                /// </summary>
                public GameObject GetObject(int targetFishType)
                {
                    // Entries are tried in array order and the first one listing the fish type
                    // wins. Acquiring from the pool happens as part of the lookup, so a match
                    // always takes an object out of its pool.
                    for (int i = 0; i < poolProperties.Length; i++)
                    {
                        var spawnObject = poolProperties[i].GetObject(targetFishType);

                        if (spawnObject != null)
                        {
                            return spawnObject;
                        }
                    }

                    // With a fallback pool set, this method never returns null, so that variant
                    // catches every fish type no earlier entry lists.
                    if (fallbackPool != null)
                    {
                        return fallbackPool.Acquire();
                    }

                    return null;
                }

                [System.Serializable]
                public class PoolProperties
                {
                    [SerializeField]
                    private int[] fishTypes;

                    [SerializeField]
                    private ObjectPool objectPool;

                    /// <summary>
                    /// Choose and spawn the object from the object pool given the target fish id
                    /// </summary>
                    public GameObject GetObject(int targetFishId)
                    {
                        // Linear scan. A fish type repeated in fishTypes does no harm, because the
                        // first match returns straight away.
                        for (int i = 0; i < fishTypes.Length; i++)
                        {
                            if (fishTypes[i] == targetFishId)
                            {
                                return objectPool.Acquire();
                            }
                        }

                        return null;
                    }
                }
            }

            [SerializeField]
            private VariantProperties[] variantProperties;

            /// <summary>
            /// Walks variantProperties in order and returns the first object produced by an entry
            /// of the requested variant. Several entries of one variant are tried in turn until one
            /// yields an object.
            /// </summary>
            public GameObject GetPayoutObject(bool isOwn, int targetFishType)
            {
                var variant = isOwn ? PayoutObjectHandler.Variant.Own : PayoutObjectHandler.Variant.Others;

                for (int i = 0; i < variantProperties.Length; i++)
                {
                    var vp = variantProperties[i];
                    if (vp.TargetVariant == variant)
                    {
                        GameObject targetPrefab = variantProperties[i].GetObject(targetFishType);
                        if (targetPrefab != null)
                            return targetPrefab;
                    }
                }

                // Reached only when no entry of the variant matched and none had a fallback pool.
                // Callers get null and have to handle it.
                Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "PayoutTextPrefabHandler", "GetPayoutPrefab", "varaintProperties", "cant find prop match with fish type - " + targetFishType));
                return null;
            }
        }

        #endregion

        #region Payout Coin Handler


        [System.Serializable]
        public class PayoutCoinHandler
        {
            [SerializeField]
            private ObjectPool coinPool;

            /// <summary>
            /// Spawn coin from object pool
            /// </summary>
            public GameObject AcquireCoinObject()
            {
                // Handed out as a delegate through PayoutGenerateInfo, together with
                // DisposeCoinObject, so coins leave and return to the same pool.
                return coinPool.Acquire();
            }

            /// <summary>
            /// Dispose the coin by return it into its pool
            /// </summary>
            public void DisposeCoinObject(PayoutCoin coinObject)
            {
                coinPool.Dispose(coinObject.gameObject);
            }
        }


        #endregion

        #region Win Indicator Handler
        [System.Serializable]
        public class WinIndicatorHandler
        {
            [SerializeField]
            private PoolProperties[] poolProperties;

            /// <summary>
            /// Spawn the win indicator from object pool based on the target fish type
            /// </summary>
            public bool SpawnWinIndicator(double winAmount, int targetFishType, Vector3 position)
            {
                // Returns false when no pool lists the fish type; OnFishStatusUpdate uses this to
                // decide whether to play the win sound.
                var spawnObject = GetObjectFromPoolProperties(targetFishType);
                if (spawnObject != null)
                {
                    spawnObject.transform.position = position;

                    // The amount uses double's default formatting, so 12.5 shows as 12.5 and 40 as
                    // 40. An indicator without a Text child is still positioned.
                    if (spawnObject.GetComponentInChildren<Text>() != null)
                    {
                        spawnObject.GetComponentInChildren<Text>().text = winAmount.ToString();
                    }
                }

                return spawnObject != null;

            }

            private GameObject GetObjectFromPoolProperties(int targetFishType)
            {
                // The first pool entry listing the fish type wins, and the pooled object is
                // acquired at that point.
                for (int i = 0; i < poolProperties.Length; i++)
                {
                    GameObject obj = poolProperties[i].GetObject(targetFishType);
                    if (obj != null)
                    {
                        return obj;
                    }
                }

                return null;
            }

            [System.Serializable]
            public class PoolProperties
            {
                [SerializeField]
                private int[] fishTypes;

                [SerializeField]
                private ObjectPool objectPool;

                /// <summary>
                /// Choose and spawn the object from the object pool given the target fish id
                /// </summary>
                public GameObject GetObject(int targetFishId)
                {
                    for (int i = 0; i < fishTypes.Length; i++)
                    {
                        if (fishTypes[i] == targetFishId)
                        {
                            return objectPool.Acquire();
                        }
                    }

                    return null;
                }
            }
        }

        #endregion

        #region Special Win Feature Handler

        [System.Serializable]
        public class SpecialWinFeatureHandler
        {
            [SerializeField]
            private FeatureProperties[] featureProperties;

            /// <summary>
            /// Prepares every bound presenter. Init calls it after the seats are set up and before
            /// any fish spawn.
            /// </summary>
            public void Setup()
            {
                for (int i = 0; i < featureProperties.Length; i++)
                {
                    featureProperties[i].presenter.Setup();
                }
            }

            /// <summary>
            /// Every entry bound to the fish type runs, so two entries for one type would both
            /// receive the callback. If no entry matches, the callback is never passed on.
            /// </summary>
            public void ExecutePresentation(int fishType, int betAmount, double winAmount, System.Action onCompletedCallback)
            {
                for (int i = 0; i < featureProperties.Length; i++)
                {
                    if (featureProperties[i].bindedFishType == fishType)
                    {
                        featureProperties[i].presenter.ExecutePresentation(betAmount, winAmount, onCompletedCallback);
                    }
                }
            }

            public void ExecuteNonSelfPresentation(int fishType, double winAmount, Vector3 targetPosition)
            {
                for (int i = 0; i < featureProperties.Length; i++)
                {
                    if (featureProperties[i].bindedFishType == fishType)
                    {
                        var spawnedObj = featureProperties[i].nonSelfPresentObjectPool.Acquire();
                        spawnedObj.transform.localScale = Vector3.one;
                        // Unlike the win indicator, this amount is cast to int, which truncates:
                        // 12.9 shows as 12.
                        spawnedObj.GetComponentInChildren<Text>().text = ((int)winAmount).ToString();
                        spawnedObj.transform.position = targetPosition;
                    }
                }
            }

            [System.Serializable]
            public class FeatureProperties
            {
                public int bindedFishType;
                public SpecialWinPresenter presenter;

                public ObjectPool nonSelfPresentObjectPool;
            }
        }

        #endregion

        #region Fish Enterance Handler

        [System.Serializable]
        public class FishEnteranceHandler
        {
            [SerializeField]
            private EnteranceProperties[] properties;

            /// <summary>
            /// Stays null until Setup runs. HandleFishEnterance invokes it without a check, so
            /// Setup must come first; Init does this before spawning any fish.
            /// </summary>
            private System.Action<int> onFishEteranceTriggered;

            public void Setup(System.Action<int> onFishEteranceTriggered)
            {
                this.onFishEteranceTriggered = onFishEteranceTriggered;
            }

            /// <summary>
            /// Play specific enterance animation
            /// </summary>
            public void HandleFishEnterance(int fishType)
            {
                // Only the first entry for the fish type is activated and reported; a type with no
                // entry does nothing.
                for (int i = 0; i < properties.Length; i++)
                {
                    if (properties[i].fishType == fishType)
                    {
                        properties[i].objectToActive.SetActive(true);
                        onFishEteranceTriggered(fishType);
                        break; // only proceed first found
                    }
                }
            }

            [System.Serializable]
            public class EnteranceProperties
            {
                public int fishType;
                public GameObject objectToActive;
            }
        }

        #endregion

        #region Audio Handler

        [System.Serializable]
        public class AudioHandler
        {
            /// <summary>
            /// These numbers are the values stored in FishDeathProperties, so changing them changes
            /// which sound entries set up in the inspector resolve to.
            /// </summary>
            public enum AudioType
            {
                FishDeath_Low = 0,
                FishDeath_Mid = 1,
                FishDeath_High = 2,
                FishDeath_Ultra = 3,
                WinIndicator = 4,
                CoinJump = 5,
                BGM_ChaiShen = 101,
            }

            [SerializeField]
            private FishMusicController musicController;
            [SerializeField]
            private FishSfxController sfxController;
            [SerializeField]
            private FishDeathProperties[] fishDeathProperties;

            /// <summary>
            /// Searches the scene for an sfx controller only when none was assigned; the music
            /// controller has no such fallback.
            /// </summary>
            public void Setup()
            {
                if (sfxController == null)
                {
                    sfxController = FindObjectOfType<FishSfxController>();
                }
            }

            public void PlayFishDeath(int targetFishType)
            {
                // Entries are searched in order and the first one listing the fish type decides
                // the sound; unlisted types play nothing.
                for (int x = 0; x < fishDeathProperties.Length; x++)
                {
                    for (int y = 0; y < fishDeathProperties[x].fishIds.Length; y++)
                    {
                        if (fishDeathProperties[x].fishIds[y] == targetFishType)
                        {
                            PlayAudio(fishDeathProperties[x].sfxType);
                            return;
                        }
                    }
                }
            }

            public void PlayAudio(AudioType audioType)
            {
                // Both controllers must be present even for sounds that use only one of them;
                // otherwise the call is skipped silently.
                if (sfxController == null || musicController == null)
                    return;

                switch (audioType)
                {
                    case AudioType.FishDeath_Low:
                        sfxController.PlayLowFish();
                        break;
                    case AudioType.FishDeath_Mid:
                        sfxController.PlayMidFish();
                        break;
                    case AudioType.FishDeath_High:
                        sfxController.PlayHighFish();
                        break;
                    case AudioType.FishDeath_Ultra:
                        sfxController.PlayUltraFish();
                        break;
                    case AudioType.WinIndicator:
                        sfxController.PlayWinIndicator();
                        break;
                    case AudioType.CoinJump:
                        sfxController.PlayCoinJump();
                        break;
                    case AudioType.BGM_ChaiShen:
                        musicController.PlayChaiShenBgm();
                        break;
                }
            }

            public void StopChaiShenBGM()
            {
                musicController.StopChaiShenBGM();
            }

            [System.Serializable]
            public class FishDeathProperties
            {
                public int[] fishIds;
                public AudioType sfxType;
            }
        }

        #endregion

        #region GameController
        /// <summary>
        /// Resets the seat and player maps, clears every gun and user panel, then rebuilds them
        /// from seatList before spawning the fish already on the table at curGameTime. fishDict and
        /// groupList are left as they are.
        /// </summary>
        public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;

            unspawnTarget = new List<TargetObject>();
            gunDict = new Dictionary<int, GunView>();
            userDict = new Dictionary<int, UserInfoView>();
            playerDict = new Dictionary<int, SeatInfo>();
            this.gunInfoList = gunInfoList;
            thisPlayerId = playerId;

            // Audio is set up first because fish spawned at the end of Init can trigger entrance
            // music.
            SetupAudioHandler();

            // Clearing every seat first means seats that are missing from seatList stay cleared.
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].Remove();
                userList[i].Remove();
            }

            // tempSeat.Add throws on a duplicate seatId, which makes a duplicate seat fail here
            // before any gun is set up. A null seatList adds nothing.
            Dictionary<int, SeatInfo> tempSeat = new Dictionary<int, SeatInfo>();
            for (int i = 0; seatList != null && i < seatList.Count; i++)
            {
                tempSeat.Add(seatList[i].seatId, seatList[i]);
            }

            singleGroupPrefs = new Dictionary<int, GameObject>();
            for (int i = 0; i < group1Pref.Length; i++)
            {
                singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
            }

            // Each seat id picks its gun and panel at seatId minus one, so seat ids must run from
            // 1 to the array length. A repeated seat id or player id makes a dictionary Add throw.
            if (seatList != null && seatList.Count > 0)
            {
                for (int i = 0; i < seatList.Count; i++)
                {
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
                    playerDict.Add(seatList[i].playerId, seatList[i]);
                }
            }

            specialWinFeatureHandler.Setup();
            // The entrance handler's callback has to be set before SpawnAllFish, because spawning
            // a special fish invokes it.
            SetupFishEnteranceHandler();

            if (tempFishList != null && tempFishList.Count > 0)
            {
                SpawnAllFish(tempFishList, curGameTime);
            }
        }

        /// <summary>
        /// Merges the new groups into the queue, sorts it by spawn time and spawns everything
        /// already due. Later groups wait for UpdateAllGroup.
        /// </summary>
        private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
        {
            //Spawn fish
            unspawnTarget.AddRange(targetObjectList);
            unspawnTarget.Sort((TargetObject a, TargetObject b) =>
            {
                return a.spawnTime.CompareTo(b.spawnTime);
            });
            CheckAndSpawnGroup(curGameTime);
        }

        private void CheckAndSpawnGroup(double currentTime)
        {
            // Drains the sorted queue from the front while the first spawn time is at or before
            // currentTime. Example: queued times 3, 5 and 9 with currentTime 5 spawn the first two
            // and leave 9 queued.
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
            {
                // Group id 1 is a single fish chosen by its type: below 21 uses singleGroupPrefs,
                // 22 to 99 uses specialFishPref, and 201 to 299 uses swPref. Other types, such as
                // 21 or 150, spawn nothing but are still dequeued at the bottom.
                if (unspawnTarget[0].groupId == 1)
                {
                    int targetType = unspawnTarget[0].targetInfo[0].targetType;

                    if (targetType < 21)
                    {
                        // singleGroupPrefs must hold this type, or the dictionary indexer throws.
                        GameObject go = Instantiate(singleGroupPrefs[targetType]);

                        GroupBehavior gb = go.GetComponent<GroupBehavior>();
                        gb.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(gb);
                    }
                    else if (targetType > 21 && targetType < 100)
                    {
                        int specialFishIndex = targetType - 22;

                        GameObject go = Instantiate(specialFishPref[specialFishIndex]);

                        GroupBehavior gb = go.GetComponent<GroupBehavior>();
                        gb.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(gb);

                        // Special fish also start their entrance animation and music.
                        if (fishEnteranceHandler != null)
                        {
                            fishEnteranceHandler.HandleFishEnterance(targetType);
                        }
                    }
                    else if (targetType > 200 && targetType < 300)
                    {
                        // handle weapon fish

                        int swPrefabId = 0;
                        if (targetType == 201)
                        {
                            swPrefabId = 0;
                        }
                        else if (targetType == 206)
                        {
                            swPrefabId = 1;
                        }
                        else
                        {
                            Debug.LogError("Received unhandled weapon fish with id: " + targetType);
                            // Dequeued here and the loop continues, so the shared removal at the
                            // bottom does not drop a second group.
                            unspawnTarget.RemoveAt(0);
                            continue;
                        }

                        GameObject go = Instantiate(swPref[swPrefabId]);

                        GroupBehavior gb = go.GetComponent<GroupBehavior>();
                        gb.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(gb);
                    }
                }
                else
                {
                    // Other group ids index groupPref at id minus two; for example, group id 5
                    // uses groupPref[3]. An index past the end is logged and the group is skipped.
                    int prefId = unspawnTarget[0].groupId - 2;
                    if (groupPref.Length <= prefId)
                    {
                        Debug.LogError("Skipping generate because group prefab not exist! group index : " + (unspawnTarget[0].groupId - 2));
                        unspawnTarget.RemoveAt(0);
                        continue;
                    }

                    GameObject go = Instantiate(groupPref[unspawnTarget[0].groupId - 2]);
                    GroupBehavior gb = go.GetComponent<GroupBehavior>();

                    gb.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);

                    groupList.Add(gb);

                    // Group id 36 gives index 34. It triggers the entrance for fish type 22, and
                    // RemoveGroup stops the same music when that group goes.
                    if (prefId == 34) // chai shen
                    {
                        if (fishEnteranceHandler != null)
                        {
                            fishEnteranceHandler.HandleFishEnterance(22); // chai shen
                        }
                    }
                }

                // removing the spawned timeout
                unspawnTarget.RemoveAt(0);
            }
        }

        /// <summary>
        /// Registers a newly seated player. Adding to playerDict first matters because the rebuild
        /// loops below read playerDict, so the new seat is included. A player id that is already
        /// present makes Add throw.
        /// </summary>
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
        {
            playerDict.Add(seatInfo.playerId, seatInfo);
            if (seatInfo.playerId == thisPlayerId)
            {
                // The local player in seat 1 or 2 uses the unrotated layout. If the table was
                // rotated before, it is turned back and all guns and panels are rebuilt.
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
                {
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);

                    _bgBehavior.SetPlayerLocator(gunList[seatInfo.seatId - 1].transform.position);

                    if (rotateC) // old player change seat to S1S2
                    {
                        gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                        seatHolder.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                        rotateC = false;

                        // Both maps are emptied and refilled from playerDict. This also drops the
                        // entries added just above before adding them again.
                        gunDict.Clear();
                        userDict.Clear();
                        foreach (UserInfoView uiV in userList)
                        {
                            uiV.Reset(rotateC);
                        }
                        foreach (KeyValuePair<int, SeatInfo> pair in playerDict)
                        {
                            if (pair.Key != seatInfo.playerId)
                            {
                                gunList[pair.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, pair.Value);
                                userList[pair.Value.seatId - 1].InitPlayerInfo(pair.Value, false, rotateC);
                            }
                            else
                            {
                                gunList[pair.Value.seatId - 1].Init(gunInfoList, this, pair.Value);
                                userList[pair.Value.seatId - 1].InitPlayerInfo(pair.Value, true, rotateC);

                                _bgBehavior.SetPlayerLocator(gunList[pair.Value.seatId - 1].transform.position);
                            }
                            gunDict.Add(pair.Value.seatId, gunList[pair.Value.seatId - 1]);
                            userDict.Add(pair.Value.seatId, userList[pair.Value.seatId - 1]);
                        }
                    }
                }
                else // old player change seat to S3S4
                {
                    // Seats 3 and 4 turn the table and seat holder 180 degrees about z. Every
                    // seated player is then rebuilt with rotateC true.
                    gameObject.transform.eulerAngles = new Vector3(0f, 0f, -180f);
                    seatHolder.transform.eulerAngles = new Vector3(0f, 0f, -180f);
                    rotateC = true;

                    gunDict.Clear();
                    userDict.Clear();
                    foreach (UserInfoView uiV in userList)
                    {
                        uiV.Reset(rotateC);
                    }
                    foreach (KeyValuePair<int, SeatInfo> pair in playerDict)
                    {
                        if (pair.Key != seatInfo.playerId)
                        {
                            gunList[pair.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, pair.Value);
                            userList[pair.Value.seatId - 1].InitPlayerInfo(pair.Value, false, rotateC);
                        }
                        else
                        {
                            gunList[pair.Value.seatId - 1].Init(gunInfoList, this, pair.Value);
                            userList[pair.Value.seatId - 1].InitPlayerInfo(pair.Value, true, rotateC);

                            _bgBehavior.SetPlayerLocator(gunList[pair.Value.seatId - 1].transform.position);
                        }
                        gunDict.Add(pair.Value.seatId, gunList[pair.Value.seatId - 1]);
                        userDict.Add(pair.Value.seatId, userList[pair.Value.seatId - 1]);
                    }
                }
            }
            else
            {
                // Another player's seat is added in place, keeping the current orientation.
                gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        public float GetSpawnPosition(int edge)
        {
            // Example: edge 2 returns spawnPoint[2]'s local x, and edge 3 returns its local y.
            return edge % 2 == 0 ? spawnPoint[edge].transform.localPosition.x : spawnPoint[edge].transform.localPosition.y;
        }

        public void CheckNextGun()
        {
            gvc.CheckNextGun();
        }

        /// <summary>
        /// playerId must be in playerDict or the indexer throws; a seat without a gun is ignored.
        /// </summary>
        public void UpdateBetAmount(int playerId, int betAmount)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
            }
        }

        public void UpdatePlayerCredit(int playerId, double credit)
        {
            // Matches on each panel's own playerId rather than the maps, so every panel showing
            // that player is updated.
            foreach (UserInfoView uiv in userList)
            {
                if (uiv.playerId == playerId)
                {
                    uiv.UpdatePlayerCredit(credit, true);
                }
            }
        }

        public int PlayerChangeBetAmount(int changeValue)
        {
            return gvc.PlayerChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            gvc.PlayerChangeWeapon();
        }

        /// <summary>
        /// Starts a fresh round: forgets live fish, disposes the guns' bullets and replaces the
        /// spawn queue with fishList. groupList is not touched here.
        /// </summary>
        public void RoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            ResetDict();
            unspawnTarget = new List<TargetObject>();

            if (fishList != null)
            {
                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }

		/// <summary>
		/// Only queues and re-sorts; nothing spawns until the next UpdateAllGroup reaches the spawn
		/// times.
		/// </summary>
		public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
		{
			if (fishList != null && fishList.Count > 0) {
				unspawnTarget.AddRange(fishList);
				unspawnTarget.Sort(
					(TargetObject a, TargetObject b) => {
						return a.spawnTime.CompareTo(b.spawnTime);
					}
				);
			}
		}

        /// <summary>
        /// Type 22 leaving the area stops the music that its entrance started.
        /// </summary>
        public void NotifyFishExitGameArea(FishBehavior fish)
        {
            if (fish.FishType == 22)
            {
                audioHandler.StopChaiShenBGM();
            }
        }

		/// <summary>
		/// The first fish registered for an id is kept; later ones with the same id are ignored.
		/// </summary>
		public void AddFish(int id, FishBehavior fish) {
			if (fishDict != null) {
                if (!fishDict.ContainsKey(id))
                {
                    fishDict.Add(id, fish);
                }
			}
		}

		/// <summary>
		/// Bullets are disposed only for guns currently in gunDict.
		/// </summary>
		public void ResetDict() {
			fishDict = new Dictionary<int, FishBehavior>();

			if (gunDict != null) {
				foreach (GunView gv in gunDict.Values) {
					gv.DisposeBullet();
				}
			}
		}

		/// <summary>
		/// Groups not in groupList are ignored, so a second call for the same group does nothing.
		/// </summary>
		public void RemoveGroup(GroupBehavior gb) {
			if (groupList.Contains (gb)) {
                if (gb.group.groupId == 36)
                {   // chai shen
                    audioHandler.StopChaiShenBGM();
                }

				groupList.Remove (gb);
				Destroy (gb.gameObject);
			}
		}

		/// <summary>
		/// Ignores updates from players without a seat or gun. For each fish reported dead that is
		/// still in fishDict, it plays the death sound (local player only), runs the death
		/// animation and shows a win indicator at the shooter's gun. The entry is then removed, so
		/// a repeated report for the same id has no effect.
		/// </summary>
		public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList) {
			if (!playerDict.ContainsKey(playerId) || !gunDict.ContainsKey(playerDict[playerId].seatId)) {
				return;
			}
            if (fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0)
            {
            }

			for (int i = 0; i < fishStatusList.Length; i++) {
				// Fish that are still alive, and ids not in fishDict, are skipped.
				if (fishDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList [i].isAlive) {
					if (playerId == thisPlayerId) {
						audioHandler.PlayFishDeath(fishStatusList[i].targetType);
					}

					if (fishDict [fishStatusList [i].targetId] != null) {
						fishDict [fishStatusList [i].targetId].Death (playerId, fishStatusList [i]);

						GunView gv = GetGunView(playerId);
						if(gv != null) 
						{
							bool spawned = winIndicatorHandler.SpawnWinIndicator(fishStatusList[i].payout, fishStatusList[i].targetType, gv.GetWinIndicatorPos());
							if (spawned && playerId == thisPlayerId)
							{
								audioHandler.PlayAudio(AudioHandler.AudioType.WinIndicator);
							}
						}
					}
					// The entry is removed even when the stored reference is null, so a stale
					// entry is cleared.
					fishDict.Remove (fishStatusList [i].targetId);
				}
			}
		}

		/// <summary>
		/// Spawning runs before swimming, so groups that come due this frame also move this frame.
		/// </summary>
		public void UpdateAllGroup(double curGameTime){
			CheckAndSpawnGroup(curGameTime);
			if (groupList != null) {				
				// Timed-out groups are collected first because RemoveGroup changes groupList,
				// which would break the foreach over it.
				List<GroupBehavior> timeoutList = new List<GroupBehavior>();
				foreach (GroupBehavior element in groupList) {
					if (element.SwimGroup(curGameTime)) {
						timeoutList.Add(element);
					}
				}
				while (timeoutList.Count > 0) {
					timeoutList[0].NotifyGroupTimeOut();
					RemoveGroup (timeoutList [0]);
					timeoutList.RemoveAt (0);
				}
			}
		}

		/// <summary>
		/// The null check uses Unity's operator, so destroyed groups are skipped.
		/// </summary>
		public void EndGameGroup() {
			if (groupList != null) {
				foreach (GroupBehavior gb in groupList) {
                    if(gb != null) 
					    gb.SpeedUpGroupPosition ();
				}
			}
		}

		/// <summary>
		/// Empties groupList without destroying the group objects and without touching the spawn
		/// queue.
		/// </summary>
		public void CleanPool() {
            gameArea.ResetType();
            bgBehavior.ChangeBackground();
			groupList.Clear();
        }

		/// <summary>
		/// This and the next three methods forward hit and own-gun events unchanged to the
		/// controller given to Init. Calling them before Init throws, because gvc is still null.
		/// </summary>
		public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId) {
            gvc.UpdateHitedFishes (fishes, weaponType, shootId);
		}

		public void UpdateOwnGunMove(GunMove gunMove) {
			gvc.UpdateOwnGunMove(gunMove);
		}

		public void UpdateOwnGunShoot(GunShoot gunShoot) {
			gvc.UpdateOwnGunShoot(gunShoot);
		}

		public void UpdateOwnGunType(GunTypeChanged gunChanged) {
			gvc.UpdateOwnGunType(gunChanged);
		}

		/// <summary>
		/// Moves are routed by the seat number in the message, not by player id.
		/// </summary>
		public void UpdateAllGunMove(GunMove gunMove) {
			if (gunDict.ContainsKey (gunMove.gunSeatNum)) {
				gunDict [gunMove.gunSeatNum].UpdateThisGunPosition (gunMove);
			}
		}

		/// <summary>
		/// Other players' shots fire on their own gun. The local player's shot goes through
		/// ReceiveOwnGunShoot, which presses that gun's fire button instead.
		/// </summary>
		public void UpdateAllGunShoot(GunShoot gunShoot) {
			if (gunShoot.playerId != thisPlayerId) {
				if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict [gunShoot.playerId].seatId)) {
					gunDict [playerDict [gunShoot.playerId].seatId].ThisGunFireBullet (gunShoot);
				}
			} else {
				ReceiveOwnGunShoot (gunShoot);
			}
		}

		public void UpdateAllGunType(GunTypeChanged gunChanged) {
			if (playerDict.ContainsKey (gunChanged.playerId) && gunDict.ContainsKey (playerDict [gunChanged.playerId].seatId)) {
				gunDict [playerDict [gunChanged.playerId].seatId].UpdateThisGunType (gunChanged);
			}
		}

		public void ReceiveOwnGunShoot(GunShoot gunShoot) {
			if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict [gunShoot.playerId].seatId)) {
				gunDict [playerDict [gunShoot.playerId].seatId].PressFireButton (gunShoot);
			}
		}

		/// <summary>
		/// playerId must be in playerDict or the indexer throws. Returns null when the seat has no
		/// gun.
		/// </summary>
		public GunView GetGunView(int playerId)
        {
			if (gunDict.ContainsKey (playerDict [playerId].seatId)) {
				return gunDict [playerDict [playerId].seatId];
			} else {
				return null;
			}
		}

        /// <summary>
        /// Returns the whole array, including seats nobody occupies.
        /// </summary>
        public GunView[] GetGunViews()
        {
            return gunList;
        }

        public int ThisPlayerId
        {
            get
            {
                return thisPlayerId;
            }
        }

		/// <summary>
		/// Seat ids of 0 or less are ignored, and larger ones must be within the arrays. The views
		/// are cleared before their map entries are removed, and each removal is skipped if the
		/// entry is missing.
		/// </summary>
		public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
        {
            if(seatId <= 0)
            {
                return;
            }
			gunList [seatId - 1].Remove ();
			if (gunDict.ContainsKey (seatId)) {
				gunDict.Remove (seatId);
			}
			userList [seatId - 1].Remove ();
			if (userDict.ContainsKey (seatId)) {
				userDict.Remove (seatId);
			}
            if (playerDict.ContainsKey(playerId))
            {
                playerDict.Remove(playerId);
            }
		}

		/// <summary>
		/// Applies only to guns currently in gunDict.
		/// </summary>
		public void PlayerShootStatus(bool condition) {
			if (gunDict != null) {
				foreach (GunView gv in gunDict.Values) {
					gv.ShootLocked = condition;
				}
			}
		}
        #endregion

        #region Payout
        /// <summary>
        /// Create the payout object for the killed fish
        /// </summary>
        public PayoutGenerateInfo ReturnPayoutText(int playerId, int fishId)
        {
            // fishId is used as the fish type when picking the pooled object. Returns null when no
            // pool matched or the object lacks a PayoutObject; otherwise it also schedules a coin
            // effect at the player's balance bar.
            var payoutObj = payoutObjectHandler.GetPayoutObject(playerId == thisPlayerId, fishId);

            if (payoutObj == null || payoutObj.GetComponent<PayoutObject>() == null)
            {
                return null;
            }

            var gunView = GetGunView(playerId);

            if (gunView != null)
            {
                // The balance-bar position is read now, before the 1.3 second wait.
                StartCoroutine(CoroutinePostPayoutCoinEffect(gunView.GetBalanceBarCoinPos()));
            }

            return new PayoutGenerateInfo(payoutObj.GetComponent<PayoutObject>(), payoutCoinHandler.AcquireCoinObject, payoutCoinHandler.DisposeCoinObject);
        }

        /// <summary>
        /// Waits 1.3 seconds, places a pooled coin at targetPos and plays the coin sound. The
        /// position does not follow the gun if the gun moves in the meantime.
        /// </summary>
        private IEnumerator CoroutinePostPayoutCoinEffect(Vector3 targetPos)
        {
            yield return new WaitForSeconds(1.3f);

            var spawnedPos = balanceBarCoinObjectPool.Acquire();
            spawnedPos.transform.position = targetPos;
            spawnedPos.transform.localScale = Vector3.one;

            audioHandler.PlayAudio(AudioHandler.AudioType.CoinJump);
        }

        /// <summary>
        /// A special win for the local player locks gun control for a full presentation. Other
        /// players get a pooled label with the truncated amount at their gun.
        /// </summary>
        public void HandleSpecialWin(int playerId, TargetObject.TargetInfo deathFishInfo)
        {
            // spawn the special win indicator
            if (thisPlayerId == playerId)
            {
                ExecuteSpecialWinPresentation(deathFishInfo);
            }
            else
            {
                specialWinFeatureHandler.ExecuteNonSelfPresentation(deathFishInfo.targetType, deathFishInfo.payout, GetGunView(playerId).GetWinIndicatorPos());
            }
        }
        #endregion

        private void Update()
        {

        }

        /// <summary>
        /// Gun control is unlocked only when the presenter invokes the callback.
        /// </summary>
        void ExecuteSpecialWinPresentation(TargetObject.TargetInfo deathFishInfo)
        {
            GetGunView(thisPlayerId).isControlLocked = true;

            specialWinFeatureHandler.ExecutePresentation(deathFishInfo.targetType, GetGunView(thisPlayerId).BetValue, deathFishInfo.payout, () =>
            {
                GetGunView(thisPlayerId).isControlLocked = false;
            });
        }

        private void SetupFishEnteranceHandler()
        {
            fishEnteranceHandler.Setup(HandleOnFishEneranceTriggered);
        }

        /// <summary>
        /// Plays the same music for every entrance, whichever fish type triggered it.
        /// </summary>
        private void HandleOnFishEneranceTriggered(int fishType)
        {
            audioHandler.PlayAudio(AudioHandler.AudioType.BGM_ChaiShen);
        }

        private void SetupAudioHandler()
        {
            audioHandler.Setup();
        }

        private void PlayAudio(AudioHandler.AudioType sfxType)
        {
            audioHandler.PlayAudio(sfxType);
        }
    }
}
