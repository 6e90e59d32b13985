// Loading, lobby game list, player data, jackpot: the lobby shows the game tiles of the
// stand-in's list and its filters; favourites stay across a restart; an empty list shows no tile and no error.
using UnityEngine.StandIn;
using Xunit;

namespace Tests.AppFlow
{
    /// <summary>
    /// Drives a whole app session into the lobby and checks what its game grid shows: tile titles,
    /// the wallet and jackpot texts, and the tiles left by each filter button. Each test builds its
    /// own AppSession in a using block, logs in with LogInToLobby, then polls with WaitFor, because
    /// the lobby fills its grid and texts over several frames. A lambda given to the session
    /// constructor can reshape the served lobby before the app starts. Tile lists are compared
    /// through Sorted, so their order on screen does not matter. The tournament test also hooks the
    /// engine log for exceptions, and it must unhook it and stop its servers in finally.
    /// </summary>
    public class LobbyTests
    {
        [Fact]
        public void TilesAppearAndFilterByCategory()
        {
            using (AppSession app = new AppSession())
            {
                app.LogInToLobby();
                // WaitFor returns false at its time limit instead of throwing, so every result is
                // asserted; the message lists the tiles actually shown.
                Assert.True(app.WaitFor(() => app.ShownTiles().Count == 3), string.Join(",", app.ShownTiles()));
                Assert.Contains("Live Baccarat", app.ShownTiles());
                Assert.Equal("MYR 1,000.00", app.TextOf("txtPlayerWallets"));
                string jackpot = app.TextOf("txtJackpotValue");
                // The condition never holds, so this only lets two seconds pass for the jackpot
                // value to change before it is read again.
                app.WaitFor(() => false, 2f);
                Assert.NotEqual(jackpot, app.TextOf("txtJackpotValue"));

                // Each filter's own list is waited for: the list before it may have as many tiles.
                app.Do("click BtnFilterHot");
                Assert.True(app.WaitFor(() => Sorted(app.ShownTiles()) == "Dragon Tiger"), Sorted(app.ShownTiles()));
                app.Do("click BtnFilterArcade");
                Assert.True(app.WaitFor(() => Sorted(app.ShownTiles()) == "Lucky Wheel"), Sorted(app.ShownTiles()));
            }
        }

        [Fact]
        public void FavouriteIsKeptAcrossRestart()
        {
            using (AppSession app = new AppSession())
            {
                app.LogInToLobby();
                Assert.True(app.WaitFor(() => app.ShownTiles().Contains("Lucky Wheel")));
                app.Do("click " + app.TilePath("Lucky Wheel") + "/Container/Info/Favourite/ToggleFavourite");
                app.Do("click BtnFilterFavourite");
                Assert.True(app.WaitFor(() => Sorted(app.ShownTiles()) == "Lucky Wheel"), Sorted(app.ShownTiles()));

                // Start restarts the app inside the same session, so only what the app stored
                // itself carries over into the second login.
                app.Start();
                app.LogInToLobby();
                app.Do("click BtnFilterFavourite");
                Assert.True(app.WaitFor(() => Sorted(app.ShownTiles()) == "Lucky Wheel"), Sorted(app.ShownTiles()));
            }
        }

        [Fact]
        public void EmptyGameListShowsNoTileAndNoError()
        {
            // The lambda empties the served game list before the app asks for it.
            using (AppSession app = new AppSession(lobby => lobby.Games.Clear()))
            {
                app.LogInToLobby();
                // There is no tile to wait for, so a fixed second passes, and the grid must still
                // be empty after it.
                app.WaitFor(() => false, 1f);
                Assert.Empty(app.ShownTiles());
                // The coming-soon panel is fully visible in place of the grid.
                Assert.Equal(1f, Engine.Find("ComingSoon").GetComponent<UnityEngine.CanvasGroup>().alpha);
                Assert.False(app.IsShown("PopupDefault"));
                Assert.Equal("_newAppLobbyMobile", app.SceneName);
            }
        }
    
        [Fact]
        public void EachFilterListsItsTilesAfterTheTournamentTiles()
        {
            // The tournament tiles (prefab tiles) are given back to the pool on the next filter change.
            System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
            // Only exceptions are collected; the list must still be empty after every filter
            // switch.
            UnityEngine.Application.LogCallback log = (message, stack, type) => { if (type == UnityEngine.LogType.Exception) errors.Add(message); };
            UnityEngine.Application.logMessageReceived += log;
            try
            {
                using (AppSession app = new AppSession(lobby => Player.TournamentScenes.StartServers(lobby)))
                {
                    app.LogInToLobby();
                    // Tournament comes both first and last, so its second visit is built after
                    // four other filters. The expected strings are already in the ordinal order
                    // that Sorted produces.
                    string[][] filters =
                    {
                        new[] { "BtnFilterTournament", "Fish Tournament,Grand Tournament,MINI Tournament,Slot Tournament,TTM Tournament" },
                        new[] { "BtnFilterArcade", "Lucky Wheel" },
                        new[] { "BtnFilterTable", "Dragon Tiger" },
                        new[] { "BtnFilterLiveCasino", "Live Baccarat" },
                        new[] { "BtnFilterHot", "Dragon Tiger" },
                        new[] { "BtnFilterTournament", "Fish Tournament,Grand Tournament,MINI Tournament,Slot Tournament,TTM Tournament" },
                    };
                    foreach (string[] filter in filters)
                    {
                        app.Do("click " + filter[0]);
                        Assert.True(app.WaitFor(() => Sorted(app.ShownTiles()) == filter[1], 5f), filter[0] + ": " + Sorted(app.ShownTiles()));
                    }
                    Assert.Empty(errors);
                }
            }
            finally
            {
                // This is done in finally, so a failed assert cannot leave the handler on the
                // global log event or the servers running for later tests.
                UnityEngine.Application.logMessageReceived -= log;
                Player.TournamentScenes.StopServers();
            }
        }

        /// <summary>
        /// Sorts the given list in place with ordinal comparison and joins it with commas. A grid
        /// showing Lucky Wheel then Dragon Tiger gives Dragon Tiger,Lucky Wheel. Ordinal order puts
        /// capitals first, so MINI comes before Slot.
        /// </summary>
        static string Sorted(System.Collections.Generic.List<string> titles)
        {
            titles.Sort(string.CompareOrdinal);
            return string.Join(",", titles);
        }
}
}
