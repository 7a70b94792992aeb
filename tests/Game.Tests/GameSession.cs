// Test helper: the stand-in server in-process on a free loopback port, and the start (example/) as a child process
// driven through its console, as a player drives it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class GameSession : IDisposable
    {
        readonly Process process;
        readonly List<string> output = new List<string>();
        readonly string dataDir;
        readonly bool ownsData;
        int cursor;

        public StandInServer Server { get; }
        public Store Store => Server.Game.Store;

        /// <param name="dataDir">a data folder to start with (a later run of the same install); the caller deletes it</param>
        public GameSession(string platform = "Android", Action<GameSession> beforeStart = null, string dataDir = null)
        {
            Server = StandInServer.Start(FreePort(), line => Add(line));
            ownsData = dataDir == null;
            this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.dataDir);
            string root = RepoRoot();
            string hosts = Path.Combine(this.dataDir, "hosts");
            File.WriteAllText(hosts, File.ReadAllText(Path.Combine(root, "stubs", "hosts")).Replace("127.0.0.1:18234", "127.0.0.1:" + Server.Port));
            beforeStart?.Invoke(this);
            string dll = StartDll(root);
            ProcessStartInfo psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            foreach (string a in new[] { dll, "--platform", platform, "--data", this.dataDir, "--hosts", hosts }) psi.ArgumentList.Add(a);
            process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { if (e.Data != null) Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Add("[stderr] " + e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

#if DEBUG
        const string Configuration = "Debug";
#else
        const string Configuration = "Release";
#endif

        public string DataDir => dataDir;

        /// <summary>The start's build: beside the repository's example/ or, with --artifacts-path, beside this test build.</summary>
        static string StartDll(string root)
        {
            string inRepo = Path.Combine(root, "example", "bin", Configuration, "net10.0", "GameStart.dll");
            string inArtifacts = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "Example", Configuration.ToLowerInvariant(), "GameStart.dll"));
            return File.Exists(inArtifacts) ? inArtifacts : inRepo;
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string RepoRoot() => typeof(GameSession).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
            .Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

        void Add(string line)
        {
            lock (output)
            {
                output.Add(line);
                Monitor.PulseAll(output);
            }
        }

        /// <summary>Everything printed so far (game and server).</summary>
        public string Output
        {
            get { lock (output) return string.Join("\n", output); }
        }

        /// <summary>Waits for a printed line containing the text, after the last one waited for; returns it.</summary>
        public string WaitFor(string text, int timeoutMs = 20000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            lock (output)
            {
                while (true)
                {
                    for (int i = cursor; i < output.Count; i++)
                    {
                        if (output[i].Contains(text))
                        {
                            cursor = i + 1;
                            return output[i];
                        }
                    }
                    int left = timeoutMs - (int)sw.ElapsedMilliseconds;
                    if (left <= 0) throw new Xunit.Sdk.XunitException("timed out waiting for \"" + text + "\"; output:\n" + string.Join("\n", output.Skip(Math.Max(0, output.Count - 60))));
                    Monitor.Wait(output, left);
                }
            }
        }

        /// <summary>True when a line containing the text is printed within the time; the cursor moves only when it is.</summary>
        public bool Sees(string text, int timeoutMs)
        {
            try
            {
                WaitFor(text, timeoutMs);
                return true;
            }
            catch (Xunit.Sdk.XunitException)
            {
                return false;
            }
        }

        /// <summary>Runs a console command and waits until the console has taken it.</summary>
        public void Do(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            WaitFor("> " + command);
        }

        /// <summary>The console's tree of a path (or of everything).</summary>
        public string Tree(string path = null)
        {
            Do(path == null ? "tree" : "tree " + path);
            List<string> block = new List<string>();
            WaitFor("begin tree");
            lock (output)
            {
                int start = cursor;
                while (true)
                {
                    int end = output.FindIndex(start, l => l == "end tree");
                    if (end >= 0)
                    {
                        block.AddRange(output.GetRange(start, end - start));
                        cursor = end + 1;
                        break;
                    }
                    Monitor.Wait(output, 5000);
                }
            }
            return string.Join("\n", block);
        }

        /// <summary>Polls the tree until it shows the text.</summary>
        public string TreeUntil(string path, string text, int timeoutMs = 20000) => TreeUntil(path, t => t.Contains(text), "showed \"" + text + "\"", timeoutMs);

        /// <summary>Polls the tree until it passes the check.</summary>
        public string TreeUntil(string path, Func<string, bool> ok, string what = "passed", int timeoutMs = 20000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            string tree;
            while (!ok(tree = Tree(path)))
            {
                if (sw.ElapsedMilliseconds > timeoutMs) throw new Xunit.Sdk.XunitException("tree " + path + " never " + what + ":\n" + tree);
                Thread.Sleep(200);
            }
            return tree;
        }

        /// <summary>The tip shows the text; the player confirms it.</summary>
        public void ConfirmTip(string text)
        {
            TreeUntil("CommonTipsPanel(Clone)", text);
            Do("click CommonTipsPanel(Clone)/ConfirmButton");
            WaitFor("[panel] close Tips");
        }

        /// <summary>Runs something against the server's state under its lock.</summary>
        public T State<T>(Func<Store, T> read)
        {
            lock (Server.Game.Lock) return read(Store);
        }

        /// <summary>Waits until the server's state shows it (what a reply, a push or another device changed).</summary>
        public void Until(Func<Store, bool> done, int timeoutMs = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!State(done) && sw.ElapsedMilliseconds < timeoutMs) Thread.Sleep(100);
            Assert.True(State(done));
        }

        /// <summary>The phone-and-password login of a seeded account, from the login screen to the home hall, loaded to the end
        /// of its request chain (the notice bar), so the hall's buttons have what they read.</summary>
        public void LoginByPhone(string phone = "13800000001", string password = "123456")
        {
            WaitFor("[panel] open Login");
            Do("click LoginPanel(Clone)/LoginButton");
            Do("type AcountInputField " + phone);
            Do("type PassWordInputField " + password);
            Do("toggle LoginPanel(Clone)/Toggle");
            Do("click PasswordLogin/LoginButton");
            WaitFor("[scene] HomeScene");
            TreeUntil("SHLiveMainPanel(Clone)", "年末活动预告");
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.StandardInput.WriteLine("quit");
                    process.StandardInput.Flush();
                    if (!process.WaitForExit(3000)) process.Kill(true);
                }
            }
            catch (Exception)
            {
            }
            Server.Stop();
            try
            {
                if (ownsData) Directory.Delete(dataDir, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
