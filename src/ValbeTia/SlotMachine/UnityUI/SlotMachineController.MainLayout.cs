/*
 * Switches the slot machine between its Normal and FreeSpin layouts; each inspector entry bundles
 * a play bar, its event executor, background and reel sprites, and objects to show. Setup wires
 * the required Normal executor and the optional FreeSpin one into the PlayBarEventController,
 * using the enum values as ids. RequestSwitchLayout hides the current play bar when it has a
 * UITransitionHandler, then SwitchLayout applies the new layout's sprites and activation, shows
 * its play bar and reports back through the callback given to Setup. Members that read the current
 * layout assume a switch has already happened.
 */
using OneSDK.Slot;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.Utils.Event;
using ValbeTia.Utils.UI;
using EventType = ValbeTia.SlotMachine.UnityUI.PlayBar.EventType;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        [Serializable]
        public class MainLayoutHandler : FlowExecutor
        {
            /// <summary>
            /// These values double as play bar executor ids: Normal registers as 0 and FreeSpin as
            /// 1.
            /// </summary>
            public enum Layout
            {
                Normal = 0,
                FreeSpin = 1,
            }
            [Serializable]
            public class LayoutProperties
            {
                public Layout layout;
                public PlayBarInterface playBarInterface;
                public PlayBarEventExecutor eventExecutor;
                public Sprite backgroundSprite;
                public Sprite reelFullBackgroundSprite;
                public Sprite reelBackgroundSprite;
                public GameObject[] objectsToEnable;
            }

            [SerializeField]
            private LayoutProperties[] layoutPropertieses;
            [SerializeField]
            private PlayBarEventController playbarEventController;
            [SerializeField]
            private Image backgroundImage;
            [SerializeField]
            private Image reelFullBackgroundImage;
            [SerializeField]
            private Image[] reelBackgroundImages;
            /// <summary>
            /// When true, SwitchLayout turns each layout's play bar GameObject on or off with its
            /// layout; when false, play bar activation is left alone.
            /// </summary>
            [SerializeField]
            private bool bindPlayBarActivationWithLayout = true;
            private NormalPlayBarInterface normalPlayBar;
            private FreeSpinPlayBarInterface freeSpinPlayBar;

            private LayoutProperties currentLayoutProperties;
            private Action<Layout> onLayoutSwitchedCallback;

            /// <summary>
            /// Becomes false as soon as a hide starts and true only once a show completes, except
            /// in SetCurrentLayoutTransition, which sets it up front.
            /// </summary>
            private bool playBarShowed;
            private bool skipPlayBarTransition;

            public NormalPlayBarInterface NormalPlayBar => normalPlayBar;

            public FreeSpinPlayBarInterface FreeSpinPlayBar => freeSpinPlayBar;

            public Layout CurrentLayout => currentLayoutProperties.layout;

            public PlayBarInterface CurrentPlayBarInterface => currentLayoutProperties.playBarInterface;

            public bool PlayBarShowed => playBarShowed;

            public void Setup(Action<Layout> onLayoutSwitchedCallback)
            {
                // The play bar counts as visible from the start, before any layout has been
                // switched to.
                playBarShowed = true;
                var executorList = new List<PlayBarEventController.EventExecutorProperties>();
                LayoutProperties normalLayoutProperties = GetLayoutProperties(Layout.Normal);
                // The Normal entry must exist and hold a NormalPlayBarInterface; a missing entry
                // makes this line throw, and a different type makes the cast throw.
                normalPlayBar = (NormalPlayBarInterface)normalLayoutProperties.playBarInterface;
                normalLayoutProperties.eventExecutor.Setup(normalPlayBar);
                executorList.Add(new PlayBarEventController.EventExecutorProperties((int)(Layout.Normal), normalLayoutProperties.eventExecutor));

                LayoutProperties freeSpinLayoutProperties = GetLayoutProperties(Layout.FreeSpin);
                // FreeSpin is optional: without it freeSpinPlayBar stays null and only the Normal
                // executor is registered.
                if (freeSpinLayoutProperties != null)
                {
                    freeSpinPlayBar = (FreeSpinPlayBarInterface)freeSpinLayoutProperties.playBarInterface;
                    freeSpinLayoutProperties.eventExecutor.Setup(freeSpinPlayBar);
                    executorList.Add(new PlayBarEventController.EventExecutorProperties((int)(Layout.FreeSpin), freeSpinLayoutProperties.eventExecutor));
                }

                playbarEventController.Setup(executorList.ToArray());
                this.onLayoutSwitchedCallback = onLayoutSwitchedCallback;
            }

            public void RequestSlideWinAmountNumber(long amount, float duration)
            {
                currentLayoutProperties.playBarInterface.SetWinAmountText(amount, duration);
            }

            public void SetSkipPlayBarTransition(bool skip)
            {
                skipPlayBarTransition = skip;
            }

            public void RequestSwitchLayout(Layout targetedLayout)
            {
                // Hiding first needs an existing current layout with a UITransitionHandler on its
                // play bar and transitions not skipped; the very first switch always takes the
                // else branch because nothing is current yet.
                if (currentLayoutProperties != null
                    && currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>() != null
                    && !skipPlayBarTransition)
                {
                    // The real switch waits for the hide's completion callback, so the old play
                    // bar finishes leaving before the new layout is applied.
                    currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Hide(delegate ()
                    {
                        SwitchLayout(targetedLayout);
                    });
                    playBarShowed = false;
                }
                else
                {
                    SwitchLayout(targetedLayout);
                }
            }
            private void SwitchLayout(Layout layout)
            {
                // The matching entry supplies the sprites and becomes current; all other entries
                // get their play bar and listed objects deactivated.
                for (int i = 0; i < layoutPropertieses.Length; i++)
                {
                    bool active = layoutPropertieses[i].layout == layout;
                    if (active)
                    {
                        if (backgroundImage != null)
                        {
                            backgroundImage.sprite = layoutPropertieses[i].backgroundSprite;
                        }
                        if (reelFullBackgroundImage != null)
                        {
                            reelFullBackgroundImage.sprite = layoutPropertieses[i].reelFullBackgroundSprite;
                        }
                        // Every reel background image receives the same sprite from the active
                        // layout.
                        for (int j = 0; j < reelBackgroundImages.Length; j++)
                        {
                            reelBackgroundImages[j].sprite = layoutPropertieses[i].reelBackgroundSprite;
                        }
                        currentLayoutProperties = layoutPropertieses[i];
                        playbarEventController.UpdateCurrentActivePlaybarId((int)layout);
                    }
                    if (bindPlayBarActivationWithLayout)
                    {
                        layoutPropertieses[i].playBarInterface.gameObject.SetActive(active);
                    }
                    // An object listed under both layouts ends in the state set by whichever entry
                    // comes later in the array.
                    for (int j = 0; j < layoutPropertieses[i].objectsToEnable.Length; j++)
                    {
                        if(layoutPropertieses[i].objectsToEnable[j] != null)
                            layoutPropertieses[i].objectsToEnable[j].SetActive(active);
                    }
                }

                // With a transition handler the callback waits until the new play bar's show
                // animation ends; otherwise it runs at once.
                if (currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>() != null && !skipPlayBarTransition)
                {
                    currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Show(delegate ()
                    {
                        playBarShowed = true;
                        if (onLayoutSwitchedCallback != null)
                            onLayoutSwitchedCallback(layout);
                    });
                }
                else if (onLayoutSwitchedCallback != null)
                {
                    onLayoutSwitchedCallback(layout);
                }

                // This event is raised right after the show starts, so with an animated play bar
                // it comes before the layout callback.
                TriggerEvent(SlotMachineEvent.Generic_SwitchLayout, layout);
            }

            /// <summary>
            /// Routes through the PlayBarEventController, which SwitchLayout keeps told of the
            /// active play bar id.
            /// </summary>
            public void ExecuteEvent(EventType eventType, params object[] parameters)
            {
                playbarEventController.FireEvent(eventType, parameters);
            }

            /// <summary>
            /// Runs the event on specificLayout's executor without changing the current layout.
            /// </summary>
            public void ExecuteEvent(Layout specificLayout, EventType eventType, params object[] parameters)
            {
                LayoutProperties specificLayoutProperties = GetLayoutProperties(specificLayout);
                // An absent layout, such as FreeSpin when it isn't configured, is silently
                // ignored.
                if(specificLayoutProperties != null)
                    specificLayoutProperties.eventExecutor.ExecuteEvent(eventType, parameters);
            }

            public void SetCurrentLayoutTransition(bool show)
            {
                // Does nothing, and leaves playBarShowed unchanged, when there is no current
                // layout or its play bar has no transition handler.
                if (currentLayoutProperties != null && currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>() != null)
                {
                    playBarShowed = show;
                    if (show)
                    {
                        currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Show();
                    }
                    else
                    {
                        currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Hide();
                    }
                }
            }

            public bool IsCurrentLayoutWinAmountSliding()
            {
                // Delegates to the current play bar's IsBetAmountTextSliding, so a layout must
                // already have been switched to.
                return currentLayoutProperties.playBarInterface.IsBetAmountTextSliding();
            }

            public LayoutProperties GetLayoutProperties(Layout layOut)
            {
                for (int i = 0; i < layoutPropertieses.Length; i++)
                {
                    if (layoutPropertieses[i].layout == layOut)
                        return layoutPropertieses[i];
                }
                // Null when no entry has that layout; Setup and the layout-specific ExecuteEvent
                // rely on this for the optional FreeSpin layout.
                return null;
            }
        }
    }
}
