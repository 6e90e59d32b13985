// Stand-in for the MINI tournament services (BriveMex.MINITournament, the kiosk and big-screen tournament): the game
// login at /MOWS.svc/GameLogin and the /GSMService.svc session services, served from the same schedule as the /Game
// API. A MINI session has one room, the running session's first room; entering it costs no ticket. The MINI client
// names its player by player id (its "Token" is that id) and sends its display name when it joins.
using System;
using System.Text.Json.Nodes;

namespace GameServer.Tournament
{
    public partial class TournamentServer
    {
        const int MiniRoomId = 1;

        JsonObject Mini(string path, JsonObject req)
        {
            switch (path)
            {
                case "/MOWS.svc/GameLogin": return MiniGameLogin(req);
                case "/GSMService.svc/GetSession": return MiniGetSession();
                case "/GSMService.svc/JoinRoom": return MiniJoinRoom(req);
                case "/GSMService.svc/GetHisLeaderboard": return MiniHisLeaderboard(req);
                case "/GSMService.svc/GetLeaderboard": return GetLeaderboard(req, PlayerOf(Str(req, "Token")));
                case "/GSMService.svc/LastGameResult": return LastGameResult(req, PlayerOf(Str(req, "Token")));
                case "/GSMService.svc/InsertPlayerAction": return InsertPlayerAction(req, PlayerOf(Str(req, "Token")));
            }
            return Reply(404, "Not found: " + path);
        }

        // POST /MOWS.svc/GameLogin {ClientType, GameId, Player ("id@operator"), DisplayName}: the game's url and ticket.
        JsonObject MiniGameLogin(JsonObject req)
        {
            string player = Str(req, "Player");
            string gameId = Str(req, "GameId");
            if (string.IsNullOrEmpty(player) || string.IsNullOrEmpty(gameId)) return Reply(400, "Player and GameId are required.");
            var p = PlayerOf(player.Split('@')[0]);
            string name = Str(req, "DisplayName");
            if (!string.IsNullOrEmpty(name)) p.DisplayName = name;
            var reply = Ok("Url", GameUrlFor(gameId) ?? string.Empty);
            reply["Ticket"] = IssueTicket(p.PlayerId, gameId);
            return reply;
        }

        // POST /GSMService.svc/GetSession {ScheduleId}: CurrRoom while a session runs, else the next session's UpcomingRoom.
        JsonObject MiniGetSession()
        {
            TournamentState.Session running = State.Running();
            TournamentState.Session s = running ?? State.CurrentOrNext();
            TournamentState.Room room = s.Rooms[MiniRoomId - 1];
            var reply = Ok("SessionId", s.Id);
            reply["CurrDT"] = State.Now;
            reply["StartDT"] = s.StartTs;
            reply["EndDT"] = s.ClosingTs;
            var roomNode = new JsonObject
            {
                ["GameId"] = room.GameId,
                ["MinBetVal"] = room.MinBet,
                ["MaxBetVal"] = room.MaxBet,
                ["MaxCap"] = room.MaxPlayers,
                ["Type"] = room.Type.ToString(),
            };
            if (running != null)
            {
                roomNode["Id"] = room.RoomId;
                roomNode["CurrCap"] = room.Entries.Count;
                reply["CurrRoom"] = roomNode;
            }
            else
            {
                reply["UpcomingRoom"] = roomNode;
            }
            return reply;
        }

        // POST /GSMService.svc/JoinRoom {SessionId, RoomId, Player, DisplayName, ClientId, IpAddress}
        JsonObject MiniJoinRoom(JsonObject req)
        {
            string player = Str(req, "Player");
            if (string.IsNullOrEmpty(player)) return Reply(400, "Player is required.");
            var p = PlayerOf(player);
            string name = Str(req, "DisplayName");
            if (!string.IsNullOrEmpty(name)) p.DisplayName = name;
            int status;
            string message = State.Join(p, Int(req, "SessionId"), Int(req, "RoomId"), out status, true);
            if (message != null) return Reply(status, message);
            return Ok("GameLaunchInfo", new JsonObject
            {
                ["GameUrl"] = GameUrlFor(p.JoinedRoom.GameId) ?? string.Empty,
                ["Ticket"] = IssueTicket(p.PlayerId, p.JoinedRoom.GameId),
            });
        }

        // POST /GSMService.svc/GetHisLeaderboard {SessionId, RoomId}: the final leaderboard, for the big screen.
        JsonObject MiniHisLeaderboard(JsonObject req)
        {
            TournamentState.Room room = RoomOf(req);
            if (room == null) return Reply(404, "No such room.");
            return Ok("Leaderboard", LeaderboardOf(room, null, null));
        }
    }
}
