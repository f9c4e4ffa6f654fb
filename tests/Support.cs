/*
 * Provides the shared test base. EngineTest gives each test its own data folder, a reset engine, a
 * fixed seed and a captured log. GameTest adds a GameHost, a TestServer and short helpers that
 * read texts, find objects, walk the pawn and pick answer buttons. Tests call StartGame,
 * StartToTitle or StartPlaying first, since the other helpers read GameManager.Instance and the
 * host. Engine, Application and Random are static, so parallel test runs are switched off for the
 * assembly. Dispose closes the server before EngineTest resets the engine and deletes the folder.
 */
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
using UnityEngine.EventSystems;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MideLix.Tests
{
    /// <summary>
    /// A fresh data folder, a seeded Random and a clean engine for each test; collects what the
    /// devices report instead of printing it.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder per test keeps save files and the question template of one test
        /// out of the next.
        /// </summary>
        protected readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "midelix-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> log = new List<string>();
        private readonly Application.LogCallback collect;

        protected EngineTest()
        {
            Directory.CreateDirectory(dataDirectory);
            Engine.Reset();
            Application.persistentDataPath = dataDirectory;
            Application.platform = RuntimePlatform.LinuxPlayer;
            // The fixed seed of 7 makes dice rolls and random decorations repeat from run to run.
            UnityEngine.Random.InitState(7);
            collect = (line, stack, type) => log.Add(line);
            Application.logMessageReceived += collect;
        }

        public virtual void Dispose()
        {
            // The handler is removed before the reset, so lines logged during teardown are not
            // collected.
            Application.logMessageReceived -= collect;
            Engine.Reset();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Directory.Delete(dataDirectory, true);
            // The folder is deleted before this check, so a test that logged an "exception:" line
            // still fails after its cleanup.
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

        protected GameHost StartGame(bool withServer = true, bool playtesting = false, int seed = 7, string webGLPage = null)
        {
            // There is one server per test, and later starts reuse it along with its files. This
            // is how a second StartToTitle sees the same questions.
            server ??= new TestServer();
            // The question file is read from the trivia-server folder next to the test binaries.
            if (withServer) server.Files["/questions.json"] = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "trivia-server", "questions.json"));
            host = new GameHost(new HostOptions { DataDirectory = dataDirectory, ServerURL = server.Url + "questions.json", Playtesting = playtesting, Seed = seed, WebGLPage = webGLPage });
            return host;
        }

        /// <summary>Starts the game and waits until the title screen is up.</summary>
        protected GameHost StartToTitle(bool withServer = true)
        {
            StartGame(withServer);
            Run("wait 2");
            return host;
        }

        /// <summary>
        /// The output of each command is concatenated into one string, so the result of a "show"
        /// command can be searched with Contains.
        /// </summary>
        protected string Run(params string[] commands) => string.Concat(commands.Select(c => host.Execute(c)));

        protected static T Find<T>(string name) where T : Component => GameHost.Find(name).GetComponent<T>();

        protected static string Text(string name) => Find<TMPro.TMP_Text>(name).text;

        /// <summary>
        /// This scans every object, inactive ones included, and returns false when no object with
        /// that name is active.
        /// </summary>
        protected static bool IsActive(string name) => Engine.AllObjects().Any(go => go.name == name && go.activeInHierarchy);

        protected static GameManager Game => GameManager.Instance;
        protected static PlayerPawn Pawn => Game.boardMaster.playerPawn;

        /// <summary>From the title screen to the first dice roll.</summary>
        protected void StartPlaying()
        {
            StartToTitle();
            Run("click Start Button", "wait 3.5");
        }

        /// <summary>Rolls the given value with the board's own forced roll, and waits for the walk.</summary>
        protected void Walk(int steps)
        {
            Game.boardMaster.ForceDiceValue(steps);
            // This waits 1 second plus half a second per step; Walk(3), for example, waits 2.5
            // seconds.
            Run($"wait {1f + 0.5f * steps}");
        }

        protected static string CorrectAnswer()
        {
            string shown = Text("Question Text");
            TriviaHandler trivia = Game.triviaHandler;
            // The shown question may already have moved from the pool to the asked list, so both
            // are searched by its text.
            return trivia.askedQuestions.Concat(trivia.questionPool).First(q => q.question == shown).correctAnswer;
        }

        /// <summary>
        /// Picks the first active button among Answer 1 to Answer 4 whose answer string matches, or
        /// does not match, the correct answer. First throws when no button fits.
        /// </summary>
        protected string AnswerButton(bool correct) =>
            Enumerable.Range(1, 4).Select(i => $"Answer {i}")
                .First(name => IsActive(name) && (Find<AnswerButton>(name).answerString == CorrectAnswer()) == correct);

        protected static CanvasCard Draw(string key)
        {
            Game.DrawSpecificCard(GlobalManager.Instance.Database.Cards.Find(c => c.key == key));
            // The drawn card is taken to be the last card among the container's direct children.
            return Find<CardContainer>("Card Container").GetComponentsInChildrenOf<CanvasCard>().Last();
        }

        /// <summary>
        /// Sends a pointer-down event with no event system, standing for a tap on the card.
        /// </summary>
        protected static void Play(CanvasCard card) => card.OnPointerDown(new PointerEventData(null));

        protected static MideLix.VOTOV.Logic.Tiles.BoardTile Tile(int index) =>
            UnityEngine.Engine.AllObjects().First(go => go.name.StartsWith($"Tile {index:00}")).GetComponent<MideLix.VOTOV.Logic.Tiles.BoardTile>();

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
            // Binding to port 0 lets the system pick a free port. That port is released again for
            // the HttpListener to take.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop and the
                // thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // Keys are absolute paths such as "/questions.json". Any other path gets a 404
                // with the body "not found".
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

namespace MideLix.Tests
{
    /// <summary>
    /// Enumerating a Transform yields only its direct children, so neither the parent itself nor
    /// any grandchildren are searched.
    /// </summary>
    public static class ComponentSearch
    {
        /// <summary>The components of that type on the children of the object, active or not.</summary>
        public static T[] GetComponentsInChildrenOf<T>(this UnityEngine.Component parent) =>
            System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(System.Linq.Enumerable.Cast<UnityEngine.Transform>(parent.transform), t => t.GetComponents<T>()));
    }
}
