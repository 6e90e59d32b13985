/*
 * Turns the player-info response into gift quests: bonuses pass a code filter, are kept in a flat
 * list and grouped by code into Game entries, and each group is handed to the QuestController
 * whose tab bonus code matches. Start must run first, because it gives each tab controller this
 * manager and its code and registers the item panel's claim and toggle callbacks. Claims from the
 * item panel go to the matching controller. RemoveQuest and OnCurrentQuestCompleted keep the flat
 * list, the groups, the panel and the notification dot in step. A separate tween animates the
 * overlay balance and commits the new total only when it finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ValbeTia.Utils;
using BriveMex.Network;
using ValbeTia.Quest.UI;
using ValbeTia.Util;
using BriveMex;

namespace BriveMex
{
	/*
	 * Main controller which handles all sequence of showing and hiding quests 
	 */
	public class LobbyGiftController : PopupPanelBehaviour
	{
		/// <summary>
		/// Pairs a rarity with its ordered list of set codes; in this file it is built only inside
		/// BonusCodeMapping.
		/// </summary>
		public class BonusSetProfile
		{
			public Rarity m_Rarity;
			public string[] m_SetCode;
			
			public BonusSetProfile (Rarity rarity, string[] setCode)
			{
				m_Rarity = rarity;
				m_SetCode = setCode;
			}
		}
		
		/// <summary>
		/// Serialized per tab; tabBonusCode is passed to the controller in BindingAndSetup and is
		/// the key matched against a bonus code in OnQuestAvailable and
		/// OnItemPanelClaimButtonClicked.
		/// </summary>
		[Serializable]
		public class TabConfiguration
		{
			public GameObject     counter;
			public QuestController   questController;
			public string   tabBonusCode;
		}

		public class RewardData
		{
			public string      name;
			public double         amount;
		}

		/// <summary>
		/// A group of quest entries that share one bonus code.
		/// </summary>
		[Serializable]
		public class Game
		{
			public string					key;
			public string					bonusCode;
			public List<MiniQuestData> miniQuestDataList;
		}
		
		/// <summary>
		/// Carried through NotifyItemPanelQuestDataRetreived to the item panel; this class reads
		/// none of its fields.
		/// </summary>
		public class MiniQuestRewardData
		{
			public Rarity rarity;
			public string tranId;
			public string bonusCode;
			public double[] rewardsPool;
			public int rewardIndex;
			public double rewardReceived;
		}
		
		// [ Bonus Code - Rarity key]
		public static class BonusCodeMapping
		{
			static string[]						powSetAP01_RD = {"AP01-RD-1", "AP01-RD-2", "AP01-RD-3", "AP01-RD-4", "AP01-RD-5", "AP01-RD-6", "AP01-RD-7", "AP01-RD-8"};
			static string[]						powSetAP01_RG = {"AP01-RG-1", "AP01-RG-2", "AP01-RG-3", "AP01-RG-4"};
			static string[]						powSetAP01_GD = {"AP01-GD-1", "AP01-GD-2", "AP01-GD-3", "AP01-GD-4", "AP01-GD-5", "AP01-GD-6", "AP01-GD-7", "AP01-GD-8", "AP01-GD-9", "AP01-GD-10"};
			static Dictionary<string, BonusSetProfile>	dictBonusAP01  = new Dictionary<string, BonusSetProfile>
			{
				{"AP01-RD", new BonusSetProfile(Rarity.Common, powSetAP01_RD)},
				{"AP01-RG", new BonusSetProfile(Rarity.Rare, powSetAP01_RG)},
				{"AP01-GD", new BonusSetProfile(Rarity.Legendary, powSetAP01_GD)}
			};

			static string[]				codeSetSC01_CC = {"SC01-CC-1", "SC01-CC-2", "SC01-CC-3", "SC01-CC-4", "SC01-CC-5", "SC01-CC-6"};
			static string[]				codeSetSC01_RC = {"SC01-RC-1", "SC01-RC-2", "SC01-RC-3", "SC01-RC-4", "SC01-RC-5", "SC01-RC-6"};
			static string[]				codeSetSC01_LC = {"SC01-LC-1", "SC01-LC-2", "SC01-LC-3", "SC01-LC-4", "SC01-LC-5", "SC01-LC-6"};
			static Dictionary<string, BonusSetProfile>	dictBonusSC01  = new Dictionary<string, BonusSetProfile>
			{
				{"SC01-CC", new BonusSetProfile(Rarity.Common, codeSetSC01_CC)},
				{"SC01-RC", new BonusSetProfile(Rarity.Rare, codeSetSC01_RC)},
				{"SC01-LC", new BonusSetProfile(Rarity.Legendary, codeSetSC01_LC)}
			};

			static string[]				codeSetSC02_FC = {"SC02-FC-1", "SC02-FC-2", "SC02-FC-3", "SC02-FC-4", "SC02-FC-5", "SC02-FC-6", "SC02-FC-7", "SC02-FC-8", "SC02-FC-9", "SC02-FC-10", "SC02-FC-11", "SC02-FC-12"};
			static string[]				codeSetSC03_CC = {"SC03-CC-1", "SC03-CC-2", "SC03-CC-3", "SC03-CC-4", "SC03-CC-5", "SC03-CC-6", "SC03-CC-7", "SC03-CC-8", "SC03-CC-9", "SC03-CC-10", "SC03-CC-11", "SC03-CC-12"};
			static Dictionary<string, BonusSetProfile>	dictBonusSC02  = new Dictionary<string, BonusSetProfile>
			{
				{"SC02-FC", new BonusSetProfile(Rarity.Common, codeSetSC02_FC)}
			};
			static Dictionary<string, BonusSetProfile>	dictBonusSC03  = new Dictionary<string, BonusSetProfile>
			{
				{"SC03-CC", new BonusSetProfile(Rarity.Common, codeSetSC03_CC)}
			};

			static string[]				codeSetGP01_LC = {"GP01-LC-1", "GP01-LC-2", "GP01-LC-3", "GP01-LC-4", "GP01-LC-5", "GP01-LC-6", "GP01-LC-7", "GP01-LC-8"};
			static string[]				codeSetGP01_RC = {"GP01-RC-1", "GP01-RC-2", "GP01-RC-3", "GP01-RC-4", "GP01-RC-5", "GP01-RC-6", "GP01-RC-7", "GP01-RC-8"};
			static string[]				codeSetGP01_CC = {"GP01-CC-1", "GP01-CC-2", "GP01-CC-3", "GP01-CC-4", "GP01-CC-5", "GP01-CC-6", "GP01-CC-7", "GP01-CC-8"};
			static Dictionary<string, BonusSetProfile>	dictBonusGP01  = new Dictionary<string, BonusSetProfile>
			{
				{"GP01-CC", new BonusSetProfile(Rarity.Common, codeSetGP01_CC)},
				{"GP01-RC", new BonusSetProfile(Rarity.Rare, codeSetGP01_RC)},
				{"GP01-LC", new BonusSetProfile(Rarity.Legendary, codeSetGP01_LC)}
			};
			
			/// <summary>
			/// Only the outer keys are consulted in this file, as the filter in
			/// OnProcessAvailableQuests: a bonus whose code is "SC01" passes, while "SC01-CC" does
			/// not, because the inner dictionaries are never searched.
			/// </summary>
			public static Dictionary<string, Dictionary<string, BonusSetProfile>> masterBonusCodeDictionary = new Dictionary<string, Dictionary<string, BonusSetProfile>>
			{
				{"SC01",	dictBonusSC01},
				{"AP01",	dictBonusAP01},
				{"SC02",	dictBonusSC02},
				{"SC03",	dictBonusSC03},
				{"GP01",	dictBonusGP01}
			};
		}
		
		public enum Rarity
		{
			Common,
			Rare,
			Legendary
		}

		[SerializeField] private GameObject		overlayPlayerBalanceContainer;		// container for running balance counter
		[SerializeField] private Animator		giftAnimator;
		
		/// <summary>
		/// Replaced wholesale by OnProcessAvailableQuests, and shrunk alongside listOfQuestData by
		/// RemoveQuest.
		/// </summary>
		public	List<Game>		questMgrGameList 	= new List<Game>();
		public	List<MiniQuestData>		listOfQuestData;
		
		[Space(5), Header("UI Reference")]
		[SerializeField] private	CanvasGroup					crNotificationDot;
		[SerializeField]	private	List<TabConfiguration>		listofTabConfigurations;
		[SerializeField]	private	ItemPanel					itemPanel;
		[ReadOnly]   		public	QuestController				currentActiveQuestController;

		// ---------------------		SFX Editor Parameter		---------------
		[Space(5), Header("Audio Clip")]
		[SerializeField] private AudioClip tabClip;
		[SerializeField] private AudioClip coinCountingClip;
		[SerializeField] private AudioClip coinCollected;
		[SerializeField] private AudioClip coinFlyClip;
		
		AudioSource 						audioSource;
		private SwipeInputDetector 			lobbyContentSwipeInputDetector;
		private NewAppLobbySoundController	lobbyAudioController;

		/// <summary>
		/// The base value for overlay text; it is set from player info and raised only when a
		/// balance tween completes.
		/// </summary>
		public double						currentPlayerBalance;
		
		// --------------------------		Event Handler	--------------------------------
		public Action<bool>					OnActiveQuest;
		public Action<double>				OnUpdateCoinBalance;
		
		/// <summary>
		/// When gifts are unsupported, the dot and this object are deactivated before base.Start,
		/// so no binding or panel setup happens.
		/// </summary>
		protected override void Start()
		{
			if (!Configuration.SupportGift) {
				//	Disable gift since it wasnt necessary
				crNotificationDot.gameObject.SetActive(false);
				gameObject.SetActive(false);
				return;
			}
			
			base.Start();

			audioSource = GetComponent<AudioSource>();
			// Either lookup may find nothing; ToggleQuestPage and OnItemPanelToggled check for
			// null before using the audio controller and the swipe detector respectively.
			lobbyContentSwipeInputDetector = FindObjectOfType<SwipeInputDetector>();
			lobbyAudioController = FindObjectOfType<NewAppLobbySoundController>();
			
			crNotificationDot.gameObject.SetActive(false);
			
			// Must run before quest data arrives, since OnQuestAvailable and claims call into
			// controllers that need their manager and bonus code.
			BindingAndSetup();

			if (itemPanel == null)
				Debug.LogError(@"On QuestManager: item panel not referenced");
			else
			{
				itemPanel.Setup(OnItemPanelClaimButtonClicked, OnItemPanelToggled);
			}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		}

		/// <summary>
		/// Plays this object's own AudioSource and toggles the item panel instead of calling the
		/// base implementation.
		/// </summary>
		public override void ShowPopup()
		{
			audioSource.Play();
			
			ToggleQuestPage();
		}

		public override void HidePopup()
		{
		}

		public Vector3 flyingCoinAnchor => overlayPlayerBalanceContainer.transform.position;

		public void OnProcessAvailableQuests(ResponsePlayerInfo _playerInfo)
		{
			currentPlayerBalance = _playerInfo.player.coinsBalance;
			
			ResponseBonus[] bonusArray = _playerInfo.bonus;
			
			questMgrGameList = new List<Game>();
			listOfQuestData = new List<MiniQuestData>();

			// The animator's move flag is set whenever the response has any bonus, even if none
			// passes the code filter.
			if (bonusArray.Length > 0)
			{
				giftAnimator.SetBool("move", true);
				for (int i = 0; i < bonusArray.Length; i++)
				{
					if (BonusCodeMapping.masterBonusCodeDictionary.ContainsKey(bonusArray[i].code))
					{
						MiniQuestData miniQuestData = new MiniQuestData();
						miniQuestData.bonusType = bonusArray[i].bonusType;
						miniQuestData.code = bonusArray[i].code;
						miniQuestData.name = bonusArray[i].name;
						miniQuestData.expiryDT = bonusArray[i].expiryDT;
						miniQuestData.tranId = bonusArray[i].tranId;
						miniQuestData.expireInMinutes = bonusArray[i].expireInMinutes;
						miniQuestData.messageId = bonusArray[i].messageId;

						// [1] Add to available quest data
						listOfQuestData.Add(miniQuestData);
						
						// [2] Add to appropriate game structure
						Game miniQuestGame = questMgrGameList.Find(x => x.bonusCode == miniQuestData.code);
						
						// Grouping keeps arrival order, so bonuses with codes A, B, A give two
						// groups, the first holding two entries.
						if (miniQuestGame == null) // Add new game node 
						{
							miniQuestGame = new Game();
							
							miniQuestGame.bonusCode = bonusArray[i].code;
							
							// The group's key is the name of the first bonus seen with that code.
							miniQuestGame.key = bonusArray[i].name;
							
							miniQuestGame.miniQuestDataList = new List<MiniQuestData>();
							miniQuestGame.miniQuestDataList.Add(miniQuestData);
							
							questMgrGameList.Add(miniQuestGame);
						}
						else // simply append to the node
						{
							miniQuestGame.miniQuestDataList.Add(miniQuestData);
						}
					}
				}
			}
			else
			{
				giftAnimator.SetBool("move", false);				
				Debug.LogWarning(@"there isn't any quest data.");
			}
			
			int totalQuestAvail = questMgrGameList.Count;
			
			// Groups without a matching tab configuration reach no controller, but their entries
			// still appear in the item panel.
			OnQuestAvailable(questMgrGameList);

			// Passes true here, while RepopulateItemPanelData passes false for the same list.
			itemPanel.Populate(listOfQuestData, true);
			
			// The dot counts entries, not groups: three entries in two groups show "3". Start hid
			// the dot earlier, and OnCurrentQuestCompleted hides it when the list empties.
			if (listOfQuestData.Count != 0)
			{
				crNotificationDot.gameObject.SetActive(true);
				crNotificationDot.GetComponentInChildren<Text>().text = listOfQuestData.Count.ToString();
			}
		}

		/// <summary>
		/// Matches by tranId and removes at most the first match from the group and from the flat
		/// list. The item panel and dot are left for OnCurrentQuestCompleted to refresh.
		/// </summary>
		public void RemoveQuest(MiniQuestData questData)
		{
			Game game = questMgrGameList.Find(x => x.bonusCode == questData.code);
			
			// Find appropiate mini quest data with unique transaction id and remove it from the list
			if (game != null && game.miniQuestDataList.Count > 0)
			{
				int totalMiniQuestCount = game.miniQuestDataList.Count;
				for (int i = 0; i < totalMiniQuestCount; i++)
				{
					if (game.miniQuestDataList[i].tranId == questData.tranId)
					{
						game.miniQuestDataList.RemoveAt(i);
						break;
					}
				}
			}

			int totalListQuestCount = listOfQuestData.Count;
			for (int i = 0; i < totalListQuestCount; i++)
			{
				if (listOfQuestData[i].tranId == questData.tranId)
				{
					listOfQuestData.RemoveAt(i);
					break;
				}
			}

			// Drops an emptied group so later lookups by code no longer find it.
			if (game != null && (game.miniQuestDataList.Count == 0 || game.miniQuestDataList == null))
			{
				game.miniQuestDataList.Clear();
				questMgrGameList.Remove(game);
			}

			if(questMgrGameList.Count == 0 || questMgrGameList == null)
			{
				questMgrGameList.Clear();
			}
		}

		public void ToggleQuestPage()
		{
			// Whenever game gift is clicked, corresponding sfx is also played accordingly
			if (lobbyAudioController != null)
				lobbyAudioController.PlayAudio("giftbox");
			
			itemPanel.ToggleActive();
		}

		private void BindingAndSetup()
		{
			foreach (var tabConfig in listofTabConfigurations)
			{
				tabConfig.questController.questManager = this;
				tabConfig.questController.AssignBonusCode(tabConfig.tabBonusCode);
			}
		}
		
		/// <summary>
		/// This method is for making gift overlay balance visible.
		/// </summary>
		public void MakeOverlayPlayerBalanceVisible(bool option)
		{
			overlayPlayerBalanceContainer.SetActive(option);
			
			Text pendingBalance = overlayPlayerBalanceContainer.GetComponentInChildren<Text>();
			// The format groups thousands, rounds to a whole number and shows 0 for zero:
			// 1234567.6 becomes "1,234,568" under a comma-separated culture.
			pendingBalance.text = currentPlayerBalance.ToString("###,###,###,##0");
		}

		/// <summary>
		/// This method is a separated component for updating the balance texts accordingly.
		/// </summary>
		public void RunUpdateBalanceAnimation(double pendingUpdateBalance, float seconds)
		{
			overlayPlayerBalanceContainer.SetActive(true);
			Text tempBalanceText = overlayPlayerBalanceContainer.GetComponentInChildren<Text>();

			LeanTween.value(tempBalanceText.gameObject, 0f, 1f, seconds)
				.setOnUpdate((float timeStamp) =>
				{
					tempBalanceText.text = (currentPlayerBalance + (timeStamp * pendingUpdateBalance)).ToString("###,###,###,##0");
					
					// Issued on every tween update, not once per animation.
					lobbyAudioController.PlaySfx(coinCountingClip, lobbyAudioController.GetAudioSource(0), true);
					
				})
				.setOnComplete(() =>
				{
					currentPlayerBalance += pendingUpdateBalance;
					
					lobbyAudioController.GetAudioSource(0).Stop();
					
					if (OnUpdateCoinBalance != null)
						OnUpdateCoinBalance(currentPlayerBalance);
				});
		}

		public void EndUpdateBalanceAnimation()
		{
			overlayPlayerBalanceContainer.SetActive(false);
		}

		public void OnItemPanelClaimButtonClicked(MiniQuestData targetedQuest)
		{
			// A claim is routed by comparing the quest's code with each tab's bonus code; the
			// first match wins.
			TabConfiguration target = listofTabConfigurations.Find(x => x.tabBonusCode == targetedQuest.code);
			
			if (target != null)
			{
				target.questController.StartQuest(targetedQuest);
			}
			else
				Debug.LogError(@"On QuestManager: Received ItemPanel claim request required unreferenced/unexisted quest TabConfiguration properties");
		}
		
		public void RepopulateItemPanelData()
		{
			itemPanel.Populate(listOfQuestData, false);
		}

		public void NotifyItemPanelQuestDataRetreived(Action<MiniQuestRewardData> callback, MiniQuestRewardData data)
		{
			itemPanel.CurrentRewardDataFinishRetreived(callback, data);
		}
		
		/// <summary>
		/// While the panel is open, quest music plays, OnActiveQuest receives true and swipe input
		/// for lobby content is disabled; closing reverses each of these.
		/// </summary>
		private void OnItemPanelToggled(bool isActive)
		{
			// Turn on quest BGM
			lobbyAudioController.PlayDailyQuestBgm(isActive);
			
			AllowUpdatePlayerInfo(!isActive);
			
			if (OnActiveQuest != null)
				OnActiveQuest(isActive);
				
			if (lobbyContentSwipeInputDetector != null)
				lobbyContentSwipeInputDetector.enabled = !isActive;
		}

		/// <summary>
		/// Only groups holding at least one entry are forwarded, each to the tab whose code equals
		/// the group's bonus code.
		/// </summary>
		public void OnQuestAvailable(List<Game> argMasterQuestList)
		{
			foreach (var config in listofTabConfigurations)
			{
				Game tempMasterQuestData = argMasterQuestList.Find(x => x.bonusCode == config.tabBonusCode);
				
				if (tempMasterQuestData != null)
					if (tempMasterQuestData.miniQuestDataList.Count > 0)
						config.questController.OnQuestAvailable(tempMasterQuestData.miniQuestDataList);
			}
		}
		
		public void AllowUpdatePlayerInfo(bool isAllowed)
		{
		}
		
		/// <summary>
		/// Reads listOfQuestData as it stands, so entries already taken out by RemoveQuest are
		/// excluded from the repopulated panel and the dot count. An empty list also stops the gift
		/// animation.
		/// </summary>
		public void OnCurrentQuestCompleted()
		{
			itemPanel.PostItemFinishedRepopulate(listOfQuestData);

			if (listOfQuestData.Count != 0)
			{
				crNotificationDot.gameObject.SetActive(true);
				crNotificationDot.GetComponentInChildren<Text>().text = listOfQuestData.Count.ToString();
			}
			else
			{
				giftAnimator.SetBool("move", false);
				crNotificationDot.gameObject.SetActive(false);
			}
		}
	}
}
