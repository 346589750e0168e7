// Stand-in for BestHTTP (BestHTTP): HTTPRequest sends through a shared HttpClient; the callback
// runs on the frame loop (UnityEngine.EngineLoop.Post), as BestHTTP calls back on the main thread.
// On a response State is Finished; on a failure it is Error or TimedOut and the response is null.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Only Post exists here; BestHTTP's HTTPMethods also has Get, Head, Put, Delete and others.
    /// </summary>
    public enum HTTPMethods
    {
        Post
    }

    /// <summary>
    /// BestHTTP also has the Queued, Aborted and ConnectionTimedOut states, which this stub never
    /// reports.
    /// </summary>
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly OnRequestFinishedDelegate _callback;
        private List<KeyValuePair<string, string>> _fields;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _method = methodType;
            _callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public byte[] RawData { get; set; }

        public HTTPRequestStates State { get; private set; }

        /// <summary>
        /// A form field; with fields the body is application/x-www-form-urlencoded.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            if (_fields == null)
            {
                _fields = new List<KeyValuePair<string, string>>();
            }
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public HTTPRequest Send()
        {
            HttpRequestMessage message = new HttpRequestMessage(_method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, _uri);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            else if (_fields != null)
            {
                message.Content = new FormUrlEncodedContent(_fields);
            }
            State = HTTPRequestStates.Processing;
            Run(message);
            return this;
        }

        private async void Run(HttpRequestMessage message)
        {
            HTTPResponse response = null;
            HTTPRequestStates state = HTTPRequestStates.Finished;
            string error = null;
            try
            {
                using (HttpResponseMessage reply = await Client.SendAsync(message))
                {
                    byte[] data = await reply.Content.ReadAsByteArrayAsync();
                    response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, data);
                }
            }
            catch (Exception e)
            {
                state = e is System.Threading.Tasks.TaskCanceledException ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                // BestHTTP keeps the failure in the request's Exception property; this stub has no
                // such property and only logs the message.
                error = e.Message;
            }
            EngineLoop.Post(() =>
            {
                State = state;
                if (error != null)
                {
                    Debug.LogWarning("HTTPRequest " + _uri + " " + state + ": " + error);
                }
                if (_callback != null)
                {
                    _callback(this, response);
                }
            });
        }
    }

    public class HTTPResponse
    {
        /// <summary>
        /// BestHTTP's HTTPResponse also exposes the body as Data and carries the response headers;
        /// here the body can be read only through DataAsText.
        /// </summary>
        private readonly byte[] _data;

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message ?? "";
            _data = data;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(_data); }
        }
    }
}
