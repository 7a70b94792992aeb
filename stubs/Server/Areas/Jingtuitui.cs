// Stand-in for the jingtuitui JD goods query (japi.jingtuitui.com/api/jd_goods_query): a JD sku's promotion text, from data/shop-jd.json.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn.Areas
{
    // The game's URL starts its query with '&' (…/jd_goods_query&v=v2&…&keyword=skuId), so the parameters arrive in the path.
    public static class Jingtuitui
    {
        public static void Register(StandInServer server)
        {
            server.Http("japi.jingtuitui.com", "/api/jd_goods_query", async ctx =>
            {
                Match m = Regex.Match(ctx.Request.Path.Value + ctx.Request.QueryString, @"keyword=(\d+)");
                JdUnion.Sku g = m.Success ? JdUnion.Find(long.Parse(m.Groups[1].Value)) : null;
                JsonNode reply = g == null
                    ? new JsonObject { ["error_response"] = new JsonObject { ["code"] = 10001, ["msg"] = "未查询到商品" } }
                    : new JsonObject
                    {
                        ["return"] = 0, ["msg"] = "ok",
                        ["result"] = new JsonObject { ["goods"] = new JsonArray(new JsonObject { ["goods_id"] = g.Id, ["goods_name"] = g.Name, ["link_content"] = g.Desc }) }
                    };
                await ShopData.Write(ctx, reply);
            });
        }
    }
}
