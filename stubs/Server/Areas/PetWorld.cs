// The pet world's messages: entering it, catching and picking up (BuyDog, BuyGoods, GetLocationItem), feeding (ConsumeGoods),
// the GPS targets laid out around the player (UpdateLocation) and the market (GetStoreConfig, BuyStoreGoods, GetRecycleConfig, RecycleGoods).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>Where the player's GPS targets are laid out (the first position reported there), and the targets collected.</summary>
        public double[] TargetAnchor;
        public List<int> CollectedTargets = new List<int>();
        /// <summary>Pickups that may be taken twice: one for each food video watched.</summary>
        public int PickupDoubles;
        /// <summary>Market stock bought and items recycled today, by config ID.</summary>
        public Dictionary<int, int> MarketToday = new Dictionary<int, int>();
        public string MarketDay = "";
    }
}

namespace StandIn.Areas
{
    public static class PetWorld
    {
        const double MetresPerDegree = 111320;
        static readonly JsonObject data = Data.Json("petworld.json").AsObject();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;

            g.AdWatched += (a, intParm) =>
            {
                if (intParm != 0 || a.AdsTime < 1) return;
                a.AdsTime--;
                a.PickupDoubles++;
            };

            g.OnPlayer("EnterTalveTroScene", (a, req) => null);

            g.OnPlayer("BuyDog", (a, req) =>
            {
                JsonObject cfg = store.DogConfigOf(Reply.Int(req, "IDDog"));
                if (cfg == null) return Reply.Fail("没有这种宠物");
                NewDog(store, a, (int)cfg["IDDog"], Reply.Str(req, "Nickname"), Reply.Str(req, "Gender"));
                a.IsNew = false;
                return Reply.Ok();
            });

            g.OnPlayer("BuyGoods", (a, req) =>
            {
                int id = Reply.Int(req, "GoodsID"), amount = Reply.Int(req, "Amount");
                if (store.GoodsConfigOf(id) == null) return Reply.Fail("没有这种物品");
                if (!TakeCount(a, amount)) return Reply.Fail("领取数量不对");
                a.AddGoods(id, amount);
                return Reply.Ok();
            });

            g.OnPlayer("ConsumeGoods", (a, req) =>
            {
                int id = Reply.Int(req, "GoodsID"), amount = Reply.Int(req, "Amount");
                Dog dog = a.Dogs.Find(d => d.DogID == Reply.Int(req, "DogID"));
                JsonObject cfg = store.GoodsConfigOf(id);
                BagItem item = a.Goods.Find(b => b.GoodsID == id);
                if (dog == null) return Reply.Fail("没有这只宠物");
                if (cfg == null || amount < 1 || item == null || item.Amount < amount) return Reply.Fail("道具数量不足");
                // The pet eats up to the amount given, one Buff a piece, and stops when full.
                JsonObject type = store.DogConfigOf(dog.IDDog);
                bool medicine = (int)cfg["Category"] == 1004;
                double max = (int)type[medicine ? "Health" : "Starvation"], now = medicine ? dog.Healthy : dog.Starvation;
                int buff = Math.Max(1, (int)cfg["Buff"]);
                int used = Math.Clamp((int)Math.Ceiling((max - now) / buff), 1, amount);
                now = Math.Min(max, now + used * buff);
                if (medicine) dog.Healthy = now;
                else dog.Starvation = now;
                a.AddGoods(id, -used);
                return Reply.Ok();
            });

            g.OnPlayer("UpdateLocation", (a, req) =>
            {
                double lat = double.Parse(Reply.Str(req, "Latitude"), Inv), lon = double.Parse(Reply.Str(req, "Longitude"), Inv);
                if (a.TargetAnchor == null || Metres(a.TargetAnchor, lat, lon) > 1000)
                {
                    a.TargetAnchor = new[] { lat, lon };
                    a.CollectedTargets.Clear();
                }
                JsonArray infos = new JsonArray();
                foreach (JsonObject t in Targets().Where(t => !a.CollectedTargets.Contains((int)t["Lid"])))
                {
                    double[] at = Place(a.TargetAnchor, t);
                    double d = Metres(at, lat, lon);
                    if (d > 500) continue;
                    infos.Add(new JsonObject
                    {
                        ["Name"] = "loc-" + t["Lid"] + "-" + t["Item"] + "-" + t["Class"],
                        ["Longitude"] = at[1].ToString("F6", Inv), ["Latitude"] = at[0].ToString("F6", Inv),
                        ["Distance"] = Math.Round(d, 1)
                    });
                }
                return new JsonObject { ["LocationInfos"] = infos };
            });

            g.OnPlayer("GetLocationItem", (a, req) =>
            {
                int lid = Reply.Int(req, "Lid"), count = Reply.Int(req, "Count");
                JsonObject t = Targets().FirstOrDefault(x => (int)x["Lid"] == lid);
                if (t == null || a.TargetAnchor == null || a.CollectedTargets.Contains(lid) || (int)t["Item"] != Reply.Int(req, "Itemid")) return Reply.Fail("目标已经不在了");
                if (!TakeCount(a, count)) return Reply.Fail("领取数量不对");
                char kind = " dgf"[(int)t["Class"]];
                Give(store, a, kind, (int)t["Item"], count);
                a.CollectedTargets.Add(lid);
                return Reply.Ok("恭喜获得" + Config(store, kind, (int)t["Item"])["Name"] + "×" + count);
            });

            g.OnPlayer("GetStoreConfig", (a, req) => new JsonObject
            {
                ["Configs"] = new JsonArray(Rows("Store").Select(s =>
                {
                    JsonObject cfg = Config(store, " gdf"[(int)s["StoreType"]], (int)s["StoreID"]);
                    return (JsonNode)new JsonObject
                    {
                        ["ID"] = (int)s["ID"], ["StoreID"] = (int)s["StoreID"], ["StoreName"] = cfg["Name"].ToString(), ["StoreType"] = (int)s["StoreType"],
                        ["Price"] = (int)s["Price"], ["DiscountPrice"] = (int)s["DiscountPrice"], ["RemainCount"] = (int)s["Stock"] - Today(a, (int)s["ID"]),
                        ["Description"] = cfg["Description"].ToString()
                    };
                }).ToArray())
            });

            g.OnPlayer("BuyStoreGoods", (a, req) =>
            {
                int id = Reply.Int(req, "ID"), count = Reply.Int(req, "Count");
                JsonObject s = Rows("Store").FirstOrDefault(x => (int)x["ID"] == id);
                if (s == null) return Reply.Fail("没有这件商品");
                if (count < 1) return Reply.Fail("最小购买1个！");
                if (count > (int)s["Stock"] - Today(a, id)) return Reply.Fail("超出了剩余库存哦！");
                int cost = (int)s["DiscountPrice"] * count;
                if (a.SHCrystal < cost) return Reply.Fail("神幻晶不足");
                a.SHCrystal -= cost;
                a.MarketToday[id] += count;
                Give(store, a, " gdf"[(int)s["StoreType"]], (int)s["StoreID"], count);
                return Reply.Ok("购买成功");
            });

            g.OnPlayer("GetRecycleConfig", (a, req) =>
            {
                JsonArray rows = new JsonArray();
                foreach (JsonObject r in Rows("Recycle"))
                {
                    int id = (int)r["ID"], what = (int)r["RecycleID"];
                    char kind = " gfd"[(int)r["RecycleType"]];
                    JsonObject cfg = Config(store, kind, what);
                    int remain = (int)r["LimitCount"] - Today(a, id);
                    IEnumerable<(int count, int dogId)> owned = kind == 'd'
                        ? a.Dogs.Where(d => d.IDDog == what && !d.Athome).Select(d => (1, d.DogID))
                        : new[] { (Owned(a, kind, what), 0) }.Where(o => o.Item1 > 0);
                    foreach ((int count, int dogId) in owned)
                    {
                        rows.Add(new JsonObject
                        {
                            ["ID"] = id, ["RecycleID"] = what, ["Count"] = count, ["RecycleName"] = cfg["Name"].ToString(), ["RecycleType"] = (int)r["RecycleType"],
                            ["Price"] = (int)r["Price"], ["RemainCount"] = remain, ["IsRecycle"] = remain > 0 ? 1 : 0, ["LimitCount"] = (int)r["LimitCount"],
                            ["Description"] = cfg["Description"].ToString(), ["DogID"] = dogId
                        });
                    }
                }
                return new JsonObject { ["Configs"] = rows };
            });

            g.OnPlayer("RecycleGoods", (a, req) =>
            {
                int id = Reply.Int(req, "ID"), count = Reply.Int(req, "Count");
                JsonObject r = Rows("Recycle").FirstOrDefault(x => (int)x["ID"] == id);
                if (r == null) return Reply.Fail("这件物品不能回收");
                if (count < 1) return Reply.Fail("最小可回收1个！");
                if (count > (int)r["LimitCount"] - Today(a, id)) return Reply.Fail("超出了今日剩余回收数量！");
                int what = (int)r["RecycleID"];
                char kind = " gfd"[(int)r["RecycleType"]];
                Dog dog = a.Dogs.Find(d => d.DogID == Reply.Int(req, "DogID") && d.IDDog == what && !d.Athome);
                if (kind == 'd' ? dog == null || count > 1 : Owned(a, kind, what) < count) return Reply.Fail("超出了拥有数量！");
                if (kind == 'd') a.Dogs.Remove(dog);
                else Give(store, a, kind, what, -count);
                a.SHCrystal += (int)r["Price"] * count;
                a.MarketToday[id] += count;
                return Reply.Ok("回收物品成功");
            });
        }

        /// <summary>A pet of that type for the player; it follows the player when none does yet.</summary>
        public static Dog NewDog(Store store, Account a, int idDog, string nickname, string gender)
        {
            Dog d = new Dog
            {
                DogID = store.Accounts.SelectMany(x => x.Dogs).Select(x => x.DogID).DefaultIfEmpty(0).Max() + 1,
                IDDog = idDog, Nickname = nickname ?? "", Gender = gender ?? "M", Starvation = 50, Thirsty = 50, Neat = 100, Healthy = 100,
                Athome = !a.Dogs.Any(x => x.Athome), Birthday = DateTime.Now.ToString("yyyy-MM-dd")
            };
            a.Dogs.Add(d);
            return d;
        }

        static IEnumerable<JsonObject> Rows(string list) => data[list].AsArray().Select(n => n.AsObject());

        static IEnumerable<JsonObject> Targets() => Rows("Targets");

        /// <summary>One pickup, or two after a food video.</summary>
        static bool TakeCount(Account a, int count)
        {
            if (count == 2 && a.PickupDoubles > 0)
            {
                a.PickupDoubles--;
                return true;
            }
            return count == 1;
        }

        /// <summary>What the market counted today for a config ID (a new day starts from nothing).</summary>
        static int Today(Account a, int id)
        {
            string day = DateTime.Now.ToString("yyyy-MM-dd");
            if (a.MarketDay != day)
            {
                a.MarketDay = day;
                a.MarketToday.Clear();
            }
            return a.MarketToday.TryAdd(id, 0) ? 0 : a.MarketToday[id];
        }

        /// <summary>kind: g goods, f fragment, d pet type.</summary>
        static JsonObject Config(Store store, char kind, int id) =>
            kind == 'g' ? store.GoodsConfigOf(id) : kind == 'f' ? store.DebrisConfigOf(id) : store.DogConfigOf(id);

        static int Owned(Account a, char kind, int id) =>
            kind == 'g' ? a.Goods.Find(b => b.GoodsID == id)?.Amount ?? 0 : a.Debris.Find(b => b.ID == id)?.Amount ?? 0;

        static void Give(Store store, Account a, char kind, int id, int count)
        {
            if (kind == 'g') a.AddGoods(id, count);
            else if (kind == 'f') a.AddDebris(id, count);
            else for (int i = 0; i < count; i++) NewDog(store, a, id, store.DogConfigOf(id)["Name"].ToString(), "M");
        }

        /// <summary>A target's place: its metres north and east of the anchor.</summary>
        static double[] Place(double[] anchor, JsonObject t) => new[]
        {
            anchor[0] + (double)t["North"] / MetresPerDegree,
            anchor[1] + (double)t["East"] / (MetresPerDegree * Math.Cos(anchor[0] * Math.PI / 180))
        };

        static double Metres(double[] from, double lat, double lon)
        {
            double north = (lat - from[0]) * MetresPerDegree, east = (lon - from[1]) * MetresPerDegree * Math.Cos(from[0] * Math.PI / 180);
            return Math.Sqrt(north * north + east * east);
        }
    }
}
