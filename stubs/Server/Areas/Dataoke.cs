// Stand-in for the Dataoke open API (openapi.dataoke.com): search suggestions, Taobao privilege links, the goods list and detail, from the Taobao catalogue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn.Areas
{
    public static class Dataoke
    {
        /// <summary>Dataoke's own goods id for a Taobao item.</summary>
        static long DtkId(Taobao.Item g) => 30000000 + Taobao.Goods.IndexOf(g) + 1;

        public static void Register(StandInServer server)
        {
            // No appKey, version or signature is checked here, though the Dataoke open API
            // requires them on every call.
            server.Http("openapi.dataoke.com", "/api/", async ctx =>
            {
                JsonNode reply;
                switch (ctx.Request.Path.Value)
                {
                    case "/api/goods/search-suggestion": reply = Suggestions(ShopData.Str(ctx, "keyWords")); break;
                    case "/api/tb-service/get-privilege-link": reply = PrivilegeLink(ctx); break;
                    case "/api/goods/get-goods-list": reply = GoodsList(ctx); break;
                    case "/api/goods/get-goods-details": reply = Details(ShopData.Str(ctx, "goodsId")); break;
                    default: reply = Fail(-1, "接口不存在"); break;
                }
                await ShopData.Write(ctx, reply);
            });
        }

        static JsonObject Ok(JsonNode data) => new JsonObject { ["time"] = DateTimeOffset.Now.ToUnixTimeMilliseconds(), ["code"] = 0, ["msg"] = "成功", ["data"] = data };
        static JsonObject Fail(int code, string msg) => new JsonObject { ["time"] = DateTimeOffset.Now.ToUnixTimeMilliseconds(), ["code"] = code, ["msg"] = msg };

        /// <summary>The words of the goods names and categories (of all three shops' catalogues) holding the typed word, with how many goods each finds.</summary>
        static JsonNode Suggestions(string word)
        {
            word = (word ?? "").Trim();
            if (word == "") return Ok(new JsonArray());
            List<string> texts = Taobao.Goods.Select(g => g.Title + " " + g.Cat).Concat(JdUnion.Goods.Select(g => g.Name + " " + g.Cat3)).Concat(Pinduoduo.Catalogue.Select(g => g.Name + " " + g.Opt)).ToList();
            var words = texts.SelectMany(t => t.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Contains(word, StringComparison.OrdinalIgnoreCase)).Distinct()
                .Select(w => new { w, total = texts.Count(t => t.Contains(w, StringComparison.OrdinalIgnoreCase)) })
                .OrderByDescending(x => x.w == word).ThenByDescending(x => x.total).Take(10);
            return Ok(new JsonArray(words.Select(x => (JsonNode)new JsonObject { ["kw"] = x.w, ["total"] = x.total }).ToArray()));
        }

        /// <summary>The buying link of a goods id for the promotion pid and the player's relation id (channelId).</summary>
        static JsonNode PrivilegeLink(HttpContext ctx)
        {
            string goodsId = ShopData.Str(ctx, "goodsId");
            if (!long.TryParse(goodsId, out _)) return Fail(10006, "商品id不正确");
            Taobao.Item g = Taobao.Find(goodsId);
            string query = "e=" + goodsId + "&pid=" + ShopData.Str(ctx, "pid") + "&rid=" + ShopData.Str(ctx, "channelId");
            // The tpwd is a local hash of the query, where Dataoke returns a password issued by
            // Taobao.
            string tpwd = "￥" + ShopData.Code(query) + "￥";
            return Ok(new JsonObject
            {
                ["couponClickUrl"] = "https://uland.taobao.com/coupon/edetail?" + query, ["itemUrl"] = "https://s.click.taobao.com/t?" + query,
                ["tpwd"] = tpwd, ["longTpwd"] = tpwd + "/ " + (g?.Title ?? "淘宝好物"), ["shortUrl"] = "https://s.click.taobao.com/t?" + query,
                ["couponInfo"] = g != null && g.CouponLeft > 0 ? "满" + g.Price.ToString("0") + "元减" + g.Coupon.ToString("0") + "元" : ""
            });
        }

        /// <summary>The goods list: cids (comma-separated, none = all), priceLowerLimit (price after coupon), commissionRateLowerLimit, monthSalesLowerLimit; pageId, pageSize.</summary>
        static JsonNode GoodsList(HttpContext ctx)
        {
            List<string> cids = ShopData.Str(ctx, "cids").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
            List<Taobao.Item> all = Taobao.Goods.Where(g => cids.Count == 0 || cids.Contains(g.Cid.ToString()))
                .Where(g => g.Actual >= ShopData.Int(ctx, "priceLowerLimit") && g.Rate >= ShopData.Int(ctx, "commissionRateLowerLimit") && g.Sold >= ShopData.Int(ctx, "monthSalesLowerLimit"))
                .OrderByDescending(g => g.Sold).ToList();
            int pageId = ShopData.Int(ctx, "pageId", 1);
            return Ok(new JsonObject
            {
                ["list"] = new JsonArray(ShopData.Page(all, pageId, ShopData.Int(ctx, "pageSize", 100)).Select(Row).ToArray()),
                ["totalNum"] = all.Count, ["pageId"] = pageId.ToString()
            });
        }

        /// <summary>
        /// Coupon times are always a week before and thirty days after today, and marketingMainPic
        /// is always empty, where Dataoke gives each item's own values.
        /// </summary>
        static JsonNode Row(Taobao.Item g) => new JsonObject
        {
            ["id"] = DtkId(g), ["goodsId"] = g.Id.ToString(), ["title"] = g.Title, ["dtitle"] = g.Short, ["itemLink"] = g.Url, ["desc"] = g.Desc,
            ["shopName"] = g.Shop, ["mainPic"] = g.Image(0), ["marketingMainPic"] = "", ["originalPrice"] = ShopData.Money(g.Price), ["actualPrice"] = ShopData.Money(g.Actual),
            ["couponTotalNum"] = g.CouponTotal, ["couponReceiveNum"] = g.CouponTotal - g.CouponLeft, ["couponPrice"] = ShopData.Money(g.Coupon),
            ["couponStartTime"] = DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd HH:mm:ss"), ["couponEndTime"] = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"),
            ["couponLink"] = g.CouponLeft > 0 ? "https://uland.taobao.com/quan/detail?itemId=" + g.Id : "",
            ["shopType"] = g.Tmall ? 1 : 0, ["commissionRate"] = ShopData.Money(g.Rate), ["monthSales"] = g.Sold, ["sellerId"] = g.Seller.ToString(), ["cid"] = g.Cid
        };

        /// <summary>The detail: the row plus detailPics, a JSON string of [{img, width, height}].</summary>
        static JsonNode Details(string goodsId)
        {
            Taobao.Item g = Taobao.Goods.Find(x => x.Id.ToString() == goodsId || DtkId(x).ToString() == goodsId);
            if (g == null) return Fail(10007, "商品不存在");
            JsonObject data = Row(g).AsObject();
            // Always three 750 by 1000 pictures, where Dataoke gives the item's own detail images
            // and sizes.
            data["detailPics"] = new JsonArray(Enumerable.Range(1, 3).Select(i => (JsonNode)new JsonObject { ["img"] = g.Image(10 + i), ["width"] = 750, ["height"] = 1000 }).ToArray()).ToJsonString();
            return Ok(data);
        }
    }
}
