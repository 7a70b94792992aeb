// The forest's server side: energy bubbles that ripen with time, collecting them, the forest and energy logs, 2500 g for a fragment,
// the energy ranking, and (after a rewarded ad) a visit to another player's forest to steal part of its ripe bubbles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        public List<Bubble> Bubbles = new List<Bubble>();
        public List<ForestNote> ForestNotes = new List<ForestNote>();
        /// <summary>The ad day (see Forest.Today) AdsSteal belongs to; ad steals left that day; whose forest the last steal ad opened.</summary>
        public string ForestDay = "";
        public int AdsSteal;
        public int StealTarget;
    }

    public sealed partial class Store
    {
        public int ForestIds;
    }

    public sealed class Bubble
    {
        public int ID;
        public int EnergyValue;
        public string CreateType = "";
        public string Description = "";
        public DateTime CreateTime;
        public DateTime RipeTime;
        public bool Collected;
        public List<int> Thieves = new List<int>();

        /// <summary>0 growing, 1 ripe, 2 collected, 3 gone (left unpicked three days after ripening).</summary>
        public int Status(DateTime now) => Collected ? 2 : now < RipeTime ? 0 : now > RipeTime.AddDays(3) ? 3 : 1;
    }

    public sealed class ForestNote
    {
        public int ID;
        public string Description = "";
        public DateTime Time;
    }
}

namespace StandIn.Areas
{
    public static class Forest
    {
        public const int StealsPerDay = 3;
        static readonly Random random = new Random();

        /// <summary>The game resets its ad counts every evening at 20:00: the day an ad count belongs to.</summary>
        public static string Today() => DateTime.Now.AddHours(-20).ToString("yyyy-MM-dd");

        /// <summary>Another player of the seed data (made when first named, by whichever area names it first).</summary>
        public static Account Player(Store store, int uid)
        {
            Account a = store.ByUid(uid);
            if (a == null) store.Accounts.Add(a = new Account { UID = uid, Nickname = "玩家" + uid, RefCode = "SH" + uid.ToString("D6"), IsNew = false });
            return a;
        }

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            JsonObject data = Data.Json("forest.json").AsObject();
            DateTime now = DateTime.Now;
            foreach (JsonNode p in data["Players"].AsArray())
            {
                Account a = Player(store, (int)p["UID"]);
                a.Nickname = (string)p["Nickname"];
                a.Avatar = (string)p["Avatar"];
                a.Energy = (int)p["Energy"];
            }
            foreach (JsonNode b in data["Bubbles"].AsArray())
            {
                Bubble bubble = Grow(store, Player(store, (int)b["UID"]), (int)b["EnergyValue"], (string)b["CreateType"], now.AddMinutes((int)b["RipeIn"]));
                bubble.Collected = (bool?)b["Collected"] ?? false;
            }
            foreach (JsonNode n in data["Notes"].AsArray()) Note(store, Player(store, (int)n["UID"]), (string)n["Description"], now.AddMinutes(-(int)n["Ago"]));

            g.OnPlayer("GetEnergyInfo", (a, req) =>
            {
                NewDay(a);
                return new JsonObject { ["Infos"] = Infos(a, null), ["CanSteal"] = a.AdsSteal > 0 ? 1 : 0, ["AdsSteal"] = a.AdsSteal };
            });

            g.OnPlayer("GetForestLog", (a, req) => new JsonObject
            {
                ["Total"] = a.ForestNotes.Count,
                ["Logs"] = Reply.Page(a.ForestNotes.OrderByDescending(n => n.Time), req, n => new JsonObject
                {
                    ["ID"] = n.ID, ["Description"] = n.Description, ["CreateTime"] = new DateTimeOffset(n.Time).ToUnixTimeSeconds()
                })
            });

            g.OnPlayer("GetEnergy", (a, req) =>
            {
                Bubble b = a.Bubbles.Find(x => x.ID == Reply.Int(req, "ID"));
                if (b == null || b.Status(DateTime.Now) != 1) return Reply.Fail("能量还不能收取");
                b.Collected = true;
                a.Energy += b.EnergyValue;
                Note(store, a, "收取了" + b.EnergyValue + "g能量", DateTime.Now);
                return Reply.Ok();
            });

            g.OnPlayer("GetEnergyLog", (a, req) => new JsonObject
            {
                ["Logs"] = Reply.Page(a.Bubbles.OrderByDescending(b => b.CreateTime).ThenByDescending(b => b.ID), req, b => new JsonObject
                {
                    ["ID"] = b.ID, ["EnergyValue"] = b.EnergyValue, ["Status"] = b.Status(DateTime.Now),
                    ["CreateTime"] = b.CreateTime.ToString("yyyy-MM-dd HH:mm"), ["Description"] = b.Description
                })
            });

            g.OnPlayer("GetDebrisKJ", (a, req) =>
            {
                if (a.Energy < 2500) return Reply.Fail("能量不足2500g");
                JsonNode debris = store.DebrisConfig[random.Next(store.DebrisConfig.Count)];
                a.Energy -= 2500;
                a.AddDebris((int)debris["ID"], 1);
                Note(store, a, "用2500g能量兑换了" + debris["Name"], DateTime.Now);
                return Reply.Ok("兑换成功，获得" + debris["Name"] + "x1");
            });

            g.OnPlayer("GetEnergyRankTop", (a, req) =>
            {
                List<Account> top = store.Ranking(x => x.Energy, 50);
                return new JsonObject
                {
                    ["Info"] = Reply.Page(top, req, (x, rank) => new JsonObject
                    {
                        ["RankNum"] = rank, ["UID"] = x.UID, ["NickName"] = x.Nickname, ["Avatar"] = x.Avatar, ["EnergySum"] = x.Energy
                    }),
                    ["MyRank"] = top.IndexOf(a) + 1,
                    ["MyEnergy"] = a.Energy.ToString()
                };
            });

            // The steal ad (IntParm 5) spends one of the day's ad steals and picks the forest to visit: the one with most bubbles this player may still steal.
            g.AdWatched += (a, parm) =>
            {
                if (parm != 5) return;
                NewDay(a);
                if (a.AdsSteal < 1) return;
                a.AdsSteal--;
                DateTime t = DateTime.Now;
                a.StealTarget = store.Accounts.Where(x => x != a && !x.Deleted && x.Bubbles.Any(b => b.Status(t) < 2))
                    .OrderByDescending(x => x.Bubbles.Count(b => b.Status(t) == 1 && !b.Thieves.Contains(a.UID))).ThenBy(x => x.UID)
                    .FirstOrDefault()?.UID ?? 0;
            };

            g.OnPlayer("GetStealPlayerForestInfo", (a, req) =>
            {
                Account t = store.ByUid(a.StealTarget);
                if (t == null) return Reply.Fail("请先观看视频");
                return new JsonObject
                {
                    ["Avatar"] = t.Avatar, ["NickName"] = t.Nickname, ["Energy"] = t.Energy, ["UID"] = t.UID, ["Infos"] = Infos(t, a)
                };
            });

            g.OnPlayer("StealEnergy", (a, req) =>
            {
                Account t = store.ByUid(Reply.Int(req, "UID"));
                if (t == null || t.UID != a.StealTarget) return Reply.Fail("请先观看视频");
                Bubble b = t.Bubbles.Find(x => x.ID == Reply.Int(req, "ID"));
                if (b == null || b.Status(DateTime.Now) != 1) return Reply.Fail("能量还没有成熟");
                if (b.Thieves.Contains(a.UID)) return Reply.Fail("这个能量已经偷过了");
                int part = Math.Max(1, b.EnergyValue * 3 / 10);
                b.EnergyValue -= part;
                b.Thieves.Add(a.UID);
                a.Energy += part;
                Bubble got = Grow(store, a, part, "偷取", DateTime.Now);
                got.Collected = true;
                got.Description = "偷取了" + t.Nickname + "的能量";
                Note(store, a, "偷取了" + t.Nickname + "的" + part + "g能量", DateTime.Now);
                Note(store, t, a.Nickname + "偷走了你" + part + "g能量", DateTime.Now);
                return Reply.Ok();
            });

            g.OnPlayer("GetOtherPlayerForestInfo", (a, req) =>
            {
                Account t = store.ByUid(Reply.Int(req, "UID"));
                return t == null ? Reply.Fail("该御兽师不存在") : new JsonObject { ["Infos"] = Infos(t, a) };
            });
        }

        static void NewDay(Account a)
        {
            if (a.ForestDay == Today()) return;
            a.ForestDay = Today();
            a.AdsSteal = StealsPerDay;
        }

        static Bubble Grow(Store store, Account a, int value, string type, DateTime ripe)
        {
            Bubble b = new Bubble
            {
                ID = ++store.ForestIds, EnergyValue = value, CreateType = type, Description = type + "产出的能量",
                CreateTime = ripe < DateTime.Now ? ripe.AddHours(-2) : DateTime.Now, RipeTime = ripe
            };
            a.Bubbles.Add(b);
            return b;
        }

        static void Note(Store store, Account a, string text, DateTime time) =>
            a.ForestNotes.Add(new ForestNote { ID = ++store.ForestIds, Description = text, Time = time });

        /// <summary>The bubbles still in a forest, growing (with whole minutes left) or ripe; with HasStolen when a visitor looks.</summary>
        static JsonArray Infos(Account owner, Account visitor)
        {
            DateTime now = DateTime.Now;
            return Rows(owner.Bubbles.Where(b => b.Status(now) < 2).Select(b =>
            {
                JsonObject o = new JsonObject
                {
                    ["ID"] = b.ID, ["EnergyValue"] = b.EnergyValue, ["Status"] = b.Status(now),
                    ["RemainHarvestTime"] = Math.Max(0, (int)(b.RipeTime - now).TotalMinutes), ["CreateType"] = b.CreateType
                };
                if (visitor != null) o["HasStolen"] = b.Thieves.Contains(visitor.UID) ? 1 : 0;
                return o;
            }));
        }

        public static JsonArray Rows(IEnumerable<JsonObject> items) => new JsonArray(items.ToArray<JsonNode>());

    }
}
