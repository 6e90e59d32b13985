// Gifts: a claimed gift opens its game from the gift bundle's prefab (startbonus), the player plays
// the reveal, collecting sends claimbonus, the gift leaves the list and the lobby's points go up by the drawn reward.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Lobby
{
    /// <summary>
    /// Each test seeds the lobby with one gift, claims it and plays that gift's game to the end.
    /// WithGift puts a single gift into the demo account's list before login and hands back the
    /// same object, so a test can read its Amount and later see its Claimed flag. WaitShown waits
    /// for the game object to fade in, and AssertPaid checks the lobby points and the emptied list.
    /// </summary>
    public class GiftGameTests
    {
        // The lobby with one open gift of this code and set.
        static AppSession WithGift(string code, string set, out GameServer.LobbyService.Gift gift)
        {
            GameServer.LobbyService.Gift only = new GameServer.LobbyService.Gift
            {
                Code = code, Set = set, Name = code, MessageId = 1, TranId = 7001,
                ExpiresAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400,
            };
            // The same instance goes into the server's list and out to the caller, which is how
            // AssertPaid sees Claimed turn true.
            gift = only;
            // InLobby logs in as demo by default, the key the gift list is stored under.
            AppSession app = LobbyFeatureTests.InLobby(configure: lobby => lobby.Gifts["demo"] = new List<GameServer.LobbyService.Gift> { only });
            // Opens the gift list and claims its only card.
            app.Do("click BtnGift");
            app.Do("click BtnClaim");
            return app;
        }

        static void WaitShown(AppSession app, string game)
        {
            // A game counts as shown once its object exists and its CanvasGroup alpha has reached
            // 1, waiting up to 10 s.
            Assert.True(app.WaitFor(() => Engine.Find(game) != null && Engine.Find(game).GetComponent<CanvasGroup>().alpha == 1f, 10f), game + " not shown");
        }

        static void AssertPaid(AppSession app, GameServer.LobbyService.Gift gift)
        {
            // Points start at 1000 and must rise by the gift's amount in the grouped format; for
            // example, an amount of 250 shows as 1,250.
            Assert.True(app.WaitFor(() => app.TextOf("txtPlayerPoints") == (1000 + gift.Amount).ToString("###,###,###,##0"), 12f), "points " + app.TextOf("txtPlayerPoints"));
            // Then the gift must be marked claimed on the server, with no card left in the list.
            Assert.True(app.WaitFor(() => gift.Claimed && Engine.FindAll("GiftList/Content/GiftCard(Clone)").Count == 0, 5f), "gift still open");
        }

        [Fact]
        public void AngpaoOpensAndPaysTheReward()
        {
            GameServer.LobbyService.Gift gift;
            using (AppSession app = WithGift("AP01", "AP01-RD", out gift))
            {
                WaitShown(app, "AngpaoGiftGame(Clone)");
                app.Do("click AngpaoBag");
                // The bag's reveal gets 1.5 s before collecting.
                app.WaitFor(() => false, 1.5f);
                app.Do("click BtnAngpaoCollect");
                AssertPaid(app, gift);
            }
        }

        [Fact]
        public void ScratchCardScratchedAndCollected()
        {
            GameServer.LobbyService.Gift gift;
            using (AppSession app = WithGift("SC01", "SC01-RC", out gift))
            {
                WaitShown(app, "ScratchCardGiftGame(Clone)");
                app.WaitFor(() => false, 1f);
                // The collect button shows once a little of the card is scratched.
                Assert.Null(app.TextOf("BtnScratchCollect"));
                app.Do("click ScratchSurface");
                Assert.Equal("Collect", app.TextOf("BtnScratchCollect"));
                app.Do("click BtnScratchCollect");
                AssertPaid(app, gift);
            }
        }

        [Fact]
        public void GachaponSpinsAndCollects()
        {
            GameServer.LobbyService.Gift gift;
            using (AppSession app = WithGift("GP01", "GP01-CC", out gift))
            {
                WaitShown(app, "GachaponGiftGame(Clone)");
                // The gachapon shows the gift amount before spinning; collect becomes interactable
                // only after the spin, within 5 s.
                Assert.Equal(gift.Amount.ToString("###,###,###,##0"), app.TextOf("TxtGachaponAmount"));
                app.Do("click BtnGachaponSpin");
                Assert.True(app.WaitFor(() => Engine.Find("BtnGachaponCollect").GetComponent<UnityEngine.UI.Button>().interactable, 5f), "collect not offered");
                app.Do("click BtnGachaponCollect");
                AssertPaid(app, gift);
            }
        }

        [Fact]
        public void ChickyScratchRevealsThenCollects()
        {
            GameServer.LobbyService.Gift gift;
            using (AppSession app = WithGift("SC03", "SC03-CC", out gift))
            {
                WaitShown(app, "ChickyScratchGiftGame(Clone)");
                // Scratching opens once the card has come in.
                app.WaitFor(() => false, 1.2f);
                app.Do("click ScratchSurface");
                Assert.True(app.WaitFor(() => app.TextOf("BtnChickyCollect") == "Collect", 8f), "collect not shown");
                app.Do("click BtnChickyCollect");
                AssertPaid(app, gift);
            }
        }
    }
}
