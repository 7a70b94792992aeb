// Stand-in for the Pinduoduo router (gw-api.pinduoduo.com/api/router): authorisation (备案), top list, search, detail and links, from data/shop-pdd.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>Pinduoduo has the player's authorisation (备案): the authorisation link was made for the player's uid.</summary>
        public bool PddAuthorized;
    }
}

namespace StandIn.Areas
{
    /// <summary>Money is in cents and rates per mille, as the router gives them.</summary>
    public static class Pinduoduo
    {
        public sealed class Goods
        {
            public long Id, MallId;
            public string Name = "", Mall = "", Opt = "", Desc = "";
            public long Price, Coupon, Rate;
            public int Sold;
        }

        public static readonly List<Goods> Catalogue = ShopData.Load<Goods>("shop-pdd.json");

        public static Goods Find(long id) => Catalogue.Find(g => g.Id == id);

        public static void Register(StandInServer server)
        {
            GameServer game = server.Game;
            // The router's client_id, timestamp and sign parameters are never read or checked
            // here, while the Pinduoduo router turns away a request whose sign does not match.
            server.Http("gw-api.pinduoduo.com", "/api/router", async ctx =>
            {
                string type = ShopData.Str(ctx, "type");
                string uid = Uid(ctx);
                JsonNode reply;
                switch (type)
                {
                    case "pdd.ddk.member.authority.query":
                        lock (game.Lock) reply = Wrap("authority_query_response", new JsonObject { ["bind"] = Player(game, uid)?.PddAuthorized == true ? 1 : 0 });
                        break;
                    case "pdd.ddk.rp.prom.url.generate":
                        reply = Authorize(game, ctx, uid);
                        break;
                    case "pdd.ddk.top.goods.list.query":
                        reply = Top(ctx);
                        break;
                    case "pdd.ddk.goods.search":
                        reply = Search(ctx, uid);
                        break;
                    case "pdd.ddk.goods.detail":
                        // Goods found by a player's search and looked at: the player's action, as a game request is (the daily task 浏览商品 counts it).
                        lock (game.Lock)
                        {
                            Account browser = Player(game, Searcher(ShopData.Str(ctx, "search_id")));
                            if (browser != null) game.Did(browser, type);
                        }
                        reply = Wrap("goods_detail_response", new JsonObject
                        {
                            ["goods_details"] = new JsonArray(Ids(ctx).Select(Find).Where(g => g != null).Select(g => Item(g, ShopData.Str(ctx, "search_id"), true)).ToArray())
                        });
                        break;
                    case "pdd.ddk.goods.promotion.url.generate":
                        List<long> ids = Ids(ctx).ToList();
                        reply = ids.Count == 0 || ids.Contains(0) ? Error(50001, "goods_id_list不合法")
                            : Wrap("goods_promotion_url_generate_response", new JsonObject
                            {
                                ["goods_promotion_url_list"] = new JsonArray(ids.Select(id => Links("goods_id=" + id, ShopData.Str(ctx, "p_id"), uid)).ToArray())
                            });
                        break;
                    case "pdd.ddk.resource.url.gen":
                        reply = Wrap("resource_url_response", new JsonObject { ["single_url_list"] = Links("resource_type=" + ShopData.Str(ctx, "resource_type"), ShopData.Str(ctx, "pid"), uid) });
                        break;
                    case "pdd.ddk.mall.url.gen":
                        reply = !long.TryParse(ShopData.Str(ctx, "mall_id"), out _) ? Error(50002, "mall_id不合法")
                            : Wrap("mall_coupon_generate_url_response", new JsonObject { ["list"] = new JsonArray(Links("mall_id=" + ShopData.Str(ctx, "mall_id"), ShopData.Str(ctx, "pid"), uid)) });
                        break;
                    default:
                        reply = Error(10000, "未知的接口类型");
                        break;
                }
                await ShopData.Write(ctx, reply);
            });
        }

        static JsonObject Wrap(string key, JsonObject body)
        {
            body["request_id"] = Guid.NewGuid().ToString("N");
            return new JsonObject { [key] = body };
        }

        static JsonObject Error(int code, string message) => new JsonObject { ["error_response"] = new JsonObject { ["error_code"] = code, ["error_msg"] = message } };

        /// <summary>The player's uid from custom_parameters {"uid":"…","sid":"shsj"}.</summary>
        static string Uid(HttpContext ctx)
        {
            try
            {
                return (string)JsonNode.Parse(ShopData.Str(ctx, "custom_parameters"))?["uid"] ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>The uid of the player a search_id's search was made for, "" when none.</summary>
        static string Searcher(string searchId) => searchId.Contains('_') ? searchId.Substring(searchId.LastIndexOf('_') + 1) : "";

        static Account Player(GameServer game, string uid) => int.TryParse(uid, out int id) ? game.Store.ByUid(id) : null;

        static IEnumerable<long> Ids(HttpContext ctx) => ShopData.Str(ctx, "goods_id_list").Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => long.TryParse(s.Trim(), out long id) ? id : 0);

        /// <summary>The authorisation link for the pid in p_id_list; making it records the player's authorisation.</summary>
        static JsonNode Authorize(GameServer game, HttpContext ctx, string uid)
        {
            string pid = "";
            try
            {
                pid = (string)JsonNode.Parse(ShopData.Str(ctx, "p_id_list"))?[0] ?? "";
            }
            catch (Exception)
            {
            }
            if (pid == "") return Error(60001, "推广位不存在");
            lock (game.Lock)
            {
                Account a = Player(game, uid);
                if (a == null) return Error(60002, "custom_parameters不合法");
                // The player counts as authorised as soon as the link is made, where Pinduoduo
                // records the authorisation only after the player opens the link and confirms it.
                a.PddAuthorized = true;
            }
            return Wrap("rp_promotion_url_generate_response", new JsonObject { ["url_list"] = new JsonArray(Links("channel_type=" + ShopData.Str(ctx, "channel_type"), pid, uid)) });
        }

        /// <summary>The top list: sort_type 1 best sellers, 2 highest commission; offset and limit.</summary>
        static JsonNode Top(HttpContext ctx)
        {
            IEnumerable<Goods> list = ShopData.Int(ctx, "sort_type", 1) == 2 ? Catalogue.OrderByDescending(g => g.Rate) : Catalogue.OrderByDescending(g => g.Sold);
            string searchId = "top" + ShopData.Int(ctx, "sort_type", 1);
            List<Goods> page = list.Skip(ShopData.Int(ctx, "offset")).Take(ShopData.Int(ctx, "limit", 20)).ToList();
            return Wrap("top_goods_list_get_response", new JsonObject { ["list"] = new JsonArray(page.Select(g => Item(g, searchId, false)).ToArray()), ["total"] = Catalogue.Count });
        }

        /// <summary>Keyword search with sort_type 0 overall, 1/2 commission rate up/down, 3/4 price up/down, 5/6 sales up/down, and with_coupon;
        /// its search_id ends with "_" and the uid of the player it was made for.</summary>
        static JsonNode Search(HttpContext ctx, string uid)
        {
            string keyword = ShopData.Str(ctx, "keyword");
            IEnumerable<Goods> list = Catalogue.Where(g => ShopData.Matches(keyword, g.Name, g.Mall, g.Opt));
            if (ShopData.Str(ctx, "with_coupon").Equals("true", StringComparison.OrdinalIgnoreCase)) list = list.Where(g => g.Coupon > 0);
            int sort = ShopData.Int(ctx, "sort_type");
            if (sort == 1 || sort == 2) list = ShopData.Sort(list, g => g.Rate, sort == 2);
            else if (sort == 3 || sort == 4) list = ShopData.Sort(list, g => g.Price - g.Coupon, sort == 4);
            else if (sort == 5 || sort == 6) list = ShopData.Sort(list, g => g.Sold, sort == 6);
            List<Goods> all = list.ToList();
            int page = ShopData.Int(ctx, "page", 1);
            string searchId = "s" + ShopData.Code(keyword + "|" + sort) + "p" + page + (uid == "" ? "" : "_" + uid);
            return Wrap("goods_search_response", new JsonObject
            {
                ["goods_list"] = new JsonArray(ShopData.Page(all, page, ShopData.Int(ctx, "page_size", 10)).Select(g => Item(g, searchId, false)).ToArray()),
                ["total_count"] = all.Count, ["search_id"] = searchId
            });
        }

        static JsonNode Item(Goods g, string searchId, bool detail)
        {
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            // The normal price is always 200 cents above the group price, the coupon always runs
            // from a week ago to 30 days ahead with 5000 left, and the images point at a made-up
            // host; the router gives each goods' own values.
            JsonObject item = new JsonObject
            {
                ["goods_id"] = g.Id, ["goods_name"] = g.Name, ["mall_name"] = g.Mall, ["mall_id"] = g.MallId,
                ["goods_image_url"] = ShopData.Image("pdd", g.Id, 0), ["goods_thumbnail_url"] = ShopData.Image("pdd", g.Id, 0),
                ["min_group_price"] = g.Price, ["min_normal_price"] = g.Price + 200, ["has_coupon"] = g.Coupon > 0,
                ["coupon_discount"] = g.Coupon, ["coupon_start_time"] = now - 86400 * 7, ["coupon_end_time"] = now + 86400 * 30,
                ["coupon_remain_quantity"] = g.Coupon > 0 ? 5000 : 0, ["promotion_rate"] = g.Rate, ["opt_name"] = g.Opt,
                ["search_id"] = searchId, ["sales_tip"] = g.Sold >= 10000 ? g.Sold / 10000 + "万+" : g.Sold.ToString()
            };
            if (detail)
            {
                if (g.Desc != "") item["goods_desc"] = g.Desc;
                item["goods_gallery_urls"] = new JsonArray(Enumerable.Range(0, 4).Select(i => (JsonNode)ShopData.Image("pdd", g.Id, i)).ToArray());
                item["video_urls"] = new JsonArray();
            }
            return item;
        }

        /// <summary>The four links Pinduoduo makes for a target (goods, resource, mall or authorisation), the promotion pid and the player's uid.</summary>
        static JsonObject Links(string target, string pid, string uid)
        {
            // Each link is the target, pid and uid written out as plain query text, where
            // Pinduoduo's router returns links it generates itself, with no such query in the
            // short ones.
            string query = target + "&pid=" + pid + "&customParameters=" + uid;
            return new JsonObject
            {
                ["schema_url"] = "pinduoduo://com.xunmeng.pinduoduo/duo_coupon_landing.html?" + query,
                ["short_url"] = "https://p.pinduoduo.com/s?" + query,
                ["mobile_short_url"] = "https://mobile.yangkeduo.com/duo_coupon_landing.html?" + query,
                ["we_app_web_view_short_url"] = "https://p.pinduoduo.com/w?" + query,
                ["url"] = "https://mobile.yangkeduo.com/duo_coupon_landing.html?" + query
            };
        }
    }
}
