/*
 * Configures a 4-row, 5-reel slot machine with 50 paylines and nine line bet steps, and lights one
 * reel at a time with a climax frame. PlayCustomReelClimax and ResetCustomReelClimax share
 * lastPlayClimaxReel and index reelClimaxFrame and scatterReelClimax in step by reel. Which of the
 * two frames lights up depends on whether the GodzillaReelSpinManager reports a hot respin.
 * Layout, bets and the jackpot name are supplied through overrides of SlotMachineCore.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineGodzilla : SlotMachineCore, ICustomEffect
    {
        /// <summary>
        /// Frames shown on a reel during a hot respin, indexed by reel; ResetCustomReelClimax walks
        /// this array's length and indexes scatterReelClimax with the same index, so that array
        /// needs at least as many entries.
        /// </summary>
        public GameObject[] reelClimaxFrame;
        public GameObject[] scatterReelClimax;
        protected Dictionary<int, bool> trackIcon = new Dictionary<int, bool>();

        /// <summary>
        /// Reel whose climax frame this class last turned on, or -1 before any has been played; it
        /// lets the next call hide that reel's frames before another is lit.
        /// </summary>
        private int lastPlayClimaxReel = -1;

        public string colorLinesForAll = "#CC0000FF";
        /// <summary>
        /// Holds 50 colors, the same count as the lines returned by LineDefinition.
        /// </summary>
        public string[] lineColor = new string[]
        {
            "#9D235AFF",
            "#4C4CCEFF",
            "#E7BA3AFF",
            "#BB2E18FF",
            "#2628E1FF",
            "#54E6E8FF",
            "#C8156FFF",
            "#F67B20FF",
            "#6F32A0FF",
            "#2192DCFF",
            "#1ECE23FF",
            "#37F387FF",
            "#E2DB43FF",
            "#DF25AFFF",
            "#B7346EFF",
            "#80BBE0FF",
            "#E89A12FF",
            "#31E261FF",
            "#980C38FF",
            "#EED104FF",
            "#AC2223FF",
            "#7A78E7FF",
            "#F6F326FF",
            "#4DE049FF",
            "#EFE632FF",
            "#CB1D25FF",
            "#DD2047FF",
            "#3FF1EEFF",
            "#ED18B8FF",
            "#C8F417FF",
            "#467EE2FF",
            "#0DCD7AFF",
            "#E2A105FF",
            "#DB491EFF",
            "#4ECE16FF",
            "#327E6BFF",
            "#EF1108FF",
            "#9772A5FF",
            "#1F09A2FF",
            "#AA82CDFF",
            "#A3E276FF",
            "#54F11BFF",
            "#9C1696FF",
            "#572EBDFF",
            "#61A45BFF",
            "#16F42CFF",
            "#D91722FF",
            "#E6225CFF",
            "#ED733AFF",
            "#CD66D5FF",
        };

        public override ErrorMessageManager GetErrorManager()
        {
            return UtilityBox.Singleton<ErrorMessageManager>.InstanceUsingGO("ErrorMessageManagerV2");
        }

        public override int Rows()
        {
            return 4;
        }
        public override int Cols()
        {
            return 5;
        }

        /// <summary>
        /// Returns the same array object as reelClimaxFrame, not a copy.
        /// </summary>
        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }


        public void PlayCustomReelClimax(int reelIndex)
        {

            int index = reelIndex;

            // When reelClimaxFrame is unset the call does nothing, and lastPlayClimaxReel keeps
            // its old value.
            if (reelClimaxFrame != null)
            {
                // Both frames of the previously played reel are hidden first, so only the newly
                // chosen reel's frame is left on by this method.
                if (lastPlayClimaxReel != -1)
                {
                    reelClimaxFrame[lastPlayClimaxReel].SetActive(false);
                    scatterReelClimax[lastPlayClimaxReel].SetActive(false);
                }

                // The direct cast throws if spinManager is not a GodzillaReelSpinManager.
                if (((GodzillaReelSpinManager)spinManager).IsHotHotReSpin())
                {
                    reelClimaxFrame[index].SetActive(true);
                }
                else
                {
                    scatterReelClimax[index].SetActive(true);
                }
               
                lastPlayClimaxReel = index;
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every frame in both arrays but leaves lastPlayClimaxReel as it is, so the
                // next PlayCustomReelClimax call hides that old reel's frames again before showing
                // the new one.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                    scatterReelClimax[i].SetActive(false);
                }
            }
        }
        public virtual AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Index 0 is the default; an index outside reelClimaxSequences fails rather than
            // falling back to another clip.
            return UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences[index];
        }

        public void ClearFeaturedIconDictionary()
        {
            // A new dictionary replaces the old one instead of clearing it, so any other reference
            // to the old instance keeps its entries.
            trackIcon = new Dictionary<int, bool>();
        }

        public override int[] LineBetValues()
        {
            // Nine ascending steps from 1 to 2000.
            return new int[] { 1, 5, 10, 20, 40, 100, 200, 1000, 2000 };
        }

        public override int[][] LineDefinition()
        {
            // Each entry gives the row to use on reels 0 through 4, within the 0 to 3 range set by
            // Rows; for example { 0, 1, 2, 1, 0 } takes row 0 on the first reel, row 2 on the
            // middle reel and row 0 again on the last.
            int[][] lines = new int[50][]
            {
                new int[5] { 0, 0, 0, 0, 0 }, new int[5] { 3, 3, 3, 3, 3 }, new int[5] { 1, 1, 1, 1, 1 },
                new int[5] { 2, 2, 2, 2, 2 }, new int[5] { 0, 1, 2, 1, 0 }, new int[5] { 3, 2, 1, 2, 3 },
                new int[5] { 2, 1, 0, 1, 2 }, new int[5] { 1, 2, 3, 2, 1 }, new int[5] { 0, 1, 0, 1, 0 },
                new int[5] { 3, 2, 3, 2, 3 }, new int[5] { 1, 0, 1, 0, 1 }, new int[5] { 2, 3, 2, 3, 2 },
                new int[5] { 1, 2, 1, 2, 1 }, new int[5] { 2, 1, 2, 1, 2 }, new int[5] { 0, 1, 1, 1, 0 },
                new int[5] { 3, 2, 2, 2, 3 }, new int[5] { 1, 0, 0, 0, 1 }, new int[5] { 2, 3, 3, 3, 2 },
                new int[5] { 1, 2, 2, 2, 1 }, new int[5] { 2, 1, 1, 1, 2 }, new int[5] { 0, 0, 1, 0, 0 },
                new int[5] { 3, 3, 2, 3, 3 }, new int[5] { 1, 1, 0, 1, 1 }, new int[5] { 2, 2, 3, 2, 2 },
                new int[5] { 1, 1, 2, 1, 1 }, new int[5] { 2, 2, 1, 2, 2 }, new int[5] { 0, 0, 2, 0, 0 },
                new int[5] { 3, 3, 1, 3, 3 }, new int[5] { 2, 2, 0, 2, 2 }, new int[5] { 1, 1, 3, 1, 1 },
                new int[5] { 0, 2, 2, 2, 0 }, new int[5] { 3, 1, 1, 1, 3 }, new int[5] { 2, 0, 0, 0, 2 },
                new int[5] { 1, 3, 3, 3, 1 }, new int[5] { 1, 0, 2, 0, 1 }, new int[5] { 2, 3, 1, 3, 2 },
                new int[5] { 1, 2, 0, 2, 1 }, new int[5] { 2, 1, 3, 1, 2 }, new int[5] { 0, 2, 0, 2, 0 },
                new int[5] { 3, 1, 3, 1, 3 }, new int[5] { 2, 0, 2, 0, 2 }, new int[5] { 1, 3, 1, 3, 1 },
                new int[5] { 0, 2, 1, 2, 0 }, new int[5] { 3, 1, 2, 1, 3 }, new int[5] { 2, 0, 1, 0, 2 },
                new int[5] { 1, 3, 2, 3, 1 }, new int[5] { 0, 0, 1, 2, 3 }, new int[5] { 3, 3, 2, 1, 0 },
                new int[5] { 0, 1, 2, 3, 3 }, new int[5] { 3, 2, 1, 0, 0 },
            };
            return lines;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.Godzilla.JackpotName();
        }
    }
}
