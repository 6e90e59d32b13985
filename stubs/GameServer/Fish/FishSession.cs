// Stand-in for the fish/arcade game server: one client TCP connection (ticket first, then AES hex frames, one per line).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RalmeNo.Common.Security;

namespace GameServer.Fish
{
    /// <summary>
    /// One TCP connection. Frames are lines. The first line from the client is the ticket (the
    /// session token) in clear; after it, every client frame is "[" + hex(AES(json, token)) + "]"
    /// and every server frame is hex(AES(text, token)), where the text is one or more JSON
    /// messages written back to back, or a "netty::N" control string. The clear control strings
    /// "netty::0" and "netty::-1" are sent without encryption.
    /// </summary>
    public class FishSession
    {
        private readonly FishServer server;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object writeLock = new object();
        private int closed;

        internal string token;
        internal FishAccount account;
        internal DateTime lastFrameUtc = DateTime.UtcNow;

        internal FishSession(FishServer server, TcpClient client)
        {
            this.server = server;
            this.client = client;
            client.NoDelay = true;
            stream = client.GetStream();
            stream.WriteTimeout = 5000;
        }

        internal bool IsClosed
        {
            get { return Volatile.Read(ref closed) != 0; }
        }

        internal void Start()
        {
            Thread thread = new Thread(ReadLoop);
            thread.IsBackground = true;
            thread.Name = "FishSession";
            thread.Start();
        }

        private void ReadLoop()
        {
            try
            {
                StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    lastFrameUtc = DateTime.UtcNow;
                    if (account == null)
                    {
                        server.Verify(this, line.Trim());
                        continue;
                    }

                    string json;
                    try
                    {
                        json = Decrypt(line.Trim());
                    }
                    catch (Exception e)
                    {
                        server.Log("fish: unreadable frame from " + account.username + ": " + e.Message);
                        continue;
                    }
                    server.HandleRequest(this, json);
                }
            }
            catch (Exception e)
            {
                if (!IsClosed)
                    server.Log("fish: connection error: " + e.Message);
            }
            Close();
        }

        private string Decrypt(string frame)
        {
            if (frame.Length < 2 || frame[0] != '[' || frame[frame.Length - 1] != ']')
                throw new FormatException("a frame must be [hex]");
            string hex = frame.Substring(1, frame.Length - 2);
            return AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(hex), token);
        }

        /// <summary>Sends one encrypted frame (messages, or a control string).</summary>
        internal void Send(string text)
        {
            WriteLine(AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(text, token)));
        }

        /// <summary>Sends a control string without encryption.</summary>
        internal void SendClear(string text)
        {
            WriteLine(text);
        }

        private void WriteLine(string line)
        {
            if (IsClosed)
                return;
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            try
            {
                lock (writeLock)
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        /// <summary>Closes the connection; the server takes the player off the table.</summary>
        internal void Close()
        {
            if (Interlocked.Exchange(ref closed, 1) != 0)
                return;
            try
            {
                client.Close();
            }
            catch (Exception)
            {
            }
            server.OnSessionClosed(this);
        }
    }
}
