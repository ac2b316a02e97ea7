using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests
{
    /// <summary>
    /// stubs/Cloud started by the tests on free ports, with the settings pointing at it and the
    /// machine's accounts in a folder of its own.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly IDisposable relay;
        readonly string home = Environment.GetEnvironmentVariable("HOME");

        public CloudFixture()
        {
            Environment.SetEnvironmentVariable("HOME", PlayerRun.NewFolder());
            Environment.SetEnvironmentVariable("JELLY_PHOTON_SERVER", "127.0.0.1:" + FreePort());
            relay = Cloud.Relay.Start(Environment.GetEnvironmentVariable("JELLY_PHOTON_SERVER"));
            Database = StartDatabase();
        }

        public IDisposable Database { get; }

        public string DatabaseUrl { get; private set; }

        IDisposable StartDatabase()
        {
            DatabaseUrl = "http://127.0.0.1:" + FreePort() + "/";
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", DatabaseUrl);
            return Cloud.Database.Start(DatabaseUrl, Path.Combine(PlayerRun.NewFolder(), "cloud.json"));
        }

        public static JToken Get(string path)
        {
            return JToken.Parse(http.GetStringAsync(Environment.GetEnvironmentVariable("JELLY_DATABASE_URL") + path + ".json").Result);
        }

        public static void Put(string path, object value)
        {
            var body = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
            http.PutAsync(Environment.GetEnvironmentVariable("JELLY_DATABASE_URL") + path + ".json", body).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            Database.Dispose();
            relay.Dispose();
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("JELLY_DATABASE_URL", null);
            Environment.SetEnvironmentVariable("JELLY_PHOTON_SERVER", null);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
