// Star ranking and the fish tournament tile: the lobby's star-ranking panel shows the running
// session's leaderboard and countdown, and a closed session on its previous tab and in the player's history; the fish tournament tile of the lobby's
// tournament list counts down to its session and shows the ticket progress.
using System;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Tournament
{
    public class StarRankTests
    {
        /// <summary>
        /// A shortcut to the tournament server, whose RequestLog, StarRank and State the tests read
        /// and change.
        /// </summary>
        static GameServer.Tournament.TournamentServer Server { get { return Player.TournamentScenes.Server; } }

        // The lobby with the tournament server and the slot rooms the star-rank sessions play.
        static AppSession Lobby()
        {
            // The slot servers start alongside the tournament server.
            return new AppSession(lobby =>
            {
                Player.SlotScenes.StartServers(lobby);
                Player.TournamentScenes.StartServers(lobby);
            });
        }

        /// <summary>
        /// Tests call Stop in a finally block outside their using block, so the session is disposed
        /// before the servers stop.
        /// </summary>
        static void Stop()
        {
            Player.TournamentScenes.StopServers();
            Player.SlotScenes.StopServers();
        }

        /// <summary>
        /// Path prefixes for the star-ranking panel's running-session tab and previous-session tab.
        /// </summary>
        const string OnGoing = "StarRanking/Panel/OnGoing/";
        const string Previous = "StarRanking/Panel/Previous/";

        [Fact]
        public void StarRankingShowsTheRunningSessionsLeaderboard()
        {
            try
            {
                using (AppSession app = Lobby())
                {
                    app.LogInToLobby();
                    app.Do("click BtnStarRanking");
                    // The champion's name is the sign that the leaderboard has loaded.
                    Assert.True(app.WaitFor(() => !string.IsNullOrEmpty(app.TextOf(OnGoing + "currentPlayerListScrollRect/Content/Champion/parent-details/txtName"))), "no leaderboard");
                    // The first cloned leaderboard row reads "4th".
                    Assert.Equal("4th", app.TextOf(OnGoing + "currentPlayerListScrollRect/Content/LeaderboardPlayerItem(Clone)/parent-rank/txtRank"));
                    // The countdown needs a moment to fill in, so this waits for a colon to
                    // appear.
                    Assert.True(app.WaitFor(() => app.TextOf(OnGoing + "txtDateTime").Contains(":"), 3f), "no countdown");
                    // The pattern accepts both 00:59 and 00:60 followed by two digits, for example
                    // "00:59:42".
                    Assert.Matches(@"^00:(59|60):\d\d$", app.TextOf(OnGoing + "txtDateTime"));
                    Assert.Equal("Slot 7300", app.TextOf(OnGoing + "txtGameTitle"));
                    // The panel gets its data through a POST to GetLeaderboard.
                    Assert.Contains(Server.RequestLog, r => r == "POST /StarRank/GetLeaderboard");
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void ClosedSessionShowsOnThePreviousTabAndInTheHistory()
        {
            try
            {
                using (AppSession app = Lobby())
                {
                    // The demo player won most in the first session's Slot 7300 room, which closed a minute ago.
                    Server.StarRank.AddWin("P10001", "Demo", "7300", 1000000);
                    // Moves the server's time one session length plus 60 seconds ahead of now, so
                    // the first session ended a minute ago. If SessionSeconds were 3600, shifted
                    // would be now + 3660.
                    long shifted = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Server.StarRank.SessionSeconds + 60;
                    // The clock returns a fixed value, so server time stays frozen at that point
                    // for the rest of the test.
                    Server.State.Clock = () => shifted;
                    app.LogInToLobby();
                    app.Do("click BtnStarRanking");
                    app.Do("click btnPreviousSession");
                    Assert.True(app.WaitFor(() => !string.IsNullOrEmpty(app.TextOf(Previous + "previousPlayerListScrollRect/Content/Champion/parent-details/txtName"))), "no closed session");
                    // The closed session's date is shown as two digits, two digits and four digits
                    // separated by slashes.
                    Assert.Matches(@"^\d\d/\d\d/\d{4}$", app.TextOf(Previous + "txtDateTime"));
                    Assert.Matches(@"^\d+$", app.TextOf(Previous + "txtPlayerCount"));
                    // The previous tab gets its data through a POST to GetPrevSessionLite.
                    Assert.Contains(Server.RequestLog, r => r == "POST /StarRank/GetPrevSessionLite");

                    // The player's history: first in that session, with the first rank's gold ball.
                    app.Do("click btnHistory");
                    string row = "StarRanking/Panel/History/historyScrollRect/Content/HistoryItem(Clone)/";
                    // A null rank text means the history row is not built yet.
                    Assert.True(app.WaitFor(() => app.TextOf(row + "parent-rank/txtRank") != null), "no history");
                    Assert.Equal("1st", app.TextOf(row + "parent-rank/txtRank"));
                    // The reward count of 1 sits under imgOrange in the first row.
                    Assert.Equal("1", app.TextOf(row + "parent-reward/imgOrange/txtAmountRewards"));
                }
            }
            finally { Stop(); }
        }

        [Fact]
        public void FishTournamentTileCountsDown()
        {
            try
            {
                using (AppSession app = Lobby())
                {
                    app.LogInToLobby();
                    app.Do("click BtnFilterTournament");
                    Assert.True(app.WaitFor(() => app.TilePath("Fish Tournament") != null, 5f), string.Join(",", app.ShownTiles()));
                    string info = app.TilePath("Fish Tournament") + "/Container/Info/TileInfo/";
                    // The ?? keeps Contains from throwing while the countdown text does not exist
                    // yet.
                    Assert.True(app.WaitFor(() => (app.TextOf(info + "TxtTourCountdown") ?? string.Empty).Contains(":")), "no countdown");
                    string first = app.TextOf(info + "TxtTourCountdown");
                    // The pattern is anchored only at the end: it matches a text ending in 00:09
                    // or 00:10 and seconds.
                    Assert.Matches(@"00:(09|10):\d\d$", first);
                    // The text must change within 3 seconds, which proves the countdown is
                    // running.
                    Assert.True(app.WaitFor(() => app.TextOf(info + "TxtTourCountdown") != first, 3f), "the countdown does not run");
                    // No bets have been made, so the ticket progress is 0%.
                    Assert.Equal("0%", app.TextOf(info + "TxtTourProgress"));
                    // The tile asks for its session with a GET that carries the lobby token and
                    // ends with the fish tournament's game code.
                    Assert.Contains(Server.RequestLog, r => r.StartsWith("GET /Lobby/CurrentSessionInfoLite?lsToken=") && r.EndsWith("gameCode=" + Player.TournamentScenes.FishTournamentGameId));
                }
            }
            finally { Stop(); }
        }
    }
}
