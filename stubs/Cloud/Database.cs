// Stand-in for the Firebase Realtime Database's REST API (a subset): GET, PUT, PATCH, POST and DELETE
// on "/path.json", over HttpListener; the tree is kept in a JSON file between runs.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cloud
{
    public sealed class Database : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly object treeLock = new object();
        readonly string file;
        readonly string basePath;
        JToken root;
        long lastPushTime;
        int pushCount;

        Database(string url, string file)
        {
            if (!url.EndsWith("/")) url += "/";
            this.file = Path.GetFullPath(file);
            basePath = new Uri(url).AbsolutePath;
            Directory.CreateDirectory(Path.GetDirectoryName(this.file));
            if (File.Exists(this.file)) root = Prune(Parse(File.ReadAllText(this.file)));
            else Save();
            listener.Prefixes.Add(url);
        }

        /// <summary>
        /// Listens at url (e.g. "http://127.0.0.1:9000/") with the tree kept in file.
        /// </summary>
        public static Database Start(string url, string file)
        {
            var database = new Database(url, file);
            database.listener.Start();
            new Thread(database.Listen) { IsBackground = true, Name = "Database" }.Start();
            return database;
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            string answer;
            try
            {
                string method = request.HttpMethod;
                // Only x-http-method-override is read from the query. The auth token and
                // parameters such as orderBy or shallow are ignored in this stub, whereas Firebase
                // checks auth against the database's security rules and honours those parameters.
                if (method == "POST" && request.QueryString["x-http-method-override"] is string over) method = over.ToUpperInvariant();
                string path = request.Url.AbsolutePath;
                path = path.StartsWith(basePath) ? path.Substring(basePath.Length) : path;
                if (!path.EndsWith(".json")) throw new RequestError(404, "Not found: use /path.json.");
                // This stub does not check keys; Firebase rejects paths with keys holding ".",
                // "$", "#", "[" or "]".
                string[] keys = path.Substring(0, path.Length - 5).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (treeLock)
                {
                    answer = Serve(method, keys, body);
                }
            }
            catch (Exception e)
            {
                status = e is RequestError error ? error.Status : 500;
                answer = new JObject { ["error"] = e.Message }.ToString(Formatting.None);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            try
            {
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // The client has gone.
            }
        }

        /// <summary>
        /// Runs one request on the tree (under the lock) and gives the JSON answer.
        /// </summary>
        string Serve(string method, string[] keys, string body)
        {
            switch (method)
            {
                case "GET":
                    JToken node = root;
                    foreach (string key in keys)
                    {
                        if (node is JArray array) node = int.TryParse(key, out int i) && i >= 0 && i < array.Count ? array[i] : null;
                        else node = (node as JObject)?[key];
                    }
                    return node == null ? "null" : node.ToString(Formatting.None);
                case "PUT":
                    JToken value = Parse(body);
                    Write(keys, value);
                    return value.ToString(Formatting.None);
                case "PATCH":
                    if (!(Parse(body) is JObject patch)) throw new RequestError(400, "Invalid data; couldn't parse JSON object. Are you sending a JSON object with valid key names?");
                    foreach (JProperty child in patch.Properties()) Write(keys.Concat(child.Name.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray(), child.Value);
                    return patch.ToString(Formatting.None);
                case "POST":
                    string name = NewKey();
                    Write(keys.Append(name).ToArray(), Parse(body));
                    return new JObject { ["name"] = name }.ToString(Formatting.None);
                case "DELETE":
                    Write(keys, null);
                    return "null";
                default:
                    throw new RequestError(405, "Method not allowed.");
            }
        }

        /// <summary>
        /// Sets the node at keys (null removes it), prunes empty nodes and saves the tree.
        /// </summary>
        void Write(string[] keys, JToken value)
        {
            value = Prune(value?.DeepClone());
            if (keys.Length == 0)
            {
                root = value;
            }
            else
            {
                JObject node = AsObject(root);
                root = node;
                for (int i = 0; i < keys.Length - 1; i++)
                {
                    if (!(node[keys[i]] is JObject child)) node[keys[i]] = child = AsObject(node[keys[i]]);
                    node = child;
                }
                if (value == null) node.Remove(keys[keys.Length - 1]);
                else node[keys[keys.Length - 1]] = value;
                root = Prune(root);
            }
            Save();
        }

        /// <summary>
        /// Firebase keeps no null or empty object: they are taken out, and parents left empty too.
        /// </summary>
        static JToken Prune(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null) return null;
            if (token is JContainer container)
            {
                foreach (JToken child in container.Children().ToList())
                {
                    if (Prune(child is JProperty property ? property.Value : child) != null) continue;
                    if (child is JProperty) child.Remove();
                    else child.Replace(JValue.CreateNull());
                }
                if (container.Children().All(child => child.Type == JTokenType.Null)) return null;
            }
            return token;
        }

        /// <summary>
        /// The node as an object to write into: an array's items are keyed by index, a value is lost.
        /// </summary>
        static JObject AsObject(JToken token)
        {
            if (token is JArray array) return new JObject(array.Select((item, i) => new JProperty(i.ToString(), item)));
            return token as JObject ?? new JObject();
        }

        static JToken Parse(string json)
        {
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                {
                    JToken token = JToken.ReadFrom(reader);
                    if (reader.Read()) throw new JsonReaderException("Trailing data.");
                    return token;
                }
            }
            catch (JsonReaderException)
            {
                throw new RequestError(400, "Invalid data; couldn't parse JSON object, array, or value.");
            }
        }

        void Save()
        {
            string temp = file + ".tmp";
            File.WriteAllText(temp, root == null ? "null" : root.ToString(Formatting.Indented));
            File.Move(temp, file, true);
        }

        /// <summary>
        /// A key that sorts in creation order: the time in milliseconds, a count within the same
        /// millisecond, and random letters that keep keys apart.
        /// </summary>
        string NewKey()
        {
            long now = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastPushTime);
            pushCount = now == lastPushTime ? pushCount + 1 : 0;
            lastPushTime = now;
            // Keys made here look unlike Firebase's 20-character push IDs, though both sort in
            // creation order.
            return "-" + now.ToString("D13") + "-" + pushCount.ToString("D4") + "-" + RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz", 4);
        }

        sealed class RequestError : Exception
        {
            public RequestError(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; }
        }
    }
}
