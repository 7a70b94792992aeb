// Stand-in for the JD union router (router.jd.com/api): jingfen lists, keyword search, sku images and promotion links, from data/shop-jd.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn.Areas
{
    /// <summary>Each reply's "result" is a JSON string holding {code:200, data}; prices are JSON decimals, as the game's (double) casts need.</summary>
    public static class JdUnion
    {
        public sealed class Sku
        {
            public long Id;
            public string Name = "", Shop = "", Cat2 = "", Cat3 = "", Owner = "p", Desc = "";
            public decimal Price, Coupon, Share;
            public int Sold;
            public bool PinGou;

            public decimal Commission => ShopData.Money(Price * Share / 100);
            public string MaterialUrl => "item.jd.com/" + Id + ".html";
            public string ImageUrl => ShopData.Image("jd", Id, 0);
        }

        public static readonly List<Sku> Goods = ShopData.Load<Sku>("shop-jd.json");

        public static Sku Find(long id) => Goods.Find(g => g.Id == id);

        public static void Register(StandInServer server)
        {
            server.Http("router.jd.com", "/api", async ctx =>
            {
                // Only method and param_json are read here; app_key, timestamp and sign are
                // neither required nor checked, whereas the JD union router rejects a call without
                // a valid app_key and signature.
                string method = ShopData.Str(ctx, "method");
                JsonObject param = null;
                try
                {
                    param = JsonNode.Parse(ShopData.Str(ctx, "param_json")) as JsonObject;
                }
                catch (Exception)
                {
                }
                JsonObject result;
                if (param == null) result = Error(2001001, "json转换时错误");
                else if (method == "jd.union.open.goods.jingfen.query") result = Jingfen(param["goodsReq"] as JsonObject ?? new JsonObject());
                else if (method == "jd.union.open.goods.query") result = Search(param["goodsReqDTO"] as JsonObject ?? new JsonObject());
                else if (method == "jd.union.open.goods.promotiongoodsinfo.query") result = SkuInfo((string)param["skuIds"] ?? "");
                else if (method == "jd.union.open.promotion.bysubunionid.get") result = Promotion(param["promotionCodeReq"] as JsonObject ?? new JsonObject());
                else result = Error(1002, "无效的方法名");
                await ShopData.Write(ctx, new JsonObject
                {
                    [method.Replace('.', '_') + "_response"] = new JsonObject { ["code"] = "0", ["result"] = result.ToJsonString(ShopData.Out) }
                });
            });
        }

        static JsonObject Error(int code, string message) => new JsonObject { ["code"] = code, ["message"] = message };

        /// <summary>Elite lists: 10 nine-point-nine (price after coupon at most 9.9), 22 best sellers, 31 today's picks (commission share 20% or more), 34 group buys.</summary>
        static JsonObject Jingfen(JsonObject req)
        {
            int elite = (int?)req["eliteId"] ?? 0;
            IEnumerable<Sku> list;
            switch (elite)
            {
                case 10: list = Goods.Where(g => g.Price - g.Coupon <= 9.9m); break;
                case 22: list = Goods.OrderByDescending(g => g.Sold); break;
                case 31: list = Goods.Where(g => g.Share >= 20).OrderByDescending(g => g.Share); break;
                case 34: list = Goods.Where(g => g.PinGou); break;
                // Only eliteId 10, 22, 31 and 34 give a list here, and any other id gives this
                // error. The union API itself defines more lists than these four, such as eliteId
                // 1 and 2.
                default: return Error(2001002, "eliteId不合法");
            }
            List<Sku> all = Sorted(list, (string)req["sortName"], (string)req["sort"]).ToList();
            return new JsonObject
            {
                ["code"] = 200, ["message"] = "success", ["totalCount"] = all.Count,
                ["data"] = new JsonArray(ShopData.Page(all, (int?)req["pageIndex"] ?? 1, (int?)req["pageSize"] ?? 10).Select(Item).ToArray())
            };
        }

        /// <summary>Keyword search over name, shop and categories, with the coupon, group-buy and JD-logistics filters; an empty page has no data, as the union API answers.</summary>
        static JsonObject Search(JsonObject req)
        {
            string keyword = (string)req["keyword"] ?? "";
            List<Sku> all = Sorted(Goods.Where(g => ShopData.Matches(keyword, g.Name, g.Shop, g.Cat2, g.Cat3))
                .Where(g => (int?)req["isCoupon"] != 1 || g.Coupon > 0)
                .Where(g => (int?)req["isPG"] != 1 || g.PinGou)
                .Where(g => string.IsNullOrEmpty((string)req["isJD"]) || g.Owner == (string)req["isJD"]),
                (string)req["sortName"], (string)req["sort"]).ToList();
            List<Sku> page = ShopData.Page(all, (int?)req["pageIndex"] ?? 1, (int?)req["pageSize"] ?? 20);
            JsonObject result = new JsonObject { ["code"] = 200, ["message"] = "success", ["totalCount"] = all.Count };
            if (page.Count > 0) result["data"] = new JsonArray(page.Select(Item).ToArray());
            return result;
        }

        static IEnumerable<Sku> Sorted(IEnumerable<Sku> list, string sortName, string sort)
        {
            bool desc = sort != "asc";
            switch (sortName)
            {
                case "price": return ShopData.Sort(list, g => g.Price, desc);
                case "commissionShare": return ShopData.Sort(list, g => g.Share, desc);
                case "commission": return ShopData.Sort(list, g => g.Commission, desc);
                case "inOrderCount30Days": return ShopData.Sort(list, g => g.Sold, desc);
                default: return list;
            }
        }

        static JsonNode Item(Sku g)
        {
            JsonArray coupons = new JsonArray();
            if (g.Coupon > 0)
            {
                coupons.Add(new JsonObject
                {
                    ["link"] = "https://coupon.m.jd.com/coupons/show.action?key=c" + g.Id + "&to=" + g.MaterialUrl,
                    ["discount"] = ShopData.Money(g.Coupon), ["quota"] = ShopData.Money(g.Price), ["bindType"] = 1, ["isBest"] = 1
                });
            }
            return new JsonObject
            {
                ["skuId"] = g.Id, ["skuName"] = g.Name, ["owner"] = g.Owner, ["materialUrl"] = g.MaterialUrl, ["inOrderCount30Days"] = g.Sold,
                ["shopInfo"] = new JsonObject { ["shopName"] = g.Shop },
                ["imageInfo"] = new JsonObject { ["imageList"] = new JsonArray(Enumerable.Range(0, 3).Select(i => (JsonNode)new JsonObject { ["url"] = ShopData.Image("jd", g.Id, i) }).ToArray()) },
                ["couponInfo"] = new JsonObject { ["couponList"] = coupons },
                ["priceInfo"] = new JsonObject { ["price"] = ShopData.Money(g.Price), ["lowestPrice"] = ShopData.Money(g.Price) },
                ["commissionInfo"] = new JsonObject { ["commission"] = g.Commission, ["commissionShare"] = ShopData.Money(g.Share) },
                ["categoryInfo"] = new JsonObject { ["cid2Name"] = g.Cat2, ["cid3Name"] = g.Cat3 },
                ["pinGouInfo"] = g.PinGou ? new JsonObject { ["pingouPrice"] = ShopData.Money(g.Price - g.Coupon) } : new JsonObject()
            };
        }

        /// <summary>The sku image query: one row per known sku of the comma-separated list.</summary>
        static JsonObject SkuInfo(string skuIds)
        {
            JsonArray data = new JsonArray();
            foreach (string id in skuIds.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                Sku g = long.TryParse(id, out long sku) ? Find(sku) : null;
                if (g != null) data.Add(new JsonObject { ["skuId"] = g.Id, ["goodsName"] = g.Name, ["imgUrl"] = g.ImageUrl, ["unitPrice"] = ShopData.Money(g.Price), ["materialUrl"] = g.MaterialUrl });
            }
            return new JsonObject { ["code"] = 200, ["message"] = "success", ["data"] = data };
        }

        /// <summary>A promotion link made from the material (a catalogue sku or any page), the player's sub-union id, the position, the coupon and a gift-coupon key.</summary>
        static JsonObject Promotion(JsonObject req)
        {
            string material = (string)req["materialId"] ?? "";
            if (material == "") return Error(2002001, "materialId不能为空");
            Match sku = Regex.Match(material, @"item\.jd\.com/(\d+)");
            string target = sku.Success ? sku.Groups[1].Value : Uri.EscapeDataString(material);
            string url = "https://u.jd.com/" + target + "?sub=" + (string)req["subUnionId"] + "&pos=" + req["positionId"]
                + (string.IsNullOrEmpty((string)req["couponUrl"]) ? "" : "&coupon=1")
                + (string.IsNullOrEmpty((string)req["giftcouponKey"]) ? "" : "&gift=" + (string)req["giftcouponKey"]);
            return new JsonObject { ["code"] = 200, ["message"] = "success", ["data"] = new JsonObject { ["shortURL"] = url, ["clickURL"] = url.Replace("u.jd.com/", "union-click.jd.com/jdc?e=") } };
        }
    }
}
