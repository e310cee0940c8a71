// Starts the console host: --server HOST --port N --http http|https point the client at a server
// (the PlayerPrefs keys Managers reads), --prefs FILE keeps PlayerPrefs elsewhere, --fb-user ID NAME
// names the local Facebook user. Commands are read from stdin, one a line.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace ConsoleHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null, port = null, protocol = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server": server = args[++i]; break;
                    case "--port": port = args[++i]; break;
                    case "--http": protocol = args[++i]; break;
                    case "--prefs": PlayerPrefs.Path = args[++i]; break;
                    case "--fb-user": Facebook.Unity.FB.LocalUserId = args[++i]; if (i + 1 < args.Length) Facebook.Unity.FB.LocalUserName = args[++i]; break;
                }
            }
            Host host = new Host();
            Host.PointAt(server, port, protocol);
            ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
            bool closed = false;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
                closed = true;
            }) { IsBackground = true };
            reader.Start();
            host.Start();
            while (!host.Quit)
            {
                if (commands.TryDequeue(out string command)) host.Execute(command);
                else if (closed) break;
                else host.Frame();
            }
            Engine.Quit();
            return 0;
        }
    }
}
