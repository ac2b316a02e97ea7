// stubs/Cloud: one small program standing in for the game's servers: the Firebase Realtime Database
// (its REST subset, Database.cs) and the Photon room relay (Relay.cs). It listens where the game's
// settings point: JELLY_DATABASE_URL (default http://127.0.0.1:9000/) and JELLY_PHOTON_SERVER
// (default 127.0.0.1:5055). The database tree is kept in a JSON file: the first argument, or
// cloud.json in a folder under the user's home. It runs until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace Cloud
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string databaseUrl = Environment.GetEnvironmentVariable("JELLY_DATABASE_URL") ?? "http://127.0.0.1:9000/";
            string photonServer = Environment.GetEnvironmentVariable("JELLY_PHOTON_SERVER") ?? "127.0.0.1:5055";
            string file = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jelly", "cloud.json");
            using (Database.Start(databaseUrl, file))
            using (Relay.Start(photonServer))
            {
                Console.WriteLine("Jelly Cloud: database at " + databaseUrl + " (" + file + "), Photon relay at " + photonServer);
                var stopped = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                stopped.Wait();
            }
        }
    }
}
