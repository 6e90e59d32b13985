// Test of the fish tournament lobby tile (PelveRix.TournamentFish): the countdown and the ticket progress from the tournament service's CurrentSessionInfoLite.
using System;
using BriveMex;
using PelveRix.TournamentFish;
using Player;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Arcade
{
    /// <summary>
    /// Builds the tile by hand inside a logged-in lobby and checks that it fills in its countdown
    /// and ticket progress from the tournament service.
    /// </summary>
    public class FishTournamentTileTests
    {
        [Fact]
        public void TheTileCountsDownToTheSessionAndShowsTheTicketProgress()
        {
            using (AppSession app = new AppSession(lobby => TournamentScenes.StartServers(lobby)))
            {
                try
                {
                    // The same login steps as the slot tests, with the half-second pause before
                    // typing.
                    Assert.True(app.WaitForScene("_newAppLoginMobile"));
                    app.WaitFor(() => false, 0.5f);
                    app.Do("type InputPlayerId demo");
                    app.Do("type InputPassword demo123");
                    app.Do("click BtnLogin");
                    Assert.True(app.WaitForScene("_newAppLobbyMobile", 30));

                    // As GameRoom does with the tile's animated-thumbnail prefab: a copy under the tile, given the game's data.
                    GameObject room = new GameObject("FishTournamentRoom", typeof(RectTransform));
                    // The copy is parented under a new RectTransform object that takes the place
                    // of the room.
                    GameObject tile = UnityEngine.Object.Instantiate(ArcadeScenes.FishTournamentTilePrefab(), room.transform);
                    tile.SetActive(true);
                    FishTournamentPrefabRoomHandler handler = tile.GetComponent<FishTournamentPrefabRoomHandler>();
                    GameData data = new GameData();
                    data.gameId = "fish-tournament";
                    // The service address comes from the environment variable
                    // TOURNAMENT_SERVER_URL, which is expected to point at the server started for
                    // this session.
                    data.customData.serviceUrl = Environment.GetEnvironmentVariable("TOURNAMENT_SERVER_URL");
                    // The tile gets its data first, then all three of its parents, frame,
                    // thumbnail and info, are set to the same room object.
                    handler.InsertData(null, data, 1f);
                    handler.SetFrameParent(room.transform);
                    handler.SetThumbnailParent(room.transform);
                    handler.SetInfoParent(room.transform);

                    Text countdown = tile.transform.Find("txtDesc").GetComponent<Text>();
                    // The countdown text is empty until the session data has arrived, so a
                    // non-empty text shows the service was reached.
                    Assert.True(app.WaitFor(() => countdown.text.Length > 0, 10), "no countdown");
                    // The text must end in a two-digit hours, minutes and seconds clock, for
                    // example "… 01:02:03".
                    Assert.Matches(@"\d\d:\d\d:\d\d$", countdown.text);
                    string first = countdown.text;
                    // If the text changes within 3 seconds, the countdown is ticking and not just
                    // filled in once.
                    Assert.True(app.WaitFor(() => countdown.text != first, 3), "the countdown does not run");
                    // The ticket progress is shown as a percentage.
                    Assert.EndsWith("%", tile.transform.Find("txtPercentage").GetComponent<Text>().text);
                }
                finally
                {
                    // Stopped in finally so a failed wait does not leave the tournament servers
                    // running.
                    TournamentScenes.StopServers();
                }
            }
        }
    }
}
