// Stand-in game servers (fish, baccarat): one client TCP connection in the RalmeNo socket framing (ticket line, then AES hex lines).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RalmeNo.Common.Security;

namespace GameServer
{
    /// <summary>
    /// Frames are lines; the client's first line is its
    /// ticket in clear, every later client line is "[" + hex(AES(json, ticket)) + "]", every
    /// server line is hex(AES(text, ticket)), where text is one or more JSON messages back to
    /// back or a "netty::N" control string; "netty::0" and "netty::-1" go in clear. The owner
    /// gets the ticket, each decrypted request and the close through the callbacks.
    /// </summary>
    public class AesLineConnection
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object writeLock = new object();
        private readonly Action<AesLineConnection, string> onTicket;
        private readonly Action<AesLineConnection, string> onRequest;
        private readonly Action<AesLineConnection> onClosed;
        private readonly Action<string> log;
        private int closed;

        /// <summary>Set by the owner once the ticket is accepted; requests only arrive after it.</summary>
        public string Token { get; set; }
        public object Owner { get; set; }
        public DateTime LastFrameUtc { get; private set; }

        public AesLineConnection(TcpClient client, Action<AesLineConnection, string> onTicket, Action<AesLineConnection, string> onRequest, Action<AesLineConnection> onClosed, Action<string> log)
        {
            this.client = client;
            this.onTicket = onTicket;
            this.onRequest = onRequest;
            this.onClosed = onClosed;
            this.log = log;
            client.NoDelay = true;
            stream = client.GetStream();
            stream.WriteTimeout = 5000;
            LastFrameUtc = DateTime.UtcNow;
        }

        public bool IsClosed
        {
            get { return Volatile.Read(ref closed) != 0; }
        }

        public void Start(string threadName)
        {
            Thread thread = new Thread(ReadLoop);
            thread.IsBackground = true;
            thread.Name = threadName;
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
                    line = line.Trim();
                    if (line.Length == 0)
                        continue;
                    LastFrameUtc = DateTime.UtcNow;
                    if (Token == null)
                    {
                        onTicket(this, line);
                        continue;
                    }

                    string json;
                    try
                    {
                        if (line.Length < 2 || line[0] != '[' || line[line.Length - 1] != ']')
                            throw new FormatException("a frame must be [hex]");
                        json = AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(line.Substring(1, line.Length - 2)), Token);
                    }
                    catch (Exception e)
                    {
                        log("unreadable frame: " + e.Message);
                        continue;
                    }
                    onRequest(this, json);
                }
            }
            catch (Exception e)
            {
                if (!IsClosed)
                    log("connection error: " + e.Message);
            }
            Close();
        }

        /// <summary>Sends one encrypted frame.</summary>
        public void Send(string text)
        {
            WriteLine(AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(text, Token)));
        }

        /// <summary>Sends a control string without encryption.</summary>
        public void SendClear(string text)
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

        public void Close()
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
            onClosed(this);
        }
    }
}
