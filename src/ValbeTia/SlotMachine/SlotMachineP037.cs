/*
 * Configures one slot machine on the shared core: the scene objects it needs, its bet steps, 40
 * paylines, and the jackpot name looked up from its server game id.
 */
namespace ValbeTia.SlotMachine
{
	using OneSGameServer;

	public class SlotMachineP037 : SlotMachineCore
    {
        public SlotMachineP037()
        {
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            // Objects this machine asks the core to provide.
            string[] objectNames = new string[]
            {
                "SettingContentV2",
                "JackpotManagerV4",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
            return objectNames;
        }

        public override int[] LineBetValues()
        {
            // Eleven ascending per-line bets, from 1 to 2500.
            int[] bet = new int[]{ 1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500 };
            return (bet);
        }

        public override int TotalLines()
        {
            // Matches the 40 arrays returned by LineDefinition.
            return (40);
        }

		public override int[][] LineDefinition()
        {            
            // Each line has five entries with values from 0 to 3. For example, { 1, 2, 3, 2, 1 }
            // rises to 3 at the middle entry and falls back. The lines come in mirrored pairs in
            // which 0 and 3, and 1 and 2, swap places.
            int[][] line = new int[][]
            {
                new int[] { 1, 1, 1, 1, 1 },
                new int[] { 2, 2, 2, 2, 2 },
                new int[] { 0, 0, 0, 0, 0 },
                new int[] { 3, 3, 3, 3, 3 },
                new int[] { 1, 2, 3, 2, 1 },
                new int[] { 2, 1, 0, 1, 2 },
                new int[] { 0, 0, 1, 2, 3 },
                new int[] { 3, 3, 2, 1, 0 },
                new int[] { 1, 0, 0, 0, 1 },
                new int[] { 2, 3, 3, 3, 2 },
                new int[] { 0, 1, 2, 3, 3 },
                new int[] { 3, 2, 1, 0, 0 },
                new int[] { 1, 0, 1, 2, 1 },
                new int[] { 2, 3, 2, 1, 2 },
                new int[] { 0, 1, 0, 1, 0 },
                new int[] { 3, 2, 3, 2, 3 },
                new int[] { 1, 2, 1, 0, 1 },
                new int[] { 2, 1, 2, 3, 2 },
                new int[] { 0, 1, 1, 1, 0 },
                new int[] { 3, 2, 2, 2, 3 },

                new int[] { 1, 1, 2, 3, 3 },
                new int[] { 2, 2, 1, 0, 0 },
                new int[] { 1, 1, 0, 1, 1 },
                new int[] { 2, 2, 3, 2, 2 },
                new int[] { 1, 2, 2, 2, 3 },
                new int[] { 2, 1, 1, 1, 0 },
                new int[] { 0, 0, 1, 0, 0 },
                new int[] { 3, 3, 2, 3, 3 },
                new int[] { 0, 1, 2, 2, 3 },
                new int[] { 3, 2, 1, 1, 0 },

                new int[] { 0, 0, 0, 1, 2 },
                new int[] { 3, 3, 3, 2, 1 },
                new int[] { 1, 0, 0, 1, 2 },
                new int[] { 2, 3, 3, 2, 1 },
                new int[] { 0, 1, 1, 2, 3 },
                new int[] { 3, 2, 2, 1, 0 },
                new int[] { 1, 0, 1, 2, 3 },
                new int[] { 2, 3, 2, 1, 0 },
                new int[] { 0, 1, 2, 3, 2 },
                new int[] { 3, 2, 1, 0, 1 }
            };

            return (line);            
        }

        public override string JackpotName()
        {
            // The name is resolved from the server game id P037.
            return GameServerExtension.JackpotName(GameServer.P037);
        }
    }
}
