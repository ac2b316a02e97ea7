// Stand-in for Proyecto26's RestClient and RSG's promises. TODO.
using System;

namespace RSG
{
    public interface IPromise
    {
    }

    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved);
    }
}

namespace Proyecto26
{
    using RSG;

    public class ResponseHelper
    {
        public long StatusCode { get; }
        public string Text { get; }
    }

    public static class RestClient
    {
        public static IPromise<ResponseHelper> Get(string url) => throw new NotImplementedException();
        public static IPromise<ResponseHelper> Put(string url, string bodyString) => throw new NotImplementedException();
        public static IPromise<ResponseHelper> Post(string url, string bodyString) => throw new NotImplementedException();
    }
}
