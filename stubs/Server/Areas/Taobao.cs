// Stand-in for the Taobao open platform router (eco.taobao.com/router/rest): keyword search, the recommended feed and activity links, from data/shop-taobao.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn.Areas
{
    /// <summary>dg.material.optional (search), dg.optimus.material (the feed, material 28026), activity.info.get; the catalogue is Dataoke's too.</summary>
    public static class Taobao
    {
        public sealed class Item
        {
            public long Id, Seller;
            public string Title = "", Short = "", Shop = "", Cat = "", Desc = "";
            public bool Tmall;
            public decimal Price, Coupon, Rate;
            public int CouponTotal, CouponLeft, Sold, Cid;

            /// <summary>The coupon counts only while some are left.</summary>
            public decimal Actual => CouponLeft > 0 ? Price - Coupon : Price;
            public string Url => "https://detail.tmall.com/item.htm?id=" + Id;
            public string Image(int i) => ShopData.Image("tb", Id, i);
        }

        public const int RecommendedMaterial = 28026;

        public static readonly List<Item> Goods = ShopData.Load<Item>("shop-taobao.json");

        public static Item Find(string id) => Goods.Find(g => g.Id.ToString() == id);

        public static void Register(StandInServer server)
        {
            // Requests are not checked for app_key, timestamp or sign, so any unsigned call gets
            // an answer here; the real Taobao router rejects a request whose app key or signature
            // is missing or wrong with an error_response.
            server.Http("eco.taobao.com", "/router/rest", async ctx =>
            {
                string method = ShopData.Str(ctx, "method");
                JsonNode reply;
                if (method == "taobao.tbk.dg.material.optional") reply = Search(ctx);
                else if (method == "taobao.tbk.dg.optimus.material") reply = Material(ctx);
                else if (method == "taobao.tbk.activity.info.get") reply = Activity(ctx);
                else reply = Error(22, "Invalid method");
                await ShopData.Write(ctx, reply);
            });
        }

        static JsonObject Error(int code, string msg, string subMsg = null) =>
            new JsonObject { ["error_response"] = new JsonObject { ["code"] = code, ["msg"] = msg, ["sub_msg"] = subMsg ?? msg, ["request_id"] = Guid.NewGuid().ToString("N") } };

        /// <summary>Search by q over title, shop and category, with has_coupon, is_tmall and the sorts tk_rate, price, total_sales (_asc/_des); page_no, page_size.</summary>
        static JsonNode Search(HttpContext ctx)
        {
            string q = ShopData.Str(ctx, "q");
            IEnumerable<Item> list = Goods.Where(g => ShopData.Matches(q, g.Title, g.Shop, g.Cat));
            if (ShopData.Str(ctx, "has_coupon") == "true") list = list.Where(g => g.CouponLeft > 0);
            if (ShopData.Str(ctx, "is_tmall") == "true") list = list.Where(g => g.Tmall);
            string sort = ShopData.Str(ctx, "sort");
            bool desc = sort.EndsWith("_des");
            if (sort.StartsWith("tk_rate")) list = ShopData.Sort(list, g => g.Rate, desc);
            else if (sort.StartsWith("price")) list = ShopData.Sort(list, g => g.Actual, desc);
            else if (sort.StartsWith("total_sales")) list = ShopData.Sort(list, g => g.Sold, desc);
            List<Item> all = list.ToList();
            List<Item> page = ShopData.Page(all, ShopData.Int(ctx, "page_no", 1), ShopData.Int(ctx, "page_size", 20));
            JsonObject result = new JsonObject();
            if (page.Count > 0) result["map_data"] = new JsonArray(page.Select(g => Row(g, false)).ToArray());
            return new JsonObject { ["tbk_dg_material_optional_response"] = new JsonObject { ["result_list"] = result, ["total_results"] = all.Count } };
        }

        /// <summary>The recommended feed: the whole catalogue by sales, page_no and page_size.</summary>
        static JsonNode Material(HttpContext ctx)
        {
            // Only material 28026 is served, and any other material_id gets this error, whereas
            // the real router serves many material ids.
            if (ShopData.Int(ctx, "material_id") != RecommendedMaterial) return Error(15, "Remote service error", "物料不存在");
            List<Item> page = ShopData.Page(Goods.OrderByDescending(g => g.Sold), ShopData.Int(ctx, "page_no", 1), ShopData.Int(ctx, "page_size", 20));
            return new JsonObject
            {
                ["tbk_dg_optimus_material_response"] = new JsonObject
                {
                    ["result_list"] = new JsonObject { ["map_data"] = new JsonArray(page.Select(g => Row(g, true)).ToArray()) }, ["is_default"] = "false"
                }
            };
        }

        static JsonNode Activity(HttpContext ctx)
        {
            string activity = ShopData.Str(ctx, "activity_material_id");
            if (activity == "") return Error(41, "Missing required arguments:activity_material_id");
            string url = "https://s.click.taobao.com/a?activity=" + activity + "&rid=" + ShopData.Str(ctx, "relation_id") + "&pid=" + ShopData.Str(ctx, "adzone_id");
            return new JsonObject { ["tbk_activity_info_get_response"] = new JsonObject { ["data"] = new JsonObject { ["click_url"] = url, ["page_name"] = "淘宝活动" + activity } } };
        }

        /// <summary>One goods row. The search gives commission_rate in hundredths of a percent ("2000" = 20%), the material feed in percent, as the router does.</summary>
        static JsonNode Row(Item g, bool feed)
        {
            JsonObject row = new JsonObject
            {
                ["item_id"] = g.Id.ToString(), ["title"] = g.Title, ["short_title"] = g.Short, ["item_url"] = g.Url, ["item_description"] = g.Desc,
                ["shop_title"] = g.Shop, ["pict_url"] = g.Image(0), ["white_image"] = "", ["zk_final_price"] = g.Price.ToString("0.00"),
                ["coupon_amount"] = g.Coupon.ToString("0"), ["coupon_total_count"] = g.CouponTotal, ["coupon_remain_count"] = g.CouponLeft,
                ["coupon_start_time"] = DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"), ["coupon_end_time"] = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"),
                ["user_type"] = g.Tmall ? 1 : 0, ["volume"] = g.Sold, ["seller_id"] = g.Seller, ["level_one_category_name"] = g.Cat,
                ["commission_rate"] = feed ? g.Rate.ToString("0.##") : (g.Rate * 100).ToString("0"),
                ["small_images"] = new JsonObject { ["string"] = new JsonArray(Enumerable.Range(1, 3).Select(i => (JsonNode)g.Image(i)).ToArray()) }
            };
            if (feed)
            {
                row["click_url"] = "https://s.click.taobao.com/t?e=" + g.Id;
                row["coupon_click_url"] = g.CouponLeft > 0 ? "https://uland.taobao.com/coupon/edetail?itemId=" + g.Id : "";
                row["nick"] = g.Shop;
                row["sub_title"] = g.Short;
                row["category_name"] = g.Cat;
            }
            return row;
        }
    }
}
