// The game server's side of the phone's outside calls: the ad network's rewarded-video callback and Taobao's sign-in callback (redirect_uri).
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn.Areas
{
    public static class PhoneSide
    {
        /// <summary>The reward name each ad slot carries ("t" + name on the test server) → the IntParm the game handles.</summary>
        static readonly Dictionary<string, int> adParms = new Dictionary<string, int>
        {
            ["食物"] = 0, ["幸运轮盘"] = 1, ["驯养"] = 2, ["转盘翻5倍"] = 3, ["山海知识"] = 4, ["能量偷取"] = 5, ["日常任务"] = 6
        };

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;

            server.Http("app.release.game.example", "/adReward", async ctx =>
            {
                string name = ctx.Request.Query["name"].ToString();
                if (name.StartsWith("t")) name = name.Substring(1);
                int.TryParse(ctx.Request.Query["uid"], out int uid);
                lock (g.Lock)
                {
                    Account a = g.Store.ByUid(uid);
                    if (a != null && adParms.TryGetValue(name, out int intParm))
                    {
                        g.RaiseAdWatched(a, intParm);
                        g.Push(a, "ServerPushWatchTheAds", new JsonObject { ["IntParm"] = intParm });
                    }
                }
                await ctx.Response.WriteAsync("ok");
            });

            HttpHandler taobao = async ctx =>
            {
                int.TryParse(ctx.Request.Query["state"], out int uid);
                lock (g.Lock)
                {
                    Account a = g.Store.ByUid(uid);
                    if (a != null && ctx.Request.Query["code"].ToString() != "")
                    {
                        // The code is never sent to Taobao here, so no relation id is asked for;
                        // one is made from the uid instead, where Taobao's publisher API would
                        // issue it.
                        a.RelationID = 2700000000L + uid;
                        g.Push(a, "PushTaoBaoSaveInfo", Reply.Ok("淘宝授权成功"));
                    }
                }
                await ctx.Response.WriteAsync("ok");
            };
            server.Http("release.shsj.example", "/webTaoBaoCallBack", taobao);
            server.Http("debug.shsj.example", "/webTaoBaoCallBack", taobao);
        }
    }
}
