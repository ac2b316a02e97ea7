// TODO: the Realtime Database REST subset.
using System;

namespace Cloud
{
    public sealed class Database : IDisposable
    {
        public static Database Start(string url, string file) => throw new NotImplementedException();

        public void Dispose() { }
    }
}
