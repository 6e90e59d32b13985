/*
 * Keys the slot UI's swappable art: backgrounds, reel backdrops, play bar parts for normal and
 * free spin modes, loading screen, paytable and symbol images, with _CN variants of text-bearing
 * parts.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public enum AssetKey
    {
        /// <summary>
        /// Members number implicitly from 0 in declaration order, so Background_FreeSpin is 1;
        /// inserting a key shifts the number of every key after it.
        /// </summary>
        Background_Normal,
        Background_FreeSpin,

        Reel_Backdrop_Full_Normal,
        Reel_Backdrop_Full_FreeSpin,

        PlayBar_Normal_Background,
        PlayBar_Normal_SpinButton_Background,
        PlayBar_Normal_SpinButton_Text,
        PlayBar_Normal_StopButton_Background,
        PlayBar_Normal_StopButton_Text,
        PlayBar_Normal_MaxBetButton,
        PlayBar_Normal_IncreaseBetButton,
        PlayBar_Normal_DecreaseBetButton,

        PlayBar_Normal_BetPanel_Background,
        PlayBar_Normal_BetPanel_Wording,
        PlayBar_Normal_InfoPanel_Background,
        PlayBar_Normal_InfoPanel_WinRemark,

        PlayBar_Normal_AutoSpinButton,
        PlayBar_Normal_AutoSpin_Node,
        PlayBar_Normal_StopAutoSpinButton,

        PlayBar_Normal_FastSpin_Normal,
        PlayBar_Normal_FastSpin_Checked,

        /// <summary>
        /// The _CN keys follow all normal play bar keys instead of sitting beside their base keys;
        /// PlayBar_Normal_SpinButton_Text_CN is 21.
        /// </summary>
        PlayBar_Normal_SpinButton_Text_CN,
        PlayBar_Normal_StopButton_Text_CN,
        PlayBar_Normal_MaxBetButton_CN,
        PlayBar_Normal_BetPanel_Wording_CN,
        PlayBar_Normal_InfoPanel_WinRemark_CN,
        PlayBar_Normal_AutoSpinButton_CN,
        PlayBar_Normal_StopAutoSpinButton_CN,
        PlayBar_Normal_FastSpin_Normal_CN,
        PlayBar_Normal_FastSpin_Checked_CN,

        /// <summary>
        /// Free spin play bar keys start here at 30.
        /// </summary>
        PlayBar_FreeSpin_Background,
        PlayBar_FreeSpin_StartButton_Background,
        PlayBar_FreeSpin_StartButton_Text,
        PlayBar_FreeSpin_SpinButton_Background,
        PlayBar_FreeSpin_SpinButton_Text,
        PlayBar_FreeSpin_StopButton_Background,
        PlayBar_FreeSpin_StopButton_Text,

        PlayBar_FreeSpin_BetPanel_Background,
        PlayBar_FreeSpin_BetPanel_Wording,
        PlayBar_FreeSpin_InfoPanel_Background,
        PlayBar_FreeSpin_InfoPanel_WinRemark,
        PlayBar_FreeSpin_TotalWinPanel_Background,
        PlayBar_FreeSpin_TotalWinPanel_Wording,
        PlayBar_FreeSpin_SpinCountPanel_Background,
        PlayBar_FreeSpin_SpinCountPanel_Wording,

        PlayBar_FreeSpin_StartButton_Text_CN,
        PlayBar_FreeSpin_SpinButton_Text_CN,
        PlayBar_FreeSpin_StopButton_Text_CN,
        PlayBar_FreeSpin_BetPanel_Wording_CN,
        PlayBar_FreeSpin_InfoPanel_WinRemark_CN,
        PlayBar_FreeSpin_TotalWinPanel_Wording_CN,
        PlayBar_FreeSpin_SpinCountPanel_Wording_CN,

        Loading_Background,
        Loading_Title,
        Loading_Title_CN,
        Loading_Feature,
        Loading_Feature_CN,

        Paytable_Background,
        Paytable_NextButton,
        Paytable_PreviousButton,
        Paytable_ProgressiveJackpotTitle,
        Paytable_ProgressiveJackpotTitle_CN,

        /// <summary>
        /// Symbol numbers live only in the names: Symbol_1's value is 62, from its position, not 1.
        /// </summary>
        Symbol_1,
        Symbol_2,
        Symbol_5,
        Symbol_25,

        Symbol_101,
        Symbol_102,
        Symbol_103,
        Symbol_104,
        Symbol_105,
        Symbol_106,

        Symbol_201,
        Symbol_202,
        Symbol_203,
        Symbol_204,
        Symbol_205,
        /// <summary>
        /// Symbol_206 is the last key, at 77, so the enum has 78 members.
        /// </summary>
        Symbol_206
    }
}
