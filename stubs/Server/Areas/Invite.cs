// The stand-in server's invites: invite URLs, posters and their image, binding an inviter's code, and the new-player campaign's invitees (data/invite.json) and reward log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>As an invitee of the new-player campaign: when bound, the first order (0 none, 1 paid, 2 done),
        /// the status (0 doing, 1 complete, 2 failed), the reward it will bring and has brought the inviter.</summary>
        public string InvitedOn = Areas.Wallet.Now();
        public int InviteOrder;
        public int InviteStatus;
        public double InviteWillGet = 5;
        public double InviteGot;
        public string InviteRewardOn = "";
    }
}

namespace StandIn.Areas
{
    public static class Invite
    {
        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            JsonObject config = Data.Json("invite-posters.json").AsObject();
            byte[] poster = Convert.FromBase64String(config["PosterPng"].ToString());
            store.Accounts.AddRange(Data.Load<List<Account>>("invite.json"));

            server.Http("cdn.example", "/invite/poster", async ctx =>
            {
                ctx.Response.ContentType = "image/png";
                await ctx.Response.Body.WriteAsync(poster, 0, poster.Length);
            });

            g.OnPlayer("GetWechatBindingUrl", (a, req) => new JsonObject { ["URL"] = Uri.EscapeDataString("https://www.game.example/invite?code=" + a.RefCode) });
            g.OnPlayer("GetActivityUrlOfInvite", (a, req) => new JsonObject { ["URL"] = Uri.EscapeDataString("https://www.game.example/newplayer?code=" + a.RefCode) });
            g.On("GetPosterConfig", (s, req) => new JsonObject { ["Configs"] = config["Posters"].DeepClone() });

            g.OnPlayer("UseRefCode", (a, req) =>
            {
                if (a.RefUID != 0) return Reply.Fail("您已绑定过邀请人");
                Account inviter = store.ByRefCode(Reply.Str(req, "RefCode"));
                if (inviter == null || inviter.Deleted) return Reply.Fail("邀请码不存在");
                if (inviter == a) return Reply.Fail("不能绑定自己的邀请码");
                a.RefUID = inviter.UID;
                a.InvitedOn = Wallet.Now();
                return Reply.Ok("绑定成功");
            });

            g.OnPlayer("GetInviteActivityInfo", (a, req) =>
            {
                List<Account> invited = Invitees(store, a);
                return new JsonObject
                {
                    ["WillGetMoney"] = invited.Where(x => x.InviteStatus == 0).Sum(x => x.InviteWillGet).ToString("0.00"),
                    ["HasGotMoney"] = invited.Sum(x => x.InviteGot).ToString("0.00")
                };
            });

            g.OnPlayer("GetPlayerInviteActivityInfo", (a, req) =>
            {
                int status = Reply.Int(req, "Status");
                return new JsonObject
                {
                    ["Infos"] = Reply.Page(Invitees(store, a).Where(x => status == 3 || x.InviteStatus == status), req, x => new JsonObject
                    {
                        ["UID"] = x.UID, ["NickName"] = x.Nickname, ["HeadImg"] = HeadImg(x),
                        ["TaskStatus1"] = 1, ["TaskStatus2"] = x.InviteOrder,
                        ["TaskStatus3"] = x.InviteStatus == 2 ? 2 : LoginTimes(x) >= 3 ? 1 : 0,
                        ["HasGotMoney"] = x.InviteGot, ["WillGetMoney"] = x.InviteWillGet, ["LoginTimes"] = LoginTimes(x),
                        ["AddTime"] = x.InvitedOn, ["Status"] = x.InviteStatus
                    })
                };
            });

            g.OnPlayer("GetPlayerInviteActivityLog", (a, req) =>
            {
                return new JsonObject
                {
                    ["Logs"] = Reply.Page(Invitees(store, a).Where(x => x.InviteGot != 0).OrderByDescending(x => x.InviteRewardOn), req, x => new JsonObject
                    {
                        ["UID"] = x.UID, ["NickName"] = x.Nickname, ["HeadImg"] = HeadImg(x), ["CreateOn"] = x.InviteRewardOn,
                        ["Description"] = "好友" + x.Nickname + "完成新人任务", ["RewardMoney"] = x.InviteGot
                    })
                };
            });
        }

        /// <summary>The players this player invited, the latest first.</summary>
        static List<Account> Invitees(Store store, Account a) =>
            store.Accounts.Where(x => x.RefUID == a.UID && !x.Deleted).OrderByDescending(x => x.InvitedOn).ToList();

        static string HeadImg(Account a) => a.Avatar == "" ? "https://cdn.example/avatar/default.png" : a.Avatar;

        static int LoginTimes(Account a) => a.Actions.GetValueOrDefault("Login");
    }
}
