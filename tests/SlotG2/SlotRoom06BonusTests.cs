// Bonus pick game: G1 room 06 (SlotRoom06Trolls, Banana server) opened from the lobby; three bonus symbols on
// the reels open its rune pick game (SM_Room06BonusManager), a pick asks the server's Bonus, whose pay goes into the
// balance, and the room goes back to its base game and then to the lobby.
using System.Globalization;
using System.Linq;
using Player;
using Xunit;

namespace Tests.SlotG2
{
    public class SlotRoom06BonusTests
    {
        // grid[reel][row], row 0 = top: symbol 3 (bonus) on the first three reels' top row; no line pays.
        static readonly int[][] BonusGrid = { new[] { 3, 7, 8 }, new[] { 3, 8, 9 }, new[] { 3, 9, 10 }, new[] { 10, 9, 7 }, new[] { 7, 8, 9 } };

        static long Number(AppSession app, string path)
        {
            return long.Parse(app.TextOf(path), NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ScattersSpinWithTheRoomsOwnRules()
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            try
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                UnityEngine.SceneManagement.SceneManager.LoadScene(SlotScenesG2.Room06Scene);
                Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalBet") == "3" && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                // Three of symbol 2, a scatter elsewhere: room 06 has none, so they award no free spins and the next spin is taken.
                int[][] grid = { new[] { 2, 7, 8 }, new[] { 8, 2, 9 }, new[] { 9, 10, 2 }, new[] { 10, 9, 7 }, new[] { 7, 8, 9 } };
                long win = SlotScenes.SlotServer.Room("06").Evaluate(grid, 1, 3, 1).LineWin;
                for (int i = 0; i < 2; i++)
                {
                    SlotScenes.SlotServer.ForceNext = grid;
                    app.Do("click PlayController/SpinButton");
                    Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") == 100000 - 3 * (i + 1) + win * (i + 1) && app.IsShown("PlayController/SpinButton"), 15f), "balance " + app.TextOf("TopBar/balanceText"));
                }
                Assert.Equal(0, SlotScenes.SlotServer.Requests().Count(r => r.EndsWith("/FreeSpin")));
            }
            finally
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("_newAppLoginMobile");
                app.WaitForScene("_newAppLoginMobile");
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        [Fact]
        public void BonusPickFromTheLobbyPaysIntoTheBalance()
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            try
            {
                app.LogInToLobby();
                app.Do("click BtnFilterSlot");
                // The room's tile is on the slot list's second page.
                Assert.True(app.WaitFor(() => app.TilePath(SlotScenesG2.Room300Title) != null), string.Join(",", app.ShownTiles()));
                app.Do("click Canvas/GameList/mHorizontalScrollSnap(Clone)/NextButton");
                Assert.True(app.WaitFor(() => app.TilePath(SlotScenesG2.Room06Title) != null), string.Join(",", app.ShownTiles()));
                // The first click downloads the room's bundle, the next one opens it.
                for (int i = 0; i < 5 && app.SceneName != SlotScenesG2.Room06Scene; i++)
                {
                    app.Do("click " + app.TilePath(SlotScenesG2.Room06Title));
                    app.WaitForScene(SlotScenesG2.Room06Scene, 4f);
                }
                Assert.Equal(SlotScenesG2.Room06Scene, app.SceneName);
                Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalBet") == "3" && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                Assert.True(app.WaitFor(() => app.TextOf("TopBar/balanceText") == "1,000", 5f), "balance " + app.TextOf("TopBar/balanceText"));

                SlotScenes.SlotServer.ForceNext = BonusGrid;
                app.Do("click PlayController/SpinButton");
                Assert.True(app.WaitFor(() => app.IsShown("BonusGame/bonusMode/rune3"), 20f), "the bonus game did not open");
                Assert.False(app.IsShown("PlayController/SpinButton"));
                long bonus = 1 * 3 * SlotScenes.SlotServer.Room("06").BonusMultiplier;

                app.Do("click BonusGame/bonusMode/rune3");
                Assert.True(app.WaitFor(() => !app.IsShown("BonusGame/bonusMode"), 20f), "the bonus game did not close");
                Assert.Equal(1, SlotScenes.SlotServer.Requests().Count(r => r.EndsWith("/p001/Bonus")));
                Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") == 1000 - 3 + bonus, 5f), "balance " + app.TextOf("TopBar/balanceText"));
                Assert.True(app.WaitFor(() => app.IsShown("PlayController/SpinButton"), 10f), "back to the base game");

                app.Do("key Escape");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => app.TextOf("txtPlayerWallets") == "MYR " + (1000 - 3 + bonus).ToString("N2", CultureInfo.InvariantCulture)), app.TextOf("txtPlayerWallets"));
            }
            finally
            {
                app.Dispose();
                SlotScenes.StopServers();
            }
        }
    }
}
