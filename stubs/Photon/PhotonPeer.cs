// Stand-in for Photon's network peer (ExitGames.Client.Photon.PhotonPeer): one TCP connection to the
// room relay in stubs/Cloud, one JSON object per line. It says hello with the game version, reads on
// its own thread and hands each message, and at last the cause of the closing, to PhotonNetwork.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExitGames.Client.Photon
{
    internal sealed class PhotonPeer
    {
        const int TimeoutMs = 5000;

        readonly TcpClient client = new TcpClient { NoDelay = true };
        readonly object writeLock = new object();
        readonly Action<PhotonPeer, JObject> onMessage;
        readonly Action<PhotonPeer, DisconnectCause> onClosed;
        StreamWriter writer;
        volatile bool closedHere, welcomed;
        DisconnectCause? timeoutCause;

        public PhotonPeer(Action<PhotonPeer, JObject> onMessage, Action<PhotonPeer, DisconnectCause> onClosed)
        {
            this.onMessage = onMessage;
            this.onClosed = onClosed;
        }

        /// <summary>
        /// Connects to "host:port" and says hello; the relay's "welcome" comes through onMessage, a
        /// failure or a later loss through onClosed. Close() ends it without a call to onClosed.
        /// </summary>
        public void Connect(string endpoint, string gameVersion)
        {
            new Thread(() => Run(endpoint, gameVersion)) { IsBackground = true, Name = "PhotonPeer" }.Start();
        }

        public void Send(JObject message)
        {
            string line = message.ToString(Formatting.None);
            lock (writeLock)
            {
                try
                {
                    writer.WriteLine(line);
                    writer.Flush();
                }
                catch (Exception)
                {
                    // The reading thread sees the broken connection and reports it.
                    client.Close();
                }
            }
        }

        public void Close()
        {
            closedHere = true;
            client.Close();
        }

        void Run(string endpoint, string gameVersion)
        {
            try
            {
                int colon = endpoint.LastIndexOf(':');
                using (var cancel = new CancellationTokenSource(TimeoutMs))
                {
                    client.ConnectAsync(endpoint.Substring(0, colon), int.Parse(endpoint.Substring(colon + 1)), cancel.Token).AsTask().Wait();
                }
            }
            catch (Exception e)
            {
                bool timedOut = e is AggregateException a && a.InnerException is OperationCanceledException;
                Closed(timedOut ? DisconnectCause.DisconnectByClientTimeout : DisconnectCause.ExceptionOnConnect);
                return;
            }

            DisconnectCause cause;
            try
            {
                NetworkStream stream = client.GetStream();
                writer = new StreamWriter(stream, new UTF8Encoding(false));
                Send(new JObject { ["op"] = "hello", ["version"] = gameVersion });
                Task.Delay(TimeoutMs).ContinueWith(_ =>
                {
                    if (welcomed) return;
                    timeoutCause = DisconnectCause.DisconnectByClientTimeout;
                    client.Close();
                });
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject message = JObject.Parse(line);
                    if ((string)message["op"] == "welcome") welcomed = true;
                    onMessage(this, message);
                }
                cause = DisconnectCause.DisconnectByServerLogic;
            }
            catch (Exception)
            {
                cause = timeoutCause ?? DisconnectCause.Exception;
            }
            client.Close();
            Closed(welcomed ? cause : timeoutCause ?? DisconnectCause.ExceptionOnConnect);
        }

        void Closed(DisconnectCause cause)
        {
            if (!closedHere) onClosed(this, cause);
        }
    }
}
