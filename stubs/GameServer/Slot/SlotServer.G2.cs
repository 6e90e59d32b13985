// Stand-in for the slot game servers: the G2/G1 (SlotMachineCore) servers, one URL path per protocol version, and their
// room layouts (clients read reels top row first and count lines from 0).
namespace GameServer.Slot
{
    public partial class SlotServer
    {
        /// <summary>
        /// The service URL of the G2/G1 game server of protocol version "N.0.0": the path names the server ("/p051/"),
        /// so its ServerInfo answers that version; the rooms' calls below it reach the same rooms.
        /// </summary>
        public string G2ServiceUrl(string protocolVersion)
        {
            int major;
            if (string.IsNullOrEmpty(protocolVersion) || !int.TryParse(protocolVersion.Split('.')[0], out major))
            {
                return GameServiceUrl;
            }
            return BaseUrl + "/p" + major.ToString("000") + "/";
        }

        /// <summary>
        /// A G2/G1 room: reels x rows, the room's pay lines (the row, 0 = top, on each reel) and line bets; jackpotId is
        /// the room's jackpot symbol (0 = none). Pays run from 3 of a kind up to a full line.
        /// </summary>
        public SlotRoomSpec AddG2Room(string slotId, int reels, int rows, int[][] lines, long[] lineBets, int jackpotId)
        {
            SlotRoomSpec spec = new SlotRoomSpec(slotId)
            {
                Reels = reels,
                Rows = rows,
                Lines = lines,
                LineBets = lineBets,
                JackpotId = jackpotId,
                LineBase = 0,
                RowsBottomFirst = false,
            };
            spec.Paytable = new int[spec.SymbolCount + 1][];
            for (int s = 1; s <= spec.SymbolCount; s++)
            {
                int rank = spec.SymbolCount - s + 1;
                spec.Paytable[s] = new int[reels - 2];
                for (int n = 0; n < reels - 2; n++)
                {
                    spec.Paytable[s][n] = (2 + rank) * (1 + n * (n + 1));
                }
            }
            lock (gate)
            {
                Rooms[slotId] = spec;
            }
            return spec;
        }
    }
}
