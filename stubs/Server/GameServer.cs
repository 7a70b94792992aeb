// The game server's stand-in: a WebSocket endpoint that answers each request by MessageName from the state in Store,
// with every frame carrying Whom (JSON string) and Result (JSON bool), and pushes sent to a player's connections.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    public delegate JsonObject Handler(Session session, JsonObject request);

    public sealed class GameServer
    {
        readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();
        readonly List<Session> sessions = new List<Session>();

        /// <summary>One request at a time: handlers, pushes and timers change state under this lock.</summary>
        public readonly object Lock = new object();
        public readonly Store Store = new Store();
        public readonly Action<string> Log;

        /// <summary>Raised (under Lock) when the ad network reports that a player watched a rewarded video, with its IntParm.</summary>
        public event Action<Account, int> AdWatched;

        public void RaiseAdWatched(Account account, int intParm) => AdWatched?.Invoke(account, intParm);

        /// <summary>Raised (under Lock) when a player's action is counted, with its name.</summary>
        public event Action<Account, string> Counted;

        /// <summary>Counts a player's action (what tasks count).</summary>
        public void Did(Account account, string action)
        {
            account.Did(action);
            Counted?.Invoke(account, action);
        }

        public GameServer(Action<string> log)
        {
            Log = log ?? (s => { });
        }

        public void On(string messageName, Handler handler) => handlers[messageName] = handler;

        /// <summary>A handler for a logged-in player.</summary>
        public void OnPlayer(string messageName, Func<Account, JsonObject, JsonObject> handler) =>
            On(messageName, (s, req) => s.Account == null ? Reply.Fail("请先登录") : handler(s.Account, req));

        public async Task Accept(WebSocket ws)
        {
            Session session = new Session(this, ws);
            lock (Lock) sessions.Add(session);
            byte[] buffer = new byte[64 * 1024];
            StringBuilder text = new StringBuilder();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                    if (!r.EndOfMessage) continue;
                    string message = text.ToString();
                    text.Clear();
                    Handle(session, message);
                }
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                lock (Lock)
                {
                    sessions.Remove(session);
                    session.Closed = true;
                }
            }
        }

        void Handle(Session session, string message)
        {
            JsonObject request;
            try
            {
                request = JsonNode.Parse(message) as JsonObject;
            }
            catch (Exception)
            {
                Log("[server] not JSON: " + message);
                return;
            }
            string name = request?["MessageName"]?.GetValue<string>();
            if (name == null) return;
            lock (Lock)
            {
                if (!handlers.TryGetValue(name, out Handler handler))
                {
                    Log("[server] unhandled " + name);
                    return;
                }
                JsonObject reply;
                try
                {
                    reply = handler(session, request);
                }
                catch (Exception e)
                {
                    Log("[server] " + name + " failed: " + e.Message);
                    reply = Reply.Fail("系统繁忙，请重试");
                }
                if (session.Account != null && (reply == null || reply["Result"]?.GetValue<bool>() != false)) Did(session.Account, name);
                if (reply != null) session.Send(name, reply);
            }
        }

        /// <summary>The connections where a player is logged in.</summary>
        public List<Session> SessionsOf(Account account)
        {
            lock (Lock) return sessions.FindAll(s => s.Account == account && !s.Closed);
        }

        /// <summary>A push to every connection of a player; a push carries Result true.</summary>
        public void Push(Account account, string whom, JsonObject body)
        {
            foreach (Session s in SessionsOf(account)) s.Send(whom, body.DeepClone().AsObject());
        }

        /// <summary>A push to every logged-in player.</summary>
        public void PushAll(string whom, JsonObject body)
        {
            List<Session> all;
            lock (Lock) all = sessions.FindAll(s => s.Account != null && !s.Closed);
            foreach (Session s in all) s.Send(whom, body.DeepClone().AsObject());
        }
    }

    public sealed class Session
    {
        readonly GameServer server;
        readonly WebSocket socket;
        readonly object sendLock = new object();

        public Account Account;
        public bool Closed;

        internal Session(GameServer server, WebSocket socket)
        {
            this.server = server;
            this.socket = socket;
        }

        public void Send(string whom, JsonObject body)
        {
            body["Whom"] = whom;
            if (!body.ContainsKey("Result")) body["Result"] = true;
            if (!body.ContainsKey("Description")) body["Description"] = "";
            byte[] data = Encoding.UTF8.GetBytes(body.ToJsonString());
            lock (sendLock)
            {
                if (Closed || socket.State != WebSocketState.Open) return;
                try
                {
                    socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
                }
                catch (Exception)
                {
                    Closed = true;
                }
            }
        }

        /// <summary>Drops the connection, as the server does to a device whose account logged in elsewhere.</summary>
        public void Close()
        {
            Closed = true;
            try
            {
                socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
            }
            catch (Exception)
            {
            }
        }
    }

    public static class Reply
    {
        public static JsonObject Ok() => new JsonObject { ["Result"] = true };
        public static JsonObject Ok(string description) => new JsonObject { ["Result"] = true, ["Description"] = description };
        public static JsonObject Fail(string description) => new JsonObject { ["Result"] = false, ["Description"] = description };

        public static int Int(JsonObject req, string key) => req[key] == null ? 0 : int.Parse(req[key].ToString());
        public static long Long(JsonObject req, string key) => req[key] == null ? 0 : long.Parse(req[key].ToString());
        public static string Str(JsonObject req, string key) => req[key]?.ToString();

        /// <summary>The page a list request asks for: from its Offset, Count items (20 when it asks no Count).</summary>
        public static IEnumerable<T> Page<T>(IEnumerable<T> items, JsonObject req) => items.Skip(Int(req, "Offset")).Take(req["Count"] == null ? 20 : Int(req, "Count"));

        /// <summary>That page, an item a row.</summary>
        public static JsonArray Page<T>(IEnumerable<T> items, JsonObject req, Func<T, JsonNode> row) => new JsonArray(Page(items, req).Select(row).ToArray());

        /// <summary>That page of a ranking, a row with its rank (from 1 at the top of the list).</summary>
        public static JsonArray Page<T>(IEnumerable<T> items, JsonObject req, Func<T, int, JsonNode> row) =>
            new JsonArray(Page(items, req).Select((x, i) => row(x, Int(req, "Offset") + i + 1)).ToArray());
    }
}
