using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Http;
using System.Text;
using Xunit;
using Firebase.Auth;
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
        /// <summary>
        /// Read when the field is initialised, before the constructor body replaces HOME, so
        /// Dispose can put the old value back.
        /// </summary>
        readonly string home = Environment.GetEnvironmentVariable("HOME");

        public CloudFixture()
        {
            Environment.SetEnvironmentVariable("HOME", PlayerRun.NewFolder());
            Environment.SetEnvironmentVariable("JELLY_PHOTON_SERVER", "127.0.0.1:" + FreePort());
            // The relay reads its address from the setting written on the line above, so these two
            // steps must stay in this order.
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

        /// <summary>
        /// Eight hex characters of a new GUID keep emails distinct between tests that share one
        /// fixture.
        /// </summary>
        public static string NewEmail() => "player-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";

        public static string NewNickname() => "Nick" + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// An account made earlier, through the sign-in service.
        /// </summary>
        public static string Account(string email, bool isVerified = true)
        {
            FirebaseUser user = FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync(email, "secret1").Result;
            // The account is left unverified when isVerified is false; its password "secret1" is
            // the one that Stored writes.
            if (isVerified) user.SendEmailVerificationAsync().Wait();
            return user.UserId;
        }

        /// <summary>
        /// A player whose credentials were stored by an earlier sign-in (user.jly).
        /// </summary>
        public static PlayerRun Stored(string email)
        {
            string data = PlayerRun.NewFolder();
            // The password must match the one that Account uses, or the stored sign-in fails.
            File.WriteAllText(Path.Combine(data, "user.jly"), new JObject { ["email"] = email, ["password"] = "secret1", ["facebookAccessToken"] = "", ["version"] = 3 }.ToString());
            return new PlayerRun(data);
        }

        /// <summary>
        /// A player with a record, signed in by itself at the start: home.
        /// </summary>
        public static PlayerRun Home(out string uid, string nickname = "Ann")
        {
            string email = NewEmail();
            uid = Account(email);
            CloudFixture.Put("users/" + uid, new { email, nickname, numberId = "0042" });
            PlayerRun run = Stored(email);
            // Seeing the record's nickname on the home screen shows that the automatic sign-in
            // read this record.
            Assert.Contains("nameText: " + nickname, run.WaitFor("practiceButton"));
            return run;
        }

        /// <summary>
        /// Lets the game run until the condition holds, for up to ten seconds of real time.
        /// </summary>
        public static void Eventually(PlayerRun run, Func<bool> condition)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < 10) run.Do("wait 0.2");
            Assert.True(condition());
        }

        public static int FreePort()
        {
            // Port 0 asks the system for any free port, which is read back and then released for a
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
