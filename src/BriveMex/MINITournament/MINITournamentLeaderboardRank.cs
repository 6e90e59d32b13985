/*
 * Drives one row of a live leaderboard. Awake finds the row's text labels and eight action icons
 * by child name. Start and every InsertRankData call first hide and reset them all. InsertRankData
 * stores a PlayerData, starts the background particles, and after an optional delay shows the
 * formatted amount, plays the row animations and runs two animated updates. UpdatePlayerName
 * cross-fades a second name label into the main one. UpdatePlayerAction fades in at most one
 * win-type icon and at most one rank-or-bet icon, chosen from the action bit flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;
using BriveMex.Tournament.Utils;

/// <summary>
/// Manage tournament leaderboard rank data
/// </summary>
namespace BriveMex.MINITournament
{
    public class MINITournamentLeaderboardRank : MonoBehaviour
    {

        /// <summary>
        /// Set by InsertRankData and read later by the delayed callback and both update methods,
        /// which return early while it is null.
        /// </summary>
        private PlayerData playerData;

        [Header("Value")]
        [SerializeField] private int thisRank;

        [Header("UI Reference")]
        [SerializeField] private Animator animatorRank;
        [SerializeField] private Animation textDataAnimation;

        [Header("Effect Referance")]
        [SerializeField] private ParticleSystem particleRankMoveUp;
        [SerializeField] private ParticleSystem particleRankBackground;

        /// <summary>
        /// Transition handlers of the icons chosen for the win slot (01) and the rank/bet slot
        /// (02). Each is reassigned only when its slot finds a matching flag.
        /// </summary>
        private UITransitionHandler mUITransitionHandler01;
        private UITransitionHandler mUITransitionHandler02;

        private Transform tParentText;
        private Transform tParentActionType;

        private Text txtPlayerName;
        private Text txtNewPlayerName;
        private Text txtAmount;

        private CanvasRenderer crActionBigWin;
        private CanvasRenderer crActionMegaWin;
        private CanvasRenderer crActionBonus;
        private CanvasRenderer crActionFreeSpin;

        private CanvasRenderer crActionRankUp;
        private CanvasRenderer crActionRankDown;
        private CanvasRenderer crActionBetUp;
        private CanvasRenderer crActionBetDown;

        private void Awake()
        {
            // Child lookups are by exact name. The text fields are left null when "obj-txt" is
            // missing, and the icons when "obj-event" is missing. Reset and ResetAction use these
            // fields without null checks, so both groups must exist.
            tParentText = transform.Find("obj-txt");
            if (tParentText != null)
            {
                txtPlayerName = tParentText.Find("name").GetComponent<Text>();
                txtNewPlayerName = tParentText.Find("newName").GetComponent<Text>();
                txtAmount = tParentText.Find("amount").GetComponent<Text>();
            }

            tParentActionType = transform.Find("obj-event");
            if (tParentActionType != null)
            {
                crActionBigWin = tParentActionType.Find("win-bigwin").GetComponent<CanvasRenderer>();
                crActionMegaWin = tParentActionType.Find("win-megawin").GetComponent<CanvasRenderer>();
                crActionBonus = tParentActionType.Find("win-bonus").GetComponent<CanvasRenderer>();
                crActionFreeSpin = tParentActionType.Find("win-freespin").GetComponent<CanvasRenderer>();
                crActionRankUp = tParentActionType.Find("rank-up").GetComponent<CanvasRenderer>();
                crActionRankDown = tParentActionType.Find("rank-down").GetComponent<CanvasRenderer>();
                crActionBetUp = tParentActionType.Find("bet-up").GetComponent<CanvasRenderer>();
                crActionBetDown = tParentActionType.Find("bet-down").GetComponent<CanvasRenderer>();
            }
        }

        // Use this for initialization
        void Start()
        {
            if (animatorRank != null)
            {
                // Start runs after Awake, so the Reset below can use the labels and icons that
                // Awake found.
                animatorRank.SetInteger("setRank", thisRank);
            }
            Reset();
        }

        /// <summary>
        /// Insert live leaderboard data.
        /// </summary>
        /// <param name="_data"></param>
        public void InsertRankData(PlayerData _data, float _delay = 0)
        {
            // Clears the previous row state first, so icons from an earlier update don't stay
            // visible next to the new ones.
            Reset();
            playerData = _data;
            // The callback reads the playerData field when it fires, not when it is queued. If two
            // calls arrive within the delay, both callbacks show the most recent data.
            LeanTween.delayedCall(_delay, () =>
            {
                // The format groups thousands and always keeps at least one digit, for example
                // 1234567 gives "1,234,567" and 0 gives "0".
                txtAmount.text = playerData.WonAmountInteger.ToString("###,###,##0");
                if (animatorRank != null)
                {
                    animatorRank.SetTrigger("triggerAnimation");
                }
                if (textDataAnimation != null)
                {
                    textDataAnimation.Play();
                }
                UpdatePlayerName();
                UpdatePlayerAction();
                return;
            });

            // The background effect starts at once, not after the delay, and only if it is not
            // already playing, so repeated inserts don't restart it.
            if (particleRankBackground != null && !particleRankBackground.isPlaying)
            {
                particleRankBackground.Play();
            }
        }

        /// <summary>
        /// Reset all
        /// </summary>
        public void Reset()
        {
            txtPlayerName.text = "-";
            txtNewPlayerName.text = "-";
            // Formats zero with the same pattern as real amounts, which gives "0".
            txtAmount.text = (0).ToString("###,###,##0");

            // Zero-duration tweens set the state at once. The incoming-name label is left
            // invisible at double size, which is the start pose UpdatePlayerName animates from.
            LeanTween.alphaCanvas(txtNewPlayerName.GetComponent<CanvasGroup>(), 0f, 0f);
            LeanTween.scale(txtNewPlayerName.GetComponent<RectTransform>(), new Vector3(2f, 2f, 1f), 0f);

            ResetAction();

            if (particleRankMoveUp != null)
            {
                particleRankMoveUp.Stop();
            }
        }

        /// <summary>
        /// Reset action items
        /// </summary>
        public void ResetAction()
        {
            // Each of the eight icons is hidden twice, by alpha 0 and by scale 0, so the fade in
            // UpdatePlayerAction only brings back alpha. Restoring the scale is left to the icon's
            // transition handler.
            crActionBigWin.SetAlpha(0f);
            crActionBigWin.transform.localScale = Vector3.zero;
            crActionMegaWin.SetAlpha(0f);
            crActionMegaWin.transform.localScale = Vector3.zero;
            crActionBonus.SetAlpha(0f);
            crActionBonus.transform.localScale = Vector3.zero;
            crActionFreeSpin.SetAlpha(0f);
            crActionFreeSpin.transform.localScale = Vector3.zero;
            crActionRankUp.SetAlpha(0f);
            crActionRankUp.transform.localScale = Vector3.zero;
            crActionRankDown.SetAlpha(0f);
            crActionRankDown.transform.localScale = Vector3.zero;
            crActionBetUp.SetAlpha(0f);
            crActionBetUp.transform.localScale = Vector3.zero;
            crActionBetDown.SetAlpha(0f);
            crActionBetDown.transform.localScale = Vector3.zero;
        }

        #region Processor

        /// <summary>
        /// Update Player Name
        /// </summary>
        private void UpdatePlayerName()
        {
            if (playerData == null) { return; }

            // Reset back to a smaller scale.
            LeanTween.alphaCanvas(txtPlayerName.GetComponent<CanvasGroup>(), 0f, 0.2f);
            // The current name fades out while it grows to double size over 0.2 seconds. At the
            // same time the new name comes in over the top.
            LeanTween.scale(txtPlayerName.GetComponent<RectTransform>(), new Vector3(2f, 2f, 1f), 0.2f);

            // Simplify name length.
            txtNewPlayerName.text = TournamentStaticUtilities.GetSimplifiedString(playerData.DisplayName, 9);

            // Animate up.
            LeanTween.alphaCanvas(txtNewPlayerName.GetComponent<CanvasGroup>(), 1f, 0.35f);
            // The new label shrinks from 2x to normal size after a 0.1-second delay, and its
            // completion callback hands the text over to the main label.
            LeanTween.scale(txtNewPlayerName.GetComponent<RectTransform>(), Vector3.one, 0.35f)
                .setDelay(0.1f)
                .setOnComplete(() =>
                {
                    // Hide new data back to old data.
                    txtPlayerName.text = txtNewPlayerName.text;
                    // The main label takes the new text and snaps back to full alpha and normal
                    // scale, which undoes the 0.2-second fade-out.
                    LeanTween.alphaCanvas(txtPlayerName.GetComponent<CanvasGroup>(), 1f, 0f);
                    LeanTween.scale(txtPlayerName.GetComponent<RectTransform>(), Vector3.one, 0f);

                    // The incoming label returns to its hidden 2x pose so the next name update can
                    // repeat the same animation.
                    LeanTween.alphaCanvas(txtNewPlayerName.GetComponent<CanvasGroup>(), 0f, 0f);
                    LeanTween.scale(txtNewPlayerName.GetComponent<RectTransform>(), new Vector3(2f, 2f, 1f), 0f);
                    return;
                });
        }

        /// <summary>
        /// Update Player Action
        /// </summary>
        private void UpdatePlayerAction()
        {
            if (playerData == null) { return; }

            CanvasRenderer currAction01Type = null;
            CanvasRenderer currAction02Type = null;

            // Win flags are checked in priority order BigWin, MegaWin, Bonus, FreeSpin, and only
            // the first match is shown. For example, BigWin|FreeSpin shows only the BigWin icon.
            if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.BigWin))
            {
                currAction01Type = crActionBigWin;
                mUITransitionHandler01 = crActionBigWin.GetComponent<UITransitionHandler>();
            }
            else if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.MegaWin))
            {
                currAction01Type = crActionMegaWin;
                mUITransitionHandler01 = crActionMegaWin.GetComponent<UITransitionHandler>();
            }
            else if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.Bonus))
            {
                currAction01Type = crActionBonus;
                mUITransitionHandler01 = crActionBonus.GetComponent<UITransitionHandler>();
            }
            else if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.FreeSpin))
            {
                currAction01Type = crActionFreeSpin;
                mUITransitionHandler01 = crActionFreeSpin.GetComponent<UITransitionHandler>();
            }
            if (currAction01Type != null)
            {
                // Fades the chosen icon's alpha from 0 to 1 over 0.25 seconds. The scale that
                // ResetAction set to zero is not changed here.
                LeanTween.value(gameObject, 0f, 1f, 0.25f).setOnUpdate((float value) =>
                {
                    currAction01Type.SetAlpha(value);
                });
                if (mUITransitionHandler01 != null)
                {
                    mUITransitionHandler01.Show();
                }
            }


            // The second slot is chosen the same way, with priority MovedUp, MovedDown, BetUp,
            // BetDown. Only MovedUp also plays the rank-up particles.
            if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.MovedUp))
            {
                if (particleRankMoveUp != null)
                {
                    particleRankMoveUp.Play();
                }
                currAction02Type = crActionRankUp;
                mUITransitionHandler02 = crActionRankUp.GetComponent<UITransitionHandler>();
            }
            else if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.MovedDown))
            {
                currAction02Type = crActionRankDown;
                mUITransitionHandler02 = crActionRankDown.GetComponent<UITransitionHandler>();
            }
            else if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.BetUp))
            {
                currAction02Type = crActionBetUp;
                mUITransitionHandler02 = crActionBetUp.GetComponent<UITransitionHandler>();
            }
            else if (HasFlag(playerData.PlayerActionType, TournamentPlayerActionType.BetDown))
            {
                currAction02Type = crActionBetDown;
                mUITransitionHandler02 = crActionBetDown.GetComponent<UITransitionHandler>();
            }
            if (currAction02Type != null)
            {
                LeanTween.value(gameObject, 0f, 1f, 0.25f).setOnUpdate((float value) =>
                {
                    currAction02Type.SetAlpha(value);
                });
                if (mUITransitionHandler02 != null)
                {
                    mUITransitionHandler02.Show();
                }
            }

        }

        /// <summary>
        /// Check if tournament action type flag.
        /// </summary>
        /// <param name="_playerAction"></param>
        /// <param name="_targetAction"></param>
        /// <returns></returns>
        private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
        {
            // True only when every bit of the target is set in the player's flags. For example,
            // MovedUp|BigWin contains BigWin but not MegaWin.
            return (_playerAction & _targetAction) == _targetAction;
        }
        #endregion // Processor
    }
}
