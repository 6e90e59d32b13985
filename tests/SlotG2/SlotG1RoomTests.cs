// G1 fruit rooms (01 SlotRoom01WildTurkey on the Banana server, 100 SlotRoom100SantaSurprise on Coconut, 201
// SlotRoom201LuckyAngler on Dragon, 300 SlotRoom300GoBanana on Egghead): opened from the lobby's tile, a spin sent to the
// room's server (its protocol version in the path) pays its win line into the balance, and the back key returns to the
// lobby with that balance.
using System.Globalization;
using System.Linq;
using Player;
using Xunit;

namespace Tests.SlotG2
{
    public class SlotG1RoomTests
    {
        // grid[reel][row], row 0 = top: the middle line holds three of symbol 6, the other two lines pay nothing.
        static readonly int[][] MiddleLine = { new[] { 7, 6, 8 }, new[] { 8, 6, 9 }, new[] { 9, 6, 10 }, new[] { 10, 9, 7 }, new[] { 7, 8, 9 } };

        static long Number(AppSession app, string path)
        {
            return long.Parse(app.TextOf(path), NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void FruitRoomHelpPagesAndBetWithoutErrors()
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            int exceptions = 0;
            UnityEngine.Application.LogCallback count = (message, stack, type) => { if (type == UnityEngine.LogType.Exception) exceptions++; };
            UnityEngine.Application.logMessageReceived += count;
            // The brand build keeps the code's logging off: exceptions are reported only with it on.
            bool logging = UnityEngine.Debug.unityLogger.logEnabled;
            UnityEngine.Debug.unityLogger.logEnabled = true;
            try
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                UnityEngine.SceneManagement.SceneManager.LoadScene(SlotScenesG2.Room100Scene);
                Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalBet") == "3" && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                // The help opens at its first page and turns.
                app.Do("click TopBar/helpButton");
                Assert.True(app.WaitFor(() => app.IsShown("Help/page1"), 5f));
                app.Do("click Help/nextButton");
                Assert.True(app.IsShown("Help/page2") && !app.IsShown("Help/page1"));
                app.Do("click Help/closeButton");
                // The line bet goes up; the next spin takes it on each line.
                app.Do("click PlayController/Bet/AddBetButton");
                Assert.Equal("2", UnityEngine.StandIn.Engine.Find("PlayController/Bet/textBet").GetComponent<EasyFontTextMesh>().Text);
                SlotScenes.SlotServer.ForceNext = new[] { new[] { 7, 8, 9 }, new[] { 8, 9, 10 }, new[] { 9, 10, 7 }, new[] { 10, 7, 8 }, new[] { 7, 8, 9 } };
                app.Do("click PlayController/SpinButton");
                Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") == 100000 - 6 && app.IsShown("PlayController/SpinButton"), 15f), "balance " + app.TextOf("TopBar/balanceText"));
                UnityEngine.SceneManagement.SceneManager.LoadScene("_newAppLoginMobile");
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                Assert.Equal(0, exceptions);
            }
            finally
            {
                UnityEngine.Debug.unityLogger.logEnabled = logging;
                UnityEngine.Application.logMessageReceived -= count;
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        [Theory]
        [InlineData(SlotScenesG2.Room01Title, SlotScenesG2.Room01Scene, "01", "/p001/")]
        [InlineData(SlotScenesG2.Room100Title, SlotScenesG2.Room100Scene, "100", "/p002/")]
        [InlineData(SlotScenesG2.Room201Title, SlotScenesG2.Room201Scene, "201", "/p003/")]
        [InlineData(SlotScenesG2.Room300Title, SlotScenesG2.Room300Scene, "300", "/p004/")]
        public void FruitRoomFromTheLobbySpinsPaysAndGoesBack(string title, string scene, string slotId, string server)
        {
            AppSession app = new AppSession(lobby => { SlotScenes.StartServers(lobby); SlotScenesG2.StartServers(lobby); });
            try
            {
                app.LogInToLobby();
                app.Do("click BtnFilterSlot");
                Assert.True(app.WaitFor(() => app.TilePath(title) != null), string.Join(",", app.ShownTiles()));
                // The first click downloads the room's bundle, the next one opens it.
                for (int i = 0; i < 5 && app.SceneName != scene; i++)
                {
                    app.Do("click " + app.TilePath(title));
                    app.WaitForScene(scene, 4f);
                }
                Assert.Equal(scene, app.SceneName);
                Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalBet") == "3" && app.IsShown("PlayController/SpinButton"), 10f), "the room did not get ready");
                Assert.Equal(1000, Number(app, "TopBar/balanceText"));

                SlotScenes.SlotServer.ForceNext = MiddleLine;
                app.Do("click PlayController/SpinButton");
                long win = SlotScenes.SlotServer.Room(slotId).Evaluate(MiddleLine, 1, 3, 1).LineWin;
                Assert.True(win > 0);
                Assert.True(app.WaitFor(() => app.TextOf("PlayController/TotalWin") == win.ToString(CultureInfo.InvariantCulture), 15f), "win shown: " + app.TextOf("PlayController/TotalWin"));
                Assert.True(app.WaitFor(() => Number(app, "TopBar/balanceText") == 1000 - 3 + win, 5f), "balance " + app.TextOf("TopBar/balanceText"));
                Assert.True(app.WaitFor(() => app.IsShown("PlayController/SpinButton"), 10f));
                Assert.Equal(1, SlotScenes.SlotServer.Requests().Count(r => r.EndsWith(server + "Spin")));

                app.Do("key Escape");
                Assert.True(app.WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + app.SceneName);
                Assert.True(app.WaitFor(() => app.TextOf("txtPlayerWallets") == "MYR " + (1000 - 3 + win).ToString("N2", CultureInfo.InvariantCulture)), app.TextOf("txtPlayerWallets"));
            }
            finally
            {
                app.Dispose();
                SlotScenes.StopServers();
            }
        }
    }
}
