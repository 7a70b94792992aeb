// The knowledge quiz's server side: questions from the data file, answers that spend quiz energy (refilled by a rewarded ad),
// each question's answer count and correct ratio, and the ranking by correct answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>The ad day (see Forest.Today) the daily counts belong to: quiz energy, ad refills left, answers given.</summary>
        public string QuizDay = "";
        public int QuizStrength;
        public int QuizAdsLeft;
        public int QuizDoneToday;
        public int QuizCorrect;
        public List<int> QuizSolved = new List<int>();
    }

    public sealed partial class Store
    {
        public QuizData Quiz;
    }

    public sealed class QuizData
    {
        public int Strength;
        public int AdsTimes;
        public int SumTimes;
        public List<QuizQuestion> Questions = new List<QuizQuestion>();
        public List<QuizPlayer> Players = new List<QuizPlayer>();
    }

    public sealed class QuizPlayer
    {
        public int UID;
        public int Correct;
    }

    public sealed class QuizQuestion
    {
        public int ID;
        public string Question = "";
        public string AnswerA = "", AnswerB = "", AnswerC = "", AnswerD = "";
        /// <summary>The right answer, 1 to 4 (the game sends the chosen toggle's name).</summary>
        public int Answer;
        public string QuestionType = "";
        public string Description = "";
        /// <summary>How many answered it, how many of them right, and the latest who got it right.</summary>
        public int Shown;
        public int Rights;
        public List<int> Recent = new List<int>();
    }
}

namespace StandIn.Areas
{
    public static class Knowledge
    {
        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            QuizData quiz = store.Quiz = Data.Load<QuizData>("knowledge.json");
            foreach (QuizPlayer p in quiz.Players) Forest.Player(store, p.UID).QuizCorrect = p.Correct;

            void NewDay(Account a)
            {
                if (a.QuizDay == Forest.Today()) return;
                a.QuizDay = Forest.Today();
                a.QuizStrength = quiz.Strength;
                a.QuizAdsLeft = quiz.AdsTimes;
                a.QuizDoneToday = 0;
            }

            g.OnPlayer("GetFinishedProgress", (a, req) =>
            {
                NewDay(a);
                return new JsonObject
                {
                    ["Strength"] = a.QuizStrength, ["HasFinishedTimes"] = a.QuizDoneToday, ["SumTimes"] = quiz.SumTimes, ["RemainAdsTimes"] = a.QuizAdsLeft
                };
            });

            // The next question the player has not yet got right; when all are, they come round again.
            g.OnPlayer("GetKnowledge", (a, req) =>
            {
                QuizQuestion q = quiz.Questions.Find(x => !a.QuizSolved.Contains(x.ID)) ?? quiz.Questions[a.QuizSolved.Count % quiz.Questions.Count];
                return new JsonObject
                {
                    ["Info"] = new JsonObject
                    {
                        ["ID"] = q.ID, ["Question"] = q.Question, ["AnswerA"] = q.AnswerA, ["AnswerB"] = q.AnswerB, ["AnswerC"] = q.AnswerC,
                        ["AnswerD"] = q.AnswerD, ["QuestionType"] = q.QuestionType, ["Description"] = q.Description
                    }
                };
            });

            g.OnPlayer("SubmitAnswer", (a, req) =>
            {
                NewDay(a);
                QuizQuestion q = quiz.Questions.Find(x => x.ID == Reply.Int(req, "ID"));
                if (q == null) return Reply.Fail("题目不存在");
                if (a.QuizStrength < 1) return Reply.Fail("精力值不足");
                a.QuizStrength--;
                a.QuizDoneToday++;
                q.Shown++;
                bool right = Reply.Int(req, "Answer") == q.Answer;
                JsonObject reply = new JsonObject { ["Correct"] = right ? 1 : 0, ["ShowTimes"] = q.Shown };
                if (right)
                {
                    q.Rights++;
                    a.QuizCorrect++;
                    a.QuizSolved.Add(q.ID);
                    reply["PrizeID"] = 0;
                    reply["PrizeCount"] = 0;
                    reply["MyRank"] = q.Rights;
                    reply["Avatars"] = new JsonArray(q.Recent.TakeLast(3).Select(uid => (JsonNode)(store.ByUid(uid)?.Avatar ?? "")).ToArray());
                    q.Recent.Remove(a.UID);
                    q.Recent.Add(a.UID);
                }
                reply["CorrectRatio"] = (q.Rights * 100.0 / q.Shown).ToString("0.#");
                return reply;
            });

            // The quiz-energy ad (IntParm 4) fills the quiz energy up again, while the day's ad refills last.
            g.AdWatched += (a, parm) =>
            {
                if (parm != 4) return;
                NewDay(a);
                if (a.QuizAdsLeft < 1) return;
                a.QuizAdsLeft--;
                a.QuizStrength = quiz.Strength;
            };

            g.OnPlayer("GetKnowledgeTopMember", (a, req) =>
            {
                List<Account> top = store.Ranking(x => x.QuizCorrect, 50);
                return new JsonObject
                {
                    ["MyRank"] = top.IndexOf(a) + 1,
                    ["MyCorrectCount"] = a.QuizCorrect.ToString(),
                    ["Infos"] = Reply.Page(top, req, (x, rank) => new JsonObject
                    {
                        ["Rank"] = rank, ["UID"] = x.UID, ["NickName"] = x.Nickname, ["Avatar"] = x.Avatar, ["CorrectCount"] = x.QuizCorrect
                    })
                };
            });
        }
    }
}
