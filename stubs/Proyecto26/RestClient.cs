// Stand-in for Proyecto26's RestClient and RSG's promises: requests over HttpClient whose Then and
// Catch callbacks run on the main thread (UnityEngine.Host.Context), as the real one's coroutine does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved);
    }

    /// <summary>
    /// A promise that is resolved or rejected once; Then's callback runs when it is resolved, Catch's
    /// when it is rejected, and the promise that each gives settles after it.
    /// </summary>
    internal sealed class Promise<PromisedT> : IPromise<PromisedT>, IPromise
    {
        readonly List<Action> waiting = new List<Action>();
        bool settled;
        PromisedT value;
        Exception error;

        public IPromise Then(Action<PromisedT> onResolved) => Next(() => onResolved(value), null);

        public IPromise Catch(Action<Exception> onRejected) => Next(null, () => onRejected(error));

        /// <summary>
        /// Runs the callback for how this promise settles, if it is given; the promise returned
        /// settles after it, or takes on the error that it throws or that no callback handles.
        /// </summary>
        Promise<object> Next(Action ifResolved, Action ifRejected)
        {
            var next = new Promise<object>();
            OnSettled(() =>
            {
                Action callback = error == null ? ifResolved : ifRejected;
                if (callback == null)
                {
                    next.Settle(null, error);
                    return;
                }
                try
                {
                    callback();
                    next.Resolve(null);
                }
                catch (Exception e)
                {
                    Debug.LogError("Promise: " + e);
                    next.Reject(e);
                }
            });
            return next;
        }

        internal void Resolve(PromisedT result) => Settle(result, null);

        internal void Reject(Exception exception) => Settle(default, exception);

        void Settle(PromisedT result, Exception exception)
        {
            Action[] actions;
            lock (waiting)
            {
                if (settled) throw new InvalidOperationException("The promise is already settled.");
                settled = true;
                value = result;
                error = exception;
                actions = waiting.ToArray();
                waiting.Clear();
            }
            foreach (Action action in actions) action();
        }

        void OnSettled(Action action)
        {
            lock (waiting)
            {
                if (!settled)
                {
                    waiting.Add(action);
                    return;
                }
            }
            action();
        }
    }
}

namespace Proyecto26
{
    using RSG;

    public class ResponseHelper
    {
        internal ResponseHelper(long statusCode, string text)
        {
            StatusCode = statusCode;
            Text = text;
        }

        public long StatusCode { get; }
        public string Text { get; }
    }

    public static class RestClient
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public static IPromise<ResponseHelper> Get(string url) => Send(HttpMethod.Get, url, null);

        public static IPromise<ResponseHelper> Put(string url, string bodyString) => Send(HttpMethod.Put, url, bodyString);

        public static IPromise<ResponseHelper> Post(string url, string bodyString) => Send(HttpMethod.Post, url, bodyString);

        /// <summary>
        /// Sends the request; the promise is settled on the main thread: resolved for a 2xx answer,
        /// rejected (and logged) for a failure or another status.
        /// </summary>
        static IPromise<ResponseHelper> Send(HttpMethod method, string url, string body)
        {
            var promise = new Promise<ResponseHelper>();
            Task.Run(async () =>
            {
                var request = new HttpRequestMessage(method, url);
                if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                using (HttpResponseMessage response = await http.SendAsync(request))
                {
                    string text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) throw new HttpRequestException("HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase + ": " + text);
                    return new ResponseHelper((long)response.StatusCode, text);
                }
            }).ContinueWith(task => Host.Context.Post(_ =>
            {
                if (task.IsCompletedSuccessfully)
                {
                    promise.Resolve(task.Result);
                    return;
                }
                Exception error = task.Exception?.GetBaseException() ?? new TaskCanceledException();
                Debug.LogError("RestClient: " + method + " " + url + " failed: " + error.Message);
                promise.Reject(error);
            }, null));
            return promise;
        }
    }
}
