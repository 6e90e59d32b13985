/*
 * Holds one finished tournament entry from the history response and turns its raw values into
 * display strings. V1HistoryResolver builds each instance from a pipe-separated statement. The
 * getters then format the start time as a local date and time, look up a localized room name,
 * group the score with thousands separators and join participants as current/max. The fields are
 * set once in the constructor and never changed.
 */
namespace WelroRio
{
    public class HistoryData
    {
        private long tournamentStratingTs;
        private TournamentRoomType tournamentType;
        private double playerScore;
        private int participants;
        private int maxParticipants;
        private int playerRank;

        public HistoryData(long _startTs, int _tournamentType, double _playerScore, int _participants, int _maxParticipants, int _rank)
        {
            tournamentStratingTs = _startTs;
            // The int is cast without a range check, so a value outside the four named room types
            // reaches RoomStr's default branch.
            tournamentType = (TournamentRoomType)_tournamentType;
            playerScore = _playerScore;
            participants = _participants;
            maxParticipants = _maxParticipants;
            playerRank = _rank;
        }

        public long StartTs
        {
            get { return tournamentStratingTs; }
        }

        public string StartDate
        {
            get
            {
                // The epoch goes through TournamentHelpers.ConvertEpoch and is shifted to the
                // device's time zone before formatting, so the date can differ from the server's
                // date near midnight.
                return TournamentHelpers.ConvertEpoch(tournamentStratingTs).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }

        public string StartTime
        {
            get
            {
                return TournamentHelpers.ConvertEpoch(tournamentStratingTs).ToLocalTime().ToShortTimeString();
            }
        }

        public TournamentRoomType roomType
        {
            get { return tournamentType; }
        }
        
        public string RoomStr
        {
            get
            {
                switch (tournamentType)
                {
                    //Beginner
                    case TournamentRoomType.BEGINNER:
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_ordinary");

                    //Challenger
                    case TournamentRoomType.CHALLENGER:
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_premier");

                    case TournamentRoomType.EXPERT:
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_mythical");

                    case TournamentRoomType.VIP:
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_vip");

                    default:
                        return "default";
                }
            }
        }

        public string PlayerScoreStr
        {
            get
            {
                // The cast to ulong drops any fraction before formatting, so 1234567.8 becomes
                // "1,234,567". The trailing 0 in the pattern makes a zero score print "0" instead
                // of an empty string.
                return TournamentHelpers.ConvertToFormat((ulong)playerScore, "###,###,###,##0");
            }
        }

        public string ParticipantStr
        {
            get
            {
                string cur = participants.ToString();
                string max = maxParticipants.ToString();
                return cur + "/" + max;
            }
        }

        public string PlayerRankStr
        {
            get
            {
                string RankStr = TournamentHelpers.GetRankString(playerRank);
                return RankStr;
            }
        }
    }
}
