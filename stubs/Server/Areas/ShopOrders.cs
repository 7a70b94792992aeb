// The stand-in server's shopping-guide orders and earnings (GetMy*/GetMySon*/GetMyGrandSon* orders, reward and settlement info), from data/shop-orders.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Store
    {
        /// <summary>The shop unions' order feed: every player's shopping-guide orders.</summary>
        public readonly List<ShopOrder> ShopOrders = new List<ShopOrder>();
        /// <summary>Invite rewards and platform earnings (task rewards, dividends, store exchange, other) by player.</summary>
        public readonly List<ShopReward> ShopRewards = new List<ShopReward>();
        /// <summary>The player's share of an order's commission by generation: own, son's, grandson's.</summary>
        public decimal[] ShopShares = new decimal[3];
    }

    public sealed class ShopOrder
    {
        /// <summary>The buyer.</summary>
        public int UID;
        /// <summary>"jd", "pdd" or "tb"; Goods is a catalogue id of that shop.</summary>
        public string Shop = "jd";
        public long Goods;
        public int Num = 1;
        /// <summary>"paid", "completed", "settled" or "invalid".</summary>
        public string Status = "paid";
        public bool Free;
        public string OrderID = "";
        public DateTime Time;
    }

    public sealed class ShopReward
    {
        public int UID;
        /// <summary>"Invite", "Task", "Dividend", "Store" or "Other".</summary>
        public string Kind = "";
        public decimal Money;
        public DateTime Time;
    }
}

namespace StandIn.Areas
{
    /// <summary>Orders of catalogue goods and reward records; the player earns a share of each order's commission: of the own orders,
    /// of the tribe members' (sons') and of their members' (grandsons').</summary>
    public static class ShopOrders
    {
        public sealed class Seed
        {
            public Dictionary<string, decimal> Shares = new Dictionary<string, decimal>();
            public List<SeedOrder> Orders = new List<SeedOrder>();
            public List<SeedReward> Rewards = new List<SeedReward>();
        }

        public sealed class SeedOrder
        {
            public int UID;
            public string Shop = "jd", Status = "paid";
            public long Goods;
            public int Num = 1, DaysAgo;
            public bool Free;
        }

        public sealed class SeedReward
        {
            public int UID, DaysAgo;
            public string Kind = "";
            public decimal Money;
        }

        /// <summary>One order as a player sees it: the buyer, the player's generation above the buyer (0 own, 1 son, 2 grandson) and the player's earning.</summary>
        sealed class View
        {
            public ShopOrder Order;
            public Account Buyer;
            public int Generation;
            public decimal Amount, Earning;
        }

        static readonly string[] statuses = { "invalid", "paid", "completed", "settled" };

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            Seed seed = Data.Load<Seed>("shop-orders.json");
            int n = 0;
            foreach (SeedOrder o in seed.Orders)
            {
                n++;
                DateTime time = DateTime.Today.AddDays(-o.DaysAgo).AddMinutes(n * 37 % 480);
                string id = o.Shop == "jd" ? (230500000000L + n * 7919).ToString() : o.Shop == "pdd" ? time.ToString("yyMMdd") + "-" + (386000000000L + n * 131) : (1680000000000000000L + n * 104729).ToString();
                store.ShopOrders.Add(new ShopOrder { UID = o.UID, Shop = o.Shop, Goods = o.Goods, Num = o.Num, Status = o.Status, Free = o.Free, OrderID = id, Time = time });
            }
            foreach (SeedReward r in seed.Rewards)
                store.ShopRewards.Add(new ShopReward { UID = r.UID, Kind = r.Kind, Money = r.Money, Time = DateTime.Today.AddDays(-r.DaysAgo).AddHours(9) });
            store.ShopShares = new[] { seed.Shares.GetValueOrDefault("Self"), seed.Shares.GetValueOrDefault("Son"), seed.Shares.GetValueOrDefault("Grandson") };

            void orders(string name, string shop, int generation)
            {
                g.OnPlayer(name, (a, req) =>
                {
                    int status = Reply.Int(req, "Status");
                    IEnumerable<View> list = Views(store, a, generation, shop).Where(v => status == (shop == "jd" ? 0 : -2) || StatusCode(v.Order) == status);
                    return new JsonObject { ["Infos"] = Reply.Page(list, req, Row) };
                });
            }
            string[] gens = { "GetMy", "GetMySon", "GetMyGrandSon" };
            for (int gen = 0; gen < 3; gen++)
            {
                orders(gens[gen] + "Orders", "jd", gen);
                orders(gens[gen] + "PDDOrders", "pdd", gen);
                orders(gens[gen] + "TBOrders", "tb", gen);
            }

            g.OnPlayer("GetRewardInfo", (a, req) =>
            {
                Earnings e = EarningsOf(store, a);
                return new JsonObject
                {
                    ["ClearedRewardMoney"] = Text(e.Cleared), ["UnClearedRewardMoney"] = Text(e.UnCleared),
                    ["TodayEstimateRewardMoney"] = Text(e.Today), ["ThisMonthEstimateRewardMoney"] = Text(e.ThisMonth), ["EstimateRewardMoney"] = e.Total
                };
            });

            g.OnPlayer("GetRewardDetailInfo", (a, req) =>
            {
                Func<DateTime, bool> when = In(Reply.Int(req, "DateType"));
                List<View> valid = Valid(store, a, when);
                List<ShopReward> invites = Rewards(store, a, true, when);
                string money(int gen) => Text(valid.Where(v => v.Generation == gen).Sum(v => v.Earning));
                string count(int gen) => valid.Count(v => v.Generation == gen).ToString();
                return new JsonObject
                {
                    ["EstimateRewardMoney"] = Text(valid.Sum(v => v.Earning) + invites.Sum(r => r.Money)), ["OrderNum"] = valid.Count.ToString(),
                    ["MyEstimateRewardMoney"] = money(0), ["MyOrderNum"] = count(0),
                    ["MySonEstimateRewardMoney"] = money(1), ["MySonOrderNum"] = count(1),
                    ["MyGrandsonEstimateRewardMoney"] = money(2), ["MyGrandsonOrderNum"] = count(2),
                    ["InviteRewardMoney"] = Text(invites.Sum(r => r.Money)), ["InviteNum"] = invites.Count.ToString()
                };
            });

            g.OnPlayer("GetPlatformEarningsDetailInfo", (a, req) =>
            {
                List<ShopReward> list = Rewards(store, a, false, In(Reply.Int(req, "DateType")));
                string kind(string k) => Text(list.Where(r => r.Kind == k).Sum(r => r.Money));
                return new JsonObject
                {
                    ["TotalMoney"] = Text(list.Sum(r => r.Money)), ["TaskRewardMoney"] = kind("Task"), ["DividendMoney"] = kind("Dividend"),
                    ["StoreChangeMoney"] = kind("Store"), ["OtherMoney"] = kind("Other")
                };
            });

            // A month's settled orders are cleared on the 25th of the next month.
            g.OnPlayer("GetClearedLogs", (a, req) =>
            {
                var logs = All(store, a).Where(v => v.Order.Status == "settled")
                    .GroupBy(v => new DateTime(v.Order.Time.Year, v.Order.Time.Month, 1))
                    .Select(m => new { Month = m.Key, Cleared = m.Key.AddMonths(1).AddDays(24).AddHours(10), Views = m.ToList() })
                    .Where(m => m.Cleared <= DateTime.Now).OrderByDescending(m => m.Month);
                decimal shop(List<View> v, string name) => ShopData.Money(v.Where(x => x.Order.Shop == name).Sum(x => x.Earning));
                return new JsonObject
                {
                    ["Logs"] = Reply.Page(logs, req, m => new JsonObject
                    {
                        ["ClearedMoney"] = ShopData.Money(m.Views.Sum(v => v.Earning)), ["ClearedMonthDate"] = m.Month.ToString("yyyy年M"),
                        ["ClearedTime"] = m.Cleared.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["ClearedJDMoney"] = shop(m.Views, "jd"), ["ClearedPDDMoney"] = shop(m.Views, "pdd"), ["ClearedTBMoney"] = shop(m.Views, "tb")
                    })
                };
            });
        }

        /// <summary>A player's earnings as the orders centre (GetRewardInfo) and the "me" page (GetPersonalCenterInfo) show them: the guide earnings
        /// (the valid orders' and the invite rewards) today, this month and in all, of which settled orders are cleared, and the platform's earnings in all.</summary>
        public sealed class Earnings
        {
            public decimal Today, ThisMonth, Total, Cleared, UnCleared, Platform;
        }

        public static Earnings EarningsOf(Store store, Account me)
        {
            decimal cleared = Valid(store, me, In(0)).Where(v => v.Order.Status == "settled").Sum(v => v.Earning), total = Guide(store, me, In(0));
            return new Earnings
            {
                Today = ShopData.Money(Guide(store, me, In(1))), ThisMonth = ShopData.Money(Guide(store, me, In(3))), Total = ShopData.Money(total),
                Cleared = ShopData.Money(cleared), UnCleared = ShopData.Money(total - cleared),
                Platform = ShopData.Money(Rewards(store, me, false, In(0)).Sum(r => r.Money))
            };
        }

        /// <summary>A player's orders of one shop (or all) at one generation, newest first.</summary>
        static List<View> Views(Store store, Account me, int generation, string shop)
        {
            IEnumerable<Account> buyers = new[] { me };
            for (int i = 0; i < generation; i++) buyers = buyers.SelectMany(p => store.Accounts.Where(a => a.RefUID == p.UID && a.UID != p.UID && !a.Deleted)).ToList();
            return buyers.SelectMany(b => store.ShopOrders.Where(o => o.UID == b.UID && (shop == null || o.Shop == shop)).Select(o => Value(o, b, generation, store.ShopShares[generation])))
                .OrderByDescending(v => v.Order.Time).ToList();
        }

        static List<View> All(Store store, Account me) => Enumerable.Range(0, 3).SelectMany(gen => Views(store, me, gen, null)).ToList();

        /// <summary>The player's valid orders (of every generation) in a period.</summary>
        static List<View> Valid(Store store, Account me, Func<DateTime, bool> when) => All(store, me).Where(v => v.Order.Status != "invalid" && when(v.Order.Time)).ToList();

        /// <summary>The player's invite rewards, or the platform's earnings (all but invites), in a period.</summary>
        static List<ShopReward> Rewards(Store store, Account me, bool invites, Func<DateTime, bool> when) =>
            store.ShopRewards.Where(r => r.UID == me.UID && (r.Kind == "Invite") == invites && when(r.Time)).ToList();

        /// <summary>The guide earnings of a period: the valid orders' earnings and the invite rewards.</summary>
        static decimal Guide(Store store, Account me, Func<DateTime, bool> when) => Valid(store, me, when).Sum(v => v.Earning) + Rewards(store, me, true, when).Sum(r => r.Money);

        /// <summary>The order's amount (after coupon) and commission from its catalogue goods; the player's earning is the share of the commission, none for an invalid order.</summary>
        static View Value(ShopOrder o, Account buyer, int generation, decimal share)
        {
            decimal amount = 0, commission = 0;
            if (o.Shop == "jd" && JdUnion.Find(o.Goods) is JdUnion.Sku j)
            {
                amount = (j.Price - j.Coupon) * o.Num;
                commission = amount * j.Share / 100;
            }
            else if (o.Shop == "pdd" && Pinduoduo.Find(o.Goods) is Pinduoduo.Goods p)
            {
                amount = (p.Price - p.Coupon) * o.Num / 100m;
                commission = amount * p.Rate / 1000;
            }
            else if (o.Shop == "tb" && Taobao.Find(o.Goods.ToString()) is Taobao.Item t)
            {
                amount = t.Actual * o.Num;
                commission = amount * t.Rate / 100;
            }
            return new View { Order = o, Buyer = buyer, Generation = generation, Amount = ShopData.Money(amount), Earning = o.Status == "invalid" ? 0 : ShopData.Money(commission * share) };
        }

        /// <summary>JD's order status codes are 0 all, 15 invalid, 16 paid, 17 completed, 18 settled; Pinduoduo's and Taobao's -2 all, -1, 0, 1, 2.</summary>
        static int StatusCode(ShopOrder o) => Array.IndexOf(statuses, o.Status) + (o.Shop == "jd" ? 15 : -1);

        static JsonNode Row(View v)
        {
            ShopOrder o = v.Order;
            JsonObject row = new JsonObject
            {
                ["OrderID"] = o.OrderID, ["OrderTime"] = o.Time.ToString("yyyy-MM-dd HH:mm:ss"), ["OrderStatus"] = StatusCode(o),
                ["EstimateMoney"] = v.Earning, ["UserName"] = v.Buyer.Nickname, ["IsFree"] = o.Free ? 1 : 0, ["Subsidy"] = o.Free ? v.Amount : 0.00m
            };
            if (o.Shop == "jd")
            {
                row["OrderID"] = long.Parse(o.OrderID);
                row["SkuID"] = o.Goods;
                row["SkuName"] = JdUnion.Find(o.Goods)?.Name ?? "";
                row["SkuNum"] = o.Num;
                row["EstimateCosPrice"] = v.Amount;
            }
            else if (o.Shop == "pdd")
            {
                row["GoodsID"] = o.Goods;
                row["GoodsName"] = Pinduoduo.Find(o.Goods)?.Name ?? "";
                row["GoodsNum"] = o.Num;
                row["OrderAmount"] = (long)(v.Amount * 100);
                row["GoodsThumbnailUrl"] = ShopData.Image("pdd", o.Goods, 0);
            }
            else
            {
                row["GoodsID"] = o.Goods;
                row["GoodsName"] = Taobao.Find(o.Goods.ToString())?.Title ?? "";
                row["GoodsNum"] = o.Num;
                row["AlipayTotalPrice"] = v.Amount.ToString("0.00");
                row["GoodsImg"] = ShopData.Image("tb", o.Goods, 0);
            }
            return row;
        }

        static string Text(decimal money) => ShopData.Money(money).ToString("0.00");

        /// <summary>DateType: 1 today, 2 yesterday, 3 this month, 4 last month, 0 all.</summary>
        static Func<DateTime, bool> In(int dateType)
        {
            DateTime today = DateTime.Today, month = new DateTime(today.Year, today.Month, 1);
            switch (dateType)
            {
                case 1: return t => t.Date == today;
                case 2: return t => t.Date == today.AddDays(-1);
                case 3: return t => t >= month;
                case 4: return t => t >= month.AddMonths(-1) && t < month;
                default: return t => true;
            }
        }
    }
}
