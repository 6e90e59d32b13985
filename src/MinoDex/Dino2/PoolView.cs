using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino2
{
	/// <summary>
	/// Scene view of the shared table. Seats players, spawns server-scheduled targets when their
	/// spawn time is reached, routes gun moves and shots by seat, and plays kill and boss payout
	/// effects. Seat ids from the server start at 1 and index gunList, userList and the win-base
	/// arrays at seatId - 1.
	/// </summary>
	public class PoolView : MonoBehaviour
	{
		private bool updateCondition = true;

		public RouteCollection rc;

		// for gun / player info seat
		public GameObject seatHolder;

		// fish holder
		public GameObject fishHolder;

		// payout text prefab
		public GameObject[] payoutTextPrefab;

        // coin drop from table prefab
        public GameObject coinDropPrefab;

        //blood
        public GameObject[] bloodPrefab;

        //Gun List
        [SerializeField]
		public GunView[] gunList;
		
        //User Info List
		[SerializeField]
		public UserInfoView[] userList;		

        // front spawn point
		[Space(10)]
		public GameObject[] spawnPoint;

		[SerializeField]
		GameObject[] groupPref;

		[SerializeField]
		GameObject[] group1Pref;

		[SerializeField]
		GameObject[] swPref;

		[Header("Effect")]

		// Wild Magic Coin Explosive prefab
		public GameObject coinExplosive;

		//coins when gun wins
		public GameObject coin;

		//coins when bosses dies 
		public GameObject coin2;

		// 4 boss specific
		[Header("Trex")]
		public GameObject[] trex;

		public GameObject trexPayoutTextPrefab;

		public GameObject[] trexWinBase;

		[Header("Brachiosaurus")]
		public GameObject[] brachiosaurus;

		public GameObject brachiosaurusPayoutTextPrefab;

		public GameObject[] brachiosaurusWinBase;

		[Header("Triceratop")]
		public GameObject[] triceratop;

		public GameObject triceratopPayoutTextPrefab;

		public GameObject[] triceratopWinBase;

		[Header("Pteranodon")]
		public GameObject[] pteranodon;

		public GameObject pteranodonPayoutTextPrefab;

		public GameObject[] pteranodonWinBase;

		// local reference to Fish Game Controller
		private FishGameController gvc;

		// list of gun info sent from server
		private List<GunInfo> gunInfoList;

		// spawn fish list to store unspawn fish
		private List<TargetObject> unspawnTarget;

		// list of group to control
		private List<GroupBehavior> groupList;

		// list of triceratop group to control
		private List<TriceratopGroupBehavior> triceratopList;

		// list of trex group to control
		private List<TrexGroupBehavior> trexList;

		// list of brachiosaurus group to control
		private List<BrachiosaurusGroupBehavior> brachiosaurusList;

		// list of pteranodon group to control
		private List<PteranodonGroupBehavior> pteranodonList;

		// dictionary of gunView sorted by playerId
		private Dictionary<int, GunView> gunDict;

		// dictionary of UserInfoView sorted by playerId
		public Dictionary<int, UserInfoView> userDict;

		// dictionary of player Info sorted by playerId
		public Dictionary<int, SeatInfo> playerDict;

		// player id flag to recognize current user
		private int thisPlayerId;

		// fish dictionary sorted by fishId
		private Dictionary<int, FishBehavior> fishDict;

		// fish dictionary sorted by fishId
		private Dictionary<int, TriceratopBehavior> triceratopDict;

		// fish dictionary sorted by fishId
		private Dictionary<int, TrexBehavior> trexDict;

		// fish dictionary sorted by fishId
		private Dictionary<int, BrachiosaurusBehavior> brachiosaurusDict;

		// fish dictionary sorted by fishId
		private Dictionary<int, PteranodonBehavior> pteranodonDict;

		private Fish_BackgroundBehavior _bgBehavior;

		private Fish_BackgroundBehavior bgBehavior
		{
			get {
				if (_bgBehavior == null) {
					_bgBehavior = FindObjectOfType<Fish_BackgroundBehavior>();
				}

				return _bgBehavior;
			}
		}

		private Dictionary<int, GameObject> singleGroupPrefs;

		public GameObject autoButton;		

		// rotate condition to check wheter pool is rotated 180 degree
		private bool rotateC = false;

		private bool isSelfSit = false;

		void Start()
		{
			if(autoButton != null)
			{
				autoButton.SetActive(false);
			}
		}

		// common use initializing
		public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
		{
			gvc = gameController;
			unspawnTarget = new List<TargetObject>();
			gunDict = new Dictionary<int, GunView>();
			userDict = new Dictionary<int, UserInfoView>();
			playerDict = new Dictionary<int, SeatInfo>();
			this.gunInfoList = gunInfoList;
			thisPlayerId = playerId;

			singleGroupPrefs = new Dictionary<int, GameObject>();
			for (int i = 0; i < group1Pref.Length; i++) {
				singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
			}

			// initizlie each gun and player info
			if (seatList != null && seatList.Count > 0)
				for (int i = 0; i < seatList.Count; i++)
				{
					gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
					gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
					userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
					userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
					playerDict.Add(seatList[i].playerId, seatList[i]);
				}
			groupList = new List<GroupBehavior>();

			// prepare dictionary for different type of fishes
			triceratopList = new List<TriceratopGroupBehavior>();
			trexList = new List<TrexGroupBehavior>();
			brachiosaurusList = new List<BrachiosaurusGroupBehavior>();
			pteranodonList = new List<PteranodonGroupBehavior>();

			fishDict = new Dictionary<int, FishBehavior>();
			trexDict = new Dictionary<int, TrexBehavior>();
			triceratopDict = new Dictionary<int, TriceratopBehavior>();
			brachiosaurusDict = new Dictionary<int, BrachiosaurusBehavior>();
			pteranodonDict = new Dictionary<int, PteranodonBehavior>();

			if (tempFishList != null && tempFishList.Count > 0)
				SpawnAllFish(tempFishList, curGameTime);
		}

		public GameObject ReturnPayoutText(int seatId)
		{
			return payoutTextPrefab[seatId];
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// SpawnAllFish - Spawn all the fishes at specfic time.
		/// Time to spawn fish is sent from server to each client
		/// Fishes are instantiate at client-end according to the time received from server
		/// Once all the fishes with spawn time less than game time are Instatiated spawnAllFish function is stopped from execution.
		/// PARAM: targetObjectList-A list containing all the objets that are to be spawned
		/// PARAM: curGameTime-spoecific amount of time untill which all the objects are to be spawned.
		/// </summary>

		#endregion
		private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
		{
			unspawnTarget.AddRange(targetObjectList);
			unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
			CheckAndSpawnGroup(curGameTime);
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// CheckAndSpawnGroup - Check and spaw group whenever spawn time of group is less than or equal to current game time
		/// PARAM: currentTime-specific game time
		/// </summary>

		#endregion
		private void CheckAndSpawnGroup(double currentTime)
		{
			// Nothing spawns until the local player has sat in. Targets queued before that wait in
			// unspawnTarget and are released by the first UpdateAllGroup call after SitInSuccess,
			// so the pool is rotated before anything is placed.
			if (!isSelfSit) {
				return;
			}
            //Check in while loop
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
			{
				// determine which type of group to Instantiate based on target type
				int type = unspawnTarget[0].targetInfo[0].targetType;
				// Type ranges: below 100 is a single-fish group looked up by FishType, 101 to 104
				// are the four bosses, above 200 are super-weapon groups. A type of 100, 105 to
				// 200, or 200 itself matches no branch and is dropped without spawning.
				if (type < 100)
				{
					// Throws KeyNotFoundException when no prefab in group1Pref has this FishType.
					// The entry is then never removed, so the same entry fails again on every
					// later update.
					GameObject obj = Instantiate(singleGroupPrefs[type]);
					var gb = obj.GetComponent<GroupBehavior>();
					gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
					groupList.Add(gb);
				}
				else if (type == 101) // brachiosaurus
				{
					string routeId = unspawnTarget[0].pathId;
					// The route index comes from pathId with its first character removed, so a
					// pathId "x3" uses boss object 3. A pathId that is not a prefix character
					// followed by digits makes int.Parse throw.
					int id = int.Parse(routeId.Remove(0, 1));
					var bgb = brachiosaurus[id].GetComponentInChildren<BrachiosaurusGroupBehavior>();
					bgb.SpawnFish(this, unspawnTarget[0], currentTime, rotateC);
					brachiosaurusList.Add(bgb);
				}
				else if (type == 102) // pteranodon
				{
					string routeId = unspawnTarget[0].pathId;
					int id = int.Parse(routeId.Remove(0, 1));
					// Dims the background while the pteranodon is on screen. It is undimmed when
					// the last tracked pteranodon dies or through ResetDimBackground.
					bgBehavior.DimBackground();
					var pgb = pteranodon[id].GetComponentInChildren<PteranodonGroupBehavior>();
					pgb.SpawnFish(this, unspawnTarget[0], currentTime, rotateC);
					pteranodonList.Add(pgb);
				}
				else if (type == 103) // triceratop
				{
					string routeId = unspawnTarget[0].pathId;
					int id = int.Parse(routeId.Remove(0, 1));
					// Only one triceratop route is visible at a time. Every route parent is hidden
					// first, and the chosen one is then spawned.
					for (int i = 0; i < triceratop.Length; i++)
					{
						triceratop[i].transform.parent.gameObject.SetActive(false);
					}
					triceratop[id].transform.parent.gameObject.SetActive(true);
					var tgb = triceratop[id].GetComponentInChildren<TriceratopGroupBehavior>();
					tgb.SpawnFish(this, unspawnTarget[0], currentTime, rotateC);
					triceratopList.Add(tgb);
				}
				else if (type == 104) // trex
				{
					string routeId = unspawnTarget[0].pathId;
					int id = int.Parse(routeId.Remove(0, 1));
					Debug.Log(id);
					var tgb = trex[id].GetComponentInChildren<TrexGroupBehavior>();
					tgb.SpawnFish(this, unspawnTarget[0], currentTime, rotateC);
					trexList.Add(tgb);
				}				
				else if (type > 200) // Collective Super Weapon Fish
				{
					// swPref is indexed by type - 201, so type 201 uses swPref[0]. The same offset
					// picks the looping sound.
					GameObject obj = Instantiate(swPref[type - 201]);
					var gb = obj.GetComponent<GroupBehavior>();
					gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
					groupList.Add(gb);

					FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
					if (fishSfxController != null) {
						fishSfxController.PlaySuperWeaponLoop(type - 201, 1f, 1f);
					}
				}

				// Removed only after a successful spawn, so an exception in any branch leaves the
				// entry at the head of the queue.
				unspawnTarget.RemoveAt(0);
			}
        }
        #region -- [DOC] : Method Documentation with XML Comments

        /// <summary>
        /// SitInSuccess - respons to player when is sit in seat successfully
        /// PARAM: seatInfo - player's seat info
        /// PARAM: playerSeat - player seat id
        /// </summary>

        #endregion
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
		{
			// Throws if this playerId is already registered, for example through Init's seatList
			// or a repeated sit-in message.
			playerDict.Add(seatInfo.playerId, seatInfo);
			if (seatInfo.playerId == thisPlayerId)
			{
				if(autoButton != null)
				{
					autoButton.SetActive(true);
				}
				isSelfSit = true;
				// if the sit-in seat position == user did not dock
				if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
				{
					gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
					gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
					userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
					userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
				}
				else
				{
					// else if player sit on the other side, then rotate the pool 180 degree
					gameObject.transform.eulerAngles = new Vector3(0, 0, -180);
					// The seat holder is rotated along with the pool, and rotateC is handed to
					// every spawn and player info after this point. Groups spawned earlier keep
					// their unrotated placement.
					seatHolder.transform.eulerAngles = new Vector3(0, 0, -180);
					rotateC = true;
					// reinitilize gun and user Info
					gunDict.Clear();
					userDict.Clear();
					foreach (UserInfoView userInfo in userList) {
						userInfo.Reset();
					}
					foreach (KeyValuePair<int, SeatInfo> seatKeyValue in playerDict)
					{
						// if the current element is not equal to player, then set gun and info according to playerSeat sent from server
						if (seatKeyValue.Key != seatInfo.playerId)
						{
							// Other players' guns get the local seatId, not this view, so they are
							// placed relative to the flipped local seat.
							gunList[seatKeyValue.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatKeyValue.Value);
							userList[seatKeyValue.Value.seatId - 1].InitPlayerInfo(seatKeyValue.Value, false, rotateC);
						}
						else
						{
							gunList[seatKeyValue.Value.seatId - 1].Init(gunInfoList, this, seatKeyValue.Value);
							userList[seatKeyValue.Value.seatId - 1].InitPlayerInfo(seatKeyValue.Value, true, rotateC);
						}
						gunDict.Add(seatKeyValue.Value.seatId, gunList[seatKeyValue.Value.seatId - 1]);
						userDict.Add(seatKeyValue.Value.seatId, userList[seatKeyValue.Value.seatId - 1]);
					}
				}
			}
			else
			{
				// if other player sit in, set gun and info according to playerSeat sent from server
				gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
				gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
				userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
				userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
			}

			// The new-player sound plays only when this sit-in is the first entry in playerDict.
			if (playerDict.Count == 1) {
				FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
				if (fishSfxController != null) {
					StartCoroutine(fishSfxController.PlaySfx(fishSfxController.newPlayer.GetAudioClip()));
				}
			}
		}

		/// <summary>
		/// Check demon sfx and VO during player death to allocate correct sfx respectively
		/// PARAM: <paramref name="targetType"/> - Indicate target type to look up correct sfx list
		/// </summary>
		public void CheckVoDeathPrefab(int targetType) {
			FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();

			// Same bands as spawning: 100 to 200 are bosses, 18 to 99 are high pay, 17 and below
			// are normal. Above 200 only stops the super-weapon loop. There is no null check, so a
			// missing FishSfxController throws.
			if (targetType <= 200) {
				// Boss Fish
				if (targetType >= 100) {
					fishSfxController.PlayBossFish(fishSfxController.bossDead.GetAudioClip());
				} else if (targetType > 17) { // High Pay Fish
					fishSfxController.PlayVO(fishSfxController.highPayDead.GetAudioClip());
				} else { // Normal Fish
					fishSfxController.PlayVO(fishSfxController.normalDead.GetAudioClip());
				}
			} else if (targetType > 200) {
				// Wild about life
				fishSfxController.StopSuperWeaponLoop();
			}
		}

		/// <summary>
		/// Check demon sfx and VO during Fish Appear to allocate correct sfx respectively
		/// PARAM: <paramref name="targetType"/> - Indicate target type to look up correct sfx list
		/// </summary>
		public void CheckVoPrefab(int targetType) {
			FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();

			if (targetType <= 200) {
				// Boss Fish
				if (targetType >= 100) {
					fishSfxController.PlayBossFish(fishSfxController.bossAppear.GetAudioClip());
				} else if (targetType > 17) {
					// High Pay Fish
					fishSfxController.PlayVO(fishSfxController.highPayAppear.GetAudioClip());
				} else {
					// Normal Fish
					fishSfxController.PlayVO(fishSfxController.normalAppear.GetAudioClip());
				}
			}
		}

		/// <summary>
		/// Check demon sfx and VO during Fish leave to allocate correct sfx respectively
		/// PARAM: <paramref name="targetType"/> - Indicate target type to look up correct sfx list
		/// </summary>
		public void CheckVoLeavePrefab(int targetType) {
			FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();

			if (targetType <= 200) {
				// Boss Fish
				if (targetType >= 100) {
					fishSfxController.PlayBossFish(fishSfxController.bossLeave.GetAudioClip());
				} else if (targetType > 17) {
					// High Pay Fish
					fishSfxController.PlayVO(fishSfxController.highPayLeave.GetAudioClip());
				} else {
					// Normal Fish
					fishSfxController.PlayVO(fishSfxController.normalLeave.GetAudioClip());
				}
			} else if (targetType > 200) {
				fishSfxController.StopSuperWeaponLoop();
			}
		}

		/// <summary>
		/// Runs as a nested chain: the base pops in, the symbol fades in, the amount counts up, the
		/// symbol flies to the seat's CoinPosition and fades, then the base fades out while ten
		/// coins fly to the player. Unknown players are ignored. The other three boss payouts
		/// follow the same steps with their own prefabs.
		/// </summary>
		public void ShowTrexPayout(double winAmount, int playerId) {
			if (!playerDict.ContainsKey(playerId)) { return; }
			// Converts the 1-based seat to an index into trexWinBase and userList.
			int seatId = playerDict[playerId].seatId - 1;
			var betValue = playerDict[playerId].previosBetValue;
			GameObject payoutText = Instantiate(trexPayoutTextPrefab);
			payoutText.transform.position = new Vector3(0, 0, 0);
			payoutText.transform.localRotation = Quaternion.identity;
			payoutText.SetActive(true);
			Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
			GameObject symbol = payoutText.transform.Find("Symbol").gameObject;
			SpriteRenderer[] symbolsChild = symbol.GetComponentsInChildren<SpriteRenderer>();
			
			trexWinBase[seatId].SetActive(true);
			trexWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);

			//Fade in the base & Scale the base
			LeanTween.value(trexWinBase[seatId], 2, 1, 0.5f)
				.setOnUpdate((float value) => {
					trexWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
				});

			// Fade In symbol and start count animation, score added
			LeanTween.value(symbol, 0, 1, 2f)
				.setOnUpdate((float value) => {
					symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
					foreach (SpriteRenderer child in symbolsChild) {
						child.color = new Color(1, 1, 1, value);
					}
				})
				.setOnComplete(() =>
				{
					float time = 1;
					// When the win is more than 100 times the player's previous bet, the count-up
					// lasts 2 s instead of 1 s. Example: 5,000 on a bet of 40 is 125 times the
					// bet, so it counts for 2 s. The bet is the one held when the payout started.
					if (winAmount / betValue > 100)
					{
						time = 2f;
					}
					int stage = 0;
					LeanTween.value(gameObject, 0, 1, time)
					.setOnUpdate((t) =>
					{
						double amt = winAmount * t;
						// stage lets the text pulse fire only once, when the running amount first
						// crosses 100 times the bet. The text grows to 0.45 over 1 s and then
						// shrinks back to 0.35.
						if (amt / betValue > 100 && stage == 0)
						{
							stage++;
							LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.45f, 0.45f, 0.45f), 1.0f).setOnComplete(() =>
							{
								LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.35f, 0.35f, 0.35f), 1.0f);
							});
						}
						// The format groups thousands with no decimals. Example: 1234567.8 is
						// shown as 1,234,568, and 0 is shown as "0".
						payoutAmtText.text = amt.ToString("###,###,###,##0");
					})
					.setOnComplete(() =>
					{
						Vector2 target = new Vector2(trexWinBase[seatId].transform.Find("CoinPosition").transform.position.x, trexWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
						LeanTween.move(symbol, target, 1.0f).setOnComplete(() =>
						{
							LeanTween.value(symbol, 1, 0, 1.5f)
							.setOnUpdate((float value) => {
								symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
								foreach (SpriteRenderer child in symbolsChild) {
									child.color = new Color(1, 1, 1, value);
								}
							}).setOnComplete(() =>
							{
								Destroy(payoutText);

								LeanTween.value(gameObject, 1, 0, 1.5f)
								.setOnUpdate((t) =>
								{
									trexWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, t);
								}).setOnComplete(() =>
								{
									trexWinBase[seatId].SetActive(false);
									trexWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
								});

								// Each of the ten coins starts 0.1 s after the one before it. Each
								// coin rises to 2 units above the seat's info view and then drops
								// onto it, taking 0.3 s for each leg.
								for (int i = 0; i < 10; i++)
								{
									GameObject tempCoin = Instantiate(coin2);
									tempCoin.transform.localPosition = symbol.transform.position;
									tempCoin.transform.parent = gameObject.transform;
									LeanTween.delayedCall(gameObject, i * 0.1f, () => {
										LeanTween.moveY(tempCoin, (userList[seatId].transform.position.y + 2.0f), 0.3f)
										.setOnComplete(() => {
											LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
											.setOnComplete(() => {
												Destroy(tempCoin);
											});
										});
									});
								}
							});
						});
					});
				});
		}

		public void ShowBrachiosaurusPayout(double winAmount, int playerId) {
			if (!playerDict.ContainsKey(playerId)) { return; }
			int seatId = playerDict[playerId].seatId - 1;
			GameObject payoutText = Instantiate(brachiosaurusPayoutTextPrefab);
			payoutText.transform.position = new Vector3(0, 0, 0);
			payoutText.transform.localRotation = Quaternion.identity;
			payoutText.SetActive(true);
			Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
			GameObject symbol = payoutText.transform.Find("Symbol").gameObject;
			SpriteRenderer[] symbolsChild = symbol.GetComponentsInChildren<SpriteRenderer>();

			brachiosaurusWinBase[seatId].SetActive(true);
			brachiosaurusWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);

			//Fade in the base & Scale the base
			LeanTween.value(brachiosaurusWinBase[seatId], 2, 1, 0.5f)
				.setOnUpdate((float value) => {
					brachiosaurusWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
				});

			var betValue = playerDict[playerId].previosBetValue;
			// Fade In symbol and start count animation, score added
			LeanTween.value(symbol, 0, 1, 2f)
				.setOnUpdate((float value) => {
					symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
					foreach (SpriteRenderer child in symbolsChild) {
						child.color = new Color(1, 1, 1, value);
					}
				})
				.setOnComplete(() =>
				{
					float time = 1;
					if (winAmount / betValue > 100)
					{
						time = 2f;
					}
					int stage = 0;
					LeanTween.value(gameObject, 0, 1, time)
					.setOnUpdate((t) =>
					{
						double amt = winAmount * t;
						if (amt / betValue > 100 && stage == 0)
						{
							stage++;
							LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.45f, 0.45f, 0.45f), 1.0f).setOnComplete(() =>
							{
								LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.35f, 0.35f, 0.35f), 1.0f);
							});
						}
						payoutAmtText.text = amt.ToString("###,###,###,##0");
					})
					.setOnComplete(() =>
					{
						Vector2 target = new Vector2(brachiosaurusWinBase[seatId].transform.Find("CoinPosition").transform.position.x, brachiosaurusWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
						LeanTween.move(symbol, target, 1.0f).setOnComplete(() =>
						{
							LeanTween.value(symbol, 1, 0, 1.5f)
							.setOnUpdate((float value) => {
								symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
								foreach (SpriteRenderer child in symbolsChild) {
									child.color = new Color(1, 1, 1, value);
								}
							}).setOnComplete(() =>
							{
								Destroy(payoutText);

								LeanTween.value(gameObject, 1, 0, 1.5f)
								.setOnUpdate((t) =>
								{
									brachiosaurusWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, t);
								}).setOnComplete(() =>
								{
									brachiosaurusWinBase[seatId].SetActive(false);
									brachiosaurusWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
								});

								for (int i = 0; i < 10; i++)
								{
									GameObject tempCoin = Instantiate(coin2);
									tempCoin.transform.localPosition = symbol.transform.position;
									tempCoin.transform.parent = gameObject.transform;
									LeanTween.delayedCall(gameObject, i * 0.1f, () => {
										LeanTween.moveY(tempCoin, (userList[seatId].transform.position.y + 2.0f), 0.3f)
										.setOnComplete(() => {
											LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
											.setOnComplete(() => {
												Destroy(tempCoin);
											});
										});
									});
								}
							});
						});
					});
				});
		}

		public void ShowPteranodonPayout(double winAmount, int playerId) {
			if (!playerDict.ContainsKey(playerId)) { return; }
			int seatId = playerDict[playerId].seatId - 1;
			GameObject payoutText = Instantiate(pteranodonPayoutTextPrefab);
			payoutText.transform.position = new Vector3(0, 0, 0);
			payoutText.transform.localRotation = Quaternion.identity;
			payoutText.SetActive(true);
			Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
			GameObject symbol = payoutText.transform.Find("Symbol").gameObject;
			SpriteRenderer[] symbolsChild = symbol.GetComponentsInChildren<SpriteRenderer>();

			pteranodonWinBase[seatId].SetActive(true);
			pteranodonWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);

			//Fade in the base & Scale the base
			LeanTween.value(pteranodonWinBase[seatId], 2, 1, 0.5f)
				.setOnUpdate((float value) => {
					pteranodonWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
				});

			var betValue = playerDict[playerId].previosBetValue;
			// Fade In symbol and start count animation, score added
			LeanTween.value(symbol, 0, 1, 2f)
				.setOnUpdate((float value) => {
					symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
					foreach (SpriteRenderer child in symbolsChild) {
						child.color = new Color(1, 1, 1, value);
					}
				})
				.setOnComplete(() =>
				{
					float time = 1;
					if (winAmount / betValue > 100)
					{
						time = 2f;
					}
					int stage = 0;
					LeanTween.value(gameObject, 0, 1, time)
					.setOnUpdate((t) =>
					{
						double amt = winAmount * t;
						if (amt / betValue > 100 && stage == 0)
						{
							stage++;
							LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.45f, 0.45f, 0.45f), 1.0f).setOnComplete(() =>
							{
								LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.35f, 0.35f, 0.35f), 1.0f);
							});
						}
						payoutAmtText.text = amt.ToString("###,###,###,##0");
					})
					.setOnComplete(() =>
					{
						Vector2 target = new Vector2(pteranodonWinBase[seatId].transform.Find("CoinPosition").transform.position.x, pteranodonWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
						LeanTween.move(symbol, target, 1.0f).setOnComplete(() =>
						{
							LeanTween.value(symbol, 1, 0, 1.5f)
							.setOnUpdate((float value) => {
								symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
								foreach (SpriteRenderer child in symbolsChild) {
									child.color = new Color(1, 1, 1, value);
								}
							}).setOnComplete(() =>
							{
								Destroy(payoutText);

								LeanTween.value(gameObject, 1, 0, 1.5f)
								.setOnUpdate((t) =>
								{
									pteranodonWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, t);
								}).setOnComplete(() =>
								{
									pteranodonWinBase[seatId].SetActive(false);
									pteranodonWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
								});

								for (int i = 0; i < 10; i++)
								{
									GameObject tempCoin = Instantiate(coin2);
									tempCoin.transform.localPosition = symbol.transform.position;
									tempCoin.transform.parent = gameObject.transform;
									LeanTween.delayedCall(gameObject, i * 0.1f, () => {
										LeanTween.moveY(tempCoin, (userList[seatId].transform.position.y + 2.0f), 0.3f)
										.setOnComplete(() => {
											LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
											.setOnComplete(() => {
												Destroy(tempCoin);
											});
										});
									});
								}
							});
						});
					});
				});
		}

		public void ShowTriceratopPayout(double winAmount, int playerId) {
			if (!playerDict.ContainsKey(playerId)) { return; }
			int seatId = playerDict[playerId].seatId - 1;
			GameObject payoutText = Instantiate(triceratopPayoutTextPrefab);
			payoutText.transform.position = new Vector3(0, 0, 0);
			payoutText.transform.localRotation = Quaternion.identity;
			payoutText.SetActive(true);
			Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
			GameObject symbol = payoutText.transform.Find("Symbol").gameObject;
			SpriteRenderer[] symbolsChild = symbol.GetComponentsInChildren<SpriteRenderer>();

			triceratopWinBase[seatId].SetActive(true);
			triceratopWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);

			//Fade in the base & Scale the base
			LeanTween.value(triceratopWinBase[seatId], 2, 1, 0.5f)
				.setOnUpdate((float value) => {
					triceratopWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
				});

			var betValue = playerDict[playerId].previosBetValue;
			// Fade In symbol and start count animation, score added
			LeanTween.value(symbol, 0, 1, 2f)
				.setOnUpdate((float value) => {
					symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
					foreach (SpriteRenderer child in symbolsChild) {
						child.color = new Color(1, 1, 1, value);
					}
				})
				.setOnComplete(() =>
				{
					float time = 1;
					if (winAmount / betValue > 100)
					{
						time = 2f;
					}
					int stage = 0;
					LeanTween.value(gameObject, 0, 1, time)
					.setOnUpdate((t) =>
					{
						double amt = winAmount * t;
						if (amt / betValue > 100 && stage == 0)
						{
							stage++;
							LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.45f, 0.45f, 0.45f), 1.0f).setOnComplete(() =>
							{
								LeanTween.scale(payoutAmtText.gameObject, new Vector3(0.35f, 0.35f, 0.35f), 1.0f);
							});
						}
						payoutAmtText.text = amt.ToString("###,###,###,##0");
					})
					.setOnComplete(() =>
					{
						Vector2 target = new Vector2(triceratopWinBase[seatId].transform.Find("CoinPosition").transform.position.x, triceratopWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
						LeanTween.move(symbol, target, 1.0f).setOnComplete(() =>
						{
							LeanTween.value(symbol, 1, 0, 1.5f)
							.setOnUpdate((float value) => {
								symbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
								foreach (SpriteRenderer child in symbolsChild) {
									child.color = new Color(1, 1, 1, value);
								}
							}).setOnComplete(() =>
							{
								Destroy(payoutText);

								LeanTween.value(gameObject, 1, 0, 1.5f)
								.setOnUpdate((t) =>
								{
									triceratopWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, t);
								}).setOnComplete(() =>
								{
									triceratopWinBase[seatId].SetActive(false);
									triceratopWinBase[seatId].GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
								});

								for (int i = 0; i < 10; i++)
								{
									GameObject tempCoin = Instantiate(coin2);
									tempCoin.transform.localPosition = symbol.transform.position;
									tempCoin.transform.parent = gameObject.transform;
									LeanTween.delayedCall(gameObject, i * 0.1f, () => {
										LeanTween.moveY(tempCoin, (userList[seatId].transform.position.y + 2.0f), 0.3f)
										.setOnComplete(() => {
											LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f)
											.setOnComplete(() => {
												Destroy(tempCoin);
											});
										});
									});
								}
							});
						});
					});
				});
		}

		// will used in gun script
		public float GetSpawnPosition(int edge)
		{
			// Even edges return the spawn point's local x and odd edges return its local y.
			// Example: edge 1 gives spawnPoint[1].y.
			return edge % 2 == 0 ? spawnPoint[edge].transform.localPosition.x : spawnPoint[edge].transform.localPosition.y;
		}

		/// <summary>
		/// CheckNextGun - will told gameController next gun's timing
		/// </summary>
		public void CheckNextGun()
		{
			gvc.CheckNextGun();
		}

		/// <summary>
		/// player change bet amount
		/// PARAM: playerId - player Id of the gun which need to change bet amount
		/// PARAM: betAmount - new bet amount passed to the gun view
		/// </summary>
		public void UpdateBetAmount(int playerId, int betAmount)
		{
			// Assumes the player is in playerDict. An unknown playerId throws before the seat
			// check is reached.
			if (gunDict.ContainsKey(playerDict[playerId].seatId))
				gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
		}

		/// <summary>
		/// Update player credit: when game round started, recieve before sitin
		/// PARAM: playerId - player id to get Info move
		/// PARAM: credit - player credit
		/// </summary>
		public void UpdatePlayerCredit(int playerId, double credit)
		{
			foreach (UserInfoView userInfo in userList)
			{
				if (userInfo.playerId == playerId)
				{
					userInfo.UpdatePlayerCredit(credit);
				}
			}
		}

		/// <summary>
		/// update player bet value
		/// PARAM: changeValue - the bet amount changed
		/// </summary>
		public void PlayerChangeBetAmount(int changeValue)
		{
			gvc.PlayerChangeBetAmount(changeValue);
		}

		/// <summary>
		/// update player gun type
		/// </summary>
		public void PlayerChangeWeapon()
		{
			gvc.PlayerChangeWeapon();
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// RoundUpdate would be called when next round has started,
		/// fishNeedCapturedCount, gun's weaponType, gun's bulletCost would be updated,
		/// PARAM: fishList-List of fishes that are to be destroyed in current round
		/// </summary>

		#endregion
		public void RoundUpdate(List<TargetObject> fishList, Game curGame)
		{
			// Clears the target dictionaries and the guns' bullets before the new round's list is
			// queued. Groups already spawned are still in the group lists.
			ResetDict();
			unspawnTarget = new List<TargetObject>();

			if (fishList != null)
				SpawnAllFish(fishList, curGame.curGameTime);
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// ReceiveNextBatchFish is used when server wants to pass fishList to client
		/// PARAM: fishList - List of fishes 
		/// PARAM: curGame - persuading game
		/// </summary>

		#endregion
		public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
		{
			if (fishList != null && fishList.Count > 0)
			{
				// Appends to the pending queue and re-sorts it so CheckAndSpawnGroup's ordered
				// scan still holds. Nothing spawns here; spawning waits for the next
				// UpdateAllGroup.
				unspawnTarget.AddRange(fishList);
				unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
			}
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// AddFish - adds new Fishes to the Fish Dictionary
		/// Each time a fish is instantiated at client end it's Id is sent and the fish is stored in the dictionary for Future use
		/// PARAM: id-Id of thne fish that is to be spawned
		/// PARAM: fish-the fish object to be spawned 
		/// </summary>

		#endregion
		public void AddFish(int id, FishBehavior fish)
		{
			// Duplicate ids are ignored, so the first registered behaviour keeps the id. The null
			// check covers calls made before Init.
			if (fishDict != null)
				if (!fishDict.ContainsKey(id))
					fishDict.Add(id, fish);
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// AddBoss - Adds all four bosses to it's respective dictionary for future use lik death prefab instantiation
		/// if the boss already exist its not instantiated again.
		/// PARAM: id-Id of the new boss fish to be spawned
		/// PARAM: obj-unity object to be spawned 
		/// </summary>

		#endregion
		public void AddBoss(int id, Object obj)
		{
			// Each type check puts the boss into its own dictionary. An object of none of these
			// types is ignored.
			if (trexDict != null && obj is TrexBehavior)
				if (!trexDict.ContainsKey(id))
					trexDict.Add(id, obj as TrexBehavior);
			if (triceratopDict != null && obj is TriceratopBehavior)
				if (!triceratopDict.ContainsKey(id))
					triceratopDict.Add(id, obj as TriceratopBehavior);
            if (pteranodonDict != null && obj is PteranodonBehavior)
                if (!pteranodonDict.ContainsKey(id))
                    pteranodonDict.Add(id, obj as PteranodonBehavior);
            if (brachiosaurusDict != null && obj is BrachiosaurusBehavior)
                if (!brachiosaurusDict.ContainsKey(id))
                    brachiosaurusDict.Add(id, obj as BrachiosaurusBehavior);
        }

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// ResetDict -Reset all the dictionaries and clear the Instantiated objects
		/// This method is called while changing the matrix/Round.
		/// </summary>

		#endregion
		public void ResetDict()
		{
			fishDict = new Dictionary<int, FishBehavior>();
			trexDict = new Dictionary<int, TrexBehavior>();
			triceratopDict = new Dictionary<int, TriceratopBehavior>();
            pteranodonDict = new Dictionary<int, PteranodonBehavior>();
            brachiosaurusDict = new Dictionary<int, BrachiosaurusBehavior>();
            if (gunDict != null)
            {
                //Dispose Bullet
                foreach(GunView gun in gunDict.Values)
                {
                    gun.DisposeBullet();
                }
            }
        }

		// currently use in group file
		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// RemoveGroup -Remove group from the Dictionary once all the groups of fish are captured
		/// This method is called when a complete group of fish is destroyed or killed.
		/// PARAM: gb-The group  of fish to be removed from the Dictionary along with Fishes
		/// </summary>

		#endregion
		public void RemoveGroup(GroupBehavior gb)
		{
			if (groupList.Contains(gb))
			{
				// stop superweapon loop sfx if spawned and killed
				if (gb.group.targetInfo[0].targetType > 200)
				{
					FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
					fishSfxController.StopSuperWeaponLoop();
				}
					
				groupList.Remove(gb);
				// Only groups tracked in groupList are destroyed, so a second call for the same
				// group does nothing.
				Destroy(gb.gameObject);
			}
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// RemoveBossGroup - Remove the one Boss fish from the Boss Dictionary that the user has captured and show the payout similar to slot.
		/// PARAM: obj- Boss fish to be removed from the Dictionary along with Fishes.
		/// </summary>

		#endregion
		public void RemoveBossGroup(Object obj)
		{
			// The as-casts return null for other types, so each Contains checks one boss list.
			// Only the first match is removed.
			if (trexList.Contains(obj as TrexGroupBehavior))
				trexList.Remove(obj as TrexGroupBehavior);
			else if (brachiosaurusList.Contains(obj as BrachiosaurusGroupBehavior))
				brachiosaurusList.Remove(obj as BrachiosaurusGroupBehavior);
            else if (pteranodonList.Contains(obj as PteranodonGroupBehavior))
                pteranodonList.Remove(obj as PteranodonGroupBehavior);
            else if (triceratopList.Contains(obj as TriceratopGroupBehavior))
                triceratopList.Remove(obj as TriceratopGroupBehavior);
        }

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// OnFishStatusUpdate is called when death prefabs has to be instatntiated and removes the single fish groups(s)' Object from dictionary
		/// PARAM: playerId-Player Id of the payout payer
		/// PARAM: weaponId-
		/// PARAM: credit-Amount Money credited to the user(player)
		/// PARAM: fishStatusList-it has all the information about the user and the fish(targetId)
		/// </summary>

		#endregion
		public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
		{
			// playerId must already be seated. An unknown player throws here, and a player without
			// a gun is ignored.
			if (!gunDict.ContainsKey(playerDict[playerId].seatId)) { return; }
			
			// For other players' weapon 3, the lightning effect is aimed at the first status
			// entry. An empty status list throws here.
			if (playerId != thisPlayerId && weaponId == 3)
				gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);

			for (int i = 0; i < fishStatusList.Length; i++)
			{
				if (fishDict.ContainsKey(fishStatusList[i].targetId))
					// Check if the fish is dead
					if (!fishStatusList[i].isAlive)
					{
						FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
						// The kill sound plays only for the local player's own kills. The death
						// animation plays for everyone.
						if (fishSfxController != null && playerId == thisPlayerId && fishDict[fishStatusList[i].targetId].deathSfx != null) {
							fishSfxController.PlayFish(fishDict[fishStatusList[i].targetId].deathSfx);
						}

						if (fishDict[fishStatusList[i].targetId] != null)
							fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);

						// Removed even when the stored behaviour has been destroyed, so a repeated
						// death status for the same id is ignored.
						fishDict.Remove(fishStatusList[i].targetId);
					}

				// add in boss changes
				if (trexDict.ContainsKey(fishStatusList[i].targetId))
					if (!fishStatusList[i].isAlive)
					{
						FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
						if (fishSfxController != null && playerId == thisPlayerId) {
							fishSfxController.PlaySfxAudio(trexDict[fishStatusList[i].targetId].killedSfx);
						}

						if (trexDict[fishStatusList[i].targetId] != null)
							trexDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
						trexDict.Remove(fishStatusList[i].targetId);
					}

				if (triceratopDict.ContainsKey(fishStatusList[i].targetId))
					if (!fishStatusList[i].isAlive)
					{
						FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
						if (fishSfxController != null && playerId == thisPlayerId) {
							fishSfxController.PlaySfxAudio(triceratopDict[fishStatusList[i].targetId].killedSfx);
						}

						if (triceratopDict[fishStatusList[i].targetId] != null)
							triceratopDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
						triceratopDict.Remove(fishStatusList[i].targetId);
						// When one triceratop dies, every triceratop still tracked runs away.
						foreach (TriceratopBehavior triceratopBehavior in triceratopDict.Values)
						{
							triceratopBehavior.RunAway();
						}
					}

				if (pteranodonDict.ContainsKey(fishStatusList[i].targetId))
				{
					if (!fishStatusList[i].isAlive)
					{
						FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
						if (fishSfxController != null && playerId == thisPlayerId) {
							fishSfxController.PlaySfxAudio(pteranodonDict[fishStatusList[i].targetId].killedSfx);
						}

						if (pteranodonDict[fishStatusList[i].targetId] != null)
							pteranodonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);

						pteranodonDict.Remove(fishStatusList[i].targetId);

						// The last pteranodon has gone, so the dim set at spawn is undone and the
						// boss track is told to stop. This path has no null check on
						// fishSfxController.
						if (pteranodonDict.Count == 0)
						{
							bgBehavior.ResetDim();
							fishSfxController.PlayBossFish(null, true);
						}
					}
				}

				if (brachiosaurusDict.ContainsKey(fishStatusList[i].targetId))
					if (!fishStatusList[i].isAlive)
					{
						FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
						if (fishSfxController != null && playerId == thisPlayerId) {
							fishSfxController.PlaySfxAudio(brachiosaurusDict[fishStatusList[i].targetId].killedSfx);
						}

						if (brachiosaurusDict[fishStatusList[i].targetId] != null)
							brachiosaurusDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);

						brachiosaurusDict.Remove(fishStatusList[i].targetId);
					}
			}
        }

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// UpdateAllGroup - Update all the groups's(single fishes/boss's) position
		/// </summary>

		#endregion
		public void UpdateAllGroup(double curGameTime)
		{
			CheckAndSpawnGroup(curGameTime);
			if (groupList != null)
			{
				// SwimGroup returns true when a group has finished. Finished groups are collected
				// first and removed afterwards because RemoveGroup changes groupList during
				// enumeration.
				List<GroupBehavior> removeQueue = new List<GroupBehavior>();
				foreach (GroupBehavior gb in groupList)
				{
					if (gb.SwimGroup(curGameTime))
					{
						removeQueue.Add(gb);
					}
				}

				while (removeQueue.Count > 0)
				{
					RemoveGroup(removeQueue[0]);
					removeQueue.RemoveAt(0);
				}
			}

			// Boss lists are copied with ToArray because SwimGroup may call RemoveBossGroup and
			// shrink the list while it is being looped.
			if (brachiosaurusList != null)
				foreach (BrachiosaurusGroupBehavior bgb in brachiosaurusList.ToArray())
					bgb.SwimGroup(curGameTime);

			if (triceratopList != null)
				foreach (TriceratopGroupBehavior tgb in triceratopList.ToArray())
					tgb.SwimGroup(curGameTime);

			if (pteranodonList != null)
				foreach (PteranodonGroupBehavior pgb in pteranodonList.ToArray())
					pgb.SwimGroup(curGameTime);

			if (trexList != null)
				foreach (TrexGroupBehavior tgb in trexList.ToArray())
					tgb.SwimGroup(curGameTime);
		}

		public void ResetDimBackground()
		{
			if (pteranodonDict.Count == 0)
			{
				bgBehavior.ResetDim();
			}
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// EndGameGroup - Fishes or boss's speed up,  and reset all the guns
		/// </summary>

		#endregion
		public void EndGameGroup()
		{
			if (groupList != null)
				foreach (GroupBehavior gb in groupList)
					if (gb != null)
						gb.SpeedUpGroupPosition();

			if (trexList != null)
				foreach (TrexGroupBehavior tgb in trexList.ToArray())
					if (tgb != null)
						tgb.SpeedUpGroupPosition();
			if (pteranodonList != null)
				foreach (PteranodonGroupBehavior pgb in pteranodonList.ToArray())
					if (pgb != null)
						pgb.SpeedUpGroupPosition();
			if (brachiosaurusList != null)
				foreach (BrachiosaurusGroupBehavior bgb in brachiosaurusList.ToArray())
					if (bgb != null)
						bgb.SpeedUpGroupPosition();
			if (triceratopList != null)
				foreach (TriceratopGroupBehavior tgb in triceratopList.ToArray())
					if (tgb != null)
						tgb.SpeedUpGroupPosition();

			// Every gun slot is reset, seated or not.
			for (int i = 0; i < gunList.Length; i++)
			{
				gunList[i].ResetAllSelected();
			}
		}

		#region -- [DOC] : Method Documentation with XML Comments

		/// <summary>
		/// CleanPool - Reset the Pool for next match
		/// </summary>

		#endregion
		public void CleanPool()
		{
			Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
			gameArea.ResetType();
            bgBehavior.ChangeBackground();
            // Only the lists are cleared here. The boss scene objects and the target dictionaries
            // are left as they are.
            groupList.Clear();
            triceratopList.Clear();
            trexList.Clear();
            pteranodonList.Clear();
            brachiosaurusList.Clear();
        }

        // currently used in GunController.cs
        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            gvc.UpdateHitedFishes(fishes, weaponType, shootId);
        }

        // update own gun move, body and barrel rotation
        public void UpdateOwnGunMove(GunMove gunMove) {
            gvc.UpdateOwnGunMove(gunMove);
        }

        // update own gun shoot
        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
            gvc.UpdateOwnGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            gvc.UpdateOwnGunType(gunChanged);
        }

        // update other's gun rotation
        public void UpdateAllGunMove(GunMove gunMove)
        {
            if (gunDict.ContainsKey(gunMove.gunSeatNum))
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
        }

        // other's gun shoot
        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // Shots from other players are fired on their gun. The local player's own shot comes
            // back from the server and is sent on to PressFireButton.
            if (gunShoot.playerId != thisPlayerId)
            {
                if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                    gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet(gunShoot);
            }
            else
            {
                ReceiveOwnGunShoot(gunShoot);
            }
        }

        public void UpdateLightningLock(int value)
        {
            if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId))
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
        }

        // receive own gun shoot
        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
        }

        // get gun view of the given player
        public GunView GetGunView(int playerId)
        {
            // Throws for a playerId that is not in playerDict. Otherwise it returns null when the
            // seat has no gun.
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
                return gunDict[playerDict[playerId].seatId];
            else
                return null;
        }

        public int ThisPlayerId
        {
            get { return thisPlayerId; }
        }

        public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
        {
            //除くため
            if (seatId <= 0) { return; }
            //Gun
            gunList[seatId - 1].Remove();
            if (gunDict.ContainsKey(seatId))
            {
                gunDict.Remove(seatId);
            }


            //UserInfo
            userList[seatId - 1].Remove();
            if (userDict.ContainsKey(seatId))
            {
                userDict.Remove(seatId);
            }

            //Player
            if (playerDict.ContainsKey(playerId))
            {
                playerDict.Remove(playerId);
            }

        }

        public void PlayerShootStatus(bool condition)
        {
            if (gunDict != null)
                foreach (GunView gunView in gunDict.Values)
                    gunView.ShootLocked = condition;
        }

		public GameObject GetBloodPrefab() {
			// Random.Range with int bounds excludes the maximum, so every prefab in bloodPrefab
			// can be picked. An empty array throws.
			return bloodPrefab[Random.Range(0, bloodPrefab.Length)];
		}
	}
}
