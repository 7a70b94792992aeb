// A plain stand-in for the game's servers on 127.0.0.1: the game server's WebSocket, and the outside web APIs and image hosts over HTTP.
// Every outside host reaches it through the hosts file; an HTTP request is routed by its Host header and path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StandIn
{
    public delegate Task HttpHandler(HttpContext context);

    public sealed class StandInServer
    {
        readonly WebApplication app;
        readonly List<(string host, string path, HttpHandler handler)> routes = new List<(string, string, HttpHandler)>();

        public GameServer Game { get; }
        public int Port { get; }

        StandInServer(int port, Action<string> log)
        {
            Port = port;
            Game = new GameServer(log);
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new[] { "--hostBuilder:reloadConfigOnChange=false" } });
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.Logging.ClearProviders();
            app = builder.Build();
            app.UseWebSockets();
            app.Run(Dispatch);
            AreaRegistry.Register(this);
        }

        public static StandInServer Start(int port, Action<string> log)
        {
            StandInServer s = new StandInServer(port, log);
            s.app.StartAsync().GetAwaiter().GetResult();
            return s;
        }

        public void Stop() => app.StopAsync().GetAwaiter().GetResult();

        /// <summary>Returns when the server has stopped (Ctrl-C or SIGTERM stop it).</summary>
        public void WaitForShutdown() => app.WaitForShutdown();

        /// <summary>An HTTP route: host (null for any) and a path prefix.</summary>
        public void Http(string host, string pathPrefix, HttpHandler handler) => routes.Add((host, pathPrefix, handler));

        async Task Dispatch(HttpContext ctx)
        {
            if (ctx.WebSockets.IsWebSocketRequest)
            {
                await Game.Accept(await ctx.WebSockets.AcceptWebSocketAsync());
                return;
            }
            string host = ctx.Request.Host.Host;
            string path = ctx.Request.Path.Value ?? "/";
            foreach (var r in routes.Where(r => (r.host == null || r.host == host) && path.StartsWith(r.path)).OrderByDescending(r => r.host != null).ThenByDescending(r => r.path.Length))
            {
                await r.handler(ctx);
                return;
            }
            if (Placeholder.IsImagePath(path + ctx.Request.QueryString))
            {
                await Placeholder.Write(ctx);
                return;
            }
            Game.Log("[server] no route for http://" + host + path);
            ctx.Response.StatusCode = 404;
        }
    }
}
