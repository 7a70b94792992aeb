// Shared by the shop API stand-ins: the goods catalogues (data/shop-*.json), keyword matching, paging, money as JSON decimals and the JSON replies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StandIn.Areas
{
    public static class ShopData
    {
        public sealed class Catalogue<T>
        {
            public List<T> Goods = new List<T>();
        }

        public static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static List<T> Load<T>(string file) => Data.Load<Catalogue<T>>(file).Goods;

        /// <summary>Money with two decimals, so it is written as a JSON decimal (12.00, not 12), as the clients' (double) casts need.</summary>
        public static decimal Money(decimal value) => decimal.Round(value, 2) + 0.00m;

        /// <summary>Every space-separated term of the keyword is in one of the texts; an empty keyword matches all.</summary>
        public static bool Matches(string keyword, params string[] texts) =>
            (keyword ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).All(term => texts.Any(t => t != null && t.Contains(term, StringComparison.OrdinalIgnoreCase)));

        /// <summary>Page numbers start at 1 (0 is taken as 1).</summary>
        public static List<T> Page<T>(IEnumerable<T> items, int page, int size) => items.Skip((Math.Max(page, 1) - 1) * Math.Max(size, 0)).Take(Math.Max(size, 0)).ToList();

        public static IEnumerable<T> Sort<T, K>(IEnumerable<T> items, Func<T, K> key, bool descending) => descending ? items.OrderByDescending(key) : items.OrderBy(key);

        public static int Int(HttpContext ctx, string key, int otherwise = 0) => int.TryParse(ctx.Request.Query[key], out int v) ? v : otherwise;
        public static string Str(HttpContext ctx, string key) => ctx.Request.Query[key].ToString();

        public static Task Write(HttpContext ctx, JsonNode body)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(body.ToJsonString(Out));
        }

        /// <summary>A short code that stays the same for the same text (FNV-1a, base 36), for links and search ids.</summary>
        public static string Code(string text)
        {
            uint h = 2166136261;
            foreach (char c in text) h = (h ^ c) * 16777619;
            string code = "";
            do
            {
                code = "0123456789abcdefghijklmnopqrstuvwxyz"[(int)(h % 36)] + code;
                h /= 36;
            }
            while (h > 0);
            return code;
        }

        public static string Image(string shop, long id, int index) => "https://cdn.example/goods/" + shop + "/" + id + "_" + index + ".jpg";
    }
}
