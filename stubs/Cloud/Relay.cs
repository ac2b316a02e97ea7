// TODO: the Photon room relay.
using System;

namespace Cloud
{
    public sealed class Relay : IDisposable
    {
        public static Relay Start(string endpoint) => throw new NotImplementedException();

        public void Dispose() { }
    }
}
