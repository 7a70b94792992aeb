// The game server's pet messages: release and recall (UpdateDogInfo), growth (AddGrowth), evolution (AnimEvolve), the lucky wheel
// and its ad rewards (extra spins, the 5× chest), and the lore pages the cote's web view loads.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>The chest the last spin won (a wheel config), which a watched 5× ad multiplies; null when none is waiting.</summary>
        public JsonObject WheelChest;
    }

    public sealed partial class Store
    {
        /// <summary>Growth per fragment, fragments per evolution, the lucky wheel's slots (with their chances) and the lore texts.</summary>
        public readonly JsonObject PetsConfig = Data.Json("pets.json").AsObject();
    }
}

namespace StandIn.Areas
{
    public static class Pets
    {
        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            JsonObject cfg = store.PetsConfig;

            g.On("UpdateDogInfo", (s, req) =>
            {
                Dog dog = DogOf(s, req);
                if (dog == null) return Reply.Fail("宠物不存在");
                string atHome = Reply.Str(req, "AtHome");
                if (atHome != "Y" && atHome != "N") return Reply.Fail("参数错误");
                // Athome true is the pet out with the player; only one is out at a time.
                if (atHome == "Y") s.Account.Dogs.ForEach(d => d.Athome = false);
                dog.Athome = atHome == "Y";
                return Reply.Ok();
            });

            g.On("AddGrowth", (s, req) =>
            {
                Dog dog = DogOf(s, req);
                if (dog == null) return Reply.Fail("宠物不存在");
                int max = MaxGrowth(store, dog);
                if (dog.Growth >= max) return Reply.Fail("成长值已满，快去进化吧");
                DebrisItem debris = FragmentsOf(store, s.Account, dog);
                if (debris == null || debris.Amount < 1) return Reply.Fail("碎片不足，无法加速成长");
                debris.Amount--;
                int add = (int)cfg["GrowthPerFragment"];
                dog.Growth = Math.Min(max, dog.Growth + add);
                // A cub or a youngster grows into the next stage when its growth is full; from adult on it evolves instead.
                if (dog.Growth >= max && dog.Stage < 3)
                {
                    dog.Stage++;
                    dog.Growth = 0;
                    return Reply.Ok("成长值+" + add + "，宠物长大了");
                }
                return Reply.Ok("成长值+" + add);
            });

            g.On("AnimEvolve", (s, req) =>
            {
                Dog dog = DogOf(s, req);
                if (dog == null) return Reply.Fail("宠物不存在");
                if (dog.Stage < 3) return Reply.Fail("宠物还未成年，无法进化");
                if (dog.Stage >= 13) return Reply.Fail("已进阶到最高阶");
                if (dog.Growth < MaxGrowth(store, dog)) return Reply.Fail("成长值不足，无法进化");
                int need = (int)cfg["EvolveFragments"];
                DebrisItem debris = FragmentsOf(store, s.Account, dog);
                if (debris == null || debris.Amount < need) return Reply.Fail("碎片不足，需要" + need + "个碎片");
                debris.Amount -= need;
                dog.Stage++;
                dog.Growth = 0;
                return Reply.Ok(dog.Stage == 4 ? "进化成功" : "进阶成功");
            });

            g.On("GetLuckyWheelConfig", (s, req) => new JsonObject
            {
                ["Configs"] = new JsonArray(cfg["Wheel"].AsArray().Select(w =>
                {
                    JsonObject c = w.DeepClone().AsObject();
                    c.Remove("Weight");
                    return (JsonNode)c;
                }).ToArray())
            });

            g.OnPlayer("StartLuckyWheel", (a, req) =>
            {
                if (a.LuckyWheel < 1) return Reply.Fail("转盘次数不足");
                JsonObject prize = Draw(cfg["Wheel"].AsArray());
                a.LuckyWheel--;
                int count = (int)prize["Count"];
                double money = 0;
                switch ((int)prize["GoodsType"])
                {
                    case 1:
                    case 2:
                        a.AddGoods((int)prize["GoodsID"], count);
                        break;
                    case 3:
                        a.AddDebris((int)store.DebrisConfig[Random.Shared.Next(store.DebrisConfig.Count)]["ID"], count);
                        break;
                    case 4:
                        money = Random.Shared.Next(10, 101) / 100.0;
                        a.AddMoney(money * count, "幸运轮盘红包");
                        break;
                    case 5:
                        a.AddMoney(count, "幸运轮盘红包");
                        break;
                    case 6:
                        a.AddMoney(5 * count, "幸运轮盘红包");
                        break;
                    case 7:
                        // Runs of the domestication game (RunGame's count of today's plays), three a piece.
                        RunGame.NewDay(a);
                        a.RunPlaysLeft += 3 * count;
                        break;
                    case 8:
                        // The chest is the player's now; a 5× ad watched before the next spin makes it five.
                        a.AddGoods((int)prize["GoodsID"], count);
                        a.WheelChest = prize;
                        break;
                }
                if ((int)prize["GoodsType"] != 8) a.WheelChest = null;
                return new JsonObject { ["LuckyWheelID"] = (int)prize["ID"], ["Count"] = count, ["Money"] = money };
            });

            g.AdWatched += (a, intParm) =>
            {
                if (intParm == 1 && a.AdsTime > 0)
                {
                    a.AdsTime--;
                    a.LuckyWheel++;
                }
                else if (intParm == 3 && a.WheelChest != null)
                {
                    a.AddGoods((int)a.WheelChest["GoodsID"], 4 * (int)a.WheelChest["Count"]);
                    a.WheelChest = null;
                }
            };

            server.Http("files.example", "/Anims/TXT/", async ctx =>
            {
                string id = ctx.Request.Path.Value.Substring("/Anims/TXT/".Length).Replace(".txt", "");
                string text = cfg["Lore"][id]?.ToString();
                if (text == null)
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                await ctx.Response.WriteAsync(text);
            });
        }

        static Dog DogOf(Session s, JsonObject req) => s.Account?.Dogs.Find(d => d.DogID == Reply.Int(req, "DogID"));

        static int MaxGrowth(Store store, Dog dog) => (int)(store.DogConfigOf(dog.IDDog)?["Growth"] ?? 100);

        /// <summary>A pet's fragments: the player's debris whose name ends with the pet's type ("碎片-1000101").</summary>
        static DebrisItem FragmentsOf(Store store, Account a, Dog dog) =>
            a.Debris.Find(d => store.DebrisConfigOf(d.ID)?["Name"]?.ToString().EndsWith("-" + dog.IDDog) == true);

        /// <summary>One slot of the wheel, by the slots' weights.</summary>
        static JsonObject Draw(JsonArray wheel)
        {
            int roll = Random.Shared.Next(wheel.Sum(w => (int)w["Weight"]));
            foreach (JsonNode w in wheel)
            {
                roll -= (int)w["Weight"];
                if (roll < 0) return w.AsObject();
            }
            return wheel[0].AsObject();
        }
    }
}
