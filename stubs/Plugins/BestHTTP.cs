// Stand-in for BestHTTP's WebSocket: a real client over System.Net.WebSockets, to the address the hosts file gives;
// its OnOpen/OnMessage/OnError/OnClosed delegates are raised on the main thread during frames, as BestHTTP does.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using UnityEngine;

namespace BestHTTP.Authentication
{
    public class Credentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }

        public Credentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}

namespace BestHTTP
{
    public class HTTPProxy
    {
        public Uri Address { get; set; }
        public Credentials Credentials { get; set; }
        public bool IsTransparent { get; set; }

        public HTTPProxy(Uri address, Credentials credentials, bool isTransparent)
        {
            Address = address;
            Credentials = credentials;
            IsTransparent = isTransparent;
        }
    }

    public static class HTTPManager
    {
        public static HTTPProxy Proxy { get; set; }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
    }

    public class HTTPRequest
    {
        public Uri Uri { get; internal set; }
        public HTTPProxy Proxy { get; set; }
        /// <summary>
        /// Response is never assigned, so it stays null even after errors in this stub; BestHTTP
        /// fills InternalRequest.Response from the upgrade reply.
        /// </summary>
        public HTTPResponse Response { get; internal set; }
    }
}

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    public class WebSocket
    {
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly object sendOrder = new object();
        Task sends = Task.CompletedTask;
        bool closing;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketClosedDelegate OnClosed;

        public bool StartPingThread { get; set; }
        public int PingFrequency { get; set; } = 1000;
        public HTTPRequest InternalRequest { get; }

        public WebSocket(Uri uri)
        {
            InternalRequest = new HTTPRequest { Uri = uri };
        }

        public bool IsOpen => socket.State == WebSocketState.Open && !closing;

        public void Open()
        {
            if (StartPingThread) socket.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(PingFrequency);
            Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                // HTTPManager.Proxy is never read on this path, so in this stub no proxy is used,
                // unlike BestHTTP, which connects through the configured proxy.
                Uri target = Hosts.Rewrite(InternalRequest.Uri, out string host);
                await socket.ConnectAsync(target, CancellationToken.None);
            }
            catch (Exception e)
            {
                Engine.Post(() => OnError?.Invoke(this, e));
                return;
            }
            Engine.Post(() => OnOpen?.Invoke(this));
            byte[] buffer = new byte[64 * 1024];
            StringBuilder text = new StringBuilder();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == WebSocketState.CloseReceived)
                        {
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        }
                        ushort code = (ushort)(r.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = r.CloseStatusDescription ?? "";
                        Engine.Post(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    // Binary frames are decoded as UTF-8 and delivered through OnMessage in this
                    // stub; BestHTTP raises a separate OnBinary event for them.
                    text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                    if (!r.EndOfMessage) continue;
                    string message = text.ToString();
                    text.Clear();
                    Engine.Post(() => OnMessage?.Invoke(this, message));
                }
            }
            catch (Exception e)
            {
                if (closing) Engine.Post(() => OnClosed?.Invoke(this, 1000, "Bye!"));
                else Engine.Post(() => OnError?.Invoke(this, e));
            }
        }

        public void Send(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message);
            // each send waits for the one before it: the socket keeps the order of sends
            lock (sendOrder) sends = sends.ContinueWith(_ => SendNow(data)).Unwrap();
        }

        async Task SendNow(byte[] data)
        {
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            if (closing) return;
            closing = true;
            Task.Run(async () =>
            {
                try
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None);
                }
                catch (Exception)
                {
                }
            });
        }
    }
}

