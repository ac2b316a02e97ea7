// Stands in for the Photon Cloud's master and game servers: a TCP relay that keeps rooms per game
// version and passes RPCs and scene loads between the clients of a room. One JSON object per line.
// Client to relay: hello {version}; join {name}; create {name, room (null: the relay picks one), max};
// rpc {view, method, target (All, Others, MasterClient), args}; load {scene}. Relay to client:
// welcome {id}; joined {room, master}; joinFailed / createFailed {code, msg}; entered {id, name};
// left {id, master}; and the rpc and load messages as they were sent. Closing the connection leaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cloud
{
    public sealed class Relay : IDisposable
    {
        readonly TcpListener listener;
        readonly object gate = new object();
        readonly List<Client> clients = new List<Client>();
        readonly Dictionary<string, List<Room>> rooms = new Dictionary<string, List<Room>>();
        int lastClient, lastRoom;

        sealed class Client
        {
            public int Id;
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Version = string.Empty;
            public string Name;
            public Room Room;
        }

        /// <summary>
        /// The first player is the master client.
        /// </summary>
        sealed class Room
        {
            public string Name;
            public int MaxPlayers;
            public readonly List<Client> Players = new List<Client>();
            public bool IsFull => MaxPlayers > 0 && Players.Count >= MaxPlayers;
        }

        Relay(TcpListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Listens at "host:port" until disposed.
        /// </summary>
        public static Relay Start(string endpoint)
        {
            int colon = endpoint.LastIndexOf(':');
            string host = endpoint.Substring(0, colon);
            IPAddress address = IPAddress.TryParse(host, out IPAddress parsed) ? parsed : Dns.GetHostAddresses(host)[0];
            var relay = new Relay(new TcpListener(address, int.Parse(endpoint.Substring(colon + 1))));
            relay.listener.Start();
            new Thread(relay.Accept) { IsBackground = true, Name = "Relay" }.Start();
            return relay;
        }

        public void Dispose()
        {
            listener.Stop();
            lock (gate)
            {
                foreach (Client client in clients) client.Tcp.Close();
            }
        }

        void Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                tcp.SendTimeout = 5000;
                tcp.NoDelay = true;
                var client = new Client { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
                lock (gate)
                {
                    client.Id = ++lastClient;
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "Relay client " + client.Id }.Start();
            }
        }

        void Serve(Client client)
        {
            try
            {
                var reader = new StreamReader(client.Tcp.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject message = JObject.Parse(line);
                    lock (gate) Handle(client, message);
                }
            }
            catch (Exception)
            {
                // A broken connection or a malformed line ends the client.
            }
            lock (gate) Leave(client);
            client.Tcp.Close();
        }

        void Handle(Client client, JObject message)
        {
            Room room = client.Room;
            switch ((string)message["op"])
            {
                case "hello":
                    client.Version = (string)message["version"] ?? string.Empty;
                    Send(client, new JObject { ["op"] = "welcome", ["id"] = client.Id });
                    break;
                case "join":
                    client.Name = (string)message["name"];
                    room = client.Room == null ? Rooms(client.Version).Find(r => !r.IsFull) : null;
                    if (room == null) Send(client, new JObject { ["op"] = "joinFailed", ["code"] = 32760, ["msg"] = "No match found" });
                    else Enter(client, room);
                    break;
                case "create":
                    client.Name = (string)message["name"];
                    string name = (string)message["room"] ?? "room" + ++lastRoom;
                    if (client.Room != null || Rooms(client.Version).Exists(r => r.Name == name))
                    {
                        Send(client, new JObject { ["op"] = "createFailed", ["code"] = 32766, ["msg"] = "A game with the specified id already exist." });
                        break;
                    }
                    room = new Room { Name = name, MaxPlayers = (int?)message["max"] ?? 0 };
                    Rooms(client.Version).Add(room);
                    Enter(client, room);
                    break;
                case "rpc":
                case "load":
                    if (room == null) break;
                    // A load goes to the others; an rpc to its target: All, Others or MasterClient.
                    string target = (string)message["target"] ?? "Others";
                    foreach (Client player in room.Players.ToArray())
                    {
                        if (target == "All" || (target == "Others" ? player != client : player == room.Players[0])) Send(player, message);
                    }
                    break;
            }
        }

        List<Room> Rooms(string version)
        {
            if (!rooms.TryGetValue(version, out List<Room> list)) rooms[version] = list = new List<Room>();
            return list;
        }

        void Enter(Client client, Room room)
        {
            room.Players.Add(client);
            client.Room = room;
            Send(client, new JObject { ["op"] = "joined", ["room"] = room.Name, ["master"] = room.Players[0].Id });
            foreach (Client player in room.Players.ToArray())
            {
                if (player != client) Send(player, new JObject { ["op"] = "entered", ["id"] = client.Id, ["name"] = client.Name });
            }
        }

        /// <summary>
        /// Takes a closed client out of its room; the next player becomes the master client.
        /// </summary>
        void Leave(Client client)
        {
            clients.Remove(client);
            Room room = client.Room;
            if (room == null) return;
            client.Room = null;
            room.Players.Remove(client);
            if (room.Players.Count == 0)
            {
                Rooms(client.Version).Remove(room);
                return;
            }
            foreach (Client player in room.Players.ToArray())
            {
                Send(player, new JObject { ["op"] = "left", ["id"] = client.Id, ["master"] = room.Players[0].Id });
            }
        }

        /// <summary>
        /// A client that cannot take a message is closed; its reader then leaves its room.
        /// </summary>
        static void Send(Client client, JObject message)
        {
            try
            {
                client.Writer.WriteLine(message.ToString(Formatting.None));
                client.Writer.Flush();
            }
            catch (Exception)
            {
                client.Tcp.Close();
            }
        }
    }
}
