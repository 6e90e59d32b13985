// Stand-in for the baccarat game server: the eight-deck shoe, the dealing with the third-card rules, and the payouts.
using System;
using System.Collections.Generic;

namespace GameServer.Baccarat
{
    /// <summary>
    /// Cards are "rank + suit" strings: ranks A 2-9 T J Q K, suits s h c d ("Th" = ten of hearts).
    /// </summary>
    public class BaccaratShoe
    {
        public const int DECKS = 8;
        public const int CARDS = DECKS * 52;
        private const string RANKS = "A23456789TJQK";
        private const string SUITS = "shcd";

        private readonly Random random;
        private readonly List<string> cards = new List<string>();
        private int next;

        /// <summary>The shoe is changed when fewer cards than this are left (the cut card).</summary>
        public int CutCardRemaining { get; set; }
        /// <summary>The card turned at the start of the shoe; its value is the number of cards burnt.</summary>
        public string CutCard { get; private set; }
        public int Burnt { get; private set; }
        public int ShoeNumber { get; private set; }
        public int Remaining { get { return cards.Count - next; } }
        public bool NeedsChange { get { return Remaining < CutCardRemaining; } }

        public BaccaratShoe(Random random)
        {
            this.random = random;
            CutCardRemaining = 60;
        }

        /// <summary>
        /// A fresh shuffled shoe: the first card is turned and as many cards as its value (tens
        /// and faces count 10) are burnt.
        /// </summary>
        public void NewShoe()
        {
            cards.Clear();
            for (int d = 0; d < DECKS; d++)
                foreach (char suit in SUITS)
                    foreach (char rank in RANKS)
                        cards.Add(rank.ToString() + suit);
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                string swap = cards[i];
                cards[i] = cards[j];
                cards[j] = swap;
            }
            next = 0;
            ShoeNumber++;
            CutCard = Draw();
            int value = CardValue(CutCard);
            Burnt = value == 0 ? 10 : value;
            next += Burnt;
        }

        /// <summary>Cards dealt before the shoe's own, in order (a test stacks a hand).</summary>
        public readonly System.Collections.Concurrent.ConcurrentQueue<string> Stacked = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public string Draw()
        {
            string card;
            return Stacked.TryDequeue(out card) ? card : cards[next++];
        }

        public static int CardValue(string card)
        {
            char rank = card[0];
            if (rank == 'A')
                return 1;
            if (rank >= '2' && rank <= '9')
                return rank - '0';
            return 0;
        }

        public static int Points(List<string> hand)
        {
            int sum = 0;
            foreach (string card in hand)
                sum += CardValue(card);
            return sum % 10;
        }

        /// <summary>
        /// Deals one hand: player, banker, player, banker; a natural (8 or 9) on either side stands
        /// both; else the player draws on 0-5, and the banker draws by the tableau: on 0-5 when the
        /// player stood, otherwise 0-2 always, 3 unless the player's third card is 8, 4 on 2-7,
        /// 5 on 4-7, 6 on 6-7, 7 stands.
        /// </summary>
        public BaccaratHand Deal()
        {
            BaccaratHand hand = new BaccaratHand();
            hand.Player.Add(Draw());
            hand.Banker.Add(Draw());
            hand.Player.Add(Draw());
            hand.Banker.Add(Draw());
            int player = Points(hand.Player);
            int banker = Points(hand.Banker);
            if (player < 8 && banker < 8)
            {
                int playerThird = -1;
                if (player <= 5)
                {
                    string card = Draw();
                    hand.Player.Add(card);
                    playerThird = CardValue(card);
                }
                if (BankerDraws(banker, playerThird))
                    hand.Banker.Add(Draw());
            }
            return hand;
        }

        /// <summary>playerThird is -1 when the player stood.</summary>
        public static bool BankerDraws(int banker, int playerThird)
        {
            if (playerThird < 0)
                return banker <= 5;
            switch (banker)
            {
                case 0:
                case 1:
                case 2:
                    return true;
                case 3:
                    return playerThird != 8;
                case 4:
                    return playerThird >= 2 && playerThird <= 7;
                case 5:
                    return playerThird >= 4 && playerThird <= 7;
                case 6:
                    return playerThird == 6 || playerThird == 7;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// A dealt hand and its results. Bet areas and result codes: 0 banker, 1 player, 2 tie,
    /// 3 player pair, 4 banker pair.
    /// </summary>
    public class BaccaratHand
    {
        public readonly List<string> Player = new List<string>();
        public readonly List<string> Banker = new List<string>();

        public int PlayerPoints { get { return BaccaratShoe.Points(Player); } }
        public int BankerPoints { get { return BaccaratShoe.Points(Banker); } }

        public List<int> Results()
        {
            List<int> results = new List<int>();
            if (BankerPoints > PlayerPoints)
                results.Add(0);
            else if (PlayerPoints > BankerPoints)
                results.Add(1);
            else
                results.Add(2);
            if (Player[0][0] == Player[1][0])
                results.Add(3);
            if (Banker[0][0] == Banker[1][0])
                results.Add(4);
            return results;
        }

        /// <summary>
        /// What each area pays back (stake included) for the bets: banker 1:1 less 5 % commission,
        /// player 1:1, tie 8:1, each pair 11:1; on a tie the banker and player bets are returned.
        /// </summary>
        public int[] Payouts(int[] bets)
        {
            List<int> results = Results();
            bool tie = results.Contains(2);
            int[] pay = new int[5];
            if (results.Contains(0))
                pay[0] = bets[0] + (int)Math.Floor(bets[0] * 0.95);
            if (results.Contains(1))
                pay[1] = bets[1] * 2;
            if (tie)
            {
                pay[0] = bets[0];
                pay[1] = bets[1];
                pay[2] = bets[2] * 9;
            }
            if (results.Contains(3))
                pay[3] = bets[3] * 12;
            if (results.Contains(4))
                pay[4] = bets[4] * 12;
            return pay;
        }
    }
}
