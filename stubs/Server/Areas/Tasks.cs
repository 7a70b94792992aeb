// The stand-in server's daily sign-in, daily tasks, activity-center tasks and worker's-blessing challenges (data/tasks.json): each task counts the requests its data names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        public string SignDay = "";
        public int SignStreak;

        /// <summary>Rewards claimed, by task key ("daily 2 2026-12-01", "task 4002004", "activity 5001").</summary>
        public Dictionary<string, int> Claims = new Dictionary<string, int>();
    }
}

namespace StandIn.Areas
{
    public static class Tasks
    {
        static readonly JsonObject data = Data.Json("tasks.json").AsObject();

        static string Today => DateTime.Now.ToString("yyyy-MM-dd");

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            g.AdWatched += (a, intParm) => g.Did(a, "ServerPushWatchTheAds");
            // A counted task pays as it is counted, up to its limit a day: the client claims only the share tasks.
            g.Counted += (a, action) =>
            {
                foreach (JsonNode t in data["Daily"].AsArray().Where(t => t["Counts"]?.AsArray().Any(n => n.ToString() == action) == true))
                {
                    if (a.Claims.GetValueOrDefault(DailyKey(t)) < (int)t["LimitTimes"]) Pay(a, t);
                }
            };

            g.OnPlayer("GetSignInInfo", (a, req) => new JsonObject
            {
                ["SignInToday"] = a.SignDay == Today ? 1 : 0,
                ["ContinuousSignIn"] = Streak(a),
                ["SpecialInfo"] = data["SpecialInfo"].DeepClone(),
                ["Infos"] = data["SignIn"].DeepClone()
            });

            g.OnPlayer("RequestSignIn", (a, req) =>
            {
                if (a.SignDay == Today) return Reply.Fail("今天已经签到过了");
                a.SignStreak = Streak(a) + 1;
                a.SignDay = Today;
                JsonNode prize = data["SignIn"][(a.SignStreak - 1) % data["SignIn"].AsArray().Count];
                int id = (int)prize["PrizeID"], count = (int)prize["PrizeCount"];
                switch (prize["Into"].ToString())
                {
                    case "Goods": a.AddGoods(id, count); break;
                    case "SHCrystal": a.SHCrystal += count; break;
                    case "LuckyWheel": a.LuckyWheel += count; break;
                }
                return new JsonObject { ["PrizeID"] = id, ["PrizeCount"] = count };
            });

            g.OnPlayer("GetDailyTaskInfo", (a, req) => new JsonObject
            {
                ["Infos"] = List("Daily", t =>
                {
                    int got = a.Claims.GetValueOrDefault(DailyKey(t));
                    int done = t["Counts"] == null ? got : Count(a, t, true);
                    return new JsonObject
                    {
                        ["ID"] = (int)t["ID"], ["Reward"] = (int)t["Reward"], ["LimitTimes"] = (int)t["LimitTimes"],
                        ["Description"] = t["Description"].ToString(), ["Detail"] = t["Detail"].ToString(), ["TaskType"] = (int)t["TaskType"],
                        ["GotRewardTimes"] = got, ["HasFinished"] = done >= (int)t["LimitTimes"] ? 1 : 0
                    };
                })
            });

            g.On("GetDailyTaskReward", (s, req) =>
            {
                Account a = s.Account;
                JsonObject t = Find("Daily", Reply.Int(req, "ID"));
                if (a == null || t == null) return Reply.Fail("任务不存在");
                int got = a.Claims.GetValueOrDefault(DailyKey(t));
                if (got >= (int)t["LimitTimes"]) return Reply.Fail("今日奖励已领取");
                // A share task (no Counts) is done by the share that this claim reports: the server cannot see a share.
                if (t["Counts"] != null && Count(a, t, true) <= got) return Reply.Fail("任务未完成");
                Pay(a, t);
                return Reply.Ok("任务完成，获得" + t["Reward"] + "刷好晶");
            });

            g.OnPlayer("GetTaskConfig", (a, req) => new JsonObject
            {
                ["Tasks"] = List("Tasks", t => new JsonObject
                {
                    ["ID"] = (int)t["ID"], ["Description"] = t["Description"].ToString(), ["ConfigDone"] = (int)t["ConfigDone"],
                    ["Reward"] = t["Reward"].ToString(), ["TaskType"] = (int)t["TaskType"],
                    ["HasDone"] = Math.Min(Count(a, t, (int)t["TaskType"] == 1), (int)t["ConfigDone"]),
                    ["GotReward"] = a.Claims.ContainsKey(TaskKey(t))
                })
            });

            g.On("GetTaskReward", (s, req) =>
            {
                Account a = s.Account;
                JsonObject t = Find("Tasks", Reply.Int(req, "ID"));
                if (a == null || t == null) return Reply.Fail("任务不存在");
                if (a.Claims.ContainsKey(TaskKey(t))) return Reply.Fail("奖励已领取");
                if (Count(a, t, (int)t["TaskType"] == 1) < (int)t["ConfigDone"]) return Reply.Fail("任务未完成");
                a.Claims[TaskKey(t)] = 1;
                a.AddMoney(double.Parse(t["Reward"].ToString()), "任务奖励(" + t["Description"] + ")");
                return Reply.Ok("恭喜获得" + t["Reward"] + "元");
            });

            g.OnPlayer("GetActivityInfo", (a, req) => new JsonObject
            {
                ["Infos"] = List("Activities", t => new JsonObject
                {
                    ["ID"] = (int)t["ID"], ["Description"] = t["Description"].ToString(), ["ConfigDone"] = (int)t["ConfigDone"],
                    ["PrizeID"] = (int)t["PrizeID"], ["PrizeCount"] = (int)t["PrizeCount"],
                    ["GotCount"] = store.Accounts.Count(x => x.Claims.ContainsKey(ActivityKey(t))), ["LimitCount"] = (int)t["LimitCount"],
                    ["HasDone"] = Math.Min(Count(a, t, false), (int)t["ConfigDone"]),
                    ["GotReward"] = a.Claims.ContainsKey(ActivityKey(t))
                })
            });

            g.On("GetActivityReward", (s, req) =>
            {
                Account a = s.Account;
                JsonObject t = Find("Activities", Reply.Int(req, "ID"));
                if (a == null || t == null) return Reply.Fail("活动不存在");
                if (a.Claims.ContainsKey(ActivityKey(t))) return Reply.Fail("奖励已领取");
                if (Count(a, t, false) < (int)t["ConfigDone"]) return Reply.Fail("挑战未完成");
                if (store.Accounts.Count(x => x.Claims.ContainsKey(ActivityKey(t))) >= (int)t["LimitCount"]) return Reply.Fail("奖励已发完");
                a.Claims[ActivityKey(t)] = 1;
                a.AddMoney((int)t["PrizeCount"], "劳动者的祝福(" + t["Description"] + ")");
                return Reply.Ok("恭喜获得红包" + t["PrizeCount"] + "元");
            });
        }

        /// <summary>Consecutive days signed in, still running when the last sign-in was today or yesterday.</summary>
        static int Streak(Account a) => a.SignDay == Today || a.SignDay == DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") ? a.SignStreak : 0;

        static int Count(Account a, JsonNode t, bool today) =>
            t["Counts"].AsArray().Sum(n => today ? a.DoneToday(n.ToString()) : a.Actions.GetValueOrDefault(n.ToString()));

        static string DailyKey(JsonNode t) => "daily " + t["ID"] + " " + Today;

        /// <summary>A daily task's reward in 刷好晶, recorded in its claims.</summary>
        static void Pay(Account a, JsonNode t)
        {
            a.Claims[DailyKey(t)] = a.Claims.GetValueOrDefault(DailyKey(t)) + 1;
            a.SHCrystal += (int)t["Reward"];
        }

        /// <summary>A daily activity-center task (TaskType 1) is claimed once a day, a growth task once.</summary>
        static string TaskKey(JsonNode t) => "task " + t["ID"] + ((int)t["TaskType"] == 1 ? " " + Today : "");

        static string ActivityKey(JsonNode t) => "activity " + t["ID"];

        static JsonObject Find(string list, int id) => data[list].AsArray().FirstOrDefault(t => (int)t["ID"] == id)?.AsObject();

        static JsonArray List(string list, Func<JsonNode, JsonObject> row) => new JsonArray(data[list].AsArray().Select(t => (JsonNode)row(t)).ToArray());
    }
}
