// The image hosts' stand-in: every image the game downloads is a blank placeholder PNG.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    public static class Placeholder
    {
        /// <summary>A 1x1 white PNG.</summary>
        public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        public static bool IsImagePath(string path)
        {
            string p = path.ToLowerInvariant();
            return p.EndsWith(".png") || p.EndsWith(".jpg") || p.EndsWith(".jpeg") || p.EndsWith(".gif") || p.EndsWith(".webp") || p.Contains("wx_fmt=");
        }

        public static async Task Write(HttpContext ctx)
        {
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(Png, 0, Png.Length);
        }
    }
}
