using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using ConsoleHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the server stand-in on a free port for the whole test run.</summary>
    public sealed class ServerFixture : IDisposable
    {
        readonly Process server;
        readonly List<string> log = new List<string>();
        public int Port { get; }

        public ServerFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "server", "server.js"))) root = Path.GetDirectoryName(root);
            server = Process.Start(new ProcessStartInfo("node", $"stubs/server/server.js {Port}")
            {
                WorkingDirectory = root, RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false,
                Environment = { ["TAI_XIU_BET_SECONDS"] = "5", ["TAI_XIU_RESULT_SECONDS"] = "3" },
            });
            server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
            server.BeginOutputReadLine();
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (DateTime.UtcNow < end && !Log.Any(l => l.StartsWith("[listening]"))) Thread.Sleep(50);
        }

        public List<string> Log { get { lock (log) return log.ToList(); } }

        /// <summary>Waits up to 5 s for a server log line that starts with the text.</summary>
        public bool Logged(string start)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(5);
            while (DateTime.UtcNow < end && !Log.Any(l => l.StartsWith(start))) Thread.Sleep(20);
            return Log.Any(l => l.StartsWith(start));
        }

        /// <summary>A line typed on the server's stdin (maintenance MESSAGE, drop).</summary>
        public void Say(string line) { server.StandardInput.WriteLine(line); server.StandardInput.Flush(); }

        /// <summary>The last OTP code the server printed for a purpose and account.</summary>
        public string Code(string purpose, string who)
        {
            Match m = Log.Select(l => Regex.Match(l, $@"^\[otp\] {purpose} {Regex.Escape(who)}: (\d+)$")).LastOrDefault(x => x.Success);
            return m?.Groups[1].Value;
        }

        public void Dispose() { try { server.Kill(); } catch (Exception) { } }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>One run of the console host against the server stand-in, with its own PlayerPrefs.</summary>
    public sealed class Client : IDisposable
    {
        public Host Host { get; private set; }
        readonly ServerFixture server;
        readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        int mark;

        public Client(ServerFixture server, bool start = true)
        {
            this.server = server;
            PlayerPrefs.Path = prefs;
            PlayerPrefs.Reload();
            Host = new Host { Echo = false };
            Host.PointAt("127.0.0.1", server.Port.ToString(), "http");
            if (start) { Host.Start(); Expect("Conected !!!"); }
        }

        /// <summary>Closes the player and starts it again, keeping its PlayerPrefs.</summary>
        public Client Restart()
        {
            Host.Execute("quit");
            Host = new Host { Echo = false };
            mark = 0;
            Host.Start();
            return this;
        }

        /// <summary>Runs host commands; what they print is looked for from here on.</summary>
        public Client Do(params string[] commands)
        {
            mark = Host.Lines.Count;
            foreach (string c in commands) Host.Execute(c);
            return this;
        }

        /// <summary>Waits until a line printed since the last Do contains the text.</summary>
        public Client Expect(string text, float seconds = 10)
        {
            Assert.True(Host.WaitFor(text, seconds, mark), "expected \"" + text + "\" in:\n" + string.Join("\n", Host.Lines.Skip(mark).Take(200)));
            return this;
        }

        public bool Printed(string text) { return Host.Lines.Skip(mark).Any(l => l.Contains(text)); }

        public void Dispose()
        {
            Host.Execute("quit");
            Engine.Reset();
            File.Delete(prefs);
        }
    }
}
