// The stand-in server's tribe: the accounts a player invited (sons) and those they invited (grandsons), their daily earnings,
// the dividend, the tribe tasks, the tribe balance withdrawn to Alipay, the referrer and the ecosystem's dividend unit price.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        public string EnterTime = "";
        /// <summary>What the account earned its tribe, by days ago (0 = today), in 元.</summary>
        public Dictionary<int, double> TribeEarned = new Dictionary<int, double>();
        /// <summary>The dividend the account got, by days ago.</summary>
        public Dictionary<int, double> TribeDividend = new Dictionary<int, double>();
        public List<Withdrawal> TribeWithdrawals = new List<Withdrawal>();
        public List<int> TribeTasksClaimed = new List<int>();
    }
}

namespace StandIn.Areas
{
    public static class Tribe
    {
        sealed class TribeTask
        {
            public int ID, ConfigDone, PrizeID, PrizeCount, TaskType;
            public string Description = "", PrizeName = "";
            /// <summary>"Sons", "Tribe" (sons and grandsons) or a MessageName the player's requests count.</summary>
            public string Counts = "";
        }

        sealed class TribeData
        {
            public List<Account> Members;
            public List<Account> Seeds;
            public List<TribeTask> Tasks;
            public JsonArray Cash;
            public double[] Prices;
        }

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            TribeData data = Data.Load<TribeData>("tribe.json");
            store.Accounts.AddRange(data.Members);
            foreach (Account seed in data.Seeds)
            {
                Account a = store.ByUid(seed.UID);
                a.TribeDividend = seed.TribeDividend;
                a.TribeWithdrawals = seed.TribeWithdrawals;
                a.TribeTasksClaimed = seed.TribeTasksClaimed;
            }

            List<Account> Sons(Account a) => store.Accounts.Where(x => x.RefUID == a.UID && !x.Deleted).OrderBy(x => x.UID).ToList();
            List<Account> Grandsons(Account a)
            {
                List<int> sons = Sons(a).Select(x => x.UID).ToList();
                return store.Accounts.Where(x => sons.Contains(x.RefUID) && !x.Deleted).OrderBy(x => x.UID).ToList();
            }
            double Sum(IEnumerable<Account> members, int day) => members.Sum(m => m.TribeEarned.GetValueOrDefault(day));
            double Earnings(Account a) => Grandsons(a).Concat(Sons(a)).Sum(m => m.TribeEarned.Values.Sum()) + a.TribeDividend.Values.Sum();
            double Balance(Account a) => Math.Round(Earnings(a) - a.TribeWithdrawals.Where(w => w.Status != 4).Sum(w => w.Money), 2);
            JsonNode Member(Account m)
            {
                string month = DateTime.Today.ToString("yyyy-MM");
                return new JsonObject
                {
                    ["ID"] = m.UID, ["NickName"] = m.Nickname, ["Avatar"] = m.Avatar, ["TribalEarnings"] = Math.Round(m.TribeEarned.Values.Sum(), 2),
                    ["MonthEarnings"] = Math.Round(m.TribeEarned.Where(e => Day(e.Key).StartsWith(month)).Sum(e => e.Value), 2),
                    ["EnterTime"] = m.EnterTime, ["Refuid"] = m.RefUID, ["RefNickName"] = store.ByUid(m.RefUID)?.Nickname ?? ""
                };
            }
            JsonObject List(List<Account> members, JsonObject req) => new JsonObject
            {
                ["Total"] = members.Count, ["Members"] = Reply.Page(members, req, Member)
            };
            JsonObject ByID(List<Account> members, JsonObject req)
            {
                Account m = members.Find(x => x.UID == Reply.Int(req, "UID"));
                return new JsonObject { ["Info"] = m == null ? null : Member(m) };
            }
            int HasDone(Account a, TribeTask t) => t.Counts == "Sons" ? Sons(a).Count
                : t.Counts == "Tribe" ? Sons(a).Count + Grandsons(a).Count : a.Actions.GetValueOrDefault(t.Counts);

            g.On("GetTribalInfo", (s, req) =>
            {
                Account a = s.Account;
                List<Account> sons = Sons(a), grandsons = Grandsons(a);
                return new JsonObject
                {
                    ["TribalMembersCount"] = sons.Count + grandsons.Count, ["TribalEarnings"] = Math.Round(Earnings(a), 2), ["TribalBalance"] = Balance(a),
                    ["EarningsSumOfSon"] = Math.Round(sons.Sum(m => m.TribeEarned.Values.Sum()), 2),
                    ["EarningsSumOfGrandSon"] = Math.Round(grandsons.Sum(m => m.TribeEarned.Values.Sum()), 2),
                    ["DividendSum"] = Math.Round(a.TribeDividend.Values.Sum(), 2),
                    ["EarningsToday"] = Math.Round(Sum(sons, 0) + Sum(grandsons, 0) + a.TribeDividend.GetValueOrDefault(0), 2),
                    ["EarningsTodayOfSon"] = Math.Round(Sum(sons, 0), 2), ["EarningsTodayOfGrandSon"] = Math.Round(Sum(grandsons, 0), 2),
                    ["DividendToday"] = a.TribeDividend.GetValueOrDefault(0)
                };
            });
            g.On("GetTribalMembersList", (s, req) => List(Sons(s.Account), req));
            g.On("GetTribalGrandsonList", (s, req) => List(Grandsons(s.Account), req));
            g.On("GetTribalMembersByID", (s, req) => ByID(Sons(s.Account), req));
            g.On("GetTribalGrandsonByID", (s, req) => ByID(Grandsons(s.Account), req));
            g.On("GetTribalEarningsEverydayList", (s, req) =>
            {
                Account a = s.Account;
                List<Account> sons = Sons(a), grandsons = Grandsons(a);
                IEnumerable<int> days = sons.Concat(grandsons).SelectMany(m => m.TribeEarned.Keys).Concat(a.TribeDividend.Keys).Distinct().OrderBy(d => d);
                return new JsonObject
                {
                    ["Infos"] = Reply.Page(days, req, d => new JsonObject
                    {
                        ["EarningsSum"] = Math.Round(Sum(sons, d) + Sum(grandsons, d) + a.TribeDividend.GetValueOrDefault(d), 2),
                        ["EarningsOfSon"] = Math.Round(Sum(sons, d), 2), ["EarningsOfGrandson"] = Math.Round(Sum(grandsons, d), 2),
                        ["Dividend"] = a.TribeDividend.GetValueOrDefault(d), ["Time"] = Day(d)
                    })
                };
            });

            g.On("GetTribalTaskConfig", (s, req) => new JsonObject
            {
                ["TribalTasks"] = new JsonArray(data.Tasks.Select(t => (JsonNode)new JsonObject
                {
                    ["ID"] = t.ID, ["Description"] = t.Description, ["ConfigDone"] = t.ConfigDone, ["PrizeID"] = t.PrizeID, ["PrizeName"] = t.PrizeName,
                    ["PrizeCount"] = t.PrizeCount, ["TaskType"] = t.TaskType, ["HasDone"] = HasDone(s.Account, t), ["GotReward"] = s.Account.TribeTasksClaimed.Contains(t.ID)
                }).ToArray())
            });
            g.On("GetTribalTaskReward", (s, req) =>
            {
                Account a = s.Account;
                TribeTask t = data.Tasks.Find(x => x.ID == Reply.Int(req, "ID"));
                if (t == null) return Reply.Fail("任务不存在");
                if (HasDone(a, t) < t.ConfigDone) return Reply.Fail("任务尚未完成");
                if (a.TribeTasksClaimed.Contains(t.ID)) return Reply.Fail("奖励已领取");
                a.TribeTasksClaimed.Add(t.ID);
                if (t.TaskType == 1) a.AddGoods(t.PrizeID, t.PrizeCount);
                else a.AddMoney(t.PrizeCount, "部落任务奖励(" + t.Description + ")");
                return Reply.Ok("恭喜获得奖励");
            });

            g.On("GetRefuidInfo", (s, req) =>
            {
                Account r = store.ByUid(s.Account.RefUID);
                if (r == null) return Reply.Fail("您还没有推荐人");
                return new JsonObject { ["NickName"] = r.Nickname, ["WechatAccount"] = r.Wechat, ["Avatar"] = r.Avatar };
            });

            g.On("TribalGetWithdrawDepositConfig", (s, req) => new JsonObject { ["Configs"] = data.Cash.DeepClone() });
            g.On("TribalGetWithdrawDeposit", (s, req) => Wallet.Withdraw(data.Cash, s.Account.TribeWithdrawals, Balance(s.Account), req));
            g.On("TribalGetWithdrawDepositInfo", (s, req) => new JsonObject
            {
                ["Infos"] = Reply.Page(s.Account.TribeWithdrawals.AsEnumerable().Reverse(), req, w => w.Json())
            });

            g.On("GetDividendUnitPriceInfo", (s, req) => new JsonObject
            {
                ["Infos"] = new JsonArray(data.Prices.Select((p, d) => (JsonNode)new JsonObject { ["Price"] = p, ["DateTime"] = Day(d) }).ToArray())
            });
        }

        static string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd");
    }
}
