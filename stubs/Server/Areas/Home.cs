// The stand-in server's home area: tiles, banners and pop-ups, grade and points, first actions and guidance, notices, mail, service chat, "me" earnings, phone and WeChat binding, the marquee.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>The home area's part of the account (seeded from home.json's Accounts by UID).</summary>
        public HomeState Home = new HomeState();
    }

    public sealed partial class Store
    {
        /// <summary>home.json: the UI lists, grades, notices, help videos, mail and broadcast texts.</summary>
        public readonly JsonObject HomeData = Data.Json("home.json").AsObject();
        public Timer HomeBroadcasts;
    }

    public sealed class HomeState
    {
        /// <summary>SetPlayerFirstAction keys done ("login", "talvetroscene", ...), lower case.</summary>
        public List<string> FirstActions = new List<string>();
        public List<HomeMail> Mails = new List<HomeMail>();
        public List<HomeChat> Chats = new List<HomeChat>();
        public List<HomeIntegral> IntegralLogs = new List<HomeIntegral>();
        public bool DividendComputed;
        public string EarningsYesterday = "0.00", EarningsTotal = "0.00", DividendPoint = "0";

        public int Integral => IntegralLogs.Sum(l => l.Integral);
    }

    public sealed class HomeMail
    {
        public int ID;
        public int FUID;
        public string Time = "";
        public bool Unread = true;
        public string Message = "";
        public int GoodsID;
        public int Amount;
    }

    public sealed class HomeChat
    {
        public int MID;
        public string Time = "";
        public string Content = "";
        public string Direction = "S";
    }

    public sealed class HomeIntegral
    {
        public int Integral;
        public string Description = "";
        public long CreateTime;
    }
}

namespace StandIn.Areas
{
    public static class Home
    {
        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            JsonObject data = store.HomeData;
            foreach (var seed in data["Accounts"].AsObject())
            {
                Account a = store.ByUid(int.Parse(seed.Key));
                if (a != null) a.Home = seed.Value.Deserialize<HomeState>(Data.Options);
            }

            Handler ui(string list) => (s, req) => new JsonObject { ["Infos"] = UiList(data, list) };
            g.On("GetShoppingWindowInfoToClient", ui("Shopping"));
            g.On("GetWindowInfoToClient", ui("Window"));
            g.On("GetMainWindowInfoToClient", ui("MainWindow"));
            g.On("GetActivityUIInfoToClient", ui("Activity"));
            g.On("GetUIInfoToClient", ui("UIInfo"));
            g.On("GetNotices", (s, req) => new JsonObject { ["Notices"] = data["Notices"].DeepClone() });
            g.On("GetHelperConfig", (s, req) => new JsonObject
            {
                ["Configs"] = new JsonArray(data["Helpers"].AsArray().Where(h => (int)h["Type"] == Reply.Int(req, "Type"))
                    .Select(h => (JsonNode)new JsonObject { ["ID"] = (int)h["ID"], ["Title"] = (string)h["Title"], ["ThumbUrl"] = (string)h["ThumbUrl"], ["VideoUrl"] = (string)h["VideoUrl"] }).ToArray())
            });

            g.OnPlayer("GetGradeRightsInfo", (a, req) =>
            {
                JsonArray grades = data["Grades"].AsArray();
                int integral = a.Home.Integral;
                int i = grades.Count(gr => (int)gr["NeedIntegral"] <= integral) - 1;
                JsonNode now = grades[Math.Max(i, 0)], next = grades[Math.Min(i + 1, grades.Count - 1)];
                return new JsonObject
                {
                    ["Grade"] = (int)now["Grade"], ["Title"] = (string)now["Title"], ["Integral"] = integral,
                    ["NextTitle"] = (string)next["Title"], ["NextIntegral"] = (int)next["NeedIntegral"],
                    ["CommissionSelf"] = (double)now["CommissionSelf"], ["NextCommissionSelf"] = (double)next["CommissionSelf"]
                };
            });
            g.OnPlayer("GetIntegralLog", (a, req) => new JsonObject { ["Logs"] = Reply.Page(a.Home.IntegralLogs.AsEnumerable().Reverse(), req, i => Data.ToNode(i)) });

            g.OnPlayer("GetPlayerFirstActionInfo", (a, req) =>
            {
                List<string> done = a.Home.FirstActions;
                return new JsonObject
                {
                    ["Info"] = new JsonObject
                    {
                        ["Login"] = done.Contains("login") ? 1 : 0, ["TalveTroScene"] = done.Contains("talvetroscene") ? 1 : 0,
                        ["LuckyWheel"] = done.Contains("luckywheel") ? 1 : 0
                    }
                };
            });
            g.On("SetPlayerFirstAction", (s, req) =>
            {
                string key = (Reply.Str(req, "Key") ?? "").ToLowerInvariant();
                if (s.Account == null || key == "") return Reply.Fail("参数错误");
                if (!s.Account.Home.FirstActions.Contains(key)) s.Account.Home.FirstActions.Add(key);
                return null;
            });
            g.OnPlayer("GetGuidanceInfo", (a, req) =>
            {
                return new JsonObject
                {
                    ["Info"] = new JsonObject
                    {
                        ["IsFirstCatch"] = a.IsNew, ["IsFirstEnterScene"] = !a.Home.FirstActions.Contains("talvetroscene"),
                        ["IsFirstGetFood"] = !a.Actions.ContainsKey("BuyGoods") && !a.Actions.ContainsKey("GetLocationItem"),
                        ["IsFirstFeed"] = !a.Actions.ContainsKey("ConsumeGoods")
                    }
                };
            });

            // The "me" page's earnings are the orders centre's (ShopOrders.EarningsOf); its total is the guide's.
            g.OnPlayer("GetPersonalCenterInfo", (a, req) =>
            {
                ShopOrders.Earnings e = ShopOrders.EarningsOf(store, a);
                return new JsonObject
                {
                    ["RemainingMoney"] = a.Money, ["TodayWillGetMoney"] = e.Today, ["ThisMonthWillGetMoney"] = e.ThisMonth,
                    ["TotalWillGetMoney"] = e.Total, ["TotalPlatformMoney"] = e.Platform, ["ClearedRewardMoney"] = e.Cleared,
                    ["UnClearedRewardMoney"] = e.UnCleared, ["ShoppingGuideTotalWillGetMoney"] = e.Total
                };
            });
            g.OnPlayer("GetDividend", (a, req) =>
            {
                HomeState h = a.Home;
                return new JsonObject
                {
                    ["IsComputed"] = h.DividendComputed, ["MyEarnings_Yesterday"] = h.EarningsYesterday,
                    ["MyEarnings_Total"] = h.EarningsTotal, ["MyDividendPoint"] = h.DividendPoint
                };
            });

            g.OnPlayer("GetMails", (a, req) => new JsonObject { ["Mails"] = Reply.Page(a.Home.Mails.AsEnumerable().Reverse(), req, i => Data.ToNode(i)) });
            g.On("ReadMail", (s, req) =>
            {
                HomeMail m = s.Account?.Home.Mails.Find(x => x.ID == Reply.Int(req, "ID"));
                if (m == null) return Reply.Fail("邮件不存在");
                if (!m.Unread) return Reply.Ok();
                m.Unread = false;
                if (m.GoodsID == 0 || m.Amount <= 0) return Reply.Ok();
                s.Account.AddGoods(m.GoodsID, m.Amount);
                return Reply.Ok("获得" + (store.GoodsConfigOf(m.GoodsID)?["Name"]?.ToString() ?? "物品") + "×" + m.Amount);
            });

            g.OnPlayer("GetChatsHistory", (a, req) =>
            {
                // The service's greeting opens every player's chat.
                HomeChat greeting = new HomeChat { Time = (string)data["ChatGreeting"]["Time"], Content = (string)data["ChatGreeting"]["Content"], Direction = "R" };
                return new JsonObject { ["Chats"] = Reply.Page(a.Home.Chats.AsEnumerable().Reverse().Append(greeting), req, i => Data.ToNode(i)) };
            });
            g.On("SendChatsMessage", (s, req) =>
            {
                string content = (Reply.Str(req, "Content") ?? "").Trim();
                if (s.Account == null || content == "") return Reply.Fail("消息不能为空");
                List<HomeChat> chats = s.Account.Home.Chats;
                chats.Add(new HomeChat { MID = chats.Count + 1, Time = Wallet.Now(), Content = content, Direction = "S" });
                return Reply.Ok();
            });

            g.OnPlayer("BindingPhone", (a, req) =>
            {
                string phone = Reply.Str(req, "PhoneNumber") ?? "";
                if (a.PhoneNumber.Length >= 11) return Reply.Fail("已绑定手机号");
                if (phone.Length < 11) return Reply.Fail("请输入正确的手机号");
                if (store.ByPhone(phone) is Account other && !other.Deleted) return Reply.Fail("该手机号已被绑定");
                if (!Login.CodeMatches(store, phone, Reply.Str(req, "VerifyCode"))) return Reply.Fail("验证码错误");
                a.PhoneNumber = phone;
                JsonNode gift = data["BindPhoneMail"];
                SendMail(g, a, (string)gift["Message"], (int)gift["GoodsID"], (int)gift["Amount"]);
                return Reply.Ok("绑定成功");
            });
            g.OnPlayer("SetWechatAccount", (a, req) =>
            {
                string wechat = Reply.Str(req, "WechatAccount") ?? "";
                if (wechat.Length < 6) return Reply.Fail("请输入正确的微信号");
                a.Wechat = wechat;
                return Reply.Ok("设置成功");
            });

            store.HomeBroadcasts = Broadcasts(g);
        }

        /// <summary>The marquee: home.json's Broadcasts texts go to every logged-in player in turn, one each EverySeconds
        /// (the timer holds the server weakly, so it ends with it).</summary>
        static Timer Broadcasts(GameServer server)
        {
            WeakReference<GameServer> weak = new WeakReference<GameServer>(server);
            int next = 0;
            DateTime last = DateTime.Now;
            return new Timer(_ =>
            {
                if (!weak.TryGetTarget(out GameServer g)) return;
                lock (g.Lock)
                {
                    JsonNode b = g.Store.HomeData["Broadcasts"];
                    if (DateTime.Now - last < TimeSpan.FromSeconds(double.Parse(b["EverySeconds"].ToString()))) return;
                    last = DateTime.Now;
                    JsonArray texts = b["Texts"].AsArray();
                    if (texts.Count > 0) g.PushAll("BroadcastPush", Reply.Ok((string)texts[next++ % texts.Count]));
                }
            }, null, 1000, 1000);
        }

        /// <summary>A new mail in a player's box, announced to the player's connections with ServerPushMessage{Type:"NewMail"}.</summary>
        public static void SendMail(GameServer g, Account a, string message, int goodsId = 0, int amount = 0)
        {
            List<HomeMail> mails = a.Home.Mails;
            mails.Add(new HomeMail { ID = mails.Count == 0 ? 1 : mails.Max(m => m.ID) + 1, Time = Wallet.Now(), Message = message, GoodsID = goodsId, Amount = amount });
            g.Push(a, "ServerPushMessage", new JsonObject { ["Type"] = "NewMail" });
        }

        static JsonArray UiList(JsonObject data, string list) => new JsonArray(data["UI"].AsArray()
            .Where(e => (string)e["List"] == list)
            .Select(e => (JsonNode)new JsonObject
            {
                ["ID"] = (int)e["ID"], ["UIType"] = (int?)e["UIType"] ?? 1, ["Title"] = (string)e["Title"],
                ["OpenTarget"] = (string)e["OpenTarget"] ?? (string)e["Title"],
                ["PictureUrl"] = "https://assets.example/ui/" + (int)e["ID"] + ".png",
                ["PlatFormID"] = (int?)e["PlatFormID"] ?? 0, ["ChildID"] = (int?)e["ChildID"] ?? 0
            }).ToArray());
    }
}
