// Tests of the horse-racing job: the race state fed by the code's result simulator, and the pair odds.
using Fenrivia.Arcade;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Arcade
{
    /// <summary>
    /// These tests drive the race through the scene's Generate… buttons, which feed it simulated
    /// connection, start and result events, and then read the controller's state and texts.
    /// </summary>
    public class HorseRacingTests
    {
        [Fact]
        public void H1_ConnectStartAndRun_TheRaceIsPaidAndRecorded()
        {
            using (ArcadeRun run = new ArcadeRun(ArcadeScenes.HorseRacingScene))
            {
                HorseRacingGameController race = Object.FindObjectOfType<HorseRacingGameController>();
                run.Do("click GenerateSystemConnected");
                // Each simulated event moves the race one state forward: Connected, then Betting,
                // then Finished.
                Assert.Equal(HorseRacingGameController.RaceState.Connected, race.State);
                run.Do("click GenerateStartGame");
                Assert.Equal(HorseRacingGameController.RaceState.Betting, race.State);
                // A started race has a balance of 1000 and five past results, and the pair (4, 1)
                // pays a multiplier of 10.
                Assert.Equal(1000, race.Balance);
                Assert.Equal(5, race.History.Count);
                Assert.Equal(10, race.GetMultiplier(4, 1));

                run.Do("click GenerateRunResults");
                Assert.Equal(HorseRacingGameController.RaceState.Finished, race.State);
                // The bet of 500 is taken and a payout of 10000 is added, so the balance must be
                // 10500.
                Assert.Equal(1000 - 500 + 10000, race.Balance);
                // The newest result goes to the front of History as the same object as
                // LastWinning.
                Assert.Same(race.LastWinning, race.History[0]);
                // The result as the scene shows it.
                Assert.Equal(race.LastWinning.winner1 + " - " + race.LastWinning.winner2 + " x400", run.TextOf("HorseRacing/Game/resultText"));
                Assert.Equal("10,500.00", run.TextOf("HorseRacing/Game/balanceText"));
                Assert.Equal("Bet 500.00  Payout 10,000.00", run.TextOf("HorseRacing/Game/payoutText"));
                // After the new result is added, History stays at HISTORY_LENGTH entries.
                Assert.Equal(HorseRacingGameController.HISTORY_LENGTH, race.History.Count);
            }
        }

        /// <summary>
        /// The cases fit ordered pairs a &lt; b of horses 1 to 6, counted row by row. Horse 1 has
        /// five partners (indices 0 to 4), so (2,3) is 5, and (5,6) is the last pair, 14. A
        /// repeated horse or horse 7 gives -1.
        /// </summary>
        [Theory]
        [InlineData(1, 2, 0)]
        [InlineData(2, 3, 5)]
        [InlineData(5, 6, 14)]
        [InlineData(3, 3, -1)]
        [InlineData(4, 7, -1)]
        public void PairIndex_CountsThePairsInOrder(int a, int b, int index)
        {
            Assert.Equal(index, HorseRacingGameController.PairIndex(a, b));
        }
    }
}
