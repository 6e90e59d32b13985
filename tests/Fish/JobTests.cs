// The fish games' jobs: the round change, Micro Fish's fish lists and auto fire, the gun-3
// picker, the tap that locks a fish, Dino Hunter's catch, Dino Classic's paytable, firing and lobby credit, the Fish 5
// volume and menu, no shot over the credit, the special fish caught and paid, and gun 3 locked on the chain fish and bosses.
// Gun 3 in Fish 5 (its lock buttons) and Fish 10 (the tapped fish), the weapon fish's drill, Dino Classic's gun 3,
// Dino Hunter's credit check and Fish 10's round change.
using System;
using GameServer.Fish;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Fish
{
    public class JobTests
    {
        /// <summary>
        /// Path prefix of the player's own seat; every seat lookup below (name, credit, gun, bet)
        /// is built by appending to it, so a change to the seat hierarchy breaks all of them at
        /// once.
        /// </summary>
        const string Own = "SeatHolder/Seat1";

        /// <summary>The fish room loaded directly with its direct ticket (credit: the account's credit first), the own seat taken.</summary>
        static AppSession InRoom(string scene, double credit = FishServer.START_CREDIT, string ticket = FishScenes.DirectTicket)
        {
            // The session gets a callback that starts the servers against the lobby it is handed;
            // the login scene must appear before the ticket is registered, so the servers exist by
            // then.
            AppSession app = new AppSession(lobby => FishScenes.StartServers(lobby));
            Assert.True(app.WaitForScene("_newAppLoginMobile"), "app not started");
            // The ticket is registered with the player and credit before the room scene loads; the
            // last argument is true only for the Micro Fish ticket.
            FishScenes.FishServer.AcceptTicket(ticket, FishScenes.DirectPlayer, credit, ticket == FishScenes.MicroFishDirectTicket);
            SceneManager.LoadScene(scene);
            // The Dino lobby has no seats, so the seat check is skipped there; tests that load it
            // wait for the lobby's username instead.
            if (scene != FishScenes.DinoLobbyScene)
            {
                // Rooms place the name either under User/Holder/Name or straight under User/Name,
                // so either path showing the player counts as the seat taken.
                Assert.True(app.WaitFor(() => app.TextOf(Own + "/User/Holder/Name") == FishScenes.DirectPlayer || app.TextOf(Own + "/User/Name") == FishScenes.DirectPlayer), "own seat not taken");
            }
            return app;
        }

        /// <summary>Fish Hunter with every single fish dealt a special one (the setting is read as the server starts) and every hit catching.</summary>
        static AppSession InRoomWithSpecials()
        {
            // The variable is set only around InRoom and cleared in finally, so it never carries
            // into later tests, even when an assert inside InRoom throws.
            Environment.SetEnvironmentVariable("STANDIN_FISH_SPECIALS", "1");
            AppSession app;
            try { app = InRoom(FishScenes.FishScene); }
            finally { Environment.SetEnvironmentVariable("STANDIN_FISH_SPECIALS", null); }
            // These two settings are applied to the running server after the room is up; the tests
            // using this helper depend on them to get a catch within their time limits.
            FishScenes.FishServer.SpecialShare = 1;
            FishScenes.FishServer.CertainCatch = true;
            return app;
        }

        static double ServerCredit()
        {
            // Credit as the server holds it; tests judge a shot by this value falling below an
            // earlier reading.
            return FishScenes.FishServer.GetCredit(FishScenes.DirectPlayer);
        }

        static double Credit(AppSession app, string path)
        {
            // Shown credit carries thousands separators, which are removed before parsing, so
            // "1,250.5" gives 1250.5; missing text makes Replace throw, which is why the lobby
            // test checks for null first.
            return double.Parse(app.TextOf(path).Replace(",", ""));
        }

        /// <summary>Mouse0 pressed now and then until the server has taken a shot.</summary>
        static bool FireUntilShot(AppSession app, double before, float seconds = 20f)
        {
            return app.WaitFor(() =>
            {
                // Presses only on frames divisible by 20, spacing them out instead of pressing on
                // every frame the condition is polled; the wait ends once the server credit drops
                // below the given baseline.
                if (Time.frameCount % 20 == 0) Engine.PressKey(KeyCode.Mouse0);
                return ServerCredit() < before;
            }, seconds);
        }

        static string ShownMap(AppSession app)
        {
            // Checks Map1 to Map5 in order and returns the first one shown, or null when none is;
            // if two maps show at once, the lower number is reported.
            for (int i = 1; i <= 5; i++)
            {
                if (app.IsShown("Background/Map" + i)) return "Map" + i;
            }
            return null;
        }

        static void Close(AppSession app)
        {
            // Servers are stopped before the session is disposed; every test calls this from
            // finally, so a failed assert still frees the servers for the next test.
            FishScenes.StopServers();
            app.Dispose();
        }

        [Theory]
        [InlineData("SM_AC_Fish5", FishScenes.DirectTicket)]
        [InlineData("SM_AC_Fish9", FishScenes.DirectTicket)]
        [InlineData("SM_AC_Fish10", FishScenes.DirectTicket)]
        [InlineData("SM_AC_LiKuiFish", FishScenes.DirectTicket)]
        [InlineData("SM_AC_MicroFish", FishScenes.MicroFishDirectTicket)]
        public void RoundChangeShowsTheNextMapAndShotsGoOn(string scene, string ticket)
        {
            // Micro Fish needs its own ticket, which InRoom also registers with the Micro Fish
            // flag set.
            AppSession app = InRoom(scene, ticket: ticket);
            try
            {
                Assert.True(app.WaitFor(() => ShownMap(app) != null), "no map shown");
                string first = ShownMap(app);
                // Shortening the round to 30 seconds brings the change inside the 45-second wait
                // below; the first map is read before this, so a different map can be detected.
                FishScenes.FishServer.RoundSeconds = 30;
                Assert.True(app.WaitFor(() => ShownMap(app) != null && ShownMap(app) != first, 45f), "no next round's map");
                // The baseline is read after the change, so only a shot taken in the new round
                // counts, however much credit the first round used.
                Assert.True(FireUntilShot(app, ServerCredit(), 10f), "no shot in the next round");
            }
            finally { Close(app); }
        }

        [Fact]
        public void MicroFishAutoFireShoots()
        {
            AppSession app = InRoom("SM_AC_MicroFish", ticket: FishScenes.MicroFishDirectTicket);
            try
            {
                app.Do("click AutoButton");
                // Auto fire must both show its AutoOn indicator and cost server credit; the
                // indicator alone would pass without any shot reaching the server.
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/AutoOn") && ServerCredit() < FishServer.START_CREDIT), "auto fire not on");
            }
            finally { Close(app); }
        }

        [Fact]
        public void Gun3FiresAtTheChosenType()
        {
            AppSession app = InRoom(FishScenes.FishScene);
            try
            {
                // Two clicks of the weapon button step to gun 3; the test then waits for the Gun3
                // object rather than relying on the clicks alone.
                app.Do("click WeaponButton");
                app.Do("click WeaponButton");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun3")), "gun 3 not shown");
                app.Do("click LightningButton");
                Assert.True(app.IsShown("LightningClickView/LockType1"), "picker not open");
                MinoDex.Fish.FishBehavior target = null;
                // Only a live fish with a fish object well inside the view (|x| < 8, |y| < 4.5) is
                // chosen; the assignment inside the lambda keeps the fish found for the click
                // below.
                Assert.True(app.WaitFor(() => (target = Array.Find(UnityEngine.Object.FindObjectsOfType<MinoDex.Fish.FishBehavior>(), f => f.fish != null && !f.isDeath && Mathf.Abs(f.transform.position.x) < 8f && Mathf.Abs(f.transform.position.y) < 4.5f)) != null), "no fish on screen");
                // The button name is LockType plus the fish's type number, so a fish of type 12 is
                // picked with LockType12.
                app.Do("click LockType" + target.FishType);
                // Picking a type closes the picker at once; LockType1's visibility stands for the
                // whole picker view and is checked without waiting.
                Assert.False(app.IsShown("LightningClickView/LockType1"), "picker not closed");
                Assert.True(app.WaitFor(() => ServerCredit() < FishServer.START_CREDIT, 20f), "gun 3 did not fire");
            }
            finally { Close(app); }
        }

        [Fact]
        public void Fish10TapLocksAFish()
        {
            AppSession app = InRoom("SM_AC_Fish10");
            try
            {
                app.Do("click LockButton");
                // Lock mode must be visibly on before the tap, or the tap could be read as a plain
                // shot.
                Assert.True(app.WaitFor(() => app.IsShown("LockTarget/LockTargetOn")), "lock mode not on");
                MinoDex.Fish10.FishBehavior target = null;
                Assert.True(app.WaitFor(() => (target = Array.Find(UnityEngine.Object.FindObjectsOfType<MinoDex.Fish10.FishBehavior>(), f => f.fish != null && !f.isDeath && Mathf.Abs(f.transform.position.x) < 7f && Mathf.Abs(f.transform.position.y) < 4f)) != null), "no fish on screen");
                // The fish's world position is turned into screen pixels, because the tap command
                // takes screen coordinates.
                Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
                // Invariant culture keeps the decimal point a dot on any machine locale, so 412.5
                // is sent as "412.5" and never as "412,5".
                app.Do("tap " + screen.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + screen.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Assert.True(app.WaitFor(() => ServerCredit() < FishServer.START_CREDIT, 10f), "the tapped fish is not fired at");
            }
            finally { Close(app); }
        }

        [Fact]
        public void DinoHunterCatchRaisesTheSeat()
        {
            AppSession app = InRoom("SM_AC_Dino2");
            try
            {
                // low starts at the largest double, so the first reading always becomes the
                // minimum and can never count as a rise.
                double low = double.MaxValue;
                bool paid = app.WaitFor(() =>
                {
                    if (Time.frameCount % 20 == 0) Engine.PressKey(KeyCode.Mouse0);
                    double now = ServerCredit();
                    // A reading above the lowest seen is taken as a payout; the check comes before
                    // low is updated, so the rising value is compared with the old minimum.
                    if (now > low) return true;
                    low = Math.Min(low, now);
                    return false;
                }, 60f);
                Assert.True(paid, "no catch paid");
                // The seat's shown credit must pass the recorded low within 5 seconds, showing
                // that the payout reached the display as well as the server.
                Assert.True(app.WaitFor(() => Credit(app, Own + "/User/Holder/Credit") > low, 5f), "seat not raised");
            }
            finally { Close(app); }
        }

        [Fact]
        public void DinoClassicPaytableFiringAfterAButtonAndLobbyCredit()
        {
            AppSession app = InRoom(FishScenes.DinoLobbyScene);
            try
            {
                // The lobby username shows that the connection is made, since InRoom skipped its
                // seat check for this scene.
                Assert.True(app.WaitFor(() => app.TextOf("Lobby/Info/Username") == FishScenes.DirectPlayer), "not connected");
                app.Do("click PaytableButton");
                Assert.True(app.WaitFor(() => app.IsShown("Paytable/Holder/Page1")), "paytable page 1 not shown");
                // Page 1 being shown is not enough; the holder's scale reaching exactly one marks
                // the opening animation as finished before the right arrow is clicked.
                Assert.True(app.WaitFor(() => Engine.Find("Paytable/Holder").transform.localScale == Vector3.one), "paytable not open");
                app.Do("click PaytableRight");
                // Page 2 must be shown and page 1 hidden, so paging replaces the page rather than
                // stacking it.
                Assert.True(app.WaitFor(() => app.IsShown("Paytable/Holder/Page2") && !app.IsShown("Paytable/Holder/Page1"), 3f), "page 2 not shown");
                app.Do("click PaytableClose");

                app.Do("click SelectMap1");
                app.Do("click EnterMap1");
                Assert.True(app.WaitForScene(FishScenes.DinoMapScene), "map not loaded");
                Assert.True(app.WaitFor(() => app.TextOf(Own + "/User/Name") == FishScenes.DirectPlayer), "own seat not taken");
                app.Do("click Bet3");
                // Nothing has been spent yet, so the starting credit serves as the baseline for
                // the first shot after the Bet3 click.
                Assert.True(FireUntilShot(app, FishServer.START_CREDIT), "no shot after a button click");
                app.Do("click MenuToggle");
                app.Do("click HomeButton");
                Assert.True(app.WaitForScene(FishScenes.DinoLobbyScene), "Dino lobby not reached");
                // The null check keeps Credit from throwing while the lobby text is still missing;
                // the shown credit must then equal the server's value exactly.
                Assert.True(app.WaitFor(() => app.TextOf("Lobby/Info/Credit") != null && Credit(app, "Lobby/Info/Credit") == ServerCredit()), "lobby credit not the credit after play");
                // Confirms that the matching credit is one reduced by play, not the untouched
                // starting amount.
                Assert.True(ServerCredit() < FishServer.START_CREDIT);
            }
            finally { Close(app); }
        }

        [Fact]
        public void Fish5VolumeAndMenu()
        {
            AppSession app = InRoom("SM_AC_Fish5");
            try
            {
                app.Do("click menuButton");
                // Checked straight after the click, with no wait: MenuContent's Animator must
                // already be in its On state on layer 0.
                Assert.True(Engine.Find("BottomBar/MenuContent").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("On"), "menu not opened");
                app.Do("click volumeButton");
                // Both the opening and the closing of the volume view are checked without waiting,
                // so each click must take effect at once.
                Assert.True(app.IsShown("VolumeView/musicOnOffButton"), "volume view not shown");
                app.Do("click closeButton");
                Assert.False(app.IsShown("VolumeView/musicOnOffButton"), "volume view not closed");
            }
            finally { Close(app); }
        }

        [Fact]
        public void NoShotOverTheCredit()
        {
            // Credit is set to 5, and the test expects that to allow no shot from the own gun.
            AppSession app = InRoom(FishScenes.FishScene, credit: 5);
            try
            {
                app.Do("click AutoButton");
                app.Do("key Mouse0");
                // A condition that is never true simply lets 2 seconds pass for any shot to
                // happen; the false result is ignored.
                app.WaitFor(() => false, 2f);
                Assert.Equal(5, ServerCredit());
                // No bullet of the own gun was drawn (the server's seat beside fires its own).
                MinoDex.Fish.GunView own = Engine.Find(Own + "/Gun").GetComponent<MinoDex.Fish.GunView>();
                // The bullet's private field gv holds the gun view that fired it and is read by
                // reflection to match bullets against the own seat's GunView; a renamed field
                // makes GetField return null and the check below throw.
                System.Reflection.FieldInfo gun = typeof(MinoDex.Fish.Fish_BulletBehavior).GetField("gv", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<MinoDex.Fish.Fish_BulletBehavior>(), b => gun.GetValue(b) == own);
            }
            finally { Close(app); }
        }

        [Fact]
        public void SpecialFishIsCaughtAndPaid()
        {
            AppSession app = InRoomWithSpecials();
            try
            {
                string caught = null;
                // Lines about a weapon fish are skipped, so caught keeps the last ordinary catch
                // by the own player; later matches overwrite earlier ones.
                FishScenes.FishServer.Logger = line => { if (!line.Contains("weapon fish") && line.Contains(" caught by " + FishScenes.DirectPlayer + ", paid ")) caught = line; };
                app.Do("click AutoButton");
                Assert.True(app.WaitFor(() => caught != null, 40f), "no special fish caught");
                Assert.DoesNotContain(", paid 0", caught);
                // The second click turns auto fire off, so the server credit settles and the seat
                // display can catch up with it.
                app.Do("click AutoButton");
                Assert.True(app.WaitFor(() => Credit(app, Own + "/User/Holder/Credit") == ServerCredit(), 10f), "seat credit not the server's after the catch");
            }
            finally { Close(app); }
        }
    

        [Fact]
        public void Gun3LocksOnTheChainFishAndBossesPicked()
        {
            // The picker's 300 stands for the chain fish (special 7).
            AppSession app = InRoomWithSpecials();
            try
            {
                string caught = null;
                // The caught == null test keeps only the first catch by the own player, so the
                // assert below checks what gun 3 took first.
                FishScenes.FishServer.Logger = line => { if (caught == null && line.Contains(" caught by " + FishScenes.DirectPlayer)) caught = line; };
                app.Do("click WeaponButton");
                app.Do("click WeaponButton");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun3")), "gun 3 not shown");
                app.Do("click LightningButton");
                // The picker is not waited for here; its chain-fish button is clicked straight
                // after the lightning button.
                app.Do("click LockType300");
                Assert.True(app.WaitFor(() => caught != null, 40f), "gun 3 caught nothing");
                Assert.Contains("chain fish", caught);

                // 100 stands for the bosses (the crab, not a FishBehavior).
                string boss = null;
                // Assigning a new logger replaces the chain-fish handler; only boss catches by the
                // own player set boss from here on.
                FishScenes.FishServer.Logger = line => { if (line.Contains("fish: boss ") && line.Contains(" caught by " + FishScenes.DirectPlayer)) boss = line; };
                // The picker is opened again because picking a type closed it.
                app.Do("click LightningButton");
                app.Do("click LockType100");
                Assert.True(app.WaitFor(() => boss != null, 50f), "gun 3 caught no boss");
            }
            finally { Close(app); }
        }

        /// <summary>A fish of the family on screen (well inside the edges), or null.</summary>
        static T OnScreen<T>(Func<T, bool> alive) where T : MonoBehaviour
        {
            // Uses the same bounds as the Fish 10 tap (|x| < 7, |y| < 4); alive decides which
            // behaviours count, since each fish family exposes different fields.
            return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), f => alive(f) && Mathf.Abs(f.transform.position.x) < 7f && Mathf.Abs(f.transform.position.y) < 4f);
        }

        [Fact]
        public void Fish5Gun3LocksOnTheTypePickedAndUnlockStopsIt()
        {
            AppSession app = InRoom("SM_AC_Fish5");
            try
            {
                app.Do("click WeaponButton");
                app.Do("click WeaponButton");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun3")), "gun 3 not shown");
                // In Fish 5 the picker opens from lockButton rather than LightningButton, but its
                // buttons share the LightningClickView names checked below.
                app.Do("click lockButton");
                MinoDex.Fish5.FishBehavior target = null;
                Assert.True(app.WaitFor(() => (target = OnScreen<MinoDex.Fish5.FishBehavior>(f => f.fish != null && !f.isDeath)) != null), "no fish on screen");
                app.Do("click LockType" + target.FishType);
                Assert.False(app.IsShown("LightningClickView/LockType1"), "picker not closed");
                // Any change of credit, up or down, counts as gun 3 firing, since a catch could
                // outweigh the cost.
                Assert.True(app.WaitFor(() => ServerCredit() != FishServer.START_CREDIT, 20f), "gun 3 did not fire");
                app.Do("click unlockButton");
                // The one-second pause lets shots already in flight at unlock settle before the
                // credit is sampled; any change in the three seconds after means gun 3 is still
                // firing.
                app.WaitFor(() => false, 1f);
                double unlocked = ServerCredit();
                app.WaitFor(() => false, 3f);
                Assert.Equal(unlocked, ServerCredit());
            }
            finally { Close(app); }
        }

        [Fact]
        public void Fish10Gun3FiresAtTheTappedFish()
        {
            AppSession app = InRoom("SM_AC_Fish10");
            try
            {
                // No lock button is pressed: with gun 3 held, tapping the fish is what aims it.
                app.Do("click WeaponButton");
                app.Do("click WeaponButton");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun3")), "gun 3 not shown");
                MinoDex.Fish10.FishBehavior target = null;
                Assert.True(app.WaitFor(() => (target = OnScreen<MinoDex.Fish10.FishBehavior>(f => f.fish != null && !f.isDeath)) != null), "no fish on screen");
                Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
                app.Do("tap " + screen.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + screen.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Assert.True(app.WaitFor(() => ServerCredit() != FishServer.START_CREDIT, 10f), "gun 3 did not fire at the tapped fish");
            }
            finally { Close(app); }
        }

        [Fact]
        public void WeaponFishGivesTheDrillThatFiresAndEnds()
        {
            AppSession app = InRoomWithSpecials();
            try
            {
                string caught = null;
                // Only weapon-fish catches by the own player are kept, the last one overwriting
                // earlier ones.
                FishScenes.FishServer.Logger = line => { if (line.Contains("weapon fish") && line.Contains(" caught by " + FishScenes.DirectPlayer)) caught = line; };
                app.Do("click AutoButton");
                Assert.True(app.WaitFor(() => caught != null, 60f), "no weapon fish caught");
                // The drill is its prize: a weapon fish pays nothing.
                Assert.EndsWith(", paid 0", caught);
                // Auto fire is switched off, so the drill is fired only by the presses below.
                app.Do("click AutoButton");
                // Gun4 and Drill must both show within 5 seconds, showing that the drill replaced
                // the gun held before.
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun4") && app.IsShown(Own + "/Gun/Drill"), 5f), "no drill");
                // Fired, the drill goes off and the gun held before comes back.
                Assert.True(app.WaitFor(() =>
                {
                    // Presses every 20th frame until Gun4 hides, which marks the drill as spent.
                    if (Time.frameCount % 20 == 0) Engine.PressKey(KeyCode.Mouse0);
                    return !app.IsShown(Own + "/Gun/Gun4");
                }, 10f), "the drill did not end");
                // At least one drill bullet must still exist once Gun4 is gone, so the drill was
                // fired rather than simply dropped.
                Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<MinoDex.Fish.Fish_DrillBulletBehavior>());
                string bet = app.TextOf(Own + "/Gun/Bet");
                app.Do("click BetPlus");
                // The bet must change at once after BetPlus, showing the ordinary gun's controls
                // work again after the drill.
                Assert.NotEqual(bet, app.TextOf(Own + "/Gun/Bet"));
            }
            finally { Close(app); }
        }

        [Fact]
        public void DinoClassicGun3OnATappedDinosaurWithoutException()
        {
            // The callback is attached before the room loads, so exceptions from startup count as
            // well as those from the tap.
            int exceptions = 0;
            Application.LogCallback count = (message, stack, type) => { if (type == LogType.Exception) exceptions++; };
            Application.logMessageReceived += count;
            // The logger's earlier state is saved and restored in finally, so later tests see it
            // unchanged.
            bool logging = Debug.unityLogger.logEnabled;
            AppSession app = InRoom(FishScenes.DinoLobbyScene);
            try
            {
                // The brand build keeps the code's logging off: exceptions are reported only with it on.
                Debug.unityLogger.logEnabled = true;
                Assert.True(app.WaitFor(() => app.TextOf("Lobby/Info/Username") == FishScenes.DirectPlayer), "not connected");
                app.Do("click SelectMap1");
                app.Do("click EnterMap1");
                Assert.True(app.WaitForScene(FishScenes.DinoMapScene), "map not loaded");
                Assert.True(app.WaitFor(() => app.TextOf(Own + "/User/Name") == FishScenes.DirectPlayer), "own seat not taken");
                // Dino Classic switches guns by clicking GunBase; two clicks step to gun 3, as the
                // weapon button does elsewhere.
                app.Do("click GunBase");
                app.Do("click GunBase");
                Assert.True(app.WaitFor(() => app.IsShown(Own + "/Gun/Gun3")), "gun 3 not shown");
                MinoDex.Dino.Dino_UnitBehavior target = null;
                // Dinosaur behaviours are filtered on isDeath alone, since they are checked
                // without a fish field.
                Assert.True(app.WaitFor(() => (target = OnScreen<MinoDex.Dino.Dino_UnitBehavior>(d => !d.isDeath)) != null), "no dinosaur on screen");
                Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
                app.Do("tap " + screen.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + screen.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Assert.True(app.WaitFor(() => ServerCredit() != FishServer.START_CREDIT, 10f), "gun 3 did not fire at the tapped dinosaur");
                // Checked only after the shot, so exceptions from the tap and the firing itself
                // are included.
                Assert.Equal(0, exceptions);
            }
            finally
            {
                Debug.unityLogger.logEnabled = logging;
                Application.logMessageReceived -= count;
                Close(app);
            }
        }

        [Fact]
        public void DinoHunterTakesNoShotOverTheCredit()
        {
            // The same 5-credit check as for Fish Hunter, run in Dino Hunter's room.
            AppSession app = InRoom("SM_AC_Dino2", credit: 5);
            try
            {
                app.Do("click AutoButton");
                app.Do("key Mouse0");
                app.WaitFor(() => false, 2f);
                Assert.Equal(5, ServerCredit());
                // No shot was sent (the data manager numbers each shot it sends from the sit-in's 0).
                System.Reflection.FieldInfo sent = typeof(MinoDex.Dino2.FishDataManager).GetField("bulletId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // FindObjectOfType takes the first data manager found; its private counter read
                // through reflection must still be zero.
                Assert.Equal(0L, sent.GetValue(UnityEngine.Object.FindObjectOfType<MinoDex.Dino2.FishDataManager>()));
            }
            finally { Close(app); }
        }

        [Fact]
        public void Fish10RoundChangeWithoutErrorLine()
        {
            // Keeps the latest error or exception message, so Assert.Null shows it when the test
            // fails.
            string error = null;
            Application.LogCallback watch = (message, stack, type) => { if (type == LogType.Error || type == LogType.Exception) error = message; };
            Application.logMessageReceived += watch;
            bool logging = Debug.unityLogger.logEnabled;
            // Opened from the lobby's tile (its scene comes from the downloaded bundle).
            AppSession app = new AppSession(lobby => FishScenes.StartServers(lobby));
            try
            {
                // Unlike the other tests, this one logs in and reaches the room through the lobby
                // instead of InRoom.
                app.LogInToLobby();
                app.Do("click BtnFilterArcade");
                // The failure message lists the tiles that were shown, telling a missing tile
                // apart from a wrong name.
                Assert.True(app.WaitFor(() => app.TilePath("Fish Hunter 10") != null), string.Join(",", app.ShownTiles()));
                // Clicks the tile up to five times, waiting up to 4 seconds each, and stops as
                // soon as SM_AC_Fish10 is loaded; if all five tries fail, the map assert below
                // catches it.
                for (int i = 0; i < 5 && app.SceneName != "SM_AC_Fish10"; i++)
                {
                    app.Do("click " + app.TilePath("Fish Hunter 10"));
                    app.WaitForScene("SM_AC_Fish10", 4f);
                }
                Assert.True(app.WaitFor(() => ShownMap(app) != null), "no map shown");
                string first = ShownMap(app);
                // The brand build keeps the code's logging off: errors are reported only with it on.
                Debug.unityLogger.logEnabled = true;
                // Shortened after the first map is recorded, so the 45-second wait covers one
                // round change.
                FishScenes.FishServer.RoundSeconds = 30;
                Assert.True(app.WaitFor(() => ShownMap(app) != null && ShownMap(app) != first, 45f), "no next round's map");
                // The scene's music plays the next map's background clip.
                string clip = "bgm" + (int.Parse(ShownMap(app).Substring(3)) - 1);
                // The clip name comes from the map number less one, so Map3 expects bgm2; any
                // AudioSource on Sound/Music holding that clip passes.
                Assert.True(app.WaitFor(() => Array.Exists(Engine.Find("Sound/Music").GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == clip), 5f), "no " + clip + " playing");
                // Null means nothing was logged as an error or exception at any point while the
                // callback was attached.
                Assert.Null(error);
            }
            finally
            {
                // Logging and the callback are restored before the servers stop, whether or not an
                // assert failed.
                Debug.unityLogger.logEnabled = logging;
                Application.logMessageReceived -= watch;
                Close(app);
            }
        }
    }
}
