// Replacement for BestHTTP's Socket.IO client, over the NuGet package SocketIOClient (WebSocket
// transport, path /api-gateway/). Events from the socket threads are handed to the engine
// stand-in's frame loop, so handlers run on the main thread as they do in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using UnityEngine;

namespace BestHTTP { }

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes { Polling, WebSocket }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
    public enum SocketIOEventTypes { Unknown = -1, Connect = 0, Disconnect = 1, Event = 2, Ack = 3, Error = 4 }
}

namespace BestHTTP.SocketIO
{
    public class SocketOptions
    {
        public TransportTypes ConnectWith = TransportTypes.WebSocket;
        public bool AutoConnect = true;
    }

    /// <summary>An event as received: ToString() gives ["event", payload...] as JSON.</summary>
    public class Packet
    {
        readonly string json;
        public string EventName { get; private set; }
        public Packet(string eventName, string json) { EventName = eventName; this.json = json; }
        public override string ToString() { return json; }
    }

    public class SocketManager
    {
        public enum States { Initial, Opening, Open, Paused, Reconnecting, Closed }

        readonly SocketIOClient.SocketIO client;
        public States State { get; private set; }
        public Socket Socket { get; private set; }
        public Uri Uri { get; private set; }

        /// <summary>
        /// The options are ignored, and nothing connects until Open is called, unlike BestHTTP,
        /// whose SocketManager opens at once when AutoConnect is true, as it is by default.
        /// </summary>
        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri = uri;
            Socket = new Socket(this);
            client = new SocketIOClient.SocketIO(new Uri(uri.GetLeftPart(UriPartial.Authority)), new SocketIOClient.SocketIOOptions
            {
                Path = uri.AbsolutePath,
                Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
                ConnectionTimeout = TimeSpan.FromSeconds(5),
                ReconnectionDelay = 500,
                ReconnectionDelayMax = 2000,
            });
            client.OnConnected += (s, e) => Post(() => { State = States.Open; Socket.Raise("connect", new Packet("connect", "[\"connect\"]")); });
            client.OnDisconnected += (s, reason) => Post(() => { State = States.Reconnecting; Socket.Raise("disconnect", new Packet("disconnect", JsonSerializer.Serialize(new object[] { "disconnect", reason }))); });
            client.OnError += (s, message) => Post(() => Socket.Raise("error", new Packet("error", JsonSerializer.Serialize(new object[] { "error", message }))));
            client.OnAny((name, response) =>
            {
                var parts = new List<string> { JsonSerializer.Serialize(name) };
                for (int i = 0; i < response.Count; i++) parts.Add(response.GetValue(i).GetRawText());
                string json = "[" + string.Join(",", parts) + "]";
                Post(() => Socket.Raise(name, new Packet(name, json)));
            });
        }

        void Post(Action a) { Engine.Post(() => { if (State != States.Closed) a(); }); }

        public void Open()
        {
            State = States.Opening;
            Task.Run(async () =>
            {
                try { await client.ConnectAsync(); }
                catch (Exception e) { Post(() => Socket.Raise("error", new Packet("error", JsonSerializer.Serialize(new object[] { "error", e.Message })))); }
            });
        }

        public void Close()
        {
            State = States.Closed;
            Task.Run(async () => { try { await client.DisconnectAsync(); client.Dispose(); } catch (Exception) { } });
        }

        /// <summary>Emits are sent one after another, in the order the client made them, as one socket does.</summary>
        Task sending = Task.CompletedTask;

        internal void Emit(string eventName, object[] args)
        {
            if (State != States.Open) return;
            sending = sending.ContinueWith(async _ => { try { await client.EmitAsync(eventName, args); } catch (Exception) { } }).Unwrap();
        }
    }

    public class Socket
    {
        readonly SocketManager manager;
        readonly Dictionary<string, List<(SocketIOCallback callback, bool once)>> handlers = new Dictionary<string, List<(SocketIOCallback, bool)>>();

        internal Socket(SocketManager manager) { this.manager = manager; }
        public SocketManager Manager { get { return manager; } }

        static string Name(SocketIOEventTypes type) { return type.ToString().ToLowerInvariant(); }

        public void On(string eventName, SocketIOCallback callback) { Add(eventName, callback, false); }
        public void On(SocketIOEventTypes type, SocketIOCallback callback) { Add(Name(type), callback, false); }
        public void Once(string eventName, SocketIOCallback callback) { Add(eventName, callback, true); }
        public void Off(string eventName) { handlers.Remove(eventName); }
        public void Off(string eventName, SocketIOCallback callback)
        {
            if (handlers.TryGetValue(eventName, out var list)) list.RemoveAll(h => h.callback == callback);
        }
        void Add(string eventName, SocketIOCallback callback, bool once)
        {
            if (!handlers.TryGetValue(eventName, out var list)) handlers[eventName] = list = new List<(SocketIOCallback, bool)>();
            list.Add((callback, once));
        }

        internal void Raise(string eventName, Packet packet)
        {
            if (!handlers.TryGetValue(eventName, out var list)) return;
            foreach (var h in list.ToList())
            {
                if (h.once) list.Remove(h);
                Engine.Safe(() => h.callback(this, packet));
            }
        }

        public Socket Emit(string eventName, params object[] args) { manager.Emit(eventName, args); return this; }
        public void Disconnect() { manager.Close(); }
    }
}
