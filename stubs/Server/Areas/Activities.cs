// The stand-in server's activities: the weekly help-free goods (helpers are the accounts that open the player's help page), the new-player
// 0-yuan goods, the subsidy zone's gift money, SHCrystal gift coupons and their logs (data/activities.json; goods from the shop catalogues).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>The subsidy zone's gift money: the balance and all ever given.</summary>
        public double GiftMoney, TotalGiftMoney;
        /// <summary>The help-free week (Activities.Week) the helpers count for, the helpers' UIDs, and the week the free goods were claimed.</summary>
        public string HelpWeek = "", FreeGoodsWeek = "";
        public List<int> Helpers = new List<int>();
        /// <summary>The new-player goods taken (its ID), 0 for none.</summary>
        public int NewPlayerShopping;
        /// <summary>Oldest first.</summary>
        public List<GiftCouponLog> GiftCouponLogs = new List<GiftCouponLog>();
        public List<ShcrystalChange> ShcrystalLogs = new List<ShcrystalChange>();
    }

    public sealed partial class Store
    {
        public readonly ActivitiesData Activities = Data.Load<ActivitiesData>("activities.json");
    }

    public sealed class ActivitiesData
    {
        public int NeedVal, Stock, SubsidyRate;
        public long PositionID;
        /// <summary>The weekly goods, one a week in turn; the new-player goods; the gift-coupon goods.</summary>
        public List<ActivityGoods> FreeGoods, NewPlayer, Gifts;
        public List<Account> Helpers;
        public List<ActivitySeed> Accounts;
    }

    /// <summary>PlatFormID 0 JD, 1 PDD, 2 TB; GoodsID from that shop's catalogue.</summary>
    public sealed class ActivityGoods
    {
        public int ID, PlatFormID, Shcrystal;
        public long GoodsID;
        public double GiftMoney;
    }

    public sealed class ActivitySeed
    {
        public int UID;
        public double GiftMoney, TotalGiftMoney;
        public List<int> Helpers;
        public List<GiftCouponLog> GiftCouponLogs;
        public List<ShcrystalChange> ShcrystalLogs;
    }

    /// <summary>A redeemed gift coupon: HasUsed 0 got, 1 ordered, 2 expired.</summary>
    public sealed class GiftCouponLog
    {
        public int ID, GiftID, HasUsed;
        public double GiftMoney;
        public int Shcrystal;
        public string CreateTime = "", GiftCouponKey = "", GiftCouponUrl = "";
    }

    public sealed class ShcrystalChange
    {
        public int ChangeVal;
        public string Description = "", CreateTime = "";
    }
}

namespace StandIn.Areas
{
    public static class Activities
    {
        public static string Week() => ISOWeek.GetYear(DateTime.Now) + "-W" + ISOWeek.GetWeekOfYear(DateTime.Now);

        /// <summary>This week's help-free goods.</summary>
        public static ActivityGoods FreeGoods(ActivitiesData d) => d.FreeGoods[ISOWeek.GetWeekOfYear(DateTime.Now) % d.FreeGoods.Count];

        /// <summary>The helpers who count this week.</summary>
        public static List<int> Helpers(Account a)
        {
            if (a.HelpWeek != Week())
            {
                a.HelpWeek = Week();
                a.Helpers.Clear();
            }
            return a.Helpers;
        }

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            ActivitiesData d = store.Activities;
            store.Accounts.AddRange(d.Helpers);
            foreach (ActivitySeed s in d.Accounts)
            {
                Account a = store.ByUid(s.UID);
                (a.GiftMoney, a.TotalGiftMoney, a.HelpWeek, a.Helpers) = (s.GiftMoney, s.TotalGiftMoney, Week(), s.Helpers);
                (a.GiftCouponLogs, a.ShcrystalLogs) = (s.GiftCouponLogs, s.ShcrystalLogs);
            }
            int remain() => d.Stock - store.Accounts.Count(a => a.FreeGoodsWeek == Week());

            // The help page the invite shares: opened by a signed-in account (uid), it counts that account as a helper of the player (code).
            server.Http("www.game.example", "/freegoods/help", async ctx =>
            {
                string text;
                lock (g.Lock) text = Help(store, ShopData.Str(ctx, "code"), ShopData.Int(ctx, "uid"), remain());
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                await ctx.Response.WriteAsync(text);
            });

            g.On("GetActivityInfoOfFreeGoodsThisWeek", (s, req) =>
            {
                Account a = s.Account;
                bool got = a.FreeGoodsWeek == Week();
                JsonObject r = GoodsJson(FreeGoods(d), d.PositionID);
                r["RemainCount"] = Math.Max(remain(), 0);
                r["Progress"] = Helpers(a).Count;
                r["NeedVal"] = d.NeedVal;
                r["IsGot"] = got ? 1 : 0;
                r["CanFree"] = got || remain() > 0 ? 1 : 0;
                return r;
            });
            g.On("GetActivityUrlOfFreeGoods", (s, req) => s.Account.FreeGoodsWeek != Week() && remain() < 1 ? Reply.Fail("本期助力活动已结束")
                : new JsonObject { ["URL"] = Uri.EscapeDataString("https://www.game.example/freegoods/help?code=" + s.Account.RefCode) });
            g.On("RequestBuyFreeGoods", (s, req) =>
            {
                Account a = s.Account;
                if (a.FreeGoodsWeek == Week()) return Reply.Fail("本期已完成免单");
                int lack = d.NeedVal - Helpers(a).Count;
                if (lack > 0) return Reply.Fail("助力人数不足，还差" + lack + "人");
                if (remain() < 1) return Reply.Fail("本期免单商品已领完");
                a.FreeGoodsWeek = Week();
                return Reply.Ok();
            });

            g.On("GetFreeShoppingConfig", (s, req) => Configs(d.NewPlayer, c => GoodsJson(c, d.PositionID, true)));
            g.On("RequestNewPlayerShopping", (s, req) =>
            {
                ActivityGoods c = d.NewPlayer.Find(x => x.ID == Reply.Int(req, "ID"));
                if (c == null) return Reply.Fail("商品不存在");
                if (s.Account.NewPlayerShopping != 0) return Reply.Fail("新人0元购每人仅限一次");
                s.Account.NewPlayerShopping = c.ID;
                return new JsonObject { ["GiftCouponUrl"] = GiftCouponUrl(s.Account, c.GoodsID) };
            });

            g.On("GetSubsidyGiftMoneyInfo", (s, req) => new JsonObject
            {
                ["SubsidyRate"] = d.SubsidyRate, ["GiftMoney"] = s.Account.GiftMoney, ["TotalGiftMoney"] = s.Account.TotalGiftMoney.ToString("0.00")
            });
            g.On("GetSubsidyShareUrl", (s, req) => new JsonObject { ["URL"] = Uri.EscapeDataString("https://www.game.example/subsidy?code=" + s.Account.RefCode) });
            g.On("RequestSubsidyGiftMoney", (s, req) =>
            {
                Account a = s.Account;
                if (!double.TryParse(Reply.Str(req, "GiftMoney"), NumberStyles.Float, CultureInfo.InvariantCulture, out double money) || money <= 0) return Reply.Fail("补贴金额不正确");
                if (Taobao.Find(Reply.Str(req, "GoodsID")) == null) return Reply.Fail("商品不存在");
                if (money > a.GiftMoney) return Reply.Fail("您的补贴红包不足");
                a.GiftMoney = Math.Round(a.GiftMoney - money, 2);
                return new JsonObject { ["GiftCouponUrl"] = GiftCouponUrl(a, Reply.Long(req, "GoodsID")) };
            });

            g.On("GetChangeGiftGoodsConfig", (s, req) => Configs(d.Gifts, c =>
            {
                JsonObject r = GoodsJson(c, d.PositionID);
                r["GiftMoney"] = c.GiftMoney;
                r["Shcrystal"] = c.Shcrystal;
                return r;
            }));
            g.On("RequestGiftCouponKey", (s, req) =>
            {
                Account a = s.Account;
                ActivityGoods c = d.Gifts.Find(x => x.ID == Reply.Int(req, "ID"));
                if (c == null) return Reply.Fail("商品不存在");
                if (a.SHCrystal < c.Shcrystal) return Reply.Fail("山海晶不足");
                a.SHCrystal -= c.Shcrystal;
                string now = Wallet.Now();
                // The JD key is a hash of UID, time and gift ID, and the Taobao link is built
                // locally too, where JD and Taobao issue their own coupons.
                GiftCouponLog log = new GiftCouponLog
                {
                    ID = a.GiftCouponLogs.Count == 0 ? 1 : a.GiftCouponLogs.Max(l => l.ID) + 1, GiftID = c.ID, GiftMoney = c.GiftMoney, Shcrystal = c.Shcrystal, CreateTime = now,
                    GiftCouponKey = c.PlatFormID == 0 ? "GCK" + ShopData.Code(a.UID + now + c.ID).ToUpperInvariant() : "",
                    GiftCouponUrl = c.PlatFormID == 2 ? GiftCouponUrl(a, c.GoodsID) : ""
                };
                a.GiftCouponLogs.Add(log);
                a.ShcrystalLogs.Add(new ShcrystalChange { ChangeVal = -c.Shcrystal, Description = "兑换" + c.GiftMoney + "元商品礼金券", CreateTime = now });
                return new JsonObject { ["GiftCouponKey"] = log.GiftCouponKey, ["GiftCouponUrl"] = log.GiftCouponUrl };
            });
            g.On("GetChangeGiftMoneyLog", (s, req) => new JsonObject
            {
                ["Logs"] = Reply.Page(s.Account.GiftCouponLogs.AsEnumerable().Reverse(), req, l =>
                {
                    ActivityGoods c = d.Gifts.Find(x => x.ID == l.GiftID);
                    JsonObject r = GoodsJson(c, 0);
                    (r["ID"], r["GiftMoney"], r["Shcrystal"], r["ShopPlatform"], r["HasUsed"]) = (l.ID, l.GiftMoney, l.Shcrystal, c.PlatFormID, l.HasUsed);
                    (r["CreateTime"], r["GiftCouponKey"], r["GiftCouponUrl"]) = (l.CreateTime, l.GiftCouponKey, l.GiftCouponUrl);
                    return r;
                })
            });
            g.On("GetShcrystalLog", (s, req) => new JsonObject
            {
                ["Logs"] = Reply.Page(s.Account.ShcrystalLogs.AsEnumerable().Reverse(), req,
                    l => new JsonObject { ["ChangeVal"] = l.ChangeVal, ["Description"] = l.Description, ["CreateTime"] = l.CreateTime })
            });
        }

        static string Help(Store store, string code, int uid, int remain)
        {
            Account player = store.ByRefCode(code), helper = store.ByUid(uid);
            if (player == null) return "助力链接无效";
            if (helper == null) return "请先登录后助力";
            if (helper == player) return "不能为自己助力";
            if (player.FreeGoodsWeek != Week() && remain < 1) return "本期助力活动已结束";
            List<int> helpers = Helpers(player);
            if (helpers.Contains(uid)) return "您已为好友助力过了";
            helpers.Add(uid);
            return "助力成功";
        }

        static JsonObject Configs(List<ActivityGoods> list, Func<ActivityGoods, JsonObject> row) => new JsonObject
        {
            ["Configs"] = new JsonArray(list.Select(c =>
            {
                JsonObject r = row(c);
                r["ID"] = c.ID;
                return (JsonNode)r;
            }).ToArray())
        };

        /// <summary>A Taobao gift coupon (淘礼金) for the item and the player's relation id, URL-escaped.</summary>
        static string GiftCouponUrl(Account a, long goodsId) => Uri.EscapeDataString("https://uland.taobao.com/taolijin/edetail?vegasCode="
            + ShopData.Code(a.UID + "-" + goodsId + "-" + DateTime.Now.Ticks).ToUpperInvariant() + "&itemId=" + goodsId + "&rid=" + a.RelationID);

        /// <summary>The goods fields from its shop's catalogue; newPlayer: GoodsPrice is the price after the coupon (the new-player red packet).</summary>
        static JsonObject GoodsJson(ActivityGoods c, long positionId, bool newPlayer = false)
        {
            string name, image, url, couponUrl = "";
            decimal price, coupon;
            switch (c.PlatFormID)
            {
                case 0:
                    JdUnion.Sku j = JdUnion.Find(c.GoodsID);
                    (name, image, url, price, coupon) = (j.Name, j.ImageUrl, "https://" + j.MaterialUrl, j.Price, j.Coupon);
                    if (coupon > 0) couponUrl = "https://coupon.m.jd.com/coupons/show.action?key=" + ShopData.Code("jd" + j.Id);
                    break;
                case 1:
                    Pinduoduo.Goods p = Pinduoduo.Find(c.GoodsID);
                    (name, image, url, price, coupon) = (p.Name, ShopData.Image("pdd", p.Id, 0), "https://mobile.yangkeduo.com/goods.html?goods_id=" + p.Id, p.Price / 100m, p.Coupon / 100m);
                    break;
                default:
                    Taobao.Item t = Taobao.Find(c.GoodsID.ToString());
                    (name, image, url, price, coupon) = (t.Title, t.Image(0), t.Url, t.Price, t.CouponLeft > 0 ? t.Coupon : 0);
                    if (coupon > 0) couponUrl = "https://uland.taobao.com/quan/detail?itemId=" + t.Id;
                    break;
            }
            return new JsonObject
            {
                ["GoodsID"] = c.GoodsID, ["GoodsName"] = name, ["GoodsImageUrl"] = image, ["GoodsPrice"] = ShopData.Money(newPlayer ? price - coupon : price),
                ["GoodsUrl"] = url, ["GoodsCouponUrl"] = couponUrl, ["GoodsCouponPrice"] = ShopData.Money(coupon), ["PositionID"] = positionId, ["PlatFormID"] = c.PlatFormID
            };
        }
    }
}
