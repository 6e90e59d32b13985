// The Player's fish families' rooms, and the start of the fish server stand-in: what each scene holds (root objects, components, the inspector values a job needs).
//
// The families (MinoDex.Fish, Fish4, ...) are copies of one framework with the same class names, so one setup builds a
// family's room from its namespace. The classes are found by name: a family not in the build is registered but loads
// empty (a "[slot]" line names the missing class).
//
// Pointing a room at the server: the game gets its ticket from the host (ValbeTiaGameManager, tagged GameMetadata:
// Init -> IGame.OnInitialize(ticket)), and GameImpl picks the server's host and port itself (fixed per environment; the
// lobby's gamelogin url is not read by these games). The stand-in setting FISH_SERVER (host:port) points GameImpl at the
// stand-in. Coming from the lobby the ticket is the lobby's game token (the server accepts it through OnGameLogin); a
// room scene loaded directly gets DirectTicket, as if the lobby had sent it.
//
// Layout (world units, camera 19.2 x 10.8): seats 1-2 at the bottom, 3-4 at the top; fish swim the routes between the
// edges; bullets bounce off the walls. The own gun fires toward the mouse while Mouse0 is held (`key Mouse0`), or
// straight on with auto shot (`click AutoButton`); `click BetPlus`/`BetMinus` change the bet, `click WeaponButton` asks
// for the next weapon, `click HomeButton` leaves for the lobby (after `click OptionArrow` where the options fold away).
// Fish5 and Fish9 swap the auto button for `stopShootButton` while auto shot is on. The Dino prototype ("Dino Classic")
// opens on its own lobby of three maps (SM_AC_Dino_Lobby), which loads the map's room (SM_AC_Dino_Map).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.StandIn;
using static Player.SceneKit;

namespace Player
{
    public static class FishScenes
    {
        public const int FishIndex = 200;
        public const string FishScene = "SM_AC_Fish";

        /// <summary>The families' rooms: scene index, scene name (the lobby's "scene"), namespace, the room's controller, game id and title.</summary>
        static readonly string[][] Rooms =
        {
            new[] { "200", FishScene, "MinoDex.Fish", "FishGameController", "8001", "Fish Hunter" },
            new[] { "201", "SM_AC_Fish4", "MinoDex.Fish4", "FishGameController", "8002", "Fish Hunter 4" },
            new[] { "202", "SM_AC_Fish5", "MinoDex.Fish5", "FishGameController", "8003", "Fish Hunter 5" },
            new[] { "203", "SM_AC_Fish9", "MinoDex.Fish9", "FishGameController", "8004", "Fish Hunter 9" },
            new[] { "204", "SM_AC_Fish10", "MinoDex.Fish10", "FishGameController", "8005", "Fish Hunter 10" },
            new[] { "205", "SM_AC_MicroFish", "MinoDex.MicroFish", "FishGameController", "8006", "Micro Fish" },
            new[] { "206", "SM_AC_LiKuiFish", "MinoDex.BranoNex", "LiKuiFishGameController", "8007", "LiKui Fish" },
            new[] { "207", "SM_AC_Dino2", "MinoDex.Dino2", "FishGameController", "8008", "Dino Hunter" },
        };

        /// <summary>The Dino prototype: its lobby (map selection) and its map (the room), named as its code loads them.</summary>
        public const string DinoLobbyScene = "SM_AC_Dino_Lobby";
        public const string DinoMapScene = "SM_AC_Dino_Map";

        /// <summary>The game ticket a directly loaded room plays with (the server's account DirectPlayer).</summary>
        public const string DirectTicket = "direct-fish-ticket";
        public const string DirectPlayer = "guest";
        /// <summary>Micro Fish's direct ticket: its server sends the fish list's header one level deeper.</summary>
        public const string MicroFishDirectTicket = "direct-microfish-ticket";
        const string MicroFishNamespace = "MinoDex.MicroFish";

        /// <summary>The special fish a family's room holds (SetupSpecials): the types its code knows a boss and a weapon fish by.</summary>
        static GameServer.Fish.FishSpecials SpecialsOf(string ns)
        {
            return ns == "MinoDex.Fish" ? new GameServer.Fish.FishSpecials { bossType = 101, weaponType = 201, chain = true }
                : ns == "MinoDex.Fish10" ? new GameServer.Fish.FishSpecials { bossType = 22, weaponType = 201, chain = true } : null;
        }

        /// <summary>The direct ticket of a family with special fish (the server deals them to it).</summary>
        static string DirectTicketOf(string ns)
        {
            return ns == MicroFishNamespace ? MicroFishDirectTicket : SpecialsOf(ns) != null ? DirectTicket + "-" + ns : DirectTicket;
        }

        static GameServer.Fish.FishServer fishServer;

        /// <summary>The fish server stand-in this process started, or null when FISH_SERVER named another server.</summary>
        public static GameServer.Fish.FishServer FishServer { get { return fishServer; } }

        public static void Register()
        {
            foreach (string[] room in Rooms)
            {
                string[] r = room;
                Engine.RegisterScene(int.Parse(r[0]), r[1], () => SetupRoom(r[2], r[1], r[3]));
            }
            Engine.RegisterScene(208, DinoLobbyScene, SetupDinoLobby);
            Engine.RegisterScene(209, DinoMapScene, SetupDinoMap);
        }

        /// <summary>Starts the stand-in servers and adds their games to the lobby's game list (lobby is null when LOBBY_SERVER_URL named another server).</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FISH_SERVER")))
            {
                return;
            }
            fishServer = new GameServer.Fish.FishServer();
            fishServer.Start();
            fishServer.AcceptTicket(DirectTicket, DirectPlayer, GameServer.Fish.FishServer.START_CREDIT);
            fishServer.AcceptTicket(MicroFishDirectTicket, DirectPlayer, GameServer.Fish.FishServer.START_CREDIT, true);
            foreach (string[] r in Rooms)
            {
                if (SpecialsOf(r[2]) != null)
                {
                    fishServer.AcceptTicket(DirectTicketOf(r[2]), DirectPlayer, GameServer.Fish.FishServer.START_CREDIT, false, SpecialsOf(r[2]));
                }
            }
            Environment.SetEnvironmentVariable("FISH_SERVER", "127.0.0.1:" + fishServer.TcpPort);
            Console.WriteLine("[server] fish server stand-in at 127.0.0.1:" + fishServer.TcpPort);

            GameServer.Fish.FishServer server = fishServer;
            if (lobby != null)
            {
                foreach (string[] r in Rooms)
                {
                    lobby.AddGame(new GameServer.LobbyGame
                    {
                        Id = r[4],
                        Title = r[5],
                        Scene = r[1],
                        Category = 1,
                        Url = server.LoginUrl,
                        OnGameLogin = (token, playerId, balance) => server.AcceptTicket(token, playerId, balance, r[2] == MicroFishNamespace, SpecialsOf(r[2])),
                        BalanceOf = playerId => server.HasAccount(playerId) ? server.GetCredit(playerId) : (double?)null,
                    });
                }
                lobby.AddGame(new GameServer.LobbyGame
                {
                    Id = "8009",
                    Title = "Dino Classic",
                    Scene = DinoLobbyScene,
                    Category = 1,
                    Url = server.LoginUrl,
                    OnGameLogin = (token, playerId, balance) => server.AcceptTicket(token, playerId, balance),
                    BalanceOf = playerId => server.HasAccount(playerId) ? server.GetCredit(playerId) : (double?)null,
                });
            }
        }

        public static void StopServers()
        {
            if (fishServer != null)
            {
                fishServer.Stop();
                fishServer = null;
                Environment.SetEnvironmentVariable("FISH_SERVER", null);
            }
        }

        // ---------------- a family's room ----------------
        const int Seats = 4;
        const int FishTypes = 10;
        const float HalfWidth = 9.6f;
        const float HalfHeight = 5.4f;

        static void SetupRoom(string ns, string scene, string controllerName)
        {
            string p = ns + ".";
            if (!Available(scene, p + controllerName, p + "PoolView", p + "GunView", p + "FishDataManager", p + "GameImpl", p + "UserInfoView"))
            {
                return;
            }
            PointAtFishServer(DirectTicketOf(ns));
            templates = null;

            GameObject cameraGo = new GameObject("Main Camera");
            cameraGo.tag = "MainCamera";
            cameraGo.transform.position = new Vector3(0f, 0f, -10f);
            Camera cam = cameraGo.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = HalfHeight;

            // The host link and the connection.
            GameObject implGo = new GameObject("GameImpl");
            Component impl = implGo.AddComponent(T(p + "GameImpl"));
            GameObject dmGo = new GameObject("FishDataManager", typeof(RectTransform));
            Component dm = Add(dmGo, p + "FishDataManager");
            Put(dm, "integrateWithOneS", true);
            Put(dm, "debugText", Label(dmGo, "DebugText", string.Empty));
            GameObject loginPanel = Child(dmGo, "LoginPanel");
            loginPanel.SetActive(false);
            Put(dm, "loginPanel", loginPanel);

            GameObject game = new GameObject("Game", typeof(RectTransform));
            Component controller = Child(game, "GameController").AddComponent(T(p + controllerName));

            // Where fish are seen: a trigger over the screen (fish inside are valid targets), and walls that bullets bounce off.
            GameObject area = Child(game, "GameArea");
            Component gameArea = Add(area, p + "Fish_GameAreaBehavior");
            BoxCollider2D areaBox = area.AddComponent<BoxCollider2D>();
            areaBox.isTrigger = true;
            areaBox.size = new Vector2(HalfWidth * 2f, HalfHeight * 2f);
            // On the Ignore Raycast layer: a gun that asks the physics which collider is under its bullet finds the fish, not the area.
            area.layer = 2;
            area.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Wall(game, "WallLeft", new Vector2(-HalfWidth - 0.5f, 0f), new Vector2(1f, 14f), new Vector2(-HalfWidth + 0.2f, 0f));
            Wall(game, "WallRight", new Vector2(HalfWidth + 0.5f, 0f), new Vector2(1f, 14f), new Vector2(HalfWidth - 0.2f, 0f));
            Wall(game, "WallTop", new Vector2(0f, HalfHeight + 0.5f), new Vector2(22f, 1f), new Vector2(0f, HalfHeight - 0.2f));
            Wall(game, "WallBottom", new Vector2(0f, -HalfHeight - 0.5f), new Vector2(22f, 1f), new Vector2(0f, -HalfHeight + 0.2f));

            Component background = SetupBackground(game, p);

            // The pool: routes, the fish, the seats.
            GameObject poolGo = Child(game, "PoolView");
            Component pool = Add(poolGo, p + "PoolView");
            GameObject routes = Child(poolGo, "Routes");
            Component rc = Add(routes, p + "RouteCollection");
            Put(rc, "leftPoint", Point(routes, "Left", -HalfWidth - 1.5f, 0f));
            Put(rc, "rightPoint", Point(routes, "Right", HalfWidth + 1.5f, 0f));
            Put(rc, "topPoint", Point(routes, "Top", 0f, HalfHeight + 1.2f));
            Put(rc, "btmPoint", Point(routes, "Bottom", 0f, -HalfHeight - 1.2f));
            Put(rc, "longLeftPoint", Point(routes, "LongLeft", -HalfWidth - 4f, 0f));
            Put(rc, "longRightPoint", Point(routes, "LongRight", HalfWidth + 4f, 0f));
            Put(rc, "longTopPoint", Point(routes, "LongTop", 0f, HalfHeight + 3.5f));
            Put(rc, "longBtmPoint", Point(routes, "LongBottom", 0f, -HalfHeight - 3.5f));
            Put(pool, "rc", rc);
            Put(pool, "fishHolder", Child(poolGo, "FishHolder"));
            Put(pool, "spawnPoint", new GameObject[]
            {
                Point(routes, "SpawnLeft", -HalfWidth - 1.5f, 0f).gameObject, Point(routes, "SpawnTop", 0f, HalfHeight + 1.2f).gameObject,
                Point(routes, "SpawnRight", HalfWidth + 1.5f, 0f).gameObject, Point(routes, "SpawnBottom", 0f, -HalfHeight - 1.2f).gameObject,
            });

            GameObject net = NetPrefab(scene, p);
            GameObject[] bullets = { BulletPrefab(scene, p, 1, net), BulletPrefab(scene, p, 2, net) };
            // Dino2's pool spawns every group of a normal type (a school too) from that type's prefab, so its prefabs hold
            // the largest group the server deals it (a school: FishGameInfo.groupInfo[2] = 4).
            int perPrefab = scene == "SM_AC_Dino2" ? 4 : 1;
            List<GameObject> singles = new List<GameObject>();
            for (int type = 1; type <= FishTypes; type++)
            {
                singles.Add(FishPrefab(scene, p, "Fish" + type, type, perPrefab));
            }
            Put(pool, "group1Pref", singles.ToArray());
            Put(pool, "groupPref", new GameObject[] { FishPrefab(scene, p, "School", 1, 5) });
            Put(pool, "coin", Prefab(scene + "/Coin", go => go.AddComponent<SpriteRenderer>()));
            if (scene == "SM_AC_Dino2")
            {
                // Dino Hunter's catch: the coin burst that flies the win to the seat (as Dino Classic's Coins prefab).
                Put(pool, "coinDropPrefab", Prefab(scene + "/Coins", go =>
                {
                    Component coins = Add(go, p + "Dino_CoinDroping");
                    Put(coins, "silverCoinPrefab", Prefab(scene + "/Coin", null));
                    Put(coins, "goldCoinPrefab", Prefab(scene + "/Coin", null));
                }));
            }
            Put(pool, "bloodPrefab", new GameObject[] { Prefab(scene + "/Blood", go => go.AddComponent<SpriteRenderer>()) });
            GameObject payout = Prefab(scene + "/Payout", go => Label(go, "Amount", string.Empty).gameObject.AddComponent<Animator>());
            Put(pool, "payoutTextPrefab", new GameObject[] { payout, payout, payout, payout });
            SetupPayouts(poolGo, pool, scene, p);
            if (SpecialsOf(ns) != null)
            {
                SetupSpecials(poolGo, pool, scene, p);
            }

            if (T(p + "Fish_SlashBehavior") != null)
            {
                // Fish9's slash blade: it follows the pointer and reports the fish its collider touches.
                GameObject slash = Child(poolGo, "Slash");
                slash.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                slash.AddComponent<CircleCollider2D>().isTrigger = true;
                Put(pool, "sb", Add(slash, p + "Fish_SlashBehavior"));
            }
            GameObject seatHolder = Child(poolGo, "SeatHolder");
            Put(pool, "seatHolder", seatHolder);
            Array guns = Array.CreateInstance(T(p + "GunView"), Seats);
            Array users = Array.CreateInstance(T(p + "UserInfoView"), Seats);
            for (int i = 0; i < Seats; i++)
            {
                bool top = i >= 2;
                GameObject seat = Child(seatHolder, "Seat" + (i + 1));
                seat.transform.localPosition = new Vector3(i == 0 || i == 3 ? -4.5f : 4.5f, top ? HalfHeight - 0.5f : -HalfHeight + 0.5f, 0f);
                seat.transform.localEulerAngles = new Vector3(0f, 0f, top ? 180f : 0f);
                guns.SetValue(Gun(seat, p, bullets), i);
                users.SetValue(User(seat, p), i);
                if (SpecialsOf(ns) != null)
                {
                    SetupDrill((Component)guns.GetValue(i), scene, p);
                }
            }
            Put(pool, "gunList", guns);
            Put(pool, "userList", users);

            // Round clock, error and reconnect screens.
            GameObject frame = Child(game, "FrameView");
            Component fv = Add(frame, p + "FrameView");
            Put(fv, "timeText", Label(frame, "Time", string.Empty));
            GameObject errorGo = Child(game, "ErrorView");
            Component ev = Add(errorGo, p + "Fish_ErrorView");
            Put(ev, "errorMessage", Label(errorGo, "Message", string.Empty).gameObject);
            Put(ev, "exitButton", TextButton(errorGo, "ExitButton", "OK").gameObject);
            errorGo.SetActive(false);
            GameObject reconnect = Child(game, "Reconnecting");
            Label(reconnect, "Message", "Reconnecting...");
            reconnect.SetActive(false);

            Put(controller, "pv", pool);
            Put(controller, "fv", fv);
            Put(controller, "ev", ev);
            Put(controller, "reconnectObj", reconnect);

            Component[] sound = Sound(game, p);
            Put(pool, "sfxController", sound[0]);
            Put(pool, "musicController", sound[1]);
            FieldInfo audio = pool.GetType().GetField("audioHandler", Any);
            if (audio != null)
            {
                // Fish10's pool plays through its audio handler: the scene's one pair of controllers (with the clips).
                object handler = Activator.CreateInstance(audio.FieldType, true);
                Put(handler, "sfxController", sound[0]);
                Put(handler, "musicController", sound[1]);
                audio.SetValue(pool, handler);
            }
            Component features = SetupBottomBar(game, p, pool);
            SetupLightningPicker(game, p, features, pool);
            Put(impl, "sideBarController", SetupSideBar(game, p));

            // References between the scene's objects (what the room's components point at by type).
            Link(new[] { implGo, dmGo, game }, new[] { impl, dm, controller, gameArea, background, pool, rc, fv, ev, sound[0], sound[1], features });
            if (SpecialsOf(ns) != null && T(p + "SpecialFishBehavior") != null)
            {
                // No chain runs when the room opens: the fields a running chain sets stay empty.
                Engine.FillSerializedFields(pool);
                Put(pool, "_specialobj", null);
                foreach (GameObject chain in (GameObject[])Get(pool, "specialEffectMain"))
                {
                    Component sfb = chain.GetComponent(T(p + "SpecialFishBehavior"));
                    Put(sfb, "pv", pool);
                    Put(sfb, "gv", guns.GetValue(0));
                    Engine.FillSerializedFields(sfb);
                    Put(sfb, "currentFish", null);
                }
            }
        }

        /// <summary>Each family component's empty reference to one of the room's single objects points at it.</summary>
        static void Link(GameObject[] roots, Component[] singles)
        {
            foreach (GameObject root in roots)
            {
                foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                        {
                            bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
                            if (!f.IsStatic && serialized && f.FieldType == typeof(Sprite[]) && (f.GetValue(c) == null || ((Sprite[])f.GetValue(c)).Length == 0))
                            {
                                // Art the scene holds: blank sprites for each look the code switches between.
                                Sprite[] sprites = new Sprite[4];
                                for (int i = 0; i < sprites.Length; i++)
                                {
                                    sprites[i] = Resources.Load<Sprite>("Fish/" + f.Name + i);
                                }
                                f.SetValue(c, sprites);
                                continue;
                            }
                            if (f.IsStatic || !serialized || !typeof(Component).IsAssignableFrom(f.FieldType) || f.GetValue(c) as UnityEngine.Object != null)
                            {
                                continue;
                            }
                            foreach (Component single in singles)
                            {
                                if (single != null && single != c && f.FieldType.IsInstanceOfType(single))
                                {
                                    f.SetValue(c, single);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>The own gun's bet buttons, the gun objects per type, the bullets it fires.</summary>
        static Component Gun(GameObject seat, string p, GameObject[] bullets)
        {
            GameObject gunGo = Child(seat, "Gun");
            Component gun = Add(gunGo, p + "GunView");
            GameObject launcher = Child(gunGo, "Launcher");
            launcher.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            Put(gun, "launcher", launcher.transform);
            Put(gun, "betText", Label(gunGo, "Bet", string.Empty));
            GameObject auto = Child(gunGo, "AutoOn");
            auto.SetActive(false);
            Put(gun, "autoOnImage", auto);
            GameObject[] gunObjects = new GameObject[4];
            for (int g = 0; g < gunObjects.Length; g++)
            {
                gunObjects[g] = Child(gunGo, "Gun" + (g + 1));
            }
            Put(gun, "gunObject", gunObjects);
            Put(gun, "bulletPrefs", bullets);
            Put(gun, "minusBetButton", TextButton(seat, "BetMinus", "-"));
            Put(gun, "plusBetButton", TextButton(seat, "BetPlus", "+"));
            Put(gun, "lightingPos", Child(gunGo, "LightingPos"));
            Put(gun, "votexPos", Child(gunGo, "VotexPos"));
            Put(gun, "winText", Label(gunGo, "Win", string.Empty));
            // Dino Classic's class is Dino_LightningEffect (p ends in "Dino_").
            string effectName = T(p + "Fish_LightningEffect") != null ? p + "Fish_LightningEffect" : p + "LightningEffect";
            if (T(effectName) != null)
            {
                // The lock's lightning, on the seat's canvas, from the launcher to the locked fish.
                GameObject lightningCanvas = Child(gunGo, "LightningCanvas");
                lightningCanvas.AddComponent<Canvas>();
                GameObject lightning = Child(lightningCanvas, "Lightning");
                GameObject bolt = new GameObject("Bolt", typeof(RectTransform));
                bolt.transform.SetParent(lightning.transform, false);
                Component effect = Add(lightning, effectName);
                Put(effect, "launcherTransform", launcher.transform);
                Put(effect, "lightningTransform", bolt.GetComponent<RectTransform>());
                Put(gun, "lightningEffect", effect);
            }
            return gun;
        }

        /// <summary>
        /// The drill a weapon fish gives the gun (blank placeholders), shown from its catch until it is fired: Fish10's
        /// effect object; elsewhere the family's drill effect, which fires the drill bullet from the launcher (it bounces
        /// off the walls, reports the fish it passes and leaves a net where it stops).
        /// </summary>
        static void SetupDrill(Component gun, string scene, string p)
        {
            GameObject drill = Child(gun.gameObject, "Drill");
            drill.transform.localPosition = gun.transform.Find("Launcher").localPosition;
            drill.SetActive(false);
            Component effect = Add(drill, p + "Fish_DrillEffect");
            if (effect == null)
            {
                Put(gun, "drillEffect", drill);
                return;
            }
            Put(effect, "drillObject", drill);
            Put(effect, "launcher", gun.transform.Find("Launcher").gameObject);
            Put(effect, "gv", gun);
            Put(effect, "BulletPrefab", Prefab(scene + "/DrillBullet", go =>
            {
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<Animator>();
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                Component bullet = Add(go, p + "Fish_DrillBulletBehavior");
                Put(bullet, "bounceSfx", new AudioClip[] { AudioClip.Create("DrillBounce", 1, 1, 44100, false) });
                Put(bullet, "netPrefab", Prefab(scene + "/DrillNet", net =>
                {
                    CircleCollider2D circle = net.AddComponent<CircleCollider2D>();
                    circle.isTrigger = true;
                    circle.radius = 0.8f;
                    net.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    Add(net, p + "Fish_DrillNetBehavior");
                }));
            }));
            Put(gun, "drillEffect", effect);
        }

        static Component User(GameObject seat, string p)
        {
            GameObject userGo = Child(seat, "User");
            userGo.transform.localPosition = new Vector3(2f, 0f, 0f);
            Component user = Add(userGo, p + "UserInfoView");
            GameObject holder = Child(userGo, "Holder");
            holder.AddComponent<Image>();
            Put(user, "userHolder", holder);
            Put(user, "spriteArr", new Sprite[] { Resources.Load<Sprite>("Fish/OwnSeat"), Resources.Load<Sprite>("Fish/OtherSeat") });
            Put(user, "nameText", Label(holder, "Name", string.Empty));
            Text credit = Label(holder, "Credit", string.Empty);
            credit.gameObject.AddComponent<Animator>();
            Put(user, "coinText", credit);
            GameObject arrow = Child(userGo, "Arrow");
            arrow.SetActive(false);
            Put(user, "playerArrow", arrow);
            return user;
        }

        /// <summary>Maps 1-5 (the server sends 1-3), the water and logo shown between rounds, the map titles.</summary>
        static Component SetupBackground(GameObject game, string p)
        {
            GameObject bgGo = Child(game, "Background");
            Component bg = Add(bgGo, p + "Fish_BackgroundBehavior");
            GameObject[] maps = new GameObject[5];
            GameObject[] titles = new GameObject[5];
            for (int i = 0; i < maps.Length; i++)
            {
                maps[i] = Child(bgGo, "Map" + (i + 1));
                maps[i].AddComponent<SpriteRenderer>();
                maps[i].AddComponent<Animator>();
                maps[i].AddComponent<Image>();
                maps[i].SetActive(false);
                titles[i] = Child(bgGo, "Title" + (i + 1));
                titles[i].AddComponent<Animator>();
            }
            Put(bg, "bg", maps);
            Put(bg, "titleObj", titles);
            GameObject water = Child(bgGo, "Water");
            water.AddComponent<SpriteRenderer>();
            water.AddComponent<RawImage>();
            Put(bg, "waterBg", water);
            GameObject defaultMap = Child(bgGo, "DefaultMap");
            defaultMap.AddComponent<Image>();
            Put(bg, "defaultBg", defaultMap);
            GameObject logo = Child(bgGo, "Logo");
            logo.AddComponent<SpriteRenderer>();
            logo.AddComponent<Image>();
            Put(bg, "logoBg", logo);
            GameObject taco = Child(bgGo, "TacoMap");
            Add(taco, p + "TacoMapController");
            Put(bg, "tacoBg", taco);
            GameObject crocodile = Child(bgGo, "CrocodileMap");
            crocodile.AddComponent<Animator>();
            Put(bg, "crocodileBg", crocodile);
            // The round change's cover (Fish5, Fish9, Fish10: an animator; LiKui: the incoming map's image).
            GameObject switchBackground = Child(bgGo, "SwitchBackground");
            switchBackground.AddComponent<Animator>();
            Put(bg, "switchBackground", switchBackground);
            GameObject animMap = Child(bgGo, "AnimMap");
            animMap.AddComponent<Image>();
            Put(bg, "animMap", animMap);
            return bg;
        }

        /// <summary>Options (home, sound, music, paytable, auto shot) and the weapon button, which the scene wires to PoolView.PlayerChangeWeapon.</summary>
        static Component SetupBottomBar(GameObject game, string p, Component pool)
        {
            GameObject bar = Child(game, "BottomBar");
            Component features = Add(bar, p + "Fish_BottomFeaturesController");
            GameObject options = Child(bar, "Options");
            options.AddComponent<Animator>();
            Put(features, "optionContent", options);
            PutButton(features, "arrowObj", bar, "OptionArrow", true);
            PutButton(features, "homeObj", options, "HomeButton", true);
            PutButton(features, "soundOnObj", options, "SoundOn", true);
            PutButton(features, "soundOffObj", options, "SoundOff", false);
            PutButton(features, "bgmOnObj", options, "MusicOn", true);
            PutButton(features, "bgmOffObj", options, "MusicOff", false);
            PutButton(features, "infoObj", options, "InfoButton", true);
            PutButton(features, "autoObj", bar, "AutoButton", true);
            if (features != null && features.GetType().GetField("menuContent", Any) != null)
            {
                // Fish5, Fish9: the menu button plays the menu content's animator.
                GameObject menuContent = Child(bar, "MenuContent");
                menuContent.AddComponent<Animator>();
                Put(features, "menuContent", menuContent);
            }
            Buttons(features, bar);

            // The family's panels the bar opens (hidden until shown), with their buttons.
            foreach (string panel in new[] { "Fish_PaytableView", "Fish_LeaveView", "Fish_VolumeView" })
            {
                GameObject panelGo = Child(game, panel.Substring(5));
                Component view = Add(panelGo, p + panel);
                if (view == null)
                {
                    UnityEngine.Object.Destroy(panelGo);
                    continue;
                }
                Buttons(view, panelGo);
                panelGo.SetActive(false);
                Put(features, char.ToLowerInvariant(panel[5]) + panel.Substring(6), view);
            }
            GameObject volumePanel = game.transform.Find("VolumeView") != null ? game.transform.Find("VolumeView").gameObject : null;
            if (volumePanel != null && features != null && features.GetType().GetField("volumeView", Any) != null)
            {
                // Fish5, Fish9: the volume button opens the volume view as the bar's setting panel; its on/off buttons
                // are the speaker icons (music, sound) and its sliders the bar's.
                Put(features, "settingPanel", volumePanel);
                Put(features, "speakerObj", new Image[] { volumePanel.transform.Find("musicOnOffButton").GetComponent<Image>(), volumePanel.transform.Find("sfxOnOffButton").GetComponent<Image>() });
                Slider music = Child(volumePanel, "MusicSlider").AddComponent<Slider>();
                Slider sound = Child(volumePanel, "SoundSlider").AddComponent<Slider>();
                Put(features, "musicSlider", music);
                Put(features, "soundSlider", sound);
                Put(Get(features, "volumeView"), "musicSlider", music);
                Put(Get(features, "volumeView"), "sfxSlider", sound);
            }

            // The families whose bar has no weapon button: the scene wires one to PoolView.PlayerChangeWeapon.
            MethodInfo change = pool.GetType().GetMethod("PlayerChangeWeapon", Type.EmptyTypes);
            if (change != null && bar.transform.Find("WeaponButton") == null)
            {
                TextButton(bar, "WeaponButton", "Weapon").onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), pool, change));
            }
            return features;
        }

        /// <summary>
        /// The gun-3 (lightning lock) picker of every family but Fish10, hidden until its button opens it
        /// (`click LightningButton`; Fish5, Fish9: its bar's `lockButton`, and `unlockButton` drops the lock): one button per type
        /// it locks on (`click LockType3`; 100 the bosses, 200 the weapon fish, 300/301 the chain fish; Fish4, Fish5 and
        /// Micro Fish: the plain types) and `LockClose`.
        /// </summary>
        static void SetupLightningPicker(GameObject game, string p, Component features, Component pool)
        {
            Type viewType = T(p + "Fish_LightningClickView");
            MethodInfo lockOn = pool.GetType().GetMethod("UpdateLightningLock");
            if (viewType == null && lockOn == null)
            {
                return;
            }
            GameObject panel = Child(game, "LightningClickView");
            panel.SetActive(false);
            UnityAction show = () => panel.SetActive(true);
            if (viewType == null)
            {
                // Fish4, Fish5, Micro Fish have no picker class: each type's button calls PoolView.UpdateLightningLock with
                // its type (a scene button's onClick) and closes the panel.
                for (int type = 1; type <= FishTypes; type++)
                {
                    int t = type;
                    TextButton(panel, "LockType" + t, t.ToString()).onClick.AddListener(() => { lockOn.Invoke(pool, new object[] { t }); panel.SetActive(false); });
                }
                TextButton(panel, "LockClose", "Close").onClick.AddListener(() => panel.SetActive(false));
            }
            else
            {
                show = PickerView(panel, viewType);
            }
            GameObject lockButton = features.GetType().GetField("lockButton", Any) != null ? Get(features, "lockButton") as GameObject : null;
            if (lockButton != null)
            {
                lockButton.GetComponent<Button>().onClick.AddListener(show);
                ((GameObject)Get(features, "unlockButton")).GetComponent<Button>().onClick.AddListener(() => lockOn.Invoke(pool, new object[] { -1 }));
                return;
            }
            TextButton(game.transform.Find("BottomBar").gameObject, "LightningButton", "Lock").onClick.AddListener(show);
        }

        /// <summary>The family's picker class on the panel, with its type buttons; its Show opens it.</summary>
        static UnityAction PickerView(GameObject panel, Type viewType)
        {
            Component view = panel.AddComponent(viewType);
            Put(view, "closeBtn", TextButton(panel, "LockClose", "Close").gameObject);
            // The code takes entry 18 for the weapon fish's button.
            int[] types = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 100, 300, 301, 200 };
            Type entryType = viewType.GetNestedType("FishType");
            Array entries = Array.CreateInstance(entryType, types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                object entry = Activator.CreateInstance(entryType);
                Put(entry, "type", types[i]);
                Put(entry, "btn", TextButton(panel, "LockType" + types[i], types[i].ToString()));
                entries.SetValue(entry, i);
            }
            Put(view, "fishBtn", entries);
            Sprite[] weaponSprites = new Sprite[10];
            for (int i = 0; i < weaponSprites.Length; i++)
            {
                weaponSprites[i] = Resources.Load<Sprite>("Fish/Weapon" + (201 + i));
            }
            Put(view, "swSprite", weaponSprites);
            return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), view, viewType.GetMethod("Show"));
        }

        /// <summary>
        /// Fish10's bars instead of the options bar: the side bar (menu arrow, home, sound, help) and the bottom bar's
        /// auto-shoot and lock-target nodes (each a button and the object shown while it is on).
        /// </summary>
        static Component SetupSideBar(GameObject game, string p)
        {
            Type sideType = T(p + "SideBarController");
            Type nodeType = T(p + "BottomBarNode");
            if (sideType == null || nodeType == null)
            {
                return null;
            }
            GameObject side = Child(game, "SideBar");
            Component sideBar = side.AddComponent(sideType);
            GameObject content = Child(side, "Options");
            Put(sideBar, "baseObject", content);
            Put(sideBar, "menuButton", TextButton(side, "OptionArrow", "Menu"));
            GameObject shown = Child(side, "MenuShown");
            shown.SetActive(false);
            Put(sideBar, "menuButtonShowObject", shown);
            Put(sideBar, "homeButton", TextButton(content, "HomeButton", "Home"));
            Put(sideBar, "audioButton", TextButton(content, "AudioButton", "Audio"));
            GameObject audioOff = Child(content, "AudioOff");
            audioOff.SetActive(false);
            Put(sideBar, "audioDisabledObject", audioOff);
            Put(sideBar, "helpPanelButton", TextButton(content, "InfoButton", "Help"));
            Put(sideBar, "helpPanelView", SetupHelpPanel(game, p));

            GameObject bottom = game.transform.Find("BottomBar").gameObject;
            Component bar = Add(bottom, p + "BottomBarController");
            Type propsType = bar.GetType().GetNestedType("NodeProperties");
            Array nodes = Array.CreateInstance(propsType, 2);
            string[] names = { "AutoShoot", "LockTarget" };
            string[] buttons = { "AutoButton", "LockButton" };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject nodeGo = Child(bottom, names[i]);
                Component node = nodeGo.AddComponent(nodeType);
                Put(node, "buttonObject", TextButton(nodeGo, buttons[i], names[i]));
                GameObject on = Child(nodeGo, names[i] + "On");
                on.SetActive(false);
                Put(node, "nodeActivatedObject", on);
                object props = Activator.CreateInstance(propsType);
                Put(props, "nodeType", Enum.Parse(nodeType.GetNestedType("NodeType"), names[i]));
                Put(props, "node", node);
                nodes.SetValue(props, i);
            }
            Put(bar, "nodeProperties", nodes);
            return sideBar;
        }

        /// <summary>
        /// Fish10's help panel (hidden until the side bar's help button shows it): a close button, the page buttons and
        /// number, and two tabs (Fish: pages 1-2, Weapons: page 1), each a tab button, its highlight and its pages.
        /// </summary>
        static Component SetupHelpPanel(GameObject game, string p)
        {
            GameObject panel = Child(game, "HelpPanel");
            Component help = Add(panel, p + "HelpPanelView");
            Put(help, "exitButton", TextButton(panel, "HelpClose", "Close"));
            Put(help, "nextButton", TextButton(panel, "HelpNext", ">"));
            Put(help, "previousButton", TextButton(panel, "HelpPrevious", "<"));
            Put(help, "pageNumberText", Label(panel, "PageNumber", string.Empty));
            Type tabType = help.GetType().GetNestedType("TabProperties");
            string[] tabs = { "Fish", "Weapons" };
            int[] pages = { 2, 1 };
            Array list = Array.CreateInstance(tabType, tabs.Length);
            for (int i = 0; i < tabs.Length; i++)
            {
                object tab = Activator.CreateInstance(tabType);
                Put(tab, "tabButton", TextButton(panel, tabs[i] + "Tab", tabs[i]));
                Put(tab, "highlightObject", Child(panel, tabs[i] + "TabOn"));
                GameObject holder = Child(panel, tabs[i] + "Pages");
                GameObject[] contents = new GameObject[pages[i]];
                for (int j = 0; j < contents.Length; j++)
                {
                    contents[j] = Child(holder, "Page" + (j + 1));
                    contents[j].AddComponent<Image>();
                }
                Put(tab, "holder", holder);
                Put(tab, "contents", contents);
                list.SetValue(tab, i);
            }
            Put(help, "tabProperties", list);
            panel.SetActive(false);
            return help;
        }

        /// <summary>
        /// Fish10's catch pop-ups, from pools: the payout object (the amount, and the coins that fly from it to the seat)
        /// listed for the family's fish types, one for the own seat and one for the others' seats; the coins' pool.
        /// </summary>
        static void SetupPayouts(GameObject poolGo, Component pool, string scene, string p)
        {
            FieldInfo handlerField = pool.GetType().GetField("payoutObjectHandler", Any);
            if (handlerField == null)
            {
                return;
            }
            // The plain types and the big fish (22) the server deals Fish 10.
            int[] fishTypes = new int[FishTypes + 1];
            for (int i = 0; i < FishTypes; i++)
            {
                fishTypes[i] = i + 1;
            }
            fishTypes[FishTypes] = 22;

            GameObject coin = Prefab(scene + "/PayoutCoin", go =>
            {
                go.AddComponent<SpriteRenderer>();
                Add(go, p + "PayoutCoin");
            });
            object coinHandler = Activator.CreateInstance(pool.GetType().GetNestedType("PayoutCoinHandler"));
            Put(coinHandler, "coinPool", ObjectPool(poolGo, p, "PayoutCoinPool", coin));
            Put(pool, "payoutCoinHandler", coinHandler);

            Type variantType = handlerField.FieldType.GetNestedType("VariantProperties");
            Type propsType = variantType.GetNestedType("PoolProperties");
            string[] variants = { "Own", "Others" };
            Array list = Array.CreateInstance(variantType, variants.Length);
            for (int v = 0; v < variants.Length; v++)
            {
                GameObject payout = Prefab(scene + "/Payout" + variants[v], go =>
                {
                    Component obj = Add(go, p + "PayoutObject");
                    Put(obj, "amountText", Label(go, "Amount", string.Empty));
                    Type coinsType = obj.GetType().GetNestedType("CoinSpawnHandler");
                    object coins = Activator.CreateInstance(coinsType);
                    object count = Activator.CreateInstance(coinsType.GetNestedType("SpawnCountProperties"));
                    Put(count, "fishTypes", fishTypes);
                    Put(count, "spawnCount", 4);
                    Put(coins, "spawnCountProperties", count);
                    Put(obj, "coinSpawnHandler", coins);
                });
                object props = Activator.CreateInstance(propsType);
                Put(props, "fishTypes", fishTypes);
                Put(props, "objectPool", ObjectPool(poolGo, p, "Payout" + variants[v] + "Pool", payout));
                object variant = Activator.CreateInstance(variantType);
                Put(variant, "targetVariant", Enum.Parse(handlerField.FieldType.GetNestedType("Variant"), variants[v]));
                Put(variant, "poolProperties", props);
                list.SetValue(variant, v);
            }
            object handler = Activator.CreateInstance(handlerField.FieldType);
            Put(handler, "variantProperties", list);
            Put(pool, "payoutObjectHandler", handler);
        }

        /// <summary>The family's object pool of that prefab; its objects wait under it.</summary>
        static Component ObjectPool(GameObject parent, string p, string name, GameObject prefab)
        {
            GameObject go = Child(parent, name);
            Component objectPool = Add(go, p + "ObjectPool");
            Put(objectPool, "prefab", prefab);
            Put(objectPool, "holder", go.transform);
            return objectPool;
        }

        /// <summary>Blank clips in each clip field, and in the clip lists the controller groups (voice-overs...).</summary>
        static void FillClips(object target, Type type, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic)
                    {
                        continue;
                    }
                    if (f.FieldType == typeof(AudioClip))
                    {
                        f.SetValue(target, AudioClip.Create(f.Name, 1, 1, 44100, false));
                    }
                    else if (f.FieldType == typeof(AudioClip[]))
                    {
                        AudioClip[] clips = new AudioClip[12];
                        for (int i = 0; i < clips.Length; i++)
                        {
                            clips[i] = AudioClip.Create(f.Name + i, 1, 1, 44100, false);
                        }
                        f.SetValue(target, clips);
                    }
                    else if (depth == 0 && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Namespace == type.Namespace)
                    {
                        object group = f.GetValue(target) ?? Activator.CreateInstance(f.FieldType, true);
                        FillClips(group, f.FieldType, 1);
                        f.SetValue(target, group);
                    }
                }
            }
        }

        /// <summary>A button for the component's field of that name, where this copy has the field.</summary>
        static void PutButton(Component c, string field, GameObject parent, string name, bool shown)
        {
            if (c == null || c.GetType().GetField(field, Any) == null || c.GetType().GetField(field, Any).FieldType != typeof(GameObject))
            {
                return;
            }
            GameObject button = TextButton(parent, name, name).gameObject;
            button.SetActive(shown);
            Put(c, field, button);
        }

        /// <summary>The names a person clicks, for the bar's buttons of each copy.</summary>
        static readonly Dictionary<string, string> ButtonNames = new Dictionary<string, string>
        {
            { "autoObj", "AutoButton" }, { "autoShootButton", "AutoButton" }, { "homeObj", "HomeButton" }, { "homeButton", "HomeButton" },
            { "changeWeaponObj", "WeaponButton" }, { "changeWeaponButton", "WeaponButton" }, { "weaponButton", "WeaponButton" },
        };

        /// <summary>Each of the component's empty GameObject fields (one or a list) gets a button of its name.</summary>
        static void Buttons(Component c, GameObject parent)
        {
            if (c == null)
            {
                return;
            }
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    string name;
                    if (!ButtonNames.TryGetValue(f.Name, out name))
                    {
                        name = f.Name;
                    }
                    if (f.FieldType == typeof(GameObject) && f.GetValue(c) as GameObject == null)
                    {
                        f.SetValue(c, TextButton(parent, name, f.Name).gameObject);
                    }
                    else if (f.FieldType == typeof(GameObject[]) && (f.GetValue(c) == null || ((GameObject[])f.GetValue(c)).Length == 0))
                    {
                        f.SetValue(c, new GameObject[] { TextButton(parent, name + "0", f.Name).gameObject, TextButton(parent, name + "1", f.Name).gameObject });
                    }
                }
            }
        }

        // ---------------- the Dino prototype ----------------
        /// <summary>
        /// The Dino lobby: the game's manager object (GameImpl and the data manager on one object, which
        /// GameImpl.OnInitialize keeps across the Dino scenes), the player's name and credit, and the three maps
        /// (`click SelectMap1`, then `click EnterMap1` loads map 1, whose room joins table 1).
        /// </summary>
        static void SetupDinoLobby()
        {
            const string p = "MinoDex.Dino.";
            if (!Available(DinoLobbyScene, p + "Dino_FishLobbyController", p + "Dino_DataManager", p + "GameImpl"))
            {
                return;
            }
            PointAtFishServer(DirectTicket);
            DinoCommon(p);

            GameObject lobby = new GameObject("Lobby", typeof(RectTransform));
            Component controller = lobby.AddComponent(T(p + "Dino_FishLobbyController"));
            Component content = Add(Child(lobby, "Content"), p + "Dino_LobbyContentView");
            GameObject infoGo = Child(lobby, "Info");
            Component info = Add(infoGo, p + "Dino_LobbyInfoView");
            Put(info, "usernameObj", Label(infoGo, "Username", string.Empty).gameObject);
            Put(info, "creditObj", Label(infoGo, "Credit", string.Empty).gameObject);
            GameObject loading = Child(lobby, "Loading");
            Label(loading, "Text", "Loading...");

            GameObject mapsGo = Child(lobby, "MapSelection");
            Component maps = Add(mapsGo, p + "Dino_Lobby_MapSelection");
            Component earth = Add(Child(mapsGo, "Earth"), p + "Dino_Lobby_EarthBehavior");
            Put(earth, "positionY", new float[] { 0f, 120f, 240f });
            Put(maps, "earth", earth);
            Button[] select = new Button[3];
            Button[] enter = new Button[3];
            GameObject[] effect = new GameObject[3];
            GameObject[] infoObj = new GameObject[3];
            GameObject[] multiplier = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                select[i] = TextButton(mapsGo, "SelectMap" + (i + 1), "Map " + (i + 1));
                enter[i] = TextButton(mapsGo, "EnterMap" + (i + 1), "Enter");
                effect[i] = Child(mapsGo, "Selected" + (i + 1));
                infoObj[i] = Child(mapsGo, "Info" + (i + 1));
                multiplier[i] = Child(mapsGo, "Multiplier" + (i + 1));
            }
            Put(maps, "selectMapButton", select);
            Put(maps, "enterMapButton", enter);
            Put(maps, "selectEffect", effect);
            Put(maps, "info", infoObj);
            Put(maps, "multiplier", multiplier);
            GameObject mapLoading = Child(lobby, "MapLoading");
            mapLoading.SetActive(false);
            Put(maps, "loadingScreen", mapLoading);
            Put(maps, "buttonSfx", DinoSounds(p, 1).GetValue(0));
            Put(maps, "mapSelection", DinoSounds(p, 3));
            FillClips(maps, maps.GetType(), 0);

            // The lobby's own buttons: paytable, settings, and back to the app's lobby.
            Component buttons = Add(lobby, p + "Dino_LobbyController");
            Put(buttons, "paytableButton", TextButton(lobby, "PaytableButton", "Paytable"));
            Put(buttons, "settingButton", TextButton(lobby, "SettingButton", "Setting"));
            Put(buttons, "exitButton", TextButton(lobby, "HomeButton", "Home"));
            Put(buttons, "paytable", DinoPaytable(lobby, p));

            Put(controller, "mainView", content);
            Put(controller, "errorView", DinoError(lobby, p, true));
            Put(controller, "loading", loading);
            Put(content, "controller", controller);
            Put(content, "mapSelectUI", maps);
            Put(content, "infoView", info);
            Put(maps, "contentView", content);
        }

        /// <summary>
        /// The Dino map: the room of the map chosen in the Dino lobby, laid out as the families' rooms (seats, routes,
        /// walls, the dinosaurs of types 1-10 in groups of 1 and 5); `click MenuToggle` opens the menu with AutoButton
        /// and HomeButton (back to the Dino lobby).
        /// </summary>
        static void SetupDinoMap()
        {
            const string p = "MinoDex.Dino.";
            if (!Available(DinoMapScene, p + "Dino_GameController", p + "Dino_PoolView", p + "Dino_GunView"))
            {
                return;
            }
            DinoCommon(p);

            GameObject game = new GameObject("Game", typeof(RectTransform));
            Component controller = Child(game, "GameController").AddComponent(T(p + "Dino_GameController"));
            GameObject area = Child(game, "GameArea");
            Add(area, p + "Dino_GameAreaBehavior");
            BoxCollider2D areaBox = area.AddComponent<BoxCollider2D>();
            areaBox.isTrigger = true;
            areaBox.size = new Vector2(HalfWidth * 2f, HalfHeight * 2f);
            area.layer = 2;
            area.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Wall(game, "WallLeft", new Vector2(-HalfWidth - 0.5f, 0f), new Vector2(1f, 14f), new Vector2(-HalfWidth + 0.2f, 0f));
            Wall(game, "WallRight", new Vector2(HalfWidth + 0.5f, 0f), new Vector2(1f, 14f), new Vector2(HalfWidth - 0.2f, 0f));
            Wall(game, "WallTop", new Vector2(0f, HalfHeight + 0.5f), new Vector2(22f, 1f), new Vector2(0f, HalfHeight - 0.2f));
            Wall(game, "WallBtm", new Vector2(0f, -HalfHeight - 0.5f), new Vector2(22f, 1f), new Vector2(0f, -HalfHeight + 0.2f));

            GameObject poolGo = Child(game, "PoolView");
            Component pool = Add(poolGo, p + "Dino_PoolView");
            GameObject routes = Child(poolGo, "Routes");
            Component rc = Add(routes, p + "Dino_RouteCollection");
            Put(rc, "leftPoint", Point(routes, "Left", -HalfWidth - 1.5f, 0f));
            Put(rc, "rightPoint", Point(routes, "Right", HalfWidth + 1.5f, 0f));
            Put(rc, "topPoint", Point(routes, "Top", 0f, HalfHeight + 1.2f));
            Put(rc, "btmPoint", Point(routes, "Bottom", 0f, -HalfHeight - 1.2f));
            Put(rc, "topLeftPoint", Point(routes, "TopLeft", -HalfWidth - 1.5f, HalfHeight + 1.2f));
            Put(rc, "topRightPoint", Point(routes, "TopRight", HalfWidth + 1.5f, HalfHeight + 1.2f));
            Put(rc, "bottomLeftPoint", Point(routes, "BottomLeft", -HalfWidth - 1.5f, -HalfHeight - 1.2f));
            Put(rc, "bottomRightPoint", Point(routes, "BottomRight", HalfWidth + 1.5f, -HalfHeight - 1.2f));
            Put(pool, "rc", rc);
            Put(pool, "fishHolder", Child(poolGo, "FishHolder"));
            Component bg = Add(Child(game, "Background"), p + "Dino_BackgroundBehavior");
            GameObject[] maps = new GameObject[3];
            for (int i = 0; i < maps.Length; i++)
            {
                maps[i] = Child(bg.gameObject, "Map" + (i + 1));
            }
            Put(bg, "bg2", maps);
            Put(bg, "bgPrefab", maps);
            Put(pool, "bb", bg);
            Put(pool, "bgm", DinoSounds(p, 3));
            GameObject payText = Prefab(DinoMapScene + "/PayText", go => Label(go, "Amount", string.Empty));
            GameObject coinPiece = Prefab(DinoMapScene + "/CoinPiece", go => go.AddComponent<SpriteRenderer>());
            Put(pool, "coinEffectPrefab", Prefab(DinoMapScene + "/Coins", go =>
            {
                Component coins = Add(go, p + "Dino_CoinDroping");
                Put(coins, "silverCoinPrefab", coinPiece);
                Put(coins, "goldCoinPrefab", coinPiece);
                Put(coins, "lowPayTextPrefab", payText);
                Put(coins, "midPayTextPrefab", payText);
                Put(coins, "highPayTextPrefab", payText);
            }));
            FillClips(pool, pool.GetType(), 0);

            // The dinosaurs: one prefab per type, and the groups that place them (group 1 one, group 2 five).
            Type unitInfo = T(p + "Dino_PrefabUnitInfo");
            Array units = Array.CreateInstance(unitInfo, FishTypes);
            for (int type = 1; type <= FishTypes; type++)
            {
                int t = type;
                object u = Activator.CreateInstance(unitInfo, true);
                Put(u, "prefab", new GameObject[] { Prefab(DinoMapScene + "/Dino" + t, go =>
                {
                    go.tag = "Dino";
                    go.AddComponent<SpriteRenderer>();
                    BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                    box.isTrigger = true;
                    box.size = new Vector2(1f, 1.2f);
                    Add(go, p + "Dino_UnitBehavior");
                }) });
                units.SetValue(u, type - 1);
            }
            Put(pool, "unitPrefab", units);
            GameObject[] groups = new GameObject[2];
            for (int g = 0; g < groups.Length; g++)
            {
                int count = g == 0 ? 1 : 5;
                groups[g] = Template("DinoGroup" + (g + 1), go =>
                {
                    GameObject body = Child(go, "Body");
                    body.AddComponent<Animator>();
                    GameObject[] holders = new GameObject[count];
                    for (int i = 0; i < count; i++)
                    {
                        holders[i] = Child(body, "Holder" + i);
                        holders[i].transform.localPosition = new Vector3(0f, (i - (count - 1) / 2f) * 1.1f, 0f);
                    }
                    Put(Add(go, p + "Dino_GroupBehavior"), "holder", holders);
                });
            }
            Put(pool, "groupPrefab", groups);

            GameObject net = Prefab(DinoMapScene + "/Net", go =>
            {
                CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
                circle.isTrigger = true;
                circle.radius = 0.8f;
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                Add(go, p + "Dino_NetBehavior");
            });
            GameObject[] bullets = new GameObject[2];
            for (int b = 0; b < bullets.Length; b++)
            {
                bullets[b] = Prefab(DinoMapScene + "/Bullet" + (b + 1), go =>
                {
                    go.AddComponent<SpriteRenderer>();
                    BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                    box.isTrigger = true;
                    box.size = new Vector2(0.3f, 0.3f);
                    go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    Component bullet = Add(go, p + "Dino_BulletBehavior");
                    Put(bullet, "speed", 12f);
                    Put(bullet, "netPrefab", net);
                });
            }

            GameObject seatHolder = Child(poolGo, "SeatHolder");
            Array guns = Array.CreateInstance(T(p + "Dino_GunView"), Seats);
            Array users = Array.CreateInstance(T(p + "Dino_UserInfoView"), Seats);
            for (int i = 0; i < Seats; i++)
            {
                bool top = i >= 2;
                GameObject seat = Child(seatHolder, "Seat" + (i + 1));
                seat.AddComponent<Image>();
                seat.transform.localPosition = new Vector3(i == 0 || i == 3 ? -4.5f : 4.5f, top ? HalfHeight - 0.5f : -HalfHeight + 0.5f, 0f);
                seat.transform.localEulerAngles = new Vector3(0f, 0f, top ? 180f : 0f);
                Component gun = Gun(seat, p.Substring(0, p.Length - 1) + ".Dino_", bullets);
                Put(gun, "autoOnImage", gun.transform.Find("AutoOn").gameObject.AddComponent<Image>());
                Put(gun, "bgButton", TextButton(seat, "GunBase", "Gun"));
                Put(gun, "bulletOneShotSound", DinoSounds(p, 1));
                Put(gun, "bulletTwoShotSound", DinoSounds(p, 1));
                guns.SetValue(gun, i);
                GameObject userGo = Child(seat, "User");
                userGo.transform.localPosition = new Vector3(2f, 0f, 0f);
                Component user = Add(userGo, p + "Dino_UserInfoView");
                Put(user, "nameText", Label(userGo, "Name", string.Empty));
                Put(user, "coinText", Label(userGo, "Credit", string.Empty));
                users.SetValue(user, i);
            }
            Put(pool, "gunList", guns);
            Put(pool, "userList", users);

            GameObject frame = Child(game, "FrameView");
            Component fv = Add(frame, p + "Dino_FrameView");
            Put(fv, "timeText", Label(frame, "Time", string.Empty));
            Put(controller, "pv", pool);
            Put(controller, "fv", fv);
            Put(controller, "ev", DinoError(game, p, true));

            // The bet panel: one button per bet of the table (Dino_Constants: 1, 2, 3, 5, 10), the chosen one highlighted.
            GameObject betGo = Child(game, "BetPanel");
            Component bet = Add(betGo, p + "Dino_BetBehavior");
            Button[] betButtons = new Button[5];
            Image[] highlights = new Image[5];
            for (int i = 0; i < betButtons.Length; i++)
            {
                betButtons[i] = TextButton(betGo, "Bet" + (i + 1), "Bet " + (i + 1));
                highlights[i] = Child(betButtons[i].gameObject, "Chosen").AddComponent<Image>();
            }
            Put(bet, "pv", pool);
            Put(bet, "betButton", betButtons);
            Put(bet, "selectionHighlight", highlights);
            GameObject eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
            // A press off the clicked button deselects it (the gun fires only while nothing is selected).
            eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();

            GameObject menuGo = Child(game, "Menu");
            Component menu = Add(menuGo, p + "Dino_MenuBehavior");
            GameObject options = Child(menuGo, "Options");
            Put(menu, "menuObject", options);
            Put(menu, "toggleButton", TextButton(menuGo, "MenuToggle", "Menu"));
            Put(menu, "homeButton", TextButton(options, "HomeButton", "Home"));
            Put(menu, "infoButton", TextButton(options, "InfoButton", "Info"));
            Put(menu, "autoButton", TextButton(options, "AutoButton", "Auto"));
            Put(menu, "soundButton", new Button[] { TextButton(options, "SoundOff", "Sound off"), TextButton(options, "SoundOn", "Sound on") });
            Put(menu, "musicButton", new Button[] { TextButton(options, "MusicOff", "Music off"), TextButton(options, "MusicOn", "Music on") });
            GameObject menuLoading = Child(menuGo, "Loading");
            menuLoading.SetActive(false);
            Put(menu, "loadingObject", menuLoading);
            Put(menu, "paytable", DinoPaytable(game, p));
        }

        /// <summary>What both Dino scenes hold: the camera, the sound and music players, and (once) the game's manager object.</summary>
        static void DinoCommon(string p)
        {
            GameObject cameraGo = new GameObject("Main Camera");
            cameraGo.tag = "MainCamera";
            cameraGo.transform.position = new Vector3(0f, 0f, -10f);
            Camera cam = cameraGo.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = HalfHeight;
            cameraGo.AddComponent<AudioListener>();

            GameObject sound = new GameObject("Sound");
            Add(sound, p + "SoundManager");
            Component music = Add(Child(sound, "Music"), p + "MusicManager");
            Put(music, "source", music.gameObject.AddComponent<AudioSource>());

            if (UnityEngine.Object.FindObjectOfType(T(p + "Dino_DataManager")) == null)
            {
                GameObject manager = new GameObject("GameManager");
                manager.AddComponent(T(p + "GameImpl"));
                Put(manager.AddComponent(T(p + "Dino_DataManager")), "integrateWithOneS", true);
            }
        }

        static Component DinoError(GameObject parent, string p, bool gameLobby)
        {
            GameObject errorGo = Child(parent, "ErrorView");
            Component ev = Add(errorGo, p + "Dino_ErrorView");
            Put(ev, "errorMessage", Label(errorGo, "Message", string.Empty).gameObject);
            Put(ev, "exitButton", TextButton(errorGo, "ExitButton", "OK").gameObject);
            Put(ev, "gameLobby", gameLobby);
            errorGo.SetActive(false);
            return ev;
        }

        /// <summary>The Dino paytable (hidden until opened): its pages (`click PaytableRight`/`PaytableLeft`) and close button.</summary>
        static Component DinoPaytable(GameObject parent, string p)
        {
            GameObject go = Child(parent, "Paytable");
            Component paytable = Add(go, p + "Dino_Paytable");
            GameObject holder = Child(go, "Holder");
            Put(paytable, "holder", holder);
            Put(paytable, "leftButton", TextButton(holder, "PaytableLeft", "<"));
            Put(paytable, "rightButton", TextButton(holder, "PaytableRight", ">"));
            Put(paytable, "exitButton", TextButton(holder, "PaytableClose", "Close"));
            GameObject[] pages = new GameObject[3];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = Child(holder, "Page" + (i + 1));
                Label(pages[i], "Title", "Paytable page " + (i + 1));
            }
            Put(paytable, "page", pages);
            Put(paytable, "paytableClick", DinoSounds(p, 1).GetValue(0));
            Put(paytable, "paytableNextClick", DinoSounds(p, 1).GetValue(0));
            go.SetActive(false);
            return paytable;
        }

        /// <summary>A list of Dino sounds (a clip with its volume and pitch).</summary>
        static Array DinoSounds(string p, int count)
        {
            Type type = T(p + "Sound");
            Array sounds = Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                object sound = Activator.CreateInstance(type, true);
                Put(sound, "clip", AudioClip.Create("Sound" + i, 1, 1, 44100, false));
                sounds.SetValue(sound, i);
            }
            return sounds;
        }

        // ---------------- prefabs ----------------
        /// <summary>A prefab (an asset, built once).</summary>
        static GameObject Prefab(string path, Action<GameObject> build)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab.transform.childCount == 0 && prefab.GetComponents<Component>().Length == 1)
            {
                build(prefab);
            }
            return prefab;
        }

        // The fish groups the room copies are objects of the scene, off screen: the engine's blank prefabs sit under an
        // inactive root, where GetComponentInChildren (PoolView reads each fish prefab's type so) finds nothing.
        static GameObject templates;

        static GameObject Template(string name, Action<GameObject> build)
        {
            if (templates == null)
            {
                templates = new GameObject("Templates", typeof(RectTransform));
                templates.transform.position = new Vector3(1000f, 1000f, 0f);
            }
            GameObject template = Child(templates, name);
            build(template);
            return template;
        }

        /// <summary>A group of count fish of one type on its path (the group's first child carries its animator).</summary>
        static GameObject FishPrefab(string scene, string p, string name, int type, int count)
        {
            return Template(name, go =>
            {
                Add(go, p + "GroupBehavior");
                GameObject body = Child(go, "Body");
                body.AddComponent<Animator>();
                for (int i = 0; i < count; i++)
                {
                    GameObject fish = Child(body, "Fish" + type);
                    fish.tag = "Fish";
                    fish.transform.localPosition = new Vector3(0f, (i - (count - 1) / 2f) * 1.1f, 0f);
                    fish.AddComponent<SpriteRenderer>();
                    BoxCollider2D box = fish.AddComponent<BoxCollider2D>();
                    box.isTrigger = true;
                    box.size = new Vector2(1f, 1.2f);
                    Component fb = Add(fish, p + "FishBehavior");
                    Put(fb, "fishType", type);
                    // The marks of a chain fish (special 7 and 8), shown while it swims.
                    Put(fb, "specialEffectObj", new GameObject[] { Inactive(fish, "Chain7"), Inactive(fish, "Chain8") });
                }
            });
        }

        static GameObject Inactive(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The special fish the server deals a family that holds them (SpecialsOf): the drill fish (weapon fish 201);
        /// Fish 10's big fish (type 22, its first special fish); Fish Hunter's crab boss (its scene object, on the first
        /// route, with its payout and win bases) and the chain's effect that flies the caught fish to the gun
        /// (specialEffectMain, one unit for each plain type).
        /// </summary>
        static void SetupSpecials(GameObject poolGo, Component pool, string scene, string p)
        {
            Put(pool, "swPref", new GameObject[] { FishPrefab(scene, p, "DrillFish", 201, 1) });
            Put(pool, "specialFishPref", new GameObject[] { FishPrefab(scene, p, "BigFish", 22, 1) });
            if (T(p + "CrabGroupBehavior") == null)
            {
                return;
            }

            GameObject crab = Child(poolGo, "Crab1");
            crab.AddComponent<Animator>();
            Add(crab, p + "CrabGroupBehavior");
            GameObject crabBody = Child(crab, "Crab");
            Add(crabBody, p + "CrabBehavior");
            // The shell is what bullets hit; the crab turns its collider on when it shows.
            GameObject shell = Child(crabBody, "Shell");
            shell.tag = "Fish";
            shell.AddComponent<SpriteRenderer>();
            BoxCollider2D shellBox = shell.AddComponent<BoxCollider2D>();
            shellBox.isTrigger = true;
            shellBox.size = new Vector2(3f, 2f);
            shellBox.enabled = false;
            Put(pool, "crab", new GameObject[] { crab });
            Put(pool, "crabPayoutTextPrefab", Prefab(scene + "/CrabPayout", go =>
            {
                Label(go, "Amount", string.Empty);
                Child(go, "CrabSymbol").AddComponent<SpriteRenderer>();
            }));
            GameObject[] winBases = new GameObject[Seats];
            for (int i = 0; i < Seats; i++)
            {
                winBases[i] = Child(poolGo, "CrabWinBase" + (i + 1));
                winBases[i].AddComponent<Image>();
                Child(winBases[i], "CoinPosition");
                winBases[i].SetActive(false);
            }
            Put(pool, "crabWinBase", winBases);

            GameObject unit = Prefab(scene + "/ChainUnit", go =>
            {
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                go.AddComponent<CircleCollider2D>().isTrigger = true;
                Component u = Add(go, p + "SpecialFishUnitBehavior");
                Put(u, "effect", new GameObject[] { Inactive(go, "Effect1"), Inactive(go, "Effect2") });
                GameObject laser = new GameObject("Laser", typeof(RectTransform));
                laser.transform.SetParent(go.transform, false);
                Put(u, "laserEffect", laser.GetComponent<RectTransform>());
                Put(u, "numberTxt", Label(Child(go, "Number"), "Text", string.Empty));
                Put(u, "payoutTxt", Label(go, "Payout", string.Empty));
            });
            Type unitType = T(p + "SpecialFishBehavior+FishType");
            Array types = Array.CreateInstance(unitType, FishTypes);
            for (int t = 0; t < FishTypes; t++)
            {
                object entry = Activator.CreateInstance(unitType);
                Put(entry, "prefab", unit);
                Put(entry, "fishType", t + 1);
                types.SetValue(entry, t);
            }
            GameObject[] chains = new GameObject[2];
            for (int c = 0; c < chains.Length; c++)
            {
                chains[c] = Prefab(scene + "/Chain" + (c + 7), go =>
                {
                    Component sfb = Add(go, p + "SpecialFishBehavior");
                    Put(sfb, "fishType", types);
                    Put(sfb, "specialEffectType", c + 1);
                });
            }
            Put(pool, "specialEffectMain", chains);
            // The unit's chain is the one that flies it (SetParent); the prefab points at the first.
            Put(unit.GetComponent(T(p + "SpecialFishUnitBehavior")), "parent", chains[0].GetComponent(T(p + "SpecialFishBehavior")));
        }

        static GameObject BulletPrefab(string scene, string p, int type, GameObject net)
        {
            return Prefab(scene + "/Bullet" + type, go =>
            {
                go.AddComponent<SpriteRenderer>();
                BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.size = new Vector2(0.3f, 0.3f);
                Rigidbody2D body = go.AddComponent<Rigidbody2D>();
                body.bodyType = RigidbodyType2D.Kinematic;
                Component bullet = Add(go, p + "Fish_BulletBehavior");
                Put(bullet, "rb", body);
                Put(bullet, "speed", 12f);
                Put(bullet, "_bulletType", 0);
                Put(bullet, "explosivePrefab", net);
                Put(bullet, "betCategorySprite", new Sprite[] { Resources.Load<Sprite>("Fish/Bullet0"), Resources.Load<Sprite>("Fish/Bullet1"), Resources.Load<Sprite>("Fish/Bullet2") });
            });
        }

        /// <summary>The net a bullet opens on a fish: it reports the fish it covers.</summary>
        static GameObject NetPrefab(string scene, string p)
        {
            return Prefab(scene + "/Net", go =>
            {
                CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
                circle.isTrigger = true;
                circle.radius = 0.8f;
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                Add(go, p + "NetBehavior");
            });
        }

        // ---------------- helpers ----------------
        /// <summary>Adds the family's component of that name, or nothing when the family has no such class.</summary>
        static Component Add(GameObject go, string typeName)
        {
            Type type = T(typeName);
            return type == null ? null : go.AddComponent(type);
        }

        /// <summary>Sets the inspector value where the family's class has that field (the copies differ a little).</summary>
        static void Put(object target, string member, object value)
        {
            if (target == null)
            {
                return;
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
                PropertyInfo pi = f == null ? t.GetProperty(member, Any | BindingFlags.DeclaredOnly) : null;
                Type type = f != null ? f.FieldType : pi != null ? pi.PropertyType : null;
                if (type == null)
                {
                    continue;
                }
                if (type.IsArray && value != null && !value.GetType().IsArray)
                {
                    // One object where this copy holds a list of them.
                    Array one = Array.CreateInstance(type.GetElementType(), 1);
                    one.SetValue(value, 0);
                    value = one;
                }
                if (value == null || type.IsInstanceOfType(value))
                {
                    Set(target, member, value);
                }
                return;
            }
        }

        /// <summary>The family's sound controllers, each clip list holding blank clips.</summary>
        static Component[] Sound(GameObject game, string p)
        {
            GameObject sound = Child(game, "Sound");
            GameObject sfx = Child(sound, "Sfx");
            sfx.AddComponent<AudioSource>();
            GameObject music = Child(sound, "Music");
            music.AddComponent<AudioSource>();
            Component[] controllers = { Add(sfx, p + "FishSfxController"), Add(music, p + "FishMusicController") };
            foreach (Component c in controllers)
            {
                if (c == null)
                {
                    continue;
                }
                FillClips(c, c.GetType(), 0);
            }
            return controllers;
        }

        static void Wall(GameObject parent, string name, Vector2 position, Vector2 size, Vector2 edge)
        {
            GameObject wall = Child(parent, name);
            wall.tag = "Wall";
            wall.transform.localPosition = position;
            wall.AddComponent<BoxCollider2D>().size = size;
            GameObject edgeGo = Child(wall, "Edge");
            edgeGo.transform.position = edge;
        }

        static Transform Point(GameObject parent, string name, float x, float y)
        {
            GameObject go = Child(parent, name);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go.transform;
        }

        /// <summary>
        /// A room loaded without the lobby gets the direct ticket (DirectTicket; Micro Fish's MicroFishDirectTicket)
        /// through the game manager, as the lobby's game login would have set it.
        /// </summary>
        internal static void PointAtFishServer(string directTicket)
        {
            Type gmType = T("BriveMex.ValbeTiaGameManager");
            object gm = gmType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            if (!string.IsNullOrEmpty((string)Get(gm, "loginGameToken")))
            {
                return;
            }
            Set(gm, "IsLoadFromLobby", true);
            if (string.IsNullOrEmpty((string)Get(gm, "lobbyServiceToken")))
            {
                Set(gm, "lobbyServiceToken", "direct");
            }
            Set(gm, "loginGameToken", directTicket);
        }
    }
}
