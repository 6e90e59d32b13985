using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component {
	public class JackpotWinAnimationRoom1400 : MonoBehaviour, ILanguageManager {
		[Serializable]
		public class BurstSprite {
			/// <summary>
			/// Gem object with different colors, arrange from blue, red, green, yellow
			/// </summary>
			[SerializeField]
			private GameObject[] prefabGemObject;

			[SerializeField]
			private GameObject spawnPoint;

			[SerializeField]
			private float forcePower = 10f;

			public void StartBursting(MonoBehaviour mono, int gemVariation, float duration) {
				mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
			}

			private void BurstObject(GameObject targetObj) {
				float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
				float yForce = UnityEngine.Random.Range(1.5f, 3.5f);

				// Move floating up/down upwards
				LeanTween.value(targetObj, yForce, -yForce, 2f).setOnUpdate((float val) => {
					// Move it up /down
					Vector3 tempForceVect = new Vector3(xforce, val, 0f);
					targetObj.GetComponent<ConstantForce>().force = tempForceVect;
				});

				// Destroy after 4s
				LeanTween.delayedCall(targetObj, 4f, () => {
					Destroy(targetObj);
				});
			}

			private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f) {
				float tempDuration = 0f;
				while (tempDuration <= durationSeconds) {
					for (int i = 0; i < repetition; i++) {
						// Randomly pop out gem 
						GameObject gemPrefab = prefabGemObject[UnityEngine.Random.Range(0, gemVariation)];
						GameObject instantiatedGem = GameObject.Instantiate(gemPrefab, spawnPoint.transform.position, Quaternion.identity);
						instantiatedGem.transform.SetParent(spawnPoint.transform);
						// Burst object
						BurstObject(instantiatedGem);
					}
					yield return new WaitForSeconds(spawnGapDurationSeconds);
					tempDuration += spawnGapDurationSeconds;
				}
			}
		}

		public GameObject jackpotAnimationPanel;
		public GameObject crown;
		public GameObject jackpotWinTxt;
		public GameObject jackpotTitle;
		public GameObject jackpotAmountTxt;
		public GameObject closeButtonObject;

		// jackpot Background BG
		public GameObject jackpotFadeBG;

		// SFX
		public AudioClip coinLoopSfx;
		public AudioClip jackpotEndCountSfx;
		public AudioClip jackpotExitSfx;

		[SerializeField]
		private BurstSprite burstSprite;

		private Action callBackOnExit;

		private long finalJackpotWinAmount;

		private int jackpotWinAmountTween;

		private Action onFinishAnimateAction;

		protected GameAudioManager audioManager;

		private SpinManager spinManager;
		[SerializeField]
		private SlotRoom1400Safari safariSlot;

		void Awake() {
			audioManager = FindObjectOfType<GameAudioManager>();
			spinManager = FindObjectOfType<SpinManager>();

			safariSlot = FindObjectOfType<SlotRoom1400Safari>();
			ExitJackpotWinAnimation();
			closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }

		void OnEnable() {
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
		}

		void OnDisable() {
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
		}

		/// <summary>
		/// Button click to speed up jackpot export animation
		/// </summary>
		private void SpeedUpJackpotWinAnimation() {
			Debug.Log("Button clicked!!!!!!!!! ");
			if (audioManager != null && audioManager.clip.popUpBtnClick != null) {
				audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
			}
			LeanTween.cancel(jackpotWinAmountTween);
			LeanTween.cancel(gameObject);
			closeButtonObject.SetActive(false);
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
			audioManager.StopAudioSourceSFX();
			LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);

		}

		private void DoHideJackpot() {
			SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
			audioManager.PlaySfx(jackpotExitSfx);
			FadeOutJackpot(onFinishAnimateAction);
		}

		/// <summary>
		/// Animate wins and scrolling score
		/// </summary>
		/// <param name="totalBonusAmount"></param>
		/// <param name="onFinishedAction"></param>
		private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null) {
			onFinishAnimateAction = onFinishedAction;

			finalJackpotWinAmount = totalBonusAmount;

			float displayJackpotAnimationTime = DisplayTime(jackpotType);

			// switch asset to correct spritesheet
			SwitchJackpotSpriteAsset(jackpotType);

			// play jackpot sound
			audioManager.PlayJackpotWinAnimationBGM();

			//Show background 
			LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
			// Animate crown
			LeanTween.scale(crown, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce);
			// Animate jackpot win txt
			LeanTween.scale(jackpotWinTxt, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
				// Animate jackpot title
				LeanTween.scale(jackpotTitle, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
					// play sfx coin loop
					audioManager.PlayMultiSfx(coinLoopSfx, audioManager.asMultiSource, false);

					jackpotAmountTxt.SetActive(true);
					jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime).setOnUpdate((float modifier) => {
						jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
					}).setOnComplete(() => {
						// Stop playing coin loop sfx
						audioManager.StopAudioSourceSFX();
						Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                        // Update Total Win score on top bar
                        LeanTween.delayedCall(gameObject, 6f, () => {
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        });
                    }).id;
				});
			});

			LeanTween.delayedCall(gameObject, 5f, ShowJackpotWinButton);

			// Start Jackpot gem animation
			burstSprite.StartBursting(this, 2 /* 2 = Blue & red */, displayJackpotAnimationTime - 3f);
		}

		/// <summary>
		/// Show current total amount till it reaches the final Win amount
		/// </summary>
		/// <param name="value"></param>
		private void ShowTotalAmount(float value) {
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
		}

		private void PlayCoinLoopSfx() {
			audioManager.PlaySfx(coinLoopSfx);
		}

		private float DisplayTime(int jackpotType) {
			float time = 10f;

			// This time based on sounds duration
			// Grand - 35
			// Major - 25
			// Minor - 20
			// Mini - 15

			if (jackpotType == 0) {
				time = 35f;
			} else if (jackpotType == 1) {
				time = 25f;
			} else if (jackpotType == 2) {
				time = 20f;
			} else if (jackpotType == 3) {
				time = 15f;
			} else {
				time = 10f;
			}

            Debug.Log("Jackpot type: " + jackpotType);
            return time;
		}

		/// <summary>
		/// Activate Jackpot win pop up and do the animation
		/// </summary>
		/// <param name="jackpotType"></param>
		/// <param name="totalBonusAmount"></param>
		/// <param name="onFinishedAction"></param>
		public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null) {
			jackpotAnimationPanel.SetActive(true);

#if !UNITY_EDITOR
			Handheld.Vibrate();
#endif

			SM_TopUIBarManager.Instance.HideAllPopUp();
			AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
		}

		/// <summary>
		/// Hide jackpot win animation
		/// </summary>
		/// <param name="onFinishedAction"></param>
		private void FadeOutJackpot(Action onFinishedAction = null) {
			// Back jackpot Background BG
			LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
			// Animate slide down jackpot animation panel
				LeanTween.moveY(jackpotAnimationPanel, 3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
				// Disable Jackpot win animation panel

				SlotMachineEvent.DoJackpotEvent(false); //it will enable spin button again,autoplay and swipe

				Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

				if (AudioManager.IsAvailable) {
					// stop game modes bgm
					audioManager.StopAudioSourceBGM();

					// play normal game mode sound
					audioManager.EnterDefault();

					Debug.Log("<color=red>Play Back Normal BGM</color>");
				}
				ExitJackpotWinAnimation();
				if (onFinishedAction != null) {
					onFinishedAction.Invoke();
				}
			});
		}

		/// <summary>
		/// Callback function on exit
		/// </summary>
		/// <param name="callBackAction"></param>
		public void SetCallBackOnExit(Action callBackAction) {
			callBackOnExit = callBackAction;
		}

		/// <summary>
		/// Final process to close jackpot win animation
		/// </summary>
		private void ExitJackpotWinAnimation() {
			safariSlot.inJackpotMode = false;

			// Deactivate jackpot win animation panel
			jackpotAnimationPanel.SetActive(false);
			jackpotAmountTxt.SetActive(false);
			// Reset its position Y
			jackpotAnimationPanel.transform.localPosition = new Vector3(0f, 0f, -3f);
			// Reset background transparency
			LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);
			// Reset scale of other animation element
			jackpotWinTxt.transform.localScale = new Vector3(0f, 0f, 0f);
			crown.transform.localScale = new Vector3(0f, 0f, 0f);
			jackpotTitle.transform.localScale = new Vector3(0f, 0f, 0f);

			// Enable settings
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

			if (callBackOnExit != null) {
				// Do something after jackpot rolled out
				callBackOnExit.Invoke();
			}

			closeButtonObject.SetActive(false);
		}

		private void ShowJackpotWinButton() {
			closeButtonObject.SetActive(true);
		}

		public void ChangeLanguage(LanguageData data) {
			if (data.localeCode == LocaleCode.CN) {
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue_CN");
			}
			else {
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
			}
		}

		private void SwitchJackpotSpriteAsset(int jackpotType) {
			Debug.Log("languageType: " + LanguageManager.Locale);
			if (LanguageManager.Locale == LocaleCode.US) {
					jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin"); 
					// Switch jackpot type sprite
					switch (jackpotType) {
						case 0:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
							break;
						case 1:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
							break;
						case 2:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
							break;
						case 3:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
							break;
					}
			}
			else {
					jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
					// Switch jackpot type sprite
					switch (jackpotType) {
						case 0:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
							break;
						case 1:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
							break;
						case 2:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
							break;
						case 3:
							jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
							break;
					}
			}
		}
	}
}
