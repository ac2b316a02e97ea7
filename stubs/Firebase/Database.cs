// Stand-in for Firebase.Database: a client of the Realtime Database REST server in stubs/Cloud, at the
// URL in JELLY_DATABASE_URL (default http://127.0.0.1:9000/).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        FirebaseDatabase()
        {
        }

        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference => new DatabaseReference(new string[0]);

        public DatabaseReference GetReference(string path) => RootReference.Child(path);
    }

    public class DatabaseReference
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        static readonly object pushLock = new object();
        static long lastPushTime;
        static int pushCount;
        readonly string[] keys;

        internal DatabaseReference(string[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// The last part of the path; null for the root.
        /// </summary>
        public string Key => keys.Length == 0 ? null : keys[keys.Length - 1];

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(keys.Concat(pathString.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        /// <summary>
        /// A child with a new key made here: the time in milliseconds, a count within the same
        /// millisecond, and random letters that keep keys apart, so that keys sort in creation order.
        /// Nothing is written.
        /// </summary>
        public DatabaseReference Push()
        {
            string key;
            lock (pushLock)
            {
                long now = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastPushTime);
                pushCount = now == lastPushTime ? pushCount + 1 : 0;
                lastPushTime = now;
                key = "-" + now.ToString("D13") + "-" + pushCount.ToString("D4") + "-" + RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz", 4);
            }
            return new DatabaseReference(keys.Append(key).ToArray());
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.Run(async () => new DataSnapshot(Key, DataSnapshot.Parse(await Send(HttpMethod.Get, null))));
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            return Task.Run(() => Send(HttpMethod.Put, jsonValue ?? "null"));
        }

        public Task SetValueAsync(object value)
        {
            return SetRawJsonValueAsync(JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Reads the value, runs the handler on it and writes back what it leaves; an abort or an
        /// exception in the handler faults the task. (Not atomic: the server has no conditional write.)
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            return Task.Run(async () =>
            {
                JToken current = DataSnapshot.Parse(await Send(HttpMethod.Get, null));
                TransactionResult result = transaction(new MutableData(DataSnapshot.ToValue(current)));
                if (result == null || result.Data == null) throw new InvalidOperationException("The transaction was aborted.");
                string json = JsonConvert.SerializeObject(result.Data.Value);
                await Send(HttpMethod.Put, json);
                return new DataSnapshot(Key, DataSnapshot.Parse(json));
            });
        }

        /// <summary>
        /// One REST request on this path; a failure or a status other than 2xx throws.
        /// </summary>
        async Task<string> Send(HttpMethod method, string body)
        {
            string root = Environment.GetEnvironmentVariable("JELLY_DATABASE_URL") ?? "http://127.0.0.1:9000/";
            if (!root.EndsWith("/")) root += "/";
            string url = root + string.Join("/", keys.Select(Uri.EscapeDataString)) + ".json";
            var request = new HttpRequestMessage(method, url);
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false))
            {
                string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) throw new HttpRequestException(method + " " + url + ": " + (int)response.StatusCode + " " + text);
                return text;
            }
        }
    }

    public class DataSnapshot
    {
        readonly JToken data;

        internal DataSnapshot(string key, JToken data)
        {
            Key = key;
            this.data = data;
        }

        public string Key { get; }

        /// <summary>
        /// As Firebase gives it: null, a Dictionary&lt;string, object&gt; for an object, a
        /// List&lt;object&gt; for an array, long, double, string or bool.
        /// </summary>
        public object Value => ToValue(data);

        /// <summary>
        /// In Firebase's key order: keys that are 32-bit integers first, by number, then the rest in
        /// ordinal order.
        /// </summary>
        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (data is JArray array) return array.Select((item, i) => new DataSnapshot(i.ToString(), NullIfEmpty(item))).Where(child => child.data != null).ToList();
                if (!(data is JObject o)) return new DataSnapshot[0];
                var children = o.Properties().Select(p => new DataSnapshot(p.Name, NullIfEmpty(p.Value))).Where(child => child.data != null).ToList();
                children.Sort((a, b) => CompareKeys(a.Key, b.Key));
                return children;
            }
        }

        public long ChildrenCount => Children.Count();

        /// <summary>
        /// The value as JSON; null for no data.
        /// </summary>
        public string GetRawJsonValue() => data?.ToString(Formatting.None);

        internal static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return NullIfEmpty(JToken.ReadFrom(reader));
            }
        }

        /// <summary>
        /// Null for no data: null, or an object or array that holds none, as Firebase keeps none.
        /// </summary>
        static JToken NullIfEmpty(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null) return null;
            if (token is JObject o && o.Properties().All(p => NullIfEmpty(p.Value) == null)) return null;
            if (token is JArray array && array.All(item => NullIfEmpty(item) == null)) return null;
            return token;
        }

        internal static object ToValue(JToken token)
        {
            switch (token)
            {
                case null:
                    return null;
                case JObject o:
                    return o.Properties().Where(p => NullIfEmpty(p.Value) != null).ToDictionary(p => p.Name, p => ToValue(p.Value));
                case JArray array:
                    return array.Select(item => ToValue(NullIfEmpty(item))).ToList();
            }
            switch (token.Type)
            {
                case JTokenType.Integer:
                    return ((JValue)token).Value is long l ? (object)l : token.ToObject<double>();
                case JTokenType.Float:
                    return token.ToObject<double>();
                case JTokenType.Boolean:
                    return token.ToObject<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.ToString();
            }
        }

        static int CompareKeys(string a, string b)
        {
            bool aIsInt = IsIntKey(a, out int x), bIsInt = IsIntKey(b, out int y);
            if (aIsInt && bIsInt) return x != y ? x.CompareTo(y) : a.Length.CompareTo(b.Length);
            if (aIsInt || bIsInt) return aIsInt ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        /// <summary>
        /// Digits with an optional leading minus that fit in 32 bits, as Firebase's key parsing takes them.
        /// </summary>
        static bool IsIntKey(string key, out int value)
        {
            int start = key.StartsWith("-") ? 1 : 0;
            value = 0;
            return key.Length > start && key.Skip(start).All(c => c >= '0' && c <= '9') && int.TryParse(key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }
    }

    public class MutableData
    {
        internal MutableData(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public class TransactionResult
    {
        TransactionResult(MutableData data)
        {
            Data = data;
        }

        internal MutableData Data { get; }

        public static TransactionResult Success(MutableData resultData) => new TransactionResult(resultData);

        public static TransactionResult Abort() => new TransactionResult(null);
    }
}
