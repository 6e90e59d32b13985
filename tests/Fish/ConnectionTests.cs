// Tests of the fish games' connection layer (RalmeNo): the cipher, the session state machine, and a session against the stand-in fish server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using Common.Fsm;
using GameServer.Fish;
using RalmeNo.Common.Connection;
using RalmeNo.Common.Data;
using RalmeNo.Common.Security;
using UnityEngine;
using Xunit;

namespace Tests.Fish
{
    /// <summary>
    /// The cipher and state-machine tests run on their own. The two session tests start a local
    /// FishServer and talk to it over TCP, once with a hand-written wire client and once through
    /// the game's socket manager.
    /// </summary>
    public class ConnectionTests
    {
        [Fact]
        public void Frames_AreAesKeyedBySessionToken_AndTravelAsHex()
        {
            // A fixed token and a fire message, laid out as the game sends them, make up the
            // sample data.
            const string token = "3f9a1c0d5e7b2a4c";
            const string message = "{\"actionId\":4,\"id\":2,\"eventData\":[\"90.5\",\"1\",\"100\",\"7\"]}";

            byte[] first = AESEncryption.AES_Encrypt(message, token);
            byte[] second = AESEncryption.AES_Encrypt(message, token);
            // Encrypting the same text twice with the same token gives different bytes, so
            // encryption is not deterministic for a given token and text.
            Assert.NotEqual(first, second);
            // The ciphertext length is a whole number of 16-byte AES blocks.
            Assert.Equal(0, first.Length % 16);

            string hex = AESEncryption.ByteArrayToString(first);
            Assert.Matches("^[0-9a-f]+$", hex);
            // The hex written is lowercase, but parsing also accepts uppercase.
            Assert.Equal(first, AESEncryption.StringToByteArray(hex.ToUpperInvariant()));
            Assert.Equal(message, AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(hex), token));
            // Both ciphertexts decrypt to the same message despite their different bytes.
            Assert.Equal(message, AESEncryption.AES_Decrypt(second, token));

            // Decrypting with another token fails with a CryptographicException instead of
            // returning garbage.
            Assert.ThrowsAny<CryptographicException>(() => AESEncryption.AES_Decrypt(first, "another-token"));
            // An odd number of hex digits cannot form whole bytes, so "abc" is rejected.
            Assert.Throws<FormatException>(() => AESEncryption.StringToByteArray("abc"));
        }

        /// <summary>
        /// Local enums whose names mirror the session's states and transitions. The machine stores
        /// them as ints, which the casts below turn back into names.
        /// </summary>
        private enum States { Init, CheckingVersion, ReadyLogin, Logining, Logined, ConnectingSocket, Verifying, ReadyToPlay, ReadyReconnect, Reconnecting }
        private enum Transitions { StartCheckVersion, StartLogin, ConnectSocket, StartReconnect, Suspend, ForceOut, Success, Fail }

        [Fact]
        public void SessionStateMachine_MovesOnlyAlongDeclaredTransitions()
        {
            FiniteStateMachine fsm = new FiniteStateMachine();
            fsm.AddAllStates(typeof(States));
            // Only these seven transitions are declared; any other transition leaves the state as
            // it is.
            fsm.AddStateTransition(States.Logined, States.ConnectingSocket, Transitions.ConnectSocket);
            fsm.AddStateTransition(States.ConnectingSocket, States.Verifying, Transitions.Success);
            fsm.AddStateTransition(States.ConnectingSocket, States.ReadyLogin, Transitions.Fail);
            fsm.AddStateTransition(States.Verifying, States.ReadyToPlay, Transitions.Success);
            fsm.AddStateTransition(States.ReadyToPlay, States.ReadyReconnect, Transitions.Suspend);
            fsm.AddStateTransition(States.ReadyReconnect, States.Reconnecting, Transitions.StartReconnect);
            fsm.AddStateTransition(States.Reconnecting, States.ReadyToPlay, Transitions.Success);

            List<string> changes = new List<string>();
            // Every real change is recorded as "from>to by transition", so the final list shows
            // exactly which moves happened.
            fsm.onStateChange = (from, to, transition) => changes.Add((States)from + ">" + (States)to + " by " + (Transitions)transition);

            // A jump (as ConnectSocket with a ticket does) is silent.
            fsm.SetCurrentState(States.Logined);
            Assert.Empty(changes);

            // A transition the current state lacks changes nothing: Disconnect while verifying
            // applies Suspend, which only ReadyToPlay has.
            fsm.ApplyTransition(Transitions.ConnectSocket);
            fsm.ApplyTransition(Transitions.Success);
            // Verifying has no Suspend transition, so ApplyTransition returns the current state
            // unchanged and records nothing.
            Assert.Equal((int)States.Verifying, fsm.ApplyTransition(Transitions.Suspend));
            Assert.Equal((int)States.Verifying, fsm.GetCurrentState());

            fsm.ApplyTransition(Transitions.Success);
            fsm.ApplyTransition(Transitions.Suspend);
            fsm.ApplyTransition(Transitions.StartReconnect);
            // ApplyTransition returns the state it lands in. A reconnect ends back in ReadyToPlay.
            Assert.Equal((int)States.ReadyToPlay, fsm.ApplyTransition(Transitions.Success));
            // Six changes are recorded; neither the direct jump nor the ignored Suspend appears.
            Assert.Equal(new[]
            {
                "Logined>ConnectingSocket by ConnectSocket", "ConnectingSocket>Verifying by Success",
                "Verifying>ReadyToPlay by Success", "ReadyToPlay>ReadyReconnect by Suspend",
                "ReadyReconnect>Reconnecting by StartReconnect", "Reconnecting>ReadyToPlay by Success"
            }, changes);
        }

        [Fact]
        public void StandInServer_LoginTicketThenPlay_KeepsTheSeatCredit()
        {
            // A fixed seed and no bot keep the server's fish and traffic the same from run to run.
            using (FishServer server = new FishServer(seed: 5, withBot: false))
            {
                // Setting the logger to null keeps the server's logging out of the test output.
                server.Logger = null;
                server.Start();

                HttpClient http = new HttpClient();
                // The credentials are appended to the login URL as a query string; the body is
                // ignored.
                string login = Post(http, server.LoginUrl + "username=dora&password=secret");
                // A wrong password is answered with the JSON string "-1" in place of a ticket.
                Assert.Equal("\"-1\"", Post(http, server.LoginUrl + "username=dora&password=wrong"));
                // The ticket is a JSON array of the token, the host and the TCP port.
                JsonElement[] ticket = JsonSerializer.Deserialize<JsonElement[]>(login);
                Assert.Equal("127.0.0.1", ticket[1].GetString());
                Assert.Equal(server.TcpPort, ticket[2].GetInt32());

                using (WireClient client = new WireClient(server.TcpPort, ticket[0].GetString()))
                {
                    List<JsonElement> hello = client.ReadFrame();
                    // The first frame carries two messages, keyed by id and actionId as 0,1 and
                    // 1,1. The player's id and credit are read from the first.
                    Assert.Equal(new[] { "0,1", "1,1" }, hello.Select(Key).ToArray());
                    int playerId = hello[0].GetProperty("eventData").GetProperty("id").GetInt32();
                    double credit = hello[0].GetProperty("eventData").GetProperty("credit").GetDouble();

                    client.Send("1", "1", "1", "-1");
                    // Joining a table is answered by 2,1, whose fourth data item describes the
                    // round and is kept as game.
                    JsonElement game = client.ReadUntil("2,1").GetProperty("eventData")[3];
                    client.Send("2", "1");
                    // The answer to 2,1 must report 0 as its first data item.
                    Assert.Equal(0, client.ReadUntil("2,2").GetProperty("eventData")[0].GetInt32());

                    // Shoot at fish that are on screen (the header gives length - remaining =
                    // elapsed round time) until ten bullets have hit.
                    double elapsedAtStart = game[0][1].GetDouble() - game[0][0].GetDouble();
                    Stopwatch clock = Stopwatch.StartNew();
                    const double bet = 100;
                    double paid = 0;
                    int caught = 0;
                    // Fish already caught are skipped, so no shot is aimed at a fish that has
                    // gone.
                    HashSet<int> dead = new HashSet<int>();
                    // The counter only advances after a fired shot, so waiting for fish does not
                    // use up any of the ten shots.
                    for (int shot = 1; shot <= 10; )
                    {
                        double now = elapsedAtStart + clock.Elapsed.TotalSeconds;
                        // A group counts as on screen from 0.3 s after its start time g[3] until 1
                        // s before it ends at g[3] + g[4]. With g[3] = 12 and g[4] = 20, that is
                        // from 12.3 to 31. The first uncaught fish of such groups is taken.
                        JsonElement target = game[1].EnumerateArray()
                            .Where(g => g[3].GetDouble() + 0.3 <= now && now <= g[3].GetDouble() + g[4].GetDouble() - 1)
                            .SelectMany(g => g[5].EnumerateArray())
                            .FirstOrDefault(u => !dead.Contains(u[0].GetInt32()));
                        // FirstOrDefault gives a default JsonElement, whose kind is Undefined,
                        // when no fish is on screen.
                        if (target.ValueKind == JsonValueKind.Undefined)
                        {
                            // The test fails if no fish is on screen within 15 seconds of the
                            // start.
                            Assert.True(clock.Elapsed.TotalSeconds < 15, "no fish came on screen");
                            Thread.Sleep(100);
                            continue;
                        }

                        // The fire request carries the angle, a value of 1, the bet of 100 and the
                        // bullet number, which is the shot count.
                        client.Send("2", "4", "90", "1", "100", shot.ToString());
                        JsonElement fired = client.ReadUntil("2,4").GetProperty("eventData");
                        // Each shot costs the bet before anything is paid. With 10000 credit, the
                        // third shot after 300 has been paid leaves 10000 - 300 + 300.
                        Assert.Equal(credit - bet * shot + paid, fired[5].GetDouble());

                        // The hit request names the bullet and a JSON array holding the fish's id.
                        client.Send("2", "5", shot.ToString(), "[" + target[0].GetInt32() + "]");
                        JsonElement result = client.ReadUntil("2,5").GetProperty("eventData");
                        Assert.Equal(playerId, result[0].GetInt32());
                        Assert.Equal(shot, result[1].GetInt32());
                        JsonElement entry = result[3][0];
                        Assert.Equal(target[0].GetInt32(), entry[0].GetInt32());
                        // A status of 0 in the fourth field means the fish was caught. It is then
                        // marked dead and pays the bet times the fish's multiplier, so 100 × 5
                        // pays 500.
                        if (entry[3].GetInt32() == 0)
                        {
                            dead.Add(entry[0].GetInt32());
                            caught++;
                            Assert.Equal(bet * entry[2].GetInt32(), entry[4].GetDouble());
                        }
                        else
                        {
                            Assert.Equal(0, entry[4].GetDouble());
                        }
                        paid += entry[4].GetDouble();
                        // The credit in the hit result already includes this payout.
                        Assert.Equal(credit - bet * shot + paid, result[2].GetDouble());
                        shot++;
                    }

                    Assert.True(caught > 0);
                    // The server's stored credit for the player agrees with the sum worked out on
                    // the client.
                    Assert.Equal(credit - bet * 10 + paid, server.GetCredit("dora"));

                    client.Send("2", "6");
                    // The leave request 2,6 is answered by a 2,9 message whose second data item is
                    // 2.
                    Assert.Equal(2, client.ReadUntil("2,9").GetProperty("eventData")[1].GetInt32());
                }
            }
        }

        [Fact]
        public void SocketManager_PlaysAndRetriesWithANewTicket_AgainstTheStandInServer()
        {
            using (FishServer server = new FishServer(seed: 9, withBot: false))
            {
                server.Logger = null;
                server.Start();

                // A ProbeDataManager on a new GameObject records the callbacks its socket manager
                // makes.
                ProbeDataManager dm = new GameObject("ProbeDataManager").AddComponent<ProbeDataManager>();
                dm.socketManager.ConnectSocket("127.0.0.1", server.TcpPort, server.IssueTicket("erin"));
                Assert.True(dm.PumpUntil(() => dm.Received("1,1") > 0));
                // Connecting with a ticket reports exactly these three steps, in this order.
                Assert.Equal(new[] { "ConnectingSocket", "ConnectSocketSuccess", "VerifySuccess" }, dm.events);

                dm.SendSocketRequestData("1", "1", "1", "-1");
                Assert.True(dm.PumpUntil(() => dm.Received("2,1") > 0));
                dm.SendSocketRequestData("2", "1");
                Assert.True(dm.PumpUntil(() => dm.Received("2,2") > 0));
                dm.SendSocketRequestData("2", "4", "45.5", "1", "20", "1");
                Assert.True(dm.PumpUntil(() => dm.Received("2,4") > 0));
                // Only the fired bet of 20 has left the player's credit.
                Assert.Equal(FishServer.START_CREDIT - 20, server.GetCredit("erin"));

                // The ping started at verify success is answered by a pong.
                Assert.True(dm.PumpUntil(() => dm.GetPingPongTime() > 0));

                // A time-out lets the game retry: it asks for a new ticket and reconnects.
                server.SendControl("erin", "netty::-4");
                Assert.True(dm.PumpUntil(() => dm.events.Contains("RequestReconnect")));
                // Table lists are counted before reconnecting, so one more 1,1 message proves the
                // new connection was verified.
                int tableLists = dm.Received("1,1");
                dm.socketManager.ReconnectSocket("127.0.0.1", server.TcpPort, server.IssueTicket("erin"));
                Assert.True(dm.PumpUntil(() => dm.Received("1,1") > tableLists));
                Assert.Equal("VerifySuccess", dm.events.Last());

                // The clean-up of the dropped connection must not close the new one.
                Thread.Sleep(400);
                dm.SendSocketRequestData("1", "2", "1");
                // The new connection still answers and no disconnect has been recorded since.
                Assert.True(dm.PumpUntil(() => dm.Received("1,4") > 0));
                Assert.Equal("VerifySuccess", dm.events.Last());

                // A plain drop during play ends the session.
                server.DropConnection("erin");
                // Dropping the connection leads to a disconnect reported with type NONE, not to a
                // reconnect request.
                Assert.True(dm.PumpUntil(() => dm.events.Contains("Disconnect NONE")));
            }
        }

        private static string Key(JsonElement message)
        {
            // Quotes are trimmed so the string and number forms give the same key:
            // {"id":"2","actionId":5} and {"id":2,"actionId":5} both give "2,5".
            return message.GetProperty("id").GetRawText().Trim('"') + "," + message.GetProperty("actionId").GetRawText().Trim('"');
        }

        private static string Post(HttpClient http, string url)
        {
            // Blocks on the task's result, and returns the body whatever the status code is.
            HttpResponseMessage response = http.PostAsync(url, new StringContent("Test")).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The client side of the wire, written from the protocol rather than the game code.</summary>
        private class WireClient : IDisposable
        {
            private readonly TcpClient tcp;
            private readonly StreamReader reader;
            private readonly NetworkStream stream;
            private readonly string token;
            /// <summary>
            /// Holds messages already decrypted from a frame but not yet asked for by ReadUntil.
            /// </summary>
            private readonly Queue<JsonElement> pending = new Queue<JsonElement>();

            public WireClient(int port, string token)
            {
                this.token = token;
                tcp = new TcpClient("127.0.0.1", port);
                stream = tcp.GetStream();
                // Any read on the stream waits at most 5 seconds, so a missing reply throws
                // instead of hanging the test.
                tcp.ReceiveTimeout = 5000;
                reader = new StreamReader(stream, Encoding.UTF8);
                // The first line sent is the ticket token in plain text. Every later line is
                // encrypted with it.
                WriteLine(token);
            }

            public void Send(string id, string actionId, params string[] data)
            {
                // The id and actionId are sent as JSON strings, and the data as a JSON array of
                // strings.
                string json = "{\"actionId\":\"" + actionId + "\",\"id\":\"" + id + "\",\"eventData\":" + JsonSerializer.Serialize(data) + "}";
                // Outgoing frames are wrapped in brackets. Incoming frames are read as bare hex.
                WriteLine("[" + AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(json, token)) + "]");
            }

            /// <summary>One frame: hex of the AES text, which holds messages back to back.</summary>
            public List<JsonElement> ReadFrame()
            {
                string text = AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(reader.ReadLine()), token);
                // The messages in a frame sit back to back, so the text is split where each
                // message begins and that prefix is put back. The split works only while every
                // message starts with its actionId key.
                return text.Split(new[] { "{\"actionId\":" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(part => JsonDocument.Parse("{\"actionId\":" + part).RootElement.Clone()).ToList();
            }

            public JsonElement ReadUntil(string key)
            {
                while (true)
                {
                    while (pending.Count > 0)
                    {
                        // Messages with other keys are dropped, not kept, so a later ReadUntil
                        // cannot find them.
                        JsonElement message = pending.Dequeue();
                        if (Key(message) == key)
                            return message;
                    }
                    // When the queue is empty, the next frame is read. The read timeout ends the
                    // loop if the key never comes.
                    foreach (JsonElement message in ReadFrame())
                        pending.Enqueue(message);
                }
            }

            private void WriteLine(string line)
            {
                // Each line ends with a newline, which is how the server splits its input.
                byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                stream.Write(bytes, 0, bytes.Length);
            }

            public void Dispose()
            {
                // Closing the client also closes its stream.
                tcp.Close();
            }
        }
    }

    /// <summary>A game DataManager that records what the socket manager tells it.</summary>
    public class ProbeDataManager : DataManager
    {
        public readonly List<string> events = new List<string>();
        public readonly List<string> messages = new List<string>();

        /// <summary>
        /// Calls the component's Update itself, every 10 ms for up to 10 seconds, and returns false
        /// if the condition never holds.
        /// </summary>
        public bool PumpUntil(Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 10)
            {
                Update();
                if (condition())
                    return true;
                Thread.Sleep(10);
            }
            return false;
        }

        public int Received(string key)
        {
            // Matches the raw text's opening, which puts a numeric actionId before the id. So
            // "2,4" looks for {"actionId":4,"id":2, and the trailing comma keeps id 2 from
            // matching id 21.
            return messages.Count(m => m.StartsWith("{\"actionId\":" + key.Split(',')[1] + ",\"id\":" + key.Split(',')[0] + ","));
        }

        public override void OnReceiveIncomingMessage(string data, bool restore = false) { messages.Add(data); }
        /// <summary>
        /// Ping-pong starts only after verification succeeds, which the pong check in the test
        /// relies on.
        /// </summary>
        public override void OnVerifySuccess() { events.Add("VerifySuccess"); EnabledPingPong(); }
        /// <summary>
        /// The disconnect type is recorded in the event name, and ping-pong is turned off.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId) { events.Add("Disconnect " + typeId); DisablePingPong(false); }
        public override void OnRequestReconnect() { events.Add("RequestReconnect"); }
        public override void OnConnectingSocket() { events.Add("ConnectingSocket"); }
        public override void OnConnectSocketSuccess() { events.Add("ConnectSocketSuccess"); }
        public override void OnConnectSocketFailed() { events.Add("ConnectSocketFailed"); }
        public override void OnVerifyFailed() { events.Add("VerifyFailed"); }
        public override void OnReconnecting() { events.Add("Reconnecting"); }
        public override void OnReconnectFail() { events.Add("ReconnectFail"); }
        public override void OnReconnectSuccess() { events.Add("ReconnectSuccess"); }
        /// <summary>
        /// The callbacks from here on do nothing in this probe, and it never reports itself as a
        /// login scene.
        /// </summary>
        public override void Register(IConnector connector) { }
        public override void Unregister(IConnector connector) { }
        protected override bool isLoginScene() { return false; }
        public override void OnSuspend() { }
        public override void OnCheckVersionFailed() { }
        public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink) { }
        public override void LoginSuccess() { }
        public override void OnLoginFailed(GSConnectionErrorType typeId) { }
        public override void OnVerifying() { }
    }
}
