/*
 * Drives the shared fish pool of a multi-seat shooting table. It keeps a queue of incoming targets
 * sorted by spawn time and turns each due entry into an instantiated group prefab or a boss object
 * taken from the boss arrays. It also keeps lookups from target id to live fish, and from seat or
 * player id to gun and info views. Init runs first; after that, UpdateAllGroup is called
 * repeatedly to spawn what is due and advance every group, while ReceiveNextBatchFish and
 * RoundUpdate refill or replace the queue. The Add methods register targets by id, and
 * OnFishStatusUpdate and the On...Death handlers consume those entries, dropping each id once its
 * death starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using MinoDex.Fish4;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
	/// <summary>
	/// gunList and userList are parallel arrays indexed by seatId minus one, so seat 1 uses element
	/// 0. Both must hold an element for every seat id that incoming SeatInfo can carry.
	/// </summary>
	public class PoolView : MonoBehaviour
	{
		public RouteCollection rc;

		public GameObject seatHolder;
		public GameObject fishHolder;
		/// <summary>
		/// Element 0 serves the local player and element 1 every other player, as chosen by
		/// ReturnPayoutText.
		/// </summary>
		public GameObject[] payoutTextPrefab;

		[SerializeField]
		public GunView[] gunList;
		[SerializeField]
		public UserInfoView[] userList;

		/// <summary>
		/// Read by GetSpawnPosition, where an even index yields the point's local x and an odd
		/// index its local y.
		/// </summary>
		[Space(10)]
		public GameObject[] spawnPoint;
		/// <summary>
		/// Multi-fish group prefabs picked by groupId in CheckAndSpawnGroup: ids below 10 use
		/// groupId minus 2, ids of 10 and above use groupId minus 3.
		/// </summary>
		[SerializeField]
		private GameObject[] groupPref;
		/// <summary>
		/// Single-fish prefabs. Init keys each one by the FishType of the FishBehavior found in its
		/// children, so every prefab needs one and no two may share a type.
		/// </summary>
		[SerializeField]
		private GameObject[] group1Pref;
		/// <summary>
		/// Indexed by target type minus 203 in the type-over-200 branch, so type 203 maps to
		/// element 0.
		/// </summary>
		[SerializeField]
		private GameObject[] swPref;

		private List<GunInfo> gunInfoList = new List<GunInfo>();
		/// <summary>
		/// Pending targets kept sorted by ascending spawnTime; CheckAndSpawnGroup only ever
		/// consumes from the front.
		/// </summary>
		private List<TargetObject> unspawnTarget = new List<TargetObject>();
		/// <summary>
		/// Live groups advanced by UpdateAllGroup. Only groupList entries are destroyed on removal;
		/// boss groups come from the boss arrays without instantiation and are just dropped from
		/// their lists.
		/// </summary>
		private List<GroupBehavior> groupList = new List<GroupBehavior>();
		private List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior>();
		private List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior>();
		private List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior>();
		private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior>();
		private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior>();

		/// <summary>
		/// Views keyed by seatId, while playerDict maps playerId to its SeatInfo; most player
		/// lookups go from playerId to seatId to view through both.
		/// </summary>
		private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
		public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
		public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
		/// <summary>
		/// Live targets keyed by target id. An id leaves its dictionary once its death or special
		/// effect starts, so later status messages for it are ignored.
		/// </summary>
		private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
		private Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior>();
		private Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
		private Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior>();
		private Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();
		private Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior>();
		private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

		private FishGameController gvc;
		/// <summary>
		/// The local player's id, compared against incoming player ids to choose local-only sounds,
		/// payout prefabs and the own-shot path.
		/// </summary>
		private int thisPlayerId;

		/// <summary>
		/// Fish waiting for the delayed special-weapon finish in OnFishStatusUpdate. Both special
		/// branches fill it, and it is cleared when the 5 second callback runs SpecialDie on them.
		/// </summary>
		public List<FishBehavior> lightningFishList = new List<FishBehavior>();

		private Fish_BackgroundBehavior _bgBehavior;
		/// <summary>
		/// Looked up in the scene on first use and cached. A destroyed cached object compares equal
		/// to null in Unity, so the search then runs again.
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

		public Fish_GameAreaBehavior gameArea;
		public FishSfxController sfxController;
		public GameObject[] specialMessage;
		/// <summary>
		/// Shows banner i for 1.4 seconds, with the delayed hide tied to the banner object through
		/// LeanTween. A null slot is skipped, and an index beyond the array throws.
		/// CheckAndSpawnGroup uses slots 0 to 2 for special types 10 to 12 and slot 3 for the
		/// type-over-200 branch.
		/// </summary>
		public void EnableSpecialMessage(int i)
		{
			if (specialMessage[i] != null)
			{
				specialMessage[i].SetActive(true);
				LeanTween.delayedCall(specialMessage[i], 1.4f,
						()=>{
							specialMessage[i].SetActive(false);
						});
			}
		}

		/// <summary>
		/// Must run before other calls, since it sets the controller reference, the local player id
		/// and the single-fish prefab map. It resets the seat mappings and the spawn queue, but
		/// group lists and target dictionaries are left as they are.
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

			//clear seat first
			for(int i = 0; i < gunList.Length; i++)
			{
				// Clears every seat view first so no seat from an earlier table remains; userList
				// must be at least as long as gunList.
				gunList[i].Remove();
				userList[i].Remove();
			}

			//seat dictionary
			Dictionary<int, SeatInfo> seatDict = new Dictionary<int, SeatInfo>();
			// Building this map with Add means two seats sharing a seatId throw ArgumentException.
			for (int i = 0; seatList != null && i < seatList.Count; i++)
			{
				seatDict.Add(seatList[i].seatId, seatList[i]);
			}

			singleGroupPrefs = new Dictionary<int, GameObject>();
			for (int i = 0; i < group1Pref.Length; i++)
			{
				singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
			}

			if (seatList != null && seatList.Count > 0)
			{
				for (int i = 0; i < seatList.Count; i++)
				{
					// Seats are 1-based, so seatId 3 uses gunList[2] and userList[2]. Every seat
					// here gets -1 and a false flag, whereas SitInSuccess passes this view or a
					// seat id to the gun and true for the local player's info view.
					gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
					gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
					userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
					userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
					// A playerId repeated in seatList throws ArgumentException here.
					playerDict.Add(seatList[i].playerId, seatList[i]);
				}
			}

			if (tempFishList != null && tempFishList.Count > 0)
			{
				// Targets whose spawnTime is at or before curGameTime spawn at once; the rest stay
				// queued for UpdateAllGroup.
				SpawnAllFish(tempFishList, curGameTime);
			}
		}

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
		/// Appends to whatever is already queued, re-sorts the whole queue by spawnTime and spawns
		/// everything already due. List.Sort is not stable, so targets with equal spawnTime may
		/// spawn in any order.
		/// </summary>
		private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
		{
			unspawnTarget.AddRange(targetObjectList);
			unspawnTarget.Sort(delegate (TargetObject a, TargetObject b)
			{
				return a.spawnTime.CompareTo(b.spawnTime);
			});

			CheckAndSpawnGroup(curGameTime);
		}

		/// <summary>
		/// Drains the front of the sorted queue while its spawnTime is at or before currentTime.
		/// For example, with queued times 5, 8 and 12 and currentTime 8, the first two spawn and 12
		/// waits. sustainTime becomes the stunTime of boss and type-over-200 spawns and is 0 on the
		/// Init and round paths.
		/// </summary>
		private void CheckAndSpawnGroup(double currentTime, double sustainTime = 0d)
		{
			while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
			{
				// groupId 1 means a single target read from targetInfo[0]; any other id names a
				// multi-fish group prefab.
				if (unspawnTarget[0].groupId == 1)
				{
					int fishType = unspawnTarget[0].targetInfo[0].targetType;
					// Types below 100 instantiate the prefab mapped in Init, which throws
					// KeyNotFoundException for an unmapped type. Their stunTime comes from the
					// target itself, which EnableStunEffect may have set while it was queued.
					if (fishType < 100)//single fish
					{
						GameObject go = Instantiate(singleGroupPrefs[fishType]);
						GroupBehavior gb = go.GetComponent<GroupBehavior>();
						gb.stunTime = unspawnTarget[0].targetInfo[0].stunTime;

						switch (unspawnTarget[0].targetInfo[0].specialType)
						{
							case (10): //red special
								EnableSpecialMessage(0);
								break;
							case (11)://gray special
								EnableSpecialMessage(1);
								break;
							case (12)://ice special
								EnableSpecialMessage(2);
								break;
							default:
								break;
						}

						// rotateC is passed so the group follows the current table orientation.
						gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
						groupList.Add(gb);
					}
					else if (fishType == 101 || fishType == 301)//crab
					{
						string pId = unspawnTarget[0].pathId;
						// The first character of pathId is dropped and the rest parsed as a
						// 1-based index into the boss array, so a path whose remainder is 2
						// selects crab[1]; a non-numeric remainder makes int.Parse throw. The boss
						// object is reused from the array, not instantiated.
						int pathId = int.Parse((pId.Remove(0, 1)));
						CrabGroupBehavior cb = crab[pathId - 1].GetComponentInChildren<CrabGroupBehavior>();
						cb.SpawnCrab(this, unspawnTarget[0], currentTime);
						// Unlike single fish, bosses get stunTime after spawning, and from the
						// caller's sustainTime rather than from the target.
						cb.stunTime = sustainTime;
						crabGroupList.Add(cb);
					}
					else if (fishType == 102 || fishType == 302)//dragon
					{
						string pId = unspawnTarget[0].pathId;
						int pathId = int.Parse((pId.Remove(0, 1)));
						DragonGroupBehavior db = dragon[pathId - 1].GetComponentInChildren<DragonGroupBehavior>();
						db.SpawnDragon(this, unspawnTarget[0], currentTime);
						db.stunTime = sustainTime;
						dragonGroupList.Add(db);
					}
					else if (fishType == 103 || fishType == 303)//bulbfish
					{
						string pId = unspawnTarget[0].pathId;
						int pathId = int.Parse((pId.Remove(0, 1)));
						BulbFishGroupBehavior bfb = bulbFish[pathId - 1].GetComponentInChildren<BulbFishGroupBehavior>();
						bfb.SpawnBulbFish(this, unspawnTarget[0], currentTime);
						bfb.stunTime = sustainTime;
						bulbFishGroupList.Add(bfb);
					}
					else if (fishType == 104 || fishType == 304)//crocodile
					{
						string pId = unspawnTarget[0].pathId;
						int pathId = int.Parse((pId.Remove(0, 1)));
						// The crocodile component is read from the array object itself, while the
						// other bosses search its children.
						CrocodileGroupBehavior cb = crocodile[pathId - 1].GetComponent<CrocodileGroupBehavior>();
						cb.SpawnCrocodile(this, unspawnTarget[0], currentTime);
						cb.stunTime = sustainTime;
						crocodileGroupList.Add(cb);
					}
					else if (fishType > 200)//Super Weapon
					{
                        // Types 301 to 304 are caught by the boss branches above, so only the
                        // remaining types over 200 reach here; for example, type 203 uses
                        // swPref[0] and type 205 uses swPref[2].
                        EnableSpecialMessage(3);
						GameObject go = Instantiate(swPref[fishType - 203]);
						GroupBehavior gb = go.GetComponent<GroupBehavior>();
						gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
						gb.stunTime = sustainTime;
						groupList.Add(gb);

					}

					// Only types 101, 103, 104 and 105 make every gun drop its current selection;
					// other types leave selections unchanged.
					if (fishType == 105 || fishType == 104 || fishType == 103 || fishType == 101)
					{
						for (int i = 0; i < gunList.Length; i++)
						{
							//boss spawned, unselect the selected target
							gunList[i].CheckAndResetDragonSelected();
						}
					}
				}
				else
				{
					// Example: groupId 2 instantiates groupPref[0], groupId 9 groupPref[7], and
					// groupId 12 groupPref[9].
					if (unspawnTarget[0].groupId >= 10)
					{
						GameObject go = Instantiate(groupPref[unspawnTarget[0].groupId - 3]);
						GroupBehavior gb = go.GetComponent<GroupBehavior>();
						gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
						groupList.Add(gb);
					}
					else
					{
						GameObject go = Instantiate(groupPref[unspawnTarget[0].groupId - 2]);
						GroupBehavior gb = go.GetComponent<GroupBehavior>();
						gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
						groupList.Add(gb);
					}

				}
				// The entry is removed only after its spawn completes, so if anything above
				// throws, it stays at the front and the next call tries it again.
				unspawnTarget.RemoveAt(0);
			}
		}

		/// <summary>
		/// Registers a newly seated player. Adding to playerDict first lets the rotation branch
		/// rebuild every seat, the new one included, from playerDict. A duplicate playerId throws.
		/// </summary>
		public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
		{
			playerDict.Add(seatInfo.playerId, seatInfo);
			if (seatInfo.playerId == thisPlayerId)
			{
				// When the local player takes seat 1 or 2, the table keeps its orientation and
				// only that seat is set up, with this view passed to the gun and the local flag
				// set.
				if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
				{
					gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
					gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
					userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
					userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
				}//seat 3 - 8
				else
				{
					// Any other seat turns this view and the seat holder by 180 degrees and sets
					// rotateC, which later spawns and info views receive. All mappings are then
					// rebuilt from playerDict, so every seated player is re-initialised under the
					// new orientation.
					gameObject.transform.eulerAngles = new Vector3(0f, 0f, -180f);
					seatHolder.transform.eulerAngles = new Vector3(0f, 0f, -180f);
					rotateC = true;
					gunDict.Clear();
					userDict.Clear();
					foreach (UserInfoView userInfo in userList)
					{
						userInfo.Reset();
					}
					foreach(var d in playerDict)
					{
						if(d.Key != seatInfo.playerId)
						{
							// Other players' guns receive the local player's seat id; the local
							// gun receives this view instead.
							gunList[d.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, d.Value);
							userList[d.Value.seatId - 1].InitPlayerInfo(d.Value, false, rotateC);
						}
						else
						{
							gunList[d.Value.seatId - 1].Init(gunInfoList, this, d.Value);
							userList[d.Value.seatId - 1].InitPlayerInfo(d.Value, true, rotateC);
						}
						gunDict.Add(d.Value.seatId, gunList[d.Value.seatId - 1]);
						userDict.Add(d.Value.seatId, userList[d.Value.seatId - 1]);
					}
				}
			}
			else
			{
				// Another player sitting sets up only that one seat, using the current rotateC.
				gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
				gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
				userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
				userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
			}
		}

		public void ShowTacoPayout(double winAmount, int playerId)
		{
		}

		public void ShowCrabPayout(double winAmount, int playerId)
		{
			if (!playerDict.ContainsKey(playerId))
			{
				return;
			}
		}

		public void ShowBulbFishPayout(double winAmount, int playerId)
		{
			if (!playerDict.ContainsKey(playerId))
			{
				return;
			}
		}


		public void ShowCrocodilePayout(double winAmount, int playerId)
		{
			if (!playerDict.ContainsKey(playerId))
			{
				return;
			}
		}

		public void ShowDragonPayout(double winAmount, int playerId)
		{
			if (!playerDict.ContainsKey(playerId))
			{
				return;
			}
		}

		/// <summary>
		/// Example: edge 2 returns spawnPoint[2]'s local x, and edge 3 returns spawnPoint[3]'s
		/// local y.
		/// </summary>
		public float GetSpawnPosition(int edge)
		{
			return (edge % 2 == 0) ? spawnPoint[edge].transform.localPosition.x : spawnPoint[edge].transform.localPosition.y;
		}

		public void CheckNextGun()
		{
			gvc.CheckNextGun();
		}

		public void UpdateBetAmount(int playerId, int betAmount)
		{
			// playerId must already be in playerDict, or the indexer throws KeyNotFoundException;
			// a seat without a gun view is skipped.
			if (gunDict.ContainsKey(playerDict[playerId].seatId))
			{
				gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
			}
		}

		/// <summary>
		/// Matches by the playerId held on each info view rather than through userDict, so every
		/// view carrying that id is updated.
		/// </summary>
		public void UpdatePlayerCredit(int playerId, double credit)
		{
			foreach (UserInfoView u in userList)
			{
				if (u.playerId == playerId)
				{
					u.UpdatePlayerCredit(credit);
				}
			}
		}

		public void PlayerChangeBetAmount(int changeValue)
		{
			gvc.PlayerChangeBetAmount(changeValue);
		}

		public void PlayerChangeWeapon()
		{
			gvc.PlayerChangeWeapon();
		}

		/// <summary>
		/// Drops all target lookups and pending targets and disposes the bullets of seated guns. It
		/// then queues and spawns the new round's list against curGame.curGameTime, so curGame must
		/// be set whenever fishList is given. A null list leaves the queue empty.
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
		/// Only merges and re-sorts the queue; nothing spawns until UpdateAllGroup next calls
		/// CheckAndSpawnGroup.
		/// </summary>
		public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
		{
			if (fishList != null && fishList.Count > 0)
			{
				unspawnTarget.AddRange(fishList);
				unspawnTarget.Sort(delegate (TargetObject a, TargetObject b)
				{
					return a.spawnTime.CompareTo(b.spawnTime);
				});
			}
		}
		
		#region dict methods

		/// <summary>
		/// The first registration for an id wins; later adds with the same id are ignored rather
		/// than throwing.
		/// </summary>
		public void AddFish(int id, FishBehavior fish)
		{
			if (fishDict != null && !fishDict.ContainsKey(id))
			{
				fishDict.Add(id, fish);
			}
		}

		public void AddDragon(int id, DragonBehavior db)
		{
			if (dragonDict != null && !dragonDict.ContainsKey(id))
			{
				dragonDict.Add(id, db);
			}
		}

		public void AddCrab(int id, CrabBehavior cb)
		{
			if (crabDict != null && !crabDict.ContainsKey(id))
			{
				crabDict.Add(id, cb);
			}
		}

		public void AddTaco(int id, TacoBehavior tb)
		{
			if (tacoDict != null && !tacoDict.ContainsKey(id))
			{
				tacoDict.Add(id, tb);
			}
		}

		public void AddBulbFish(int id, BulbFishBehavior tb)
		{
			if (bulbFishDict != null && !bulbFishDict.ContainsKey(id))
			{
				bulbFishDict.Add(id, tb);
			}
		}

		public void AddCrocodile(int id, CrocodileBehavior tb)
		{
			if (crocodileDict != null && !crocodileDict.ContainsKey(id))
			{
				crocodileDict.Add(id, tb);
			}
		}

		/// <summary>
		/// Replaces the lookups with empty ones without touching the objects they held, so those
		/// objects no longer receive status or death calls from this view.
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
		/// Death runs before removal and a missing id is ignored, so a repeated death message for
		/// the same target has no effect. The last argument tells Death whether the local player
		/// made the kill.
		/// </summary>
		public void OnDragonDeath(int playerId, TargetObject.TargetInfo deathInfo)
		{
			if (dragonDict.ContainsKey(deathInfo.targetId))
			{
				dragonDict[deathInfo.targetId].Death(playerId, deathInfo, playerId == thisPlayerId);
				dragonDict.Remove(deathInfo.targetId);
			}
		}

		public void OnCrabDeath(int playerId, TargetObject.TargetInfo deathInfo)
		{
			if (crabDict.ContainsKey(deathInfo.targetId))
			{
				crabDict[deathInfo.targetId].Death(playerId, deathInfo, playerId == thisPlayerId);
				crabDict.Remove(deathInfo.targetId);
			}
		}

		public void OnTacoDeath(int playerId, TargetObject.TargetInfo deathInfo)
		{
			if (tacoDict.ContainsKey(deathInfo.targetId))
			{
				// Taco Death takes no local-player flag.
				tacoDict[deathInfo.targetId].Death(playerId, deathInfo);
				tacoDict.Remove(deathInfo.targetId);
			}
		}

		public void OnBulbFishDeath(int playerId, TargetObject.TargetInfo deathInfo)
		{
			if (bulbFishDict.ContainsKey(deathInfo.targetId))
			{
				bulbFishDict[deathInfo.targetId].Death(playerId, deathInfo, playerId == thisPlayerId);
				bulbFishDict.Remove(deathInfo.targetId);
			}
		}

		public void OnCrocodileDeath(int playerId, TargetObject.TargetInfo deathInfo)
		{
			if (crocodileDict.ContainsKey(deathInfo.targetId))
			{
				crocodileDict[deathInfo.targetId].Death(playerId, deathInfo, playerId == thisPlayerId);
				crocodileDict.Remove(deathInfo.targetId);
			}
		}

		/// <summary>
		/// Only plain groups are destroyed here. The boss remove methods below just drop the entry,
		/// because those objects come from the boss arrays and are reused by later spawns.
		/// </summary>
		public void RemoveGroup(GroupBehavior gb)
		{
			if (groupList.Contains(gb))
			{
				groupList.Remove(gb);
				Destroy(gb.gameObject);
			}
		}

		public void RemoveDragonGroup(DragonGroupBehavior dgb)
		{
			if (dragonGroupList.Contains(dgb))
			{
				dragonGroupList.Remove(dgb);
			}
		}

		public void RemoveCrabGroup(CrabGroupBehavior cgb)
		{
			if (crabGroupList.Contains(cgb))
			{
				crabGroupList.Remove(cgb);
			}
		}

		public void RemoveTacoGroup(TacoGroupBehavior tgb)
		{
			if (tacoGroupList.Contains(tgb))
			{
				tacoGroupList.Remove(tgb);
			}
		}

		public void RemoveBulbFishGroup(BulbFishGroupBehavior bfgb)
		{
			if (bulbFishGroupList.Contains(bfgb))
			{
				bulbFishGroupList.Remove(bfgb);
			}
		}

		public void RemoveCrocodileGroup(CrocodileGroupBehavior cgb)
		{
			if (crocodileGroupList.Contains(cgb))
			{
				crocodileGroupList.Remove(cgb);
			}
		}

		#endregion

		/// <summary>
		/// Applies one player's hit results. It either takes one of the two special-weapon paths
		/// and returns early, or walks the list and, for each dead id, plays its death in whichever
		/// target dictionary holds it and credits the payout to the shooter's gun.
		/// </summary>
		public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
		{
			// An unknown playerId makes the update a no-op.
			if (!playerDict.ContainsKey(playerId) || !gunDict.ContainsKey(playerDict[playerId].seatId))
			{
				return;
			}
			if(fishStatusList.Length == 0)
			{
				return;
			}
			// Another player's weaponId 3 shot is replayed on that player's gun against the first
			// listed target only.
			if(playerId != thisPlayerId && weaponId == 3)
			{
				gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
			}

			// The special paths trigger on weaponId 10 or 11, or when the first entry's
			// specialParam array starts with that value. They skip AddFreeWeaponWin and the
			// per-type sounds of the normal path below.
			if(fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0)
			{
				if(weaponId == 10 || fishStatusList[0].specialParam.AsArray[0].AsInt == 10)
				{
					List<TargetObject.TargetInfo> fishParam = new List<TargetObject.TargetInfo>();
					for (int i = 0; i < fishStatusList.Length; i++)
					{						
						// Only targets that are still tracked, dead and paying out join the
						// effect; live or zero-payout entries are left untouched by this path.
						if (fishDict.ContainsKey(fishStatusList[i].targetId) && 
							!fishStatusList[i].isAlive && fishStatusList[i].payout > 0)
						{
							// _specialobj is shared by both special paths. The first qualifying
							// fish creates it at its own position, and while it exists, further
							// hits, even from later calls, attach to the same object. Destroy in
							// the callback makes it compare null again, so a new one is created
							// next time.
							if(_specialobj == null)
							{
								_specialobj = GameObject.Instantiate(lightningPrefab, gameObject.transform.parent);
								_specialobj.transform.position = fishDict[fishStatusList[i].targetId].gameObject.transform.position;

								// Volume falls back to 1 when no GameImpl is in the scene.
								GameImpl gameImpl = FindObjectOfType<GameImpl>();
								float vol = 1f;
								if(gameImpl != null)
								{
									vol = gameImpl.sfxVolume;
								}
								_specialobj.GetComponent<LightningOneTime>().PlaySound(vol);
							}
							fishParam.Add(fishStatusList[i]);
							// The fish keeps its death info for the delayed finish and leaves
							// fishDict at once, so neither the normal path nor later messages can
							// kill it twice.
							fishDict[fishStatusList[i].targetId].StoreDeathInfo(playerId, fishStatusList[i], playerId == thisPlayerId, 10);
							lightningFishList.Add(fishDict[fishStatusList[i].targetId]);
							_specialobj.GetComponent<LightningOneTime>().AddLightning(fishDict[fishStatusList[i].targetId].gameObject.transform);

							fishDict.Remove(fishStatusList[i].targetId);
						}
					}
					if(fishParam.Count > 0)
					{
						// Cancelling first restarts the 5 second countdown each time more fish
						// join, so all collected fish die together 5 seconds after the last
						// qualifying update.
						LeanTween.cancel(_specialobj);
						LeanTween.delayedCall(_specialobj, 5f,
												()=>{
													// Because earlier callbacks are cancelled, the one
													// that runs belongs to the latest update, and its
													// captured playerId decides whether the local sounds
													// play.
													if (sfxController != null && playerId == thisPlayerId)
													{
														sfxController.PlayHitFish();
														sfxController.PlayCoin();
														sfxController.PlayMove();
													}
													for (int i = 0; i < lightningFishList.Count; i++)
													{
														// Entries can be destroyed while waiting; Unity's
														// null comparison skips them.
														if (lightningFishList[i] != null)
														{
															lightningFishList[i].SpecialDie();
														}
													}
													lightningFishList.Clear();
													_specialobj.GetComponent<LightningOneTime>().StopSound();
													Destroy(_specialobj);
													});
					}
					return;
				}else if(weaponId == 11 || fishStatusList[0].specialParam.AsArray[0].AsInt == 11)
				{
					List<TargetObject.TargetInfo> fishParam = new List<TargetObject.TargetInfo>();
					// Logs how many entries arrived for this path.
					Debug.Log(fishStatusList.Length);
					for (int i = 0; i < fishStatusList.Length; i++)
					{						
						if (fishDict.ContainsKey(fishStatusList[i].targetId) && 
							!fishStatusList[i].isAlive && fishStatusList[i].payout > 0)
						{
							if(_specialobj == null)
							{
								_specialobj = GameObject.Instantiate(lightningPrefab2, gameObject.transform.parent);
								_specialobj.transform.position = fishDict[fishStatusList[i].targetId].gameObject.transform.position;

								GameImpl gameImpl = FindObjectOfType<GameImpl>();
								float vol = 1f;
								if(gameImpl != null)
								{
									vol = gameImpl.sfxVolume;
								}
								_specialobj.GetComponent<LightningOneTime>().PlaySound(vol);
								_specialobj.GetComponent<LightningOneTime>().EnableHole();
							}
							fishParam.Add(fishStatusList[i]);
							fishDict[fishStatusList[i].targetId].StoreDeathInfo(playerId, fishStatusList[i], playerId == thisPlayerId, 11);
							// The first fish collected into an empty list sits where the object
							// was created, so only later ones are pulled toward it over 3 seconds
							// while spinning 360 degrees per second for 10 loops.
							if(lightningFishList.Count > 0)
							{
								LeanTween.move(fishDict[fishStatusList[i].targetId].gameObject, _specialobj.transform.position, 3);
								LeanTween.rotateAroundLocal(fishDict[fishStatusList[i].targetId].gameObject, Vector3.forward, 360, 1).setLoopCount(10);
							}
							lightningFishList.Add(fishDict[fishStatusList[i].targetId]);
							

							fishDict.Remove(fishStatusList[i].targetId);
						}
					}
					if(fishParam.Count > 0)
					{
						LeanTween.cancel(_specialobj);
						LeanTween.delayedCall(_specialobj, 5f,
												()=>{
													if (sfxController != null && playerId == thisPlayerId)
													{
														sfxController.PlayHitFish();
														sfxController.PlayCoin();
														sfxController.PlayMove();
													}
													for (int i = 0; i < lightningFishList.Count; i++)
													{
														if (lightningFishList[i] != null)
														{
															lightningFishList[i].SpecialDie();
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

			// Each id is checked against all six lookups independently, and only dead entries act;
			// live entries change nothing here.
			for (int i = 0; i < fishStatusList.Length; i++)
			{
				#region fish update
				if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
				{
					if (sfxController != null && playerId == thisPlayerId)
					{
						// Example: targetType 16 plays PlayFish(16) plus the voice line, 15 plays
						// PlayHitFish plus the voice line, and 5 plays PlayHitFish only.
						if(fishStatusList[i].targetType >= 16 && fishStatusList[i].targetType <= 20)
						{
							sfxController.PlayFish(fishStatusList[i].targetType);
						}
						else
						{
							sfxController.PlayHitFish();
						}

						if(fishStatusList[i].targetType >= 14 && fishStatusList[i].targetType <= 20)
						{
							sfxController.PlayFishVO();
						}
						
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}

					// A first specialParam value of 12 starts the stun on both the controller and
					// this view for any player's kill, unlike the sounds above, which play only
					// for the local player.
					if (fishStatusList[i].specialParam.AsArray[0].AsInt == 12)
					{
						Debug.Log("Stun Weapon!!!!");
						Handheld.Vibrate();
						if(sfxController != null)
						{
							sfxController.PlayStun();
						}
						
						gvc.EnableStunEffect();
						EnableStunEffect();
					}
					// The guard at the top ensures the shooter has a gun view, so this lookup
					// cannot miss.
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					// The entry can hold a destroyed object, which Unity compares as null; the id
					// is removed either way.
					if(fishDict[fishStatusList[i].targetId] != null)
						fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i], playerId == thisPlayerId);
					fishDict.Remove(fishStatusList[i].targetId);
				}
				#endregion

				#region taco update
				//taco
				if (tacoDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
				{
					if (sfxController != null && playerId == thisPlayerId)
					{
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(tacoDict[fishStatusList[i].targetId] != null)
						tacoDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
					tacoDict.Remove(fishStatusList[i].targetId);
				}
				#endregion

				#region crab update
				//crab
				if (crabDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
				{
					if (sfxController != null && playerId == thisPlayerId)
					{
						// PlayBoss indices used below: 0 crab, 1 dragon, 2 bulbfish, 3 crocodile.
						sfxController.PlayBoss(0);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(crabDict[fishStatusList[i].targetId] != null)
						crabDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i], playerId == thisPlayerId);
					crabDict.Remove(fishStatusList[i].targetId);
				}

				#endregion

				#region dragon update
				//dragon
				if (dragonDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
				{
					if (sfxController != null && playerId == thisPlayerId)
					{
						sfxController.PlayBoss(1);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(dragonDict[fishStatusList[i].targetId] != null)
						dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i], playerId == thisPlayerId);
					dragonDict.Remove(fishStatusList[i].targetId);
				}
				#endregion

				#region bulbfish update
				// bulbfish
				if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
				{
					if (sfxController != null && playerId == thisPlayerId)
					{
						sfxController.PlayBoss(2);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(bulbFishDict[fishStatusList[i].targetId] != null)
						bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i], playerId == thisPlayerId);
					bulbFishDict.Remove(fishStatusList[i].targetId);
				}
				#endregion

				#region crocodile
				//crocodile
				if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
				{
					if (sfxController != null && playerId == thisPlayerId)
					{
						sfxController.PlayBoss(3);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(crocodileDict[fishStatusList[i].targetId] != null)
						crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i], playerId == thisPlayerId);
					crocodileDict.Remove(fishStatusList[i].targetId);
				}
				#endregion
			}
		}


		public GameObject[] specialEffectMain;
		public GameObject _specialobj;
		public GameObject lightningPrefab;
		public GameObject lightningPrefab2;
		public GameObject stunBg;
		/// <summary>
		/// Shows the stun overlay and stamps stunTime 10 on the first targetInfo of every queued
		/// target, so single fish spawned later start stunned. It then tells each live group in the
		/// plain, crab, crocodile, bulbfish and dragon lists to stun. sfxController and stunBg must
		/// be assigned, since neither is null-checked here.
		/// </summary>
		public void EnableStunEffect()
		{
			stunBg.SetActive(true);
			sfxController.PlayIce();
			for (int i = 0; i < unspawnTarget.Count; i++)
			{
				unspawnTarget[i].targetInfo[0].stunTime = 10;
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
		/// Per-tick driver. It hides the stun overlay and stops the ice sound, so both last only
		/// until the next call. It then spawns due targets with sustainTime as the boss stun, and
		/// advances every group to curGameTime.
		/// </summary>
		public void UpdateAllGroup(double curGameTime, double sustainTime)
		{
			stunBg.SetActive(false);
			sfxController.StopIce();
			//Spawn group
			CheckAndSpawnGroup(curGameTime, sustainTime);

			//swim all group
			if (groupList != null)
			{
				List<GroupBehavior> getList = new List<GroupBehavior>();
				foreach (GroupBehavior gb in groupList)
				{
					// A true result marks a finished group. Removal waits until after the loop,
					// because removing from groupList while enumerating it would throw
					// InvalidOperationException.
					if (gb.SwimGroup(curGameTime))
					{
						getList.Add(gb);
					}
				}
				while(getList.Count > 0)
				{
					RemoveGroup(getList[0]);
					getList.RemoveAt(0);
				}
			}
			//swim dragon
			if (dragonGroupList != null)
			{
				// Boss lists are walked over a copy, so the loop stays valid if a list changes
				// during SwimGroup.
				foreach (DragonGroupBehavior gb in dragonGroupList.ToArray())
				{
					gb.SwimGroup(curGameTime);
				}
			}
			//swim crab
			if (crabGroupList != null)
			{
				foreach (CrabGroupBehavior gb in crabGroupList.ToArray())
				{
					gb.SwimGroup(curGameTime);
				}
			}
			//swim taco
			if (tacoGroupList != null)
			{
				foreach (TacoGroupBehavior gb in tacoGroupList.ToArray())
				{
					gb.SwimGroup(curGameTime);
				}
			}
			//swim bulbfish
			if (bulbFishGroupList != null)
			{
				foreach (BulbFishGroupBehavior gb in bulbFishGroupList.ToArray())
				{
					gb.SwimGroup(curGameTime);
				}
			}
			//swim crocodile
			if (crocodileGroupList != null)
			{
				foreach (CrocodileGroupBehavior gb in crocodileGroupList.ToArray())
				{
					gb.SwimGroup(curGameTime);
				}
			}
		}

		/// <summary>
		/// Calls SpeedUpGroupPosition on every live group and clears each gun's selection; groups
		/// stay in their lists until removed elsewhere.
		/// </summary>
		public void EndGameGroup()
		{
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
				foreach (DragonGroupBehavior gb in dragonGroupList.ToArray())
				{
					if (gb != null)
					{
						gb.SpeedUpGroupPosition();
					}
				}
			}

			if (crabGroupList != null)
			{
				foreach (CrabGroupBehavior gb in crabGroupList.ToArray())
				{
					if (gb != null)
					{
						gb.SpeedUpGroupPosition();
					}
				}
			}

			if (tacoGroupList != null)
			{
				foreach (TacoGroupBehavior gb in tacoGroupList.ToArray())
				{
					if (gb != null)
					{
						gb.SpeedUpGroupPosition();
					}
				}
			}

			if (bulbFishGroupList != null)
			{
				foreach (BulbFishGroupBehavior gb in bulbFishGroupList.ToArray())
				{
					if (gb != null)
					{
						gb.SpeedUpGroupPosition();
					}
				}
			}

			if (crocodileGroupList != null)
			{
				foreach (CrocodileGroupBehavior gb in crocodileGroupList.ToArray())
				{
					if (gb != null)
					{
						gb.SpeedUpGroupPosition();
					}
				}
			}

			for (int i = 0; i < gunList.Length; i++)
			{
				gunList[i].ResetAllSelected();
			}
		}

		/// <summary>
		/// Resets the game area's type and swaps the background, then forgets all groups without
		/// destroying them. A Fish_GameAreaBehavior must exist in the scene, or the ResetType call
		/// throws NullReferenceException.
		/// </summary>
		public void CleanPool()
		{
			Fish_GameAreaBehavior areaBahavior = FindObjectOfType<Fish_GameAreaBehavior>();
			areaBahavior.ResetType();
			bgBehavior.ChangeBackground();
			
			groupList.Clear();
			tacoGroupList.Clear();
			dragonGroupList.Clear();
			crabGroupList.Clear();
			bulbFishGroupList.Clear();
			crocodileGroupList.Clear();
		}

		/// <summary>
		/// Same as multi players shoot,only be used as a router to gameController
		/// </summary>
		/// <param name="fishes"></param>
		public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
		{
			gvc.UpdateHitedFishes(fishes, weaponType, shootId);
		}

		/// <summary>
		/// Route for binder
		/// </summary>
		/// <param name="gunMove"></param>
		public void UpdateOwnGunMove(GunMove gunMove)
		{
			gvc.UpdateOwnGunMove(gunMove);
		}

		/// <summary>
		/// Route for binder
		/// </summary>
		/// <param name="gunShoot"></param>
		public void UpdateOwnGunShoot(GunShoot gunShoot)
		{
			gvc.UpdateOwnGunShoot(gunShoot);
		}

		/// <summary>
		/// Route method for send own slash shoot information and recieve ShootId
		/// </summary>
		/// <param name="gunShoot"></param>
		/// <returns></returns>
		public long UpdateOwnSlashGunShoot(GunShoot gunShoot)
		{
			return gvc.UpdateSlashGunShoot(gunShoot);
		}

		/// <summary>
		/// Route for binder
		/// </summary>
		/// <param name="gunChanged"></param>
		public void UpdateOwnGunType(GunTypeChanged gunChanged)
		{
			gvc.UpdateOwnGunType(gunChanged);
		}

		/// <summary>
		/// Update gun move behavior
		/// </summary>
		/// <param name="gunMove"></param>
		public void UpdateAllGunMove(GunMove gunMove)
		{
			// Keyed directly by the seat number carried in the move, not through playerDict.
			if (gunDict.ContainsKey(gunMove.gunSeatNum))
			{
				gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
			}
		}

		public void UpdateAllGunShoot(GunShoot gunShoot)
		{
			// Other players' shots fire bullets on their seat's gun, while the local player's shot
			// goes through the fire-button path instead.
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
			// Applies only to the local player's gun and does nothing before that player is
			// seated.
			if(playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId)){
				gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
			}
		}

		public void UpdateAllGunType(GunTypeChanged gunChanged)
		{
			if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
			{
				gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
			}
		}

		public void ReceiveOwnGunShoot(GunShoot gunShoot)
		{
			if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
			{
				gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
			}
		}

		public GunView GetGunView(int playerId)
		{
			// An unknown playerId throws KeyNotFoundException; a known player without a gun view
			// yields null.
			if (gunDict.ContainsKey(playerDict[playerId].seatId))
			{
				return gunDict[playerDict[playerId].seatId];
			}
			else
			{
				return null;
			}
		}

		public int ThisPlayerId { get { return thisPlayerId; } }

		public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
		{
			// A non-positive seatId means nothing to clear. The views are reset before the
			// mappings are dropped, and absent keys are skipped.
			if (seatId <= 0)
			{
				return;
			}
			gunList[seatId - 1].Remove();
			if (gunDict.ContainsKey(seatId))
				gunDict.Remove(seatId);
			userList[seatId - 1].Remove();
			if (userDict.ContainsKey(seatId))
				userDict.Remove(seatId);
			if (playerDict.ContainsKey(playerId))
				playerDict.Remove(playerId);
		}

		public void PlayerShootStatus(bool condition)
		{
			// Only seated guns in gunDict are changed; empty seats keep whatever lock they had.
			if (gunDict != null)
			{
				foreach (GunView gunC in gunDict.Values)
				{
					gunC.ShootLocked = condition;
				}
			}
		}

		public ShakeCamera sc;
		public void ShakeEffect()
		{
			sc.Shake();
		}
		public GameObject[] coinsExplosive;
		public GameObject BurstCoin(int seatId)
		{
			// Indexed by seatId directly, not seatId minus one, so seat 1 returns element 1.
			return coinsExplosive[seatId];
		}

		#region for boss single fish prefab
		/// <summary>
		/// Boss objects, indexed by path number minus one in CheckAndSpawnGroup and reused for each
		/// spawn rather than instantiated.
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
		[Header("Boss Boom Effect")]
		public GameObject[] bossBoomEffect;
		#endregion

		[Header("Effect")]
		public GameObject coinExplosive;
		public GameObject[] coin;
		/// <summary>
		/// Set true when the local player sits in a seat above 2, and passed to info views and
		/// group spawns so they match the rotated table.
		/// </summary>
		private bool rotateC = false;
	}
}
