// G3 rooms: room 4400 entered again while its pre-free-spin fight is pending plays the fight again (as the
// first entry showed it), whose end starts the free spins, its frames running without an exception; room 7300, which
// has no bonus game, is awarded no bonus that it could not take.
using System;
using GameServer.Slot;
using Player;
using UnityEngine.SceneManagement;
using ValbeTia.SlotMachine.UnityUI;
using Xunit;

namespace Tests.Slot
{
    public class SlotG3RoomFeatureTests
    {
        static SlotMachineController Controller(string scene = SlotScenes.Room4400Scene)
        {
            UnityEngine.GameObject go = UnityEngine.StandIn.Engine.Find(scene);
            return go == null ? null : go.GetComponent<SlotMachineController>();
        }

        static int Count(string method)
        {
            return Array.FindAll(SlotScenes.SlotServer.Requests(), r => r.EndsWith("/" + method)).Length;
        }

        static void Enter(AppSession app)
        {
            SceneManager.LoadScene(SlotScenes.Room4400Scene);
            Assert.True(app.WaitFor(() => Controller() != null && Controller().CurrentState == SlotMachineController.SlotMachineState.Idle), "room not entered");
        }

        [Fact]
        public void Room7300GetsNoBonusItCannotTake()
        {
            AppSession app = new AppSession(lobby => SlotScenes.StartServers(lobby));
            try
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                SlotScenes.SlotServer.AcceptTicket(SlotScenes.DirectTicket, "tester", 5000);
                SceneManager.LoadScene(SlotScenes.Room7300Scene);
                Func<SlotMachineController> room = () => Controller(SlotScenes.Room7300Scene);
                Assert.True(app.WaitFor(() => room() != null && room().CurrentState == SlotMachineController.SlotMachineState.Idle), "room not entered");
                app.WaitFor(() => false, 2.5f);
                // Three bonus symbols (3) and nothing else that pays.
                SlotScenes.SlotServer.ForceNext = new[] { new[] { 3, 5, 6 }, new[] { 6, 3, 8 }, new[] { 7, 9, 3 }, new[] { 8, 9, 10 }, new[] { 9, 10, 5 } };
                app.Do("click startSpinButton");
                Assert.True(app.WaitFor(() => Count("Spin") == 1 && room().CurrentState == SlotMachineController.SlotMachineState.Idle, 30f), "spin not played out");
                Assert.Equal(0, room().SlotDataHandler.GetBonusDataClone.bonusAmount);
                Assert.Equal(SlotScenes.SlotServer.BalanceOf("tester"), room().SlotDataHandler.CoinBalance);
            }
            finally
            {
                app.Dispose();
                SlotScenes.StopServers();
            }
        }

        [Fact]
        public void PendingFightResumesOnReentry()
        {
            AppSession app = new AppSession(lobby => SlotScenes.StartServers(lobby));
            int exceptions = 0;
            UnityEngine.Application.LogCallback count = (message, stack, type) => { if (type == UnityEngine.LogType.Exception) exceptions++; };
            UnityEngine.Application.logMessageReceived += count;
            // The brand build keeps the code's logging off: exceptions are reported only with it on.
            bool logging = UnityEngine.Debug.unityLogger.logEnabled;
            UnityEngine.Debug.unityLogger.logEnabled = true;
            try
            {
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                SlotServer server = SlotScenes.SlotServer;
                server.AcceptTicket(SlotScenes.DirectTicket, "tester", 5000);
                server.Room("4400").FreeSpinCount = 4;
                Enter(app);
                app.WaitFor(() => false, 2.5f);
                server.ForceNext = new[] { new[] { 2, 5, 6 }, new[] { 6, 7, 8 }, new[] { 7, 2, 8 }, new[] { 8, 9, 10 }, new[] { 9, 10, 2 } };
                app.Do("click startSpinButton");
                Assert.True(app.WaitFor(() => app.IsShown("PreFreeSpinFight/FightButton")), "no pre-free-spin game");

                // Left before the fight, entered again: the fight comes back instead of free spins.
                SceneManager.LoadScene("_newAppLoginMobile");
                Assert.True(app.WaitForScene("_newAppLoginMobile"));
                Enter(app);
                Assert.True(app.WaitFor(() => app.IsShown("PreFreeSpinFight/FightButton"), 10f), "the pending fight did not come back");
                // No free spin is asked for while the fight is pending, so no error panel opens over it.
                Assert.False(app.WaitFor(() => Count("FreeSpin") > 0 || app.IsShown("ErrorMessage/ErrorPanel(Clone)"), 3f), "free spin asked for before the fight");
                app.Do("click FightButton");
                Assert.True(app.WaitFor(() => Count("PreFreeSpin") == 1, 30f), "no PreFreeSpin request");
                // A five of a kind in the free spins (the trigger's wilds stay) waits for its collect click.
                Assert.True(app.WaitFor(() =>
                {
                    if (app.IsShown("FiveOfAKind/FiveOfAKindCollectButton")) app.Do("click FiveOfAKindCollectButton");
                    return Count("FreeSpin") >= 4 && app.IsShown("FreeSpinSummary/CollectButton");
                }, 60f), "free spins not played: " + Count("FreeSpin"));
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
    }
}
