using System;
using System.IO;

namespace MideLix.Host
{
    /// <summary>
    /// The program's options: --seed N, --data DIR, --server URL, --playtesting, --webgl URL.
    /// </summary>
    public sealed class HostOptions
    {
        public int? Seed { get; set; }
        public string DataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MideLix", "VOTOV");
        /// <summary>Where the trivia server serves its questions; the game info lies beside them.</summary>
        public string ServerURL { get; set; } = "http://127.0.0.1:8765/questions.json";
        public bool Playtesting { get; set; }
        /// <summary>The page a WebGL build runs on; null for a Linux player.</summary>
        public string WebGLPage { get; set; }
        public string DatabasePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data", "Database.json");

        public string ServerInfoURL =>
            Uri.TryCreate(ServerURL, UriKind.Absolute, out Uri server) ? new Uri(server, "game-info.json").ToString() : string.Empty;

        public static HostOptions Parse(string[] args)
        {
            var options = new HostOptions();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seed": options.Seed = int.Parse(args[++i]); break;
                    case "--data": options.DataDirectory = Path.GetFullPath(args[++i]); break;
                    case "--server": options.ServerURL = args[++i]; break;
                    case "--playtesting": options.Playtesting = true; break;
                    case "--webgl": options.WebGLPage = args[++i]; break;
                    default: throw new ArgumentException($"Unknown option '{args[i]}'. Options: --seed N, --data DIR, --server URL, --playtesting, --webgl URL");
                }
            }
            return options;
        }
    }
}
