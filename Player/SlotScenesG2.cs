// The Player's G2/G1 slot scenes: what the scene of a room holds (root objects, components, the inspector values a job
// needs). The rooms talk to the slot server stand-in that SlotScenes starts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneKit;

namespace Player
{
    public static class SlotScenesG2
    {
        public const int Room5000Index = 101;
        public const string Room5000Scene = "SlotRoom5000";

        public static void Register()
        {
            Engine.RegisterScene(Room5000Index, Room5000Scene, SetupRoom5000);
        }

        public static void StartServers(GameServer.LobbyService lobby)
        {
        }

        // ---------------- scene 101: G2 room 5000 (SlotRoom5000Buffalo) ----------------
        const string G2 = "ValbeTia.SlotMachine.";

        static void SetupRoom5000()
        {
            if (!Available(Room5000Scene, G2 + "SlotRoom5000Buffalo", G2 + "Room5000SpinManager"))
            {
                return;
            }
            SlotScenes.PointAtSlotServer();
            GameObject root = new GameObject("SlotRoom5000Buffalo");
            Component room = root.AddComponent(T(G2 + "SlotRoom5000Buffalo"));
            Set(room, "gameId", "5000");
            Set(room, "protocolVersion", "51.0.0");
            Component spinManager = root.AddComponent(T(G2 + "Room5000SpinManager"));
            Set(room, "spinManager", spinManager);
            // The reels the spin manager starts by name ("reel1".."reel5"), each a reel manager of the room.
            Type reelType = T(G2 + "Room5000ReelManager") ?? T(G2 + "ReelManagerV3");
            GameObject reels = Child(root, "Reels");
            for (int i = 1; i <= 5 && reelType != null; i++)
            {
                Child(reels, "reel" + i).AddComponent(reelType);
            }
            Type lineManager = T(G2 + "Room5000LineManager");
            if (lineManager != null)
            {
                Child(root, "LineManager").AddComponent(lineManager);
            }
            Type playController = T(G2 + "Controller.Room5000PlayControllerManager");
            if (playController != null)
            {
                Child(root, "PlayController").AddComponent(playController);
            }
        }
    }
}
