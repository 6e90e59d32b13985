/*
 * Connects a slot machine controller to its auto-spin, line-bet and skip-presentation helpers, and
 * holds nested classes for loading UI canvases and driving audio. Auto-spin callbacks are turned
 * into play-bar events and quick-spin setting changes, and bet changes go through slotDataHandler
 * before the play bar shows the resulting total bet. RequiredComponentHandler loads prefabs from
 * Resources into a dictionary once per Setup, choosing a platform-specific list when one matches.
 * Later, each request makes a new instance and wires it to the camera, the event receivers and the
 * audio controller. AudioHandler sorts audio entities into music and sound-effect groups for
 * volume control, picks win music by win-ratio thresholds and win symbol sounds by priority, and
 * can override the auto-spin hit delay. FlowExecutor keeps the event and error delegates its
 * subclasses fire through, so AuthorizeEventDispatcher has to run before TriggerEvent.
 */
using BriveMex;
using LoginService;
using OneSDK;
using OneSDK.Common;
using OneSDK.Slot;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI {
    public partial class SlotMachineController : SlotMachineGame {

        /// <summary>
        /// SetLineBet must run before ExecuteAutoSpin reads slotDataHandler.LineBet; swapping the
        /// two lines would start the run with whatever bet was stored before.
        /// </summary>
        public void StartAutoSpin(int spinCount) {
            // Force to update bet amount as auto spin will test all bet amount.
            // Make sure that the beginning bet is the default chosen bet amount.
            slotDataHandler.SetLineBet(slotDataHandler.AvailableBetAmounts[mainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex()], this);
            autoSpinHandler.ExecuteAutoSpin(spinCount, 1, slotDataHandler.LineBet);
        }

        /// <summary>
        /// The auto-spin handler reports the request type as an int, and it is cast back to the
        /// enum unchecked, so an int with no matching member passes through as an unnamed enum
        /// value.
        /// </summary>
        private void OnAutoSpinRequestSpin(int requestType, object requestParam) {
            RequestSpin((NetworkRequestHandler.RequestType)requestType, requestParam);
        }

        /// <summary>
        /// Turns the quick-spin option off and forces FastSpin on for the whole run;
        /// OnAutoSpinEnded turns the option back on but does not change FastSpin.
        /// </summary>
        private void OnAutoSpinStarted() {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinStarted);
            settingHandler.SetSettingOptionEnable(false, Setting.OptionType.ToggleQuickSpin);
            settingHandler.FastSpin = true;
        }

        private void OnAutoSpinEnded() {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinEnded);
            settingHandler.SetSettingOptionEnable(true, Setting.OptionType.ToggleQuickSpin);
        }

        private void OnAutoSpinCountChanged(int remainingCount) {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinCountUpdated, remainingCount);
        }

        private void OnAutoSpinStopRequested() {
            mainLayoutHandler.ExecuteEvent(PlayBar.EventType.AutoSpinStopRequested);
        }

        /// <summary>
        /// Builds a fresh LineBetHandler from the events the checker currently reports. Only
        /// BonusGame, FreeSpin and ReSpin are kept, in their original order and with duplicates
        /// kept, so an empty or unrelated trigger list gives the handler an empty list.
        /// </summary>
        private void SetupLineBetHandler() {
            lineBetHandler = new LineBetHandler();
            List<CrucialEventConditionChecker.CrucialEventType> triggeredEvent = crucialEventConditionChecker.PeekTriggeredEvent();
            List<CrucialEventConditionChecker.CrucialEventType> validatedEvent = new List<CrucialEventConditionChecker.CrucialEventType>();
            for (int i = 0; i < triggeredEvent.Count; i++) {
                if (triggeredEvent[i] == CrucialEventConditionChecker.CrucialEventType.BonusGame
                    || triggeredEvent[i] == CrucialEventConditionChecker.CrucialEventType.FreeSpin
                    || triggeredEvent[i] == CrucialEventConditionChecker.CrucialEventType.ReSpin) {
                    validatedEvent.Add(triggeredEvent[i]);
                }
            }
            lineBetHandler.AuthorizeEventDispatcher(UpdateDispatcherEvent, errorMessageController);
            // The handler gets LineBetHandlerRequestUpdateBetDisplayText as its callback, so bet
            // changes it makes come back through the same store-then-display path as SetLineBet.
            lineBetHandler.Setup(validatedEvent, slotDataHandler, LineBetHandlerRequestUpdateBetDisplayText, this);
        }

        /// <summary>
        /// Public entry point that always passes true, so a bet set from outside also becomes the
        /// normal play bar's default amount.
        /// </summary>
        public void SetLineBet(long amount) {
            LineBetHandlerRequestUpdateBetDisplayText(amount, true);
        }

        /// <summary>
        /// The amount is stored as a line bet, but the text shown is slotDataHandler.TotalBet,
        /// which slotDataHandler works out after SetLineBet; reading TotalBet before the store
        /// would show the previous bet.
        /// </summary>
        private void LineBetHandlerRequestUpdateBetDisplayText(long amount, bool enforceBetHandlerValue) {
            slotDataHandler.SetLineBet(amount, this);
            mainLayoutHandler.CurrentPlayBarInterface.SetBetAmountText(slotDataHandler.TotalBet);
            if (enforceBetHandlerValue) {
                mainLayoutHandler.NormalPlayBar.SetDefaultLineBetAmount(slotDataHandler.TotalBet);
            }
        }

        /// <summary>
        /// One skip setting reaches both subscribers through the shared action. Binding a method
        /// group on a null instance throws, so resultPresentHandler and mainLayoutHandler must be
        /// assigned before this runs.
        /// </summary>
        private void SetupSkipPresentHandler () {
            skipPresentHandler = new SkipPresentHandler ();
            skipPresentHandler.setSkipPresentParameterAction += resultPresentHandler.SetSkipCrucialEventTriggerDelay;
            skipPresentHandler.setSkipPresentParameterAction += mainLayoutHandler.SetSkipPlayBarTransition;
        }
        
        /// <summary>
        /// Setup must run before GenerateAndGetPrefabCanvasComponent, IsComponentLoaded or CleanUp,
        /// because componentsDictionary stays null until LoadRequiredComponents creates it.
        /// </summary>
        [Serializable]
        public class RequiredComponentHandler {

            [SerializeField]
            private Camera mainCamera;

            [SerializeField]
            private ComponentProperties[] defaultComponentPropertieses;

            /// <summary>
            /// Per-platform replacements for defaultComponentPropertieses; a match replaces the
            /// whole default list rather than merging with it.
            /// </summary>
            [SerializeField]
            private PlatformComponentProperties[] platformComponentPropertieses;

            /// <summary>
            /// Optional; when left unassigned, generated components skip the mutation step.
            /// </summary>
            [SerializeField]
            private ComponentMutator componentMutator;

            /// <summary>
            /// Holds whatever Resources.Load returned for each identifier, which is null when
            /// nothing exists at the path, so a key being present does not prove an asset was
            /// found.
            /// </summary>
            private Dictionary<ComponentIdentifier, System.Object> componentsDictionary;

            private Audio.SlotMachineAudioController audioController;

            private Transform holder;

            /// <summary>
            /// The first entry whose platform equals the target wins. For example, with entries for
            /// platforms X and Y and target Y, Y's list is loaded; with target Z, or when the
            /// matching entry's array is null, the default list is loaded.
            /// </summary>
            public void Setup(GameClientPlatform targetPlatform, Audio.SlotMachineAudioController audioController, Transform holder) {
                this.audioController = audioController;
                this.holder = holder;
                ComponentProperties[] matchingPlatformPropertieses = null;
                for (int i = 0; i < platformComponentPropertieses.Length; i++) {
                    if (platformComponentPropertieses[i].platform == targetPlatform) {
                        matchingPlatformPropertieses = platformComponentPropertieses[i].componentPropertieses;
                        break;
                    }
                }
                if (matchingPlatformPropertieses != null) {
                    LoadRequiredComponents(matchingPlatformPropertieses);
                }
                else {
                    LoadRequiredComponents(defaultComponentPropertieses);
                }
            }

            /// <summary>
            /// Takes effect only on a later Setup call, and only when no platform entry matches the
            /// target.
            /// </summary>
            public void SetComponentPropertieses(ComponentProperties[] componentPropertieses) {
                defaultComponentPropertieses = componentPropertieses;
            }

            /// <summary>
            /// Replaces any earlier dictionary, so a second Setup discards the previous set.
            /// Dictionary.Add throws on a repeated key, so each identifier may appear only once in
            /// the array.
            /// </summary>
            private void LoadRequiredComponents(ComponentProperties[] componentPropertieses) {
                componentsDictionary = new Dictionary<ComponentIdentifier, object>();
                for (int i = 0; i < componentPropertieses.Length; i++) {
                    ComponentProperties target = componentPropertieses[i];
                    object loadedResource = Resources.Load(target.resourcePath);
                    componentsDictionary.Add(target.componentIdentifier, loadedResource);
                }
            }

            /// <summary>
            /// Unknown identifiers give null instead of an error, and every call makes a new
            /// instance under holder. The loaded asset must be a GameObject whose root has a
            /// Canvas, because the cast and the worldCamera assignment rely on both.
            /// </summary>
            public GameObject GenerateAndGetPrefabCanvasComponent(ComponentIdentifier identifier) {
                if (!componentsDictionary.ContainsKey(identifier)) {
                    return null;
                }
                GameObject generatedObj = Instantiate((GameObject)componentsDictionary[identifier], holder);
                generatedObj.GetComponent<Canvas>().worldCamera = mainCamera;
                // Passing true includes inactive children, so reactors on disabled objects are
                // registered as well.
                EventDispatcherReactor[] eventDispatcherReactors = generatedObj.GetComponentsInChildren<EventDispatcherReactor>(true);
                for (int i = 0; i < eventDispatcherReactors.Length; i++) {
                    eventDispatcherReactors[i].ManualRegisterReceiver();
                }
                // Only the first AudioControllerBridge found gets the audio controller; others
                // under the same object are not set up.
                AudioControllerBridge audioControllerBridge = generatedObj.GetComponentInChildren<AudioControllerBridge>(true);
                if (audioControllerBridge != null) {
                    audioControllerBridge.Setup(audioController);
                }
                // The mutator runs last, so it sees an object whose receivers and audio bridge are
                // already wired.
                if (componentMutator != null) {
                    componentMutator.MutateGeneratedComponent(identifier, generatedObj);
                }
                return generatedObj;
            }

            /// <summary>
            /// Checks only that the key exists, not that the loaded asset was non-null.
            /// </summary>
            public bool IsComponentLoaded(ComponentIdentifier componentIdentifier) {
                return componentsDictionary.ContainsKey(componentIdentifier);
            }

            /// <summary>
            /// Resources.UnloadUnusedAssets frees only assets with no remaining references;
            /// componentsDictionary itself is not cleared here.
            /// </summary>
            public void CleanUp() {
                foreach (KeyValuePair<ComponentIdentifier, object> generatedReference in componentsDictionary) {
                }
                Resources.UnloadUnusedAssets();
            }

            [Serializable]
            public class PlatformComponentProperties {
                public GameClientPlatform platform;
                public ComponentProperties[] componentPropertieses;
            }

            [Serializable]
            public class ComponentProperties {
                
                public ComponentIdentifier componentIdentifier;

                public ComponentType componentType;

                public string resourcePath;

                public ComponentProperties() { }

                public ComponentProperties(ComponentIdentifier identifier, ComponentType type, string resourcePath) {
                    componentIdentifier = identifier;
                    componentType = type;
                    this.resourcePath = resourcePath;
                }
            }

            public enum ComponentIdentifier {
                TopBarCanvas,
                SettingCanvas,
                ErrorMessageCanvas,
                JackpotWinnerCanvas,
                TopJackpotCanvas,
                TournamentLeaderboard,
            }

            public enum ComponentType {
                PrefabCanvas,
            }

            /// <summary>
            /// A scene component that gets every generated canvas along with its identifier, after
            /// the handler has finished its own wiring.
            /// </summary>
            public abstract class ComponentMutator : MonoBehaviour {

                public abstract void MutateGeneratedComponent(ComponentIdentifier componentIdentifier, GameObject generatedObj);

            }
        }

        /// <summary>
        /// Setup must run before SetVolume, because audioTypeReference is created there.
        /// </summary>
        [Serializable]
        public class AudioHandler {

            [SerializeField]
            private Audio.SlotMachineAudioController audioController;
            public Audio.SlotMachineAudioController AudioController { get { return audioController; } }
            public enum AudioType {
                Music,
                SoundEffect,
            }

            [SerializeField]
            private bool loopSpinMusic;

            /// <summary>
            /// When false, StartStopSpinStopMainEventMusicChecking leaves MainEvent_Music playing
            /// when a spin starts.
            /// </summary>
            [SerializeField]
            private bool stopMainEventMusicWhenStartStopSpin = true;

            [SerializeField]
            private WinLineProperties winLineHandler;

            [SerializeField]
            private WinSymbolProperties winSymbolHandler;

            /// <summary>
            /// In the Normal layout, a request to raise the win layer to 1 mutes both the win layer
            /// and the base spin layer instead.
            /// </summary>
            [SerializeField]
            private bool cutWinBgmWhenWinInBaseSpin;

            private DefaultSpec.Symbol symbolData;

            private Dictionary<Audio.AudioEntity, AudioType> audioTypeReference;

            private DefaultSpec.Delay.AutoSpin autoSpinDelay;

            /// <summary>
            /// Holds HitDelay as it was at Setup, so PlayWinBgm can restore it after a win that
            /// carried an override.
            /// </summary>
            private float defaultAutoSpinHitDelay;

            /// <summary>
            /// When true, PlayWinBgm and the three spin-layer volume setters return at once;
            /// PlaySpinBgm still starts its tracks.
            /// </summary>
            private bool ignoreBGMVolumeMutator;

            /// <summary>
            /// Maps fourteen entities, four to Music and ten to SoundEffect, then sends each its
            /// starting volume. With musicVolume 0.8 and sfxVolume 0.5, BGM gets 0.8 and VoiceOver
            /// gets 0.5; entities missing from this map get no entry.
            /// </summary>
            public void Setup(float musicVolume, float sfxVolume, DefaultSpec.Delay.AutoSpin autoSpinDelay) {
                audioTypeReference = new Dictionary<Audio.AudioEntity, AudioType>();
                audioTypeReference.Add(Audio.AudioEntity.BGM, AudioType.Music);
                audioTypeReference.Add(Audio.AudioEntity.MainEvent_Music, AudioType.Music);
                audioTypeReference.Add(Audio.AudioEntity.Spin_BGM, AudioType.Music);
                audioTypeReference.Add(Audio.AudioEntity.MainEvent_Music_Strong, AudioType.Music);
                audioTypeReference.Add(Audio.AudioEntity.Ambience, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.BackgroundEvent, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.MainEvent, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.ReelBackgroundEvent, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.ReelEvent, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.SymbolHit, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.SymbolPresent, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.UIInteraction, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.Undefined, AudioType.SoundEffect);
                audioTypeReference.Add(Audio.AudioEntity.VoiceOver, AudioType.SoundEffect);
                Dictionary<Audio.AudioEntity, float> audioVolumeSettings = new Dictionary<Audio.AudioEntity, float>();
                foreach (KeyValuePair<Audio.AudioEntity, AudioType> referencePair in audioTypeReference) {
                    audioVolumeSettings.Add(referencePair.Key, referencePair.Value == (int)AudioType.Music ? musicVolume : sfxVolume);
                }
                audioController.Setup(audioVolumeSettings);
                this.autoSpinDelay = autoSpinDelay;
                defaultAutoSpinHitDelay = autoSpinDelay.HitDelay;
            }

            /// <summary>
            /// Collects every entity of the chosen group and sets their global volume in one call;
            /// for Music that is BGM, MainEvent_Music, Spin_BGM and MainEvent_Music_Strong.
            /// </summary>
            public void SetVolume(AudioType audioType, float volume) {
                List<Audio.AudioEntity> validEntities = new List<Audio.AudioEntity>();
                foreach (KeyValuePair<Audio.AudioEntity, AudioType> referencePair in audioTypeReference) {
                    if (referencePair.Value == audioType) {
                        validEntities.Add(referencePair.Key);
                    }
                }
                audioController.SetVolume(validEntities.ToArray(), Audio.VolumeIdentifier.Global, volume, true, false, false);
            }

            public void PlayNormalAmbience() {
                audioController.PlayAudio(Audio.AudioEntity.Ambience, "Normal", 1f, false, false);
            }

            /// <summary>
            /// Each event cue plays the same key on both MainEvent and VoiceOver, so one call
            /// sounds both layers.
            /// </summary>
            public void PlayPreFreeSpinEventTriggerSfx() {
                audioController.PlayAudio(Audio.AudioEntity.MainEvent, "PreFreeSpin_Trigger", 1f, true, false);
                audioController.PlayAudio(Audio.AudioEntity.VoiceOver, "PreFreeSpin_Trigger", 1f, true, false);
            }

            public void PlayFreeSpinEventTriggerSfx() {
                audioController.PlayAudio(Audio.AudioEntity.MainEvent, "FreeSpin_Trigger", 1f, true, false);
                audioController.PlayAudio(Audio.AudioEntity.VoiceOver, "FreeSpin_Trigger", 1f, true, false);
            }

            public void PlayJackpotEventTriggerSfx() {
                audioController.PlayAudio(Audio.AudioEntity.MainEvent, "Jackpot_Trigger", 1f, true, false);
                audioController.PlayAudio(Audio.AudioEntity.VoiceOver, "Jackpot_Trigger", 1f, true, false);
            }

            public void PlayFiveOfAKindEventTriggerSfx() {
                audioController.PlayAudio(Audio.AudioEntity.MainEvent, "FiveOfAKind_Trigger", 1f, true, false);
                audioController.PlayAudio(Audio.AudioEntity.VoiceOver, "FiveOfAKind_Trigger", 1f, true, false);
            }

            public void PlayBonusGameEventTriggerSfx() {
                audioController.PlayAudio(Audio.AudioEntity.MainEvent, "BonusGame_Trigger", 1f, true, false);
                audioController.PlayAudio(Audio.AudioEntity.VoiceOver, "BonusGame_Trigger", 1f, true, false);
            }

            public void ResetSymbolProgress() {
                audioController.ResetEntityProgress(Audio.AudioEntity.SymbolHit);
            }

            public void ResetReelEffectProgress() {
                audioController.ResetEntityProgress(Audio.AudioEntity.ReelBackgroundEvent);
                audioController.ResetEntityProgress(Audio.AudioEntity.ReelEvent);
            }

            #region BGM Handler

            /// <summary>
            /// The order matters: MainEvent_Music is stopped first if configured, then symbol
            /// sounds left over from the last win are stopped, then spin music keyed as "ReelSpin_"
            /// plus layoutKey starts, for example "ReelSpin_Normal", looping when loopSpinMusic is
            /// set.
            /// </summary>
            public void SpinStartAudioHandler(string layoutKey) {
                StartStopSpinStopMainEventMusicChecking();
                audioController.StopAudio(Audio.AudioEntity.SymbolHit);
                audioController.StopAudio(Audio.AudioEntity.SymbolPresent);
                audioController.PlayAudio(Audio.AudioEntity.MainEvent_Music, "ReelSpin_" + layoutKey, 1f, true, loopSpinMusic);
            }

            public void StartStopSpinStopMainEventMusicChecking () {
                if (!stopMainEventMusicWhenStartStopSpin) {
                    return;
                }
                audioController.StopAudio(Audio.AudioEntity.MainEvent_Music);
            }

            /// <summary>
            /// Sets how many Normal-variant calls to PlayWinLineSymbol may still make sound.
            /// </summary>
            public void SetWinLineSymbolPlayCount(int count) {
                winSymbolHandler.SetRemainingCount(count);
            }

            public void PlayWinLineSymbol(Line.LinePresentVariant variant, Line.WinPresentController.WinShowPropertiesSet.Properties[] lineProps, Line.WinPresentController.WinSymbolProperties[][] symbolProps) {
                // Normal stops once the remaining count set by SetWinLineSymbolPlayCount reaches
                // zero; ShowAll plays only when PlayAudioWhenShowAll is set.
                if (symbolProps.Length == 0 || (variant == Line.LinePresentVariant.Normal && winSymbolHandler.OutOfRemainingCount())
                    || (!winSymbolHandler.PlayAudioWhenShowAll && variant == Line.LinePresentVariant.ShowAll)) {
                    return;
                }
                // Gathers distinct symbol ids across all lines in first-seen order; symbolProps of
                // [[3,5],[5,7]] gives [3,5,7].
                List<int> symbolIds = new List<int>();
                for (int i = 0; i < symbolProps.Length; i++) {
                    for (int s = 0; s < symbolProps[i].Length; s++) {
                        Line.WinPresentController.WinSymbolProperties target = symbolProps[i][s];
                        if (!symbolIds.Contains(target.symbolId)) {
                            symbolIds.Add(target.symbolId);
                        }
                    }
                }
                // Each call that gets this far uses up one from the remaining count, ShowAll calls
                // included.
                string[] targetSymbolKey = winSymbolHandler.ResolveWinSymbolKeys(symbolIds.ToArray());
                for (int i = 0; i < targetSymbolKey.Length; i++) {
                    audioController.PlayAudio(Audio.AudioEntity.SymbolPresent, targetSymbolKey[i], 1f, true, false);
                }
            }

            public void StopBgm() {
                audioController.StopAudio(Audio.AudioEntity.BGM);
            }

            /// <summary>
            /// The clip key is the enum member's name, so Layout.FreeSpin plays "FreeSpin".
            /// </summary>
            public void PlayBgm(MainLayoutHandler.Layout layout) {
                audioController.PlayAudio(Audio.AudioEntity.BGM, layout.ToString(), 1f, false, false);
            }

            /// <summary>
            /// Plays "WinLine_" plus the layout, with a threshold suffix when one applies, then
            /// sets the auto-spin hit delay. For example, an override of 2.5 sets HitDelay to 2.5,
            /// and a later win with -1 puts back the value saved at Setup.
            /// </summary>
            public void PlayWinBgm(MainLayoutHandler.Layout layout, float winRatio, bool autoSpining, bool freeSpining) {
                if (ignoreBGMVolumeMutator) {
                    return;
                }
                string originalKey = "WinLine_" + layout.ToString();
                WinLineProperties.WinLineAudioData resultAudioData = winLineHandler.ResolveWinLineAudioData(originalKey, winRatio, autoSpining, freeSpining);
                audioController.PlayAudio(Audio.AudioEntity.MainEvent_Music, resultAudioData.audioKey, 1f, true, false);
                autoSpinDelay.HitDelay = resultAudioData.updateDuration != -1 ? resultAudioData.updateDuration : defaultAutoSpinHitDelay;
            }

            /// <summary>
            /// Stops all Spin_BGM, then starts the base, "_Win" and "_Emp" layers together at
            /// volume 0 with no fade. Only in FreeSpin is the base layer then faded up to 1; in
            /// other layouts the layers stay silent until a volume setter raises them.
            /// </summary>
            public void PlaySpinBgm(MainLayoutHandler.Layout layout) {
                audioController.StopAudio(Audio.AudioEntity.Spin_BGM);
                audioController.PlayAudio(Audio.AudioEntity.Spin_BGM, layout.ToString(), 1f, false, false);
                audioController.PlayAudio(Audio.AudioEntity.Spin_BGM, layout.ToString() + "_Win", 1f, false, false);
                audioController.PlayAudio(Audio.AudioEntity.Spin_BGM, layout.ToString() + "_Emp", 1f, false, false);
                SetSpinBgmVolume(layout, 0, true, true, true);
                SetSpinWinBgmVolume(layout, 0, true, true, true);
                SetSpinEmpBgmVolume(layout, 0, true, true, true);
                if (layout == MainLayoutHandler.Layout.FreeSpin) {
                    SetSpinBgmVolume(layout, 1, false, true, true);
                }
            }

            /// <summary>
            /// Sets a local volume on the Spin_BGM clip named after the layout, leaving the other
            /// two layers alone.
            /// </summary>
            public void SetSpinBgmVolume(MainLayoutHandler.Layout layout, float volume, bool skipFade = false, bool unstoppable = false, bool isFadeIn = true) {
                if (ignoreBGMVolumeMutator) {
                    return;
                }
                audioController.SetVolume(Audio.AudioEntity.Spin_BGM, Audio.VolumeIdentifier.Local, volume, layout.ToString(), skipFade, unstoppable, isFadeIn);
            }

            public void SetSpinWinBgmVolume(MainLayoutHandler.Layout layout, float volume, bool skipFade = false, bool unstoppable = false, bool isFadeIn = true) {
                if (ignoreBGMVolumeMutator) {
                    return;
                }
                // Only Normal with exactly 1 and the cut flag set takes this branch. The recursive
                // call passes 0, so it goes to the else path and mutes the win layer; then the
                // base layer is muted too. A value such as 0.5, or any other layout, sets the win
                // layer directly.
                if (layout == MainLayoutHandler.Layout.Normal && volume == 1 && cutWinBgmWhenWinInBaseSpin) {
                    SetSpinWinBgmVolume(layout, 0, true, true, false);
                    SetSpinBgmVolume(layout, 0, true, true, false);
                }
                else {
                    audioController.SetVolume(Audio.AudioEntity.Spin_BGM, Audio.VolumeIdentifier.Local, volume, layout.ToString() + "_Win", skipFade, unstoppable, isFadeIn);
                }

            }

            public void SetSpinEmpBgmVolume(MainLayoutHandler.Layout layout, float volume, bool skipFade = false, bool unstoppable = false, bool isFadeIn = true) {
                if (ignoreBGMVolumeMutator) {
                    return;
                }
                audioController.SetVolume(Audio.AudioEntity.Spin_BGM, Audio.VolumeIdentifier.Local, volume, layout.ToString() + "_Emp", skipFade, unstoppable, isFadeIn);
            }

            public void SetIgnoreBgmMutator(bool isIgnore) {
                ignoreBGMVolumeMutator = isIgnore;
            }

            #endregion

            [Serializable]
            public class WinLineProperties {
                [SerializeField]
                private string seperator;

                [SerializeField]
                private float[] winTriggerMultiplier;

                [SerializeField]
                private float[] audioDurationChanges;

                [SerializeField]
                private bool applyOnAutoSpin;

                [SerializeField]
                private bool applyOnFreeSpin;

                /// <summary>
                /// Free spinning is checked first, so applyOnAutoSpin has no effect during free
                /// spins. Thresholds are scanned from the last index down and the first one met
                /// wins. With thresholds [5,10,20], separator "_" and ratio 12, index 1 matches,
                /// giving "WinLine_Normal_10" and audioDurationChanges[1] if that index exists; a
                /// ratio of 3 matches nothing and keeps the key with -1.
                /// </summary>
                public WinLineAudioData ResolveWinLineAudioData(string originalKey, float winRatio, bool autoSpining, bool freeSpining) {
                    if (freeSpining) {
                        if (!applyOnFreeSpin) {
                            return new WinLineAudioData(originalKey, -1);
                        }
                    }
                    else if (!applyOnAutoSpin && autoSpining) {
                        return new WinLineAudioData(originalKey, -1);
                    }
                    float foundUpdateDuration = -1;
                    for (int i = winTriggerMultiplier.Length - 1; i >= 0; i--) {
                        if (winRatio >= winTriggerMultiplier[i]) {
                            originalKey += seperator + winTriggerMultiplier[i].ToString();
                            if (audioDurationChanges.Length > i) {
                                foundUpdateDuration = audioDurationChanges[i];
                            }
                            break;
                        }
                    }
                    return new WinLineAudioData(originalKey, foundUpdateDuration);
                }

                /// <summary>
                /// An updateDuration of -1 means no override; PlayWinBgm then restores the default
                /// hit delay.
                /// </summary>
                public class WinLineAudioData {
                    public string audioKey;
                    public float updateDuration;

                    public WinLineAudioData(string audioKey, float updateDuration) {
                        this.audioKey = audioKey;
                        this.updateDuration = updateDuration;
                    }
                }
            }

            [Serializable]
            public class WinSymbolProperties {

                [SerializeField]
                private bool playAudioWhenShowAll;

                [SerializeField]
                private SymbolProperties[] symbolPropertieses;

                private int remainingCount;

                public bool PlayAudioWhenShowAll { get { return playAudioWhenShowAll; } }

                public void SetRemainingCount(int targetCount) {
                    remainingCount = targetCount;
                }

                /// <summary>
                /// A count of zero or below counts as used up, so a count never set stops Normal
                /// plays straight away.
                /// </summary>
                public bool OutOfRemainingCount() {
                    return remainingCount <= 0;
                }

                /// <summary>
                /// When no symbols are configured this returns before the count is reduced. Each id
                /// takes the first configured entry with that id, and only entries sharing the top
                /// priority are kept. With ids [3,5,7] and entries 3→A priority 1, 5→B priority 2
                /// and 7→C priority 2, the result is ["B","C"].
                /// </summary>
                public string[] ResolveWinSymbolKeys(int[] winSymbolIds) {
                    if (symbolPropertieses == null) {
                        return new string[0];
                    }
                    List<SymbolProperties> results = new List<SymbolProperties>();
                    for (int i = 0; i < winSymbolIds.Length; i++) {
                        for (int j = 0; j < symbolPropertieses.Length; j++) {
                            SymbolProperties target = symbolPropertieses[j];
                            if (winSymbolIds[i] == target.id && !results.Contains(target)) {
                                results.Add(target);
                                break;
                            }
                        }
                    }
                    // Starting at -1 means entries with a negative priority can never win, and if
                    // all matches are negative the result is empty.
                    int highestPriority = -1;
                    for (int i = 0; i < results.Count; i++) {
                        if (results[i].priority > highestPriority) {
                            highestPriority = results[i].priority;
                        }
                    }
                    // Removing from the end keeps the indices not yet visited from shifting.
                    for (int i = results.Count - 1; i >= 0; i--) {
                        if (results[i].priority != highestPriority) {
                            results.RemoveAt(i);
                        }
                    }
                    string[] resolveResults = new string[results.Count];
                    for (int i = 0; i < results.Count; i++) {
                        resolveResults[i] = results[i].audioKey;
                    }
                    // Counts one play per call even when no key resolves, so a Normal cycle with
                    // unmatched symbols still uses up the count.
                    remainingCount--;
                    return resolveResults;
                }

                [Serializable]
                public class SymbolProperties {

                    public int id;
                    public string audioKey;
                    public int priority;

                }
            }


        }

        /// <summary>
        /// TriggerEvent calls its delegate with no null check, so AuthorizeEventDispatcher must run
        /// first. FireError does nothing when no error controller was supplied.
        /// </summary>
        public abstract class FlowExecutor {

            private Action<SlotMachineEvent, object[]> triggerEventAction;

            private Action<int> fireErrorAction;

            public void AuthorizeEventDispatcher(Action<SlotMachineEvent, object[]> triggerEventAction, ErrorMessageController errorMessageController) {
                this.triggerEventAction = triggerEventAction;
                if (errorMessageController != null) {
                    // Every error code goes to the controller with true as the second argument.
                    fireErrorAction = code => errorMessageController.HandleUnExpectedErrorCode(code, true);
                }
            }

            protected void TriggerEvent(SlotMachineEvent eventIdentifier, params object[] parameters) {
                triggerEventAction(eventIdentifier, parameters);
            }

            protected void FireError(int errorCode) {
                if (fireErrorAction != null) {
                    fireErrorAction(errorCode);
                }
            }
        }
        
        [Serializable]
        public partial class WinLineHandler : FlowExecutor {

            /// <summary>
            /// Defaults to "HighLight" unless a different value is serialized.
            /// </summary>
            [SerializeField]
            private string wonSymbolAnimationHighlightKey = "HighLight";

            private MonoBehaviour monoAuthority;
        }
    }
}
