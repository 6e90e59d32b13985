// Project class (was missing): the symbol cell of the P-server rooms, a SlotIconManager with a win frame child.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Symbol cell with the common icon ids of the P-server games and a win frame child object
    /// (named by SYMBOL_FRAME) that rooms switch on for winning icons.
    /// </summary>
    public class SymbolManager : SlotIconManager
    {
        public const int WILD_ICON = 1;
        public const int FREE_SPIN = 2;
        public const int SCATTER_ICON = 2;
        public const int BONUS_ICON = 3;
        public const int JACKPOT_ICON_1 = 5;

        protected string SYMBOL_FRAME = "frame";

        private GameObject frame;
        private string frameName;

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The child named SYMBOL_FRAME, looked up again when a room renames it; null when absent.
        /// </summary>
        public GameObject GetFrame()
        {
            if (frame == null || frameName != SYMBOL_FRAME)
            {
                frameName = SYMBOL_FRAME;
                Transform child = transform.Find(SYMBOL_FRAME);
                frame = child != null ? child.gameObject : null;
            }

            return frame;
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
            GameObject winFrame = GetFrame();
            if (winFrame != null)
            {
                winFrame.SetActive(false);
            }
        }
    }
}
