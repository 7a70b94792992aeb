// The domestication run game's server side: plays a day and a rest after each run (skipped by a rewarded ad), the run's obstacles
// pushed while it lasts, its score (the run's time) with a prize from the data, the week's ranking and last week's prizes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>The day RunPlaysLeft belongs to; it is filled up again on a new day.</summary>
        public string RunDay = "";
        public int RunPlaysLeft;
        public DateTime RunRestUntil;
        /// <summary>The best score (ms) of each week, by the week's Monday (RunGame.Week).</summary>
        public Dictionary<string, int> RunBests = new Dictionary<string, int>();
        /// <summary>The week in which last week's ranking prize was handed out.</summary>
        public string RunPrizeWeek = "";
        /// <summary>Obstacles passed, over all runs.</summary>
        public int RunPassed;
    }
}

namespace StandIn.Areas
{
    public static class RunGame
    {
        public sealed class Rules
        {
            public int PlaysPerDay, RestSeconds, SpeedUp;
            public List<Barrier> Barriers = new List<Barrier>();
            public List<Prize> Prizes = new List<Prize>();
            public List<WeekPrize> WeekPrizes = new List<WeekPrize>();
            public List<Player> Players = new List<Player>();
        }

        public sealed class Barrier { public int Site, Speed, Gap; }
        /// <summary>A run prize from Score (ms) up; a week prize down to Rank.</summary>
        public sealed class Prize { public int Score, PrizeID, Count; }
        public sealed class WeekPrize { public int Rank; public List<Prize> Prize = new List<Prize>(); }
        public sealed class Player { public int UID, Score, LastScore; public string NickName = "", Avatar = ""; }

        sealed class Run
        {
            public int GameID;
            public DateTime Start;
            public Timer Timer;
            public int Next;
            public readonly HashSet<int> Pushed = new HashSet<int>(), Passed = new HashSet<int>();
        }

        /// <summary>The Monday (yyyy-MM-dd) of this week, or of a week before (-1) or after.</summary>
        public static string Week(int offset = 0)
        {
            DateTime today = DateTime.Today;
            return today.AddDays(-(((int)today.DayOfWeek + 6) % 7) + 7 * offset).ToString("yyyy-MM-dd");
        }

        static Rules rules;

        /// <summary>A new day fills the plays up again; plays won (the lucky wheel) are added after it.</summary>
        public static void NewDay(Account a)
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            if (a.RunDay == today) return;
            a.RunDay = today;
            a.RunPlaysLeft = rules.PlaysPerDay;
        }

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            rules = Data.Load<Rules>("rungame.json");
            Dictionary<Account, Run> runs = new Dictionary<Account, Run>();
            int lastGameId = 0;
            // The ranked players' scores; one the other data doesn't seed is made here, with its name and picture.
            foreach (Player p in rules.Players)
            {
                Account a = store.ByUid(p.UID);
                if (a == null) store.Accounts.Add(a = new Account { UID = p.UID, RefCode = "SH" + p.UID.ToString("D6"), IsNew = false, Nickname = p.NickName, Avatar = p.Avatar });
                a.RunBests[Week()] = p.Score;
                a.RunBests[Week(-1)] = p.LastScore;
            }

            int Rest(Account a) => Math.Max(0, (int)Math.Ceiling((a.RunRestUntil - DateTime.Now).TotalSeconds));

            // The players with a score that week, best first.
            List<Account> Top(string week) => store.Ranking(x => x.RunBests.GetValueOrDefault(week), 100);

            JsonObject TopInfo(Account a, JsonObject req, string week)
            {
                List<Account> top = Top(week);
                return new JsonObject
                {
                    ["Info"] = Reply.Page(top, req, (x, rank) => new JsonObject
                    {
                        ["UID"] = x.UID, ["Rank"] = rank, ["Avatar"] = x.Avatar, ["NickName"] = x.Nickname, ["Score"] = x.RunBests[week]
                    }),
                    ["MyRank"] = top.IndexOf(a) + 1,
                    ["MyScore"] = a.RunBests.GetValueOrDefault(week)
                };
            }

            string PrizeName(int id) => (string)store.GoodsConfigOf(id)?["Name"] ?? "奖励";

            // One obstacle of the data's pattern, then the next after its gap; the pattern comes round again faster.
            void Push(Account a, Run run)
            {
                lock (g.Lock)
                {
                    if (!runs.TryGetValue(a, out Run current) || current != run) return;
                    if (g.SessionsOf(a).Count == 0)
                    {
                        run.Timer.Dispose();
                        return;
                    }
                    Barrier b = rules.Barriers[run.Next % rules.Barriers.Count];
                    int speed = b.Speed + rules.SpeedUp * (run.Next / rules.Barriers.Count);
                    run.Next++;
                    run.Pushed.Add(run.Next);
                    g.Push(a, "PushParkourGameData", new JsonObject { ["BarrierInfo"] = new JsonObject { ["ID"] = run.Next, ["Site"] = b.Site, ["Speed"] = speed } });
                    run.Timer.Change(rules.Barriers[run.Next % rules.Barriers.Count].Gap, Timeout.Infinite);
                }
            }

            g.OnPlayer("GetParkourGameInfo", (a, req) =>
            {
                NewDay(a);
                int rest = Rest(a);
                return new JsonObject
                {
                    ["RemainingTime"] = rest, ["CanPlayTimes"] = a.RunPlaysLeft, ["CanPlay"] = rest == 0 && a.RunPlaysLeft > 0,
                    ["BestScore"] = a.RunBests.GetValueOrDefault(Week())
                };
            });

            g.OnPlayer("ParkourGameStart", (a, req) =>
            {
                NewDay(a);
                if (a.RunPlaysLeft < 1) return Reply.Fail("今天驯养次数已用完，明天再来吧");
                if (Rest(a) > 0) return Reply.Fail("宠物还需休息" + Rest(a) + "秒");
                if (runs.TryGetValue(a, out Run old)) old.Timer.Dispose();
                a.RunPlaysLeft--;
                Run run = new Run { GameID = ++lastGameId, Start = DateTime.Now };
                runs[a] = run;
                run.Timer = new Timer(_ => Push(a, run));
                run.Timer.Change(rules.Barriers[0].Gap, Timeout.Infinite);
                return new JsonObject { ["GameID"] = run.GameID };
            });

            // An obstacle of this run that left the track without a hit.
            g.OnPlayer("CheckParkourGameData", (a, req) =>
            {
                int id = Reply.Int(req, "BarrierID");
                if (runs.TryGetValue(a, out Run run) && run.GameID == Reply.Int(req, "GameID") && run.Pushed.Contains(id) && run.Passed.Add(id)) a.RunPassed++;
                return null;
            });

            // The run ends: its time is the score, kept as the week's best; a long enough run earns the data's prize for it.
            g.OnPlayer("ParkourGameOver", (a, req) =>
            {
                if (!runs.TryGetValue(a, out Run run) || run.GameID != Reply.Int(req, "GameID"))
                {
                    JsonObject none = Reply.Fail("没有进行中的驯养");
                    none["Score"] = 0;
                    return none;
                }
                run.Timer.Dispose();
                runs.Remove(a);
                int score = (int)(DateTime.Now - run.Start).TotalMilliseconds;
                a.RunRestUntil = DateTime.Now.AddSeconds(rules.RestSeconds);
                a.RunBests[Week()] = Math.Max(score, a.RunBests.GetValueOrDefault(Week()));
                Prize prize = rules.Prizes.LastOrDefault(p => score >= p.Score);
                if (prize == null)
                {
                    JsonObject fail = Reply.Fail("驯养失败");
                    fail["Score"] = score;
                    return fail;
                }
                a.AddGoods(prize.PrizeID, prize.Count);
                return new JsonObject { ["PrizeID"] = prize.PrizeID, ["PrizeCount"] = prize.Count, ["Score"] = score, ["Description"] = PrizeName(prize.PrizeID) };
            });

            // The rest-skip ad (IntParm 2): the pet is rested at once.
            g.AdWatched += (a, parm) =>
            {
                if (parm == 2) a.RunRestUntil = DateTime.Now;
            };

            g.OnPlayer("GetThisWeekParkourTopInfo", (a, req) => TopInfo(a, req, Week()));
            g.OnPlayer("GetLastWeekParkourTopInfo", (a, req) => TopInfo(a, req, Week(-1)));

            // Last week's ranking prize is handed out the first time it is asked for in a week; after that the answer is empty.
            g.OnPlayer("GetLastWeekParkourTopPrize", (a, req) =>
            {
                if (a.RunPrizeWeek == Week()) return new JsonObject { ["Description"] = "", ["Prize"] = new JsonArray(), ["MyRank"] = 0 };
                a.RunPrizeWeek = Week();
                int rank = Top(Week(-1)).IndexOf(a) + 1;
                WeekPrize won = rank == 0 ? null : rules.WeekPrizes.FirstOrDefault(w => rank <= w.Rank);
                List<Prize> prizes = won?.Prize ?? new List<Prize>();
                foreach (Prize p in prizes) a.AddGoods(p.PrizeID, p.Count);
                return new JsonObject
                {
                    ["Description"] = "上周驯养排行奖励",
                    ["Prize"] = new JsonArray(prizes.Select(p => (JsonNode)new JsonObject
                    {
                        ["PrizeID"] = p.PrizeID, ["PrizeName"] = PrizeName(p.PrizeID), ["PrizeCount"] = p.Count
                    }).ToArray()),
                    ["MyRank"] = rank
                };
            });
        }
    }
}
