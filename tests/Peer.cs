using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>A second player: the test's own socket client, signed in with a nickname.</summary>
    public sealed class Peer : IDisposable
    {
        readonly SocketIOClient.SocketIO io;
        readonly List<(string name, JsonElement data)> events = new List<(string, JsonElement)>();
        int seen;
        public string Nickname { get; }

        public Peer(ServerFixture server)
        {
            Nickname = "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
            io = new SocketIOClient.SocketIO(new Uri("http://127.0.0.1:" + server.Port), new SocketIOClient.SocketIOOptions
            {
                Path = "/api-gateway/", Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
            });
            io.OnAny((name, r) => { lock (events) events.Add((name, r.GetValue(0))); });
            io.ConnectAsync().Wait(TimeSpan.FromSeconds(10));
            // ConnectAsync can end before the Socket.IO handshake; an emit before Connected is dropped.
            if (!SpinWait.SpinUntil(() => io.Connected, TimeSpan.FromSeconds(10)))
                throw new Xunit.Sdk.XunitException("peer socket did not connect to port " + server.Port);
            Call("register", new { userName = Nickname, password = "secret1", type = "ACCOUNT" });
            Call("login", new { userName = Nickname, password = "secret1", type = "ACCOUNT" });
            Call("register_nickname", new { nickname = Nickname });
        }

        /// <summary>Sends an event and returns its reply (the next event of that name, or of reply).</summary>
        public JsonElement Call(string e, object data, string reply = null)
        {
            io.EmitAsync(e, data).Wait();
            return Next(reply ?? e);
        }

        public void Send(string e, object data) { io.EmitAsync(e, data).Wait(); }

        /// <summary>The next event of that name not taken yet.</summary>
        public JsonElement Next(string name, float seconds = 10)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                lock (events)
                {
                    int i = events.FindIndex(seen, x => x.name == name);
                    if (i >= 0) { seen = i + 1; return events[i].data; }
                }
                Thread.Sleep(20);
            }
            throw new Xunit.Sdk.XunitException("no " + name + " event; got " + string.Join(", ", events.Skip(seen).Select(x => x.name)));
        }

        public void Dispose() { io.DisconnectAsync().Wait(); io.Dispose(); }
    }
}
