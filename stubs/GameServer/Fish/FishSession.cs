// Stand-in for the fish/arcade game server: one client TCP connection (ticket first, then AES hex frames, one per line).
using System;
using System.Net.Sockets;

namespace GameServer.Fish
{
    /// <summary>
    /// One TCP connection in the framing of AesLineConnection, with the account it plays for.
    /// </summary>
    public class FishSession
    {
        private readonly AesLineConnection connection;

        internal FishAccount account;
        /// <summary>The game reads the fish list's header one level deeper (see FishServer.AcceptTicket).</summary>
        internal bool nestedFishList;
        /// <summary>The special fish the game holds, or null (it gets none).</summary>
        internal FishSpecials specials;

        internal FishSession(FishServer server, TcpClient client)
        {
            connection = new AesLineConnection(client,
                (c, ticket) => server.Verify(this, ticket),
                (c, json) => server.HandleRequest(this, json),
                c => server.OnSessionClosed(this),
                line => server.Log("fish: " + line));
        }

        internal string token
        {
            get { return connection.Token; }
            set { connection.Token = value; }
        }

        internal DateTime lastFrameUtc
        {
            get { return connection.LastFrameUtc; }
        }

        internal bool IsClosed
        {
            get { return connection.IsClosed; }
        }

        internal void Start()
        {
            connection.Start("FishSession");
        }

        /// <summary>Sends one encrypted frame (messages, or a control string).</summary>
        internal void Send(string text)
        {
            connection.Send(text);
        }

        /// <summary>Sends a control string without encryption.</summary>
        internal void SendClear(string text)
        {
            connection.SendClear(text);
        }

        /// <summary>Closes the connection; the server takes the player off the table.</summary>
        internal void Close()
        {
            connection.Close();
        }
    }
}
