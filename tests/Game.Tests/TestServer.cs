/*
 * Runs a loopback HTTP listener whose serve loop hands each incoming request to its own task,
 * which records the path and replies from a table of canned answers. Answer fills that table and
 * can be called while the server runs, since the table is concurrent; a later call for the same
 * path replaces the earlier answer. The constructor publishes the server's URL through the
 * WebStandIn.Setting environment variable, and Dispose clears it before stopping the listener,
 * which ends the serve loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 for one test: it answers the paths a test gives it (any other
    /// path is a 404), keeps the paths asked for, and points the game's requests at itself through
    /// the stand-in's GAME_SERVER_URL setting until disposed.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly ConcurrentDictionary<string, (int status, byte[] body, int delayMs)> answers = new ConcurrentDictionary<string, (int, byte[], int)>();
        public readonly ConcurrentQueue<string> requested = new ConcurrentQueue<string>();
        public string Url { get; }

        public TestServer()
        {
            // Port 0 makes the system choose a free loopback port, which is read back and then
            // released so the HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
            Environment.SetEnvironmentVariable(WebStandIn.Setting, Url);
        }

        public void Answer(string path, string body, int status = 200, int delayMs = 0) { Answer(path, System.Text.Encoding.UTF8.GetBytes(body), status, delayMs); }
        public void Answer(string path, byte[] body, int status = 200, int delayMs = 0) { answers[path] = (status, body, delayMs); }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose stops and closes the listener; returning
                // here ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                // Each request is answered on its own task, so a delayed answer does not hold up
                // other requests.
                _ = Task.Run(() => Reply(context));
            }
        }

        void Reply(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            requested.Enqueue(path);
            try
            {
                if (answers.TryGetValue(path, out var answer))
                {
                    if (answer.delayMs > 0) Thread.Sleep(answer.delayMs);
                    context.Response.StatusCode = answer.status;
                    context.Response.OutputStream.Write(answer.body, 0, answer.body.Length);
                }
                else context.Response.StatusCode = 404;
                context.Response.Close();
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(WebStandIn.Setting, null);
            listener.Stop();
            listener.Close();
        }
    }
}
