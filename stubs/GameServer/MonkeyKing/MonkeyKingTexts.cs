// Stand-in for the MonkeyKing game's texts in the lobby service's language reply (the ac_0001 keys of
// ValbeTia.Utils.LanguageData: its help pages and its error messages), written for the stand-in's own rules.
using System.Collections.Generic;

namespace GameServer.MonkeyKing
{
    public static class MonkeyKingTexts
    {
        static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { "ac_0001_BetPanel_round", "Round" },
            { "ac_0001_Help1_BetOptions", "Bet Options" },
            { "ac_0001_Help1_BetDesc1", "Pick a chip, then tap a character icon to bet on it. An icon pays 22, 11 or 7 times the bet as it has one, two or three slots on the wheel." },
            { "ac_0001_Help1_BetDesc2", "Side bets: B or P pays 2 times the bet, T pays 8 times." },
            { "ac_0001_Help2_Title", "The Wheel" },
            { "ac_0001_Help2_BetDesc1", "When betting closes the wheel spins and stops on one of its 24 slots; the icon on it wins." },
            { "ac_0001_Help3_SpecialBonus", "Special Bonus" },
            { "ac_0001_Help3_BetDesc1", "Now and then a round brings a battle: the Monkey King fights a rival." },
            { "ac_0001_Help3_BetDesc2", "Spider Demon, Er Lang Shen, Dragon King or Princess Iron Fan may be the rival." },
            { "ac_0001_Help3_BetDesc3", "When the Monkey King wins, the icon bets are paid a bonus on top." },
            { "ac_0001_Help3_BetDesc4", "The bonus win is shown with the round's result." },
            { "ac_0001_ErrorCode_200", "This request could not be done now. Please continue." },
            { "ac_0001_ErrorCode_201", "This request could not be done now. Please continue." },
            { "ac_0001_ErrorCode_202", "This round is closed. Please bet in the next round." },
            { "ac_0001_ErrorCode_203", "The result is not ready yet." },
            { "ac_0001_ErrorCode_204", "This request could not be done now. Please continue." },
            { "ac_0001_ErrorCode_205", "The game cannot go on. Please enter the game again." },
            { "ac_0001_ErrorCode_400", "Bad request. Please try again." },
            { "ac_0001_ErrorCode_401", "Your session has ended. Please enter the game again." },
            { "ac_0001_ErrorCode_500", "The server's reply could not be read. Please enter the game again." },
            { "ac_0001_ErrorCode_501", "The connection to the server was lost. Please enter the game again." },
            { "ac_0001_ErrorCode_502", "Server error. Please enter the game again." },
            { "ac_0001_ErrorCode_505", "Server error. Please enter the game again." },
            { "ac_0001_ErrorCode_506", "Server error. Please enter the game again." },
            { "ac_0001_ErrorCode_507", "Server error. Please enter the game again." },
            { "ac_0001_ErrorCode_701", "Not enough balance for this bet." },
            { "ac_0001_ErrorCode_703", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_704", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_705", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_706", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_707", "This bet is not allowed." },
            { "ac_0001_ErrorCode_708", "The bet could not be placed. Please try again." },
            { "ac_0001_ErrorCode_709", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_710", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_711", "The bet could not be placed. Please try again." },
            { "ac_0001_ErrorCode_712", "The bet could not be placed. Please try again." },
            { "ac_0001_ErrorCode_713", "The bet could not be placed. Please try again." },
            { "ac_0001_ErrorCode_714", "The bet could not be placed. Please enter the game again." },
            { "ac_0001_ErrorCode_715", "The bet could not be placed. Please try again." },
            { "ac_0001_ErrorCode_716", "The bet could not be placed. Please try again." },
            { "ac_0001_ErrorCode_Default", "Connection error. Please try again." },
        };

        static readonly Dictionary<string, string> Chinese = new Dictionary<string, string>
        {
            { "ac_0001_BetPanel_round", "局号" },
            { "ac_0001_Help1_BetOptions", "下注方式" },
            { "ac_0001_Help1_BetDesc1", "选择筹码，再点人物图标下注。图标在转盘上占一、二或三格，分别赔22、11或7倍。" },
            { "ac_0001_Help1_BetDesc2", "副注：B或P赔2倍，T赔8倍。" },
            { "ac_0001_Help2_Title", "转盘" },
            { "ac_0001_Help2_BetDesc1", "下注结束后转盘转动，停在24格之一，该格的图标获胜。" },
            { "ac_0001_Help3_SpecialBonus", "特别奖励" },
            { "ac_0001_Help3_BetDesc1", "有些局会开启对战：齐天大圣迎战对手。" },
            { "ac_0001_Help3_BetDesc2", "对手可能是蜘蛛精、二郎神、龙王或铁扇公主。" },
            { "ac_0001_Help3_BetDesc3", "齐天大圣获胜时，图标下注另得奖励。" },
            { "ac_0001_Help3_BetDesc4", "奖励与本局结果一起显示。" },
            { "ac_0001_ErrorCode_200", "暂时无法完成此请求，请继续。" },
            { "ac_0001_ErrorCode_201", "暂时无法完成此请求，请继续。" },
            { "ac_0001_ErrorCode_202", "本局已结束，请在下一局下注。" },
            { "ac_0001_ErrorCode_203", "结果尚未产生。" },
            { "ac_0001_ErrorCode_204", "暂时无法完成此请求，请继续。" },
            { "ac_0001_ErrorCode_205", "游戏无法继续，请重新进入游戏。" },
            { "ac_0001_ErrorCode_400", "请求错误，请重试。" },
            { "ac_0001_ErrorCode_401", "会话已结束，请重新进入游戏。" },
            { "ac_0001_ErrorCode_500", "无法读取服务器的回复，请重新进入游戏。" },
            { "ac_0001_ErrorCode_501", "与服务器的连接已断开，请重新进入游戏。" },
            { "ac_0001_ErrorCode_502", "服务器错误，请重新进入游戏。" },
            { "ac_0001_ErrorCode_505", "服务器错误，请重新进入游戏。" },
            { "ac_0001_ErrorCode_506", "服务器错误，请重新进入游戏。" },
            { "ac_0001_ErrorCode_507", "服务器错误，请重新进入游戏。" },
            { "ac_0001_ErrorCode_701", "余额不足，无法下注。" },
            { "ac_0001_ErrorCode_703", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_704", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_705", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_706", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_707", "不允许此下注。" },
            { "ac_0001_ErrorCode_708", "无法下注，请重试。" },
            { "ac_0001_ErrorCode_709", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_710", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_711", "无法下注，请重试。" },
            { "ac_0001_ErrorCode_712", "无法下注，请重试。" },
            { "ac_0001_ErrorCode_713", "无法下注，请重试。" },
            { "ac_0001_ErrorCode_714", "无法下注，请重新进入游戏。" },
            { "ac_0001_ErrorCode_715", "无法下注，请重试。" },
            { "ac_0001_ErrorCode_716", "无法下注，请重试。" },
            { "ac_0001_ErrorCode_Default", "连接错误，请重试。" },
        };

        /// <summary>Adds the texts to the lobby's language tables (before the app asks for them).</summary>
        public static void AddTo(LobbyService lobby)
        {
            Add(lobby, "en-us", English);
            Add(lobby, "zh-cn", Chinese);
        }

        static void Add(LobbyService lobby, string locale, Dictionary<string, string> texts)
        {
            lock (lobby.Texts)
            {
                Dictionary<string, string> table;
                if (!lobby.Texts.TryGetValue(locale, out table)) lobby.Texts[locale] = table = new Dictionary<string, string>();
                foreach (var pair in texts) table[pair.Key] = pair.Value;
            }
        }
    }
}
