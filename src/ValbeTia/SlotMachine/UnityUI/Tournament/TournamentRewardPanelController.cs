/*
 * Shows a temporary panel of bonus rewards for each configured leaderboard position at the current
 * player count. After Setup supplies the tournament interface, RefreshRewardData skips Grand
 * tournaments, asks the TournamentGameManager singleton for each position's reward counts, and
 * redraws the nodes only when the counts differ from the last applied set. On the first change it
 * activates the holder and plays the show transition. When that completes, it waits appearDuration
 * seconds, plays the hide transition and deactivates the holder, so a later change can show it
 * again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ValbeTia.Utils.UI;
using BriveMex.Tournament;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentRewardPanelController : MonoBehaviour
    {
        [SerializeField]
        private NodePositionProperties[] nodeProperties;

        [SerializeField]
        private float appearDuration;

        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private GameObject holderObject;

        [SerializeField]
        private Text playerCountText;

        /// <summary>
        /// Last applied reward grid, indexed by position entry and then by reward slot. It stays
        /// null until the first draw, so the first refresh always draws.
        /// </summary>
        private int[][] lastDatas;

        private bool showed;

        private TournamentGameInterface tournamnetInterface;

        public void Setup(TournamentGameInterface tournamentInterface)
        {
            tournamnetInterface = tournamentInterface;
        }

        public void RefreshRewardData(int playerCount)
        {
            if(tournamnetInterface == null)
            {
                return;
            }

            if(tournamnetInterface.CurrentTournamentType == TournamentType.Grand)
            {
                return;
            }

            int[][] datas = new int[nodeProperties.Length][];

            // The player count text is updated before the equality check, so it changes even when
            // the reward grid does not.
            playerCountText.text = playerCount.ToString();

            for (int i = 0; i < nodeProperties.Length; ++i)
            {
                // Rewards are queried with the tournament type held by the singleton's current
                // tournament data, for this entry's position and the given player count.
                int[] status = TournamentGameManager.Instance.resolvedBonusData.GetBonusRewards(TournamentGameManager.Instance.mCurrentTournamentData.mTournamentType, nodeProperties[i].position, playerCount);

                datas[i] = status;
            }

            if(IsDataEquals(datas))
            {
                return;
            }

            for(int i = 0; i < datas.Length; ++i)
            {
                for(int j = 0; j < datas[i].Length;++j)
                {
                    // Reward values beyond the configured nodes are ignored, and nodes beyond the
                    // returned values are left as they were.
                    if(j >= nodeProperties[i].nodeProperties.Length)
                    {
                        break;
                    }

                    if(datas[i][j] == 0)
                    {
                        nodeProperties[i].nodeProperties[j].item.SetActive(false);
                    }
                    else
                    {
                        nodeProperties[i].nodeProperties[j].item.SetActive(true);
                        // "D2" pads to at least two digits: 5 becomes "05", while 123 stays "123".
                        nodeProperties[i].nodeProperties[j].countText.text = datas[i][j].ToString("D2");
                    }
                }

            }

            // While the panel is already shown, new data updates the nodes without restarting the
            // transition or the hide timer.
            if(!showed)
            {
                holderObject.SetActive(true);
                transitionHandler.Show(StartPendingHide);
                showed = true;
            }

            // Stored only after drawing, so the next call compares against what is actually
            // displayed.
            lastDatas = datas;
        }

        /// <summary>
        /// Deep element-wise comparison; a difference in the outer length or in any inner length
        /// counts as a change.
        /// </summary>
        private bool IsDataEquals(int[][] currentDatas)
        {
            if(lastDatas == null)
            {
                return false;
            }

            if(currentDatas.Length != lastDatas.Length)
            {
                return false;
            }

            for(int i = 0;i < currentDatas.Length;++i)
            {
                if(currentDatas[i].Length != lastDatas[i].Length)
                {
                    return false;
                }

                for (int j = 0; j < currentDatas[i].Length; ++j)
                {
                    if(currentDatas[i][j] != lastDatas[i][j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs as the show transition's completion callback, so the appearDuration hold starts
        /// only after the panel is fully shown.
        /// </summary>
        private void StartPendingHide()
        {
            StartCoroutine(PendingHide());
        }

        private IEnumerator PendingHide()
        {
            yield return new WaitForSeconds(appearDuration);

            transitionHandler.Hide(ResetShowState);
        }

        /// <summary>
        /// Runs after the hide transition completes, clearing the shown flag so the next data
        /// change shows the panel again.
        /// </summary>
        private void ResetShowState()
        {
            showed = false;
            holderObject.SetActive(false);
        }

        [System.Serializable]
        public class NodePositionProperties
        {
            public int position;

            public NodeProperties[] nodeProperties;

            [System.Serializable]
            public class NodeProperties
            {
                public int giftType;
                public GameObject item;
                public Text countText;
            }
        }
    }
}
