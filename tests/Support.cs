using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using MideLix.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MideLix.Tests
{
    /// <summary>
    /// A fresh data folder, a seeded Random and a clean engine for each test; collects what the
    /// devices report instead of printing it.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "midelix-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> log = new List<string>();
        private readonly Application.LogCallback collect;

        protected EngineTest()
        {
            Directory.CreateDirectory(dataDirectory);
            Engine.Reset();
            Application.persistentDataPath = dataDirectory;
            Application.platform = RuntimePlatform.LinuxPlayer;
            UnityEngine.Random.InitState(7);
            collect = (line, stack, type) => log.Add(line);
            Application.logMessageReceived += collect;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= collect;
            Engine.Reset();
            Application.platform = RuntimePlatform.LinuxPlayer;
            UnityEngine.InputSystem.Touchscreen.Remove();
            Assert.DoesNotContain(log, line => line.StartsWith("exception:"));
        }
    }

    /// <summary>
    /// The game as the program starts it, from the "Preloader" scene, with the host's own scenes.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        protected GameHost host;
        protected TestServer server;

        protected GameHost StartGame(bool withServer = true, bool playtesting = false, int seed = 7)
        {
            server ??= new TestServer();
            if (withServer) server.Files["/questions.json"] = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "trivia-server", "questions.json"));
            host = new GameHost(new HostOptions { DataDirectory = dataDirectory, ServerURL = server.Url + "questions.json", Playtesting = playtesting, Seed = seed });
            return host;
        }

        /// <summary>Starts the game and waits until the title screen is up.</summary>
        protected GameHost StartToTitle(bool withServer = true)
        {
            StartGame(withServer);
            Run("wait 2");
            return host;
        }

        protected string Run(params string[] commands) => string.Concat(commands.Select(c => host.Execute(c)));

        protected static T Find<T>(string name) where T : Component => GameHost.Find(name).GetComponent<T>();

        protected static string Text(string name) => Find<TMPro.TMP_Text>(name).text;

        protected static bool IsActive(string name) => Engine.AllObjects().Any(go => go.name == name && go.activeInHierarchy);

        public override void Dispose()
        {
            server?.Dispose();
            base.Dispose();
        }
    }

    /// <summary>
    /// A loopback HTTP listener that serves the given files and answers 404 for the rest.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public Dictionary<string, string> Files { get; } = new Dictionary<string, string>();
        public string Url { get; }

        public TestServer()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                bool found = Files.TryGetValue(context.Request.Url.AbsolutePath, out string body);
                context.Response.StatusCode = found ? 200 : 404;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
