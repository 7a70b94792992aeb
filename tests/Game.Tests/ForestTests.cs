// The forest and quiz jobs: my forest's bubbles, collecting, the energy log, 2500 g for a fragment, the energy
// ranking, stealing after an ad; answering quiz questions, refilling quiz energy by ad, the quiz ranking — from the start.
using System;
using System.Linq;
using StandIn;
using StandIn.Areas;
using Xunit;

namespace Game.Tests
{
    public class ForestTests
    {
        /// <summary>
        /// Bubbles are addressed by index under this path; "Scroll View" is quoted because of the
        /// space.
        /// </summary>
        const string Bubbles = "\"Scroll View\"/Viewport/Content/PaoPao(Clone)";

        static GameSession LoggedIn(Action<Account> seed)
        {
            // The seed changes uid 10001 before the game starts; a null seed is skipped.
            GameSession g = new GameSession(beforeStart: s => seed?.Invoke(s.Store.ByUid(10001)));
            g.LoginByPhone();
            return g;
        }

        /// <summary>The forest from the "me" page.</summary>
        static GameSession InForest(Action<Account> seed = null)
        {
            GameSession g = LoggedIn(seed);
            g.Do("click MYButton");
            g.Do("click OtherPanel/SHForest");
            g.WaitFor("[panel] open SHForstManager");
            g.TreeUntil("SHForestPanel(Clone)/" + Bubbles, "工作任务");
            return g;
        }

        /// <summary>The quiz from its tile in the home hall.</summary>
        static GameSession InQuiz(Action<Account> seed = null)
        {
            GameSession g = LoggedIn(seed);
            // Splits the home tree into lines to find the quiz tile by its label rather than by a
            // fixed item number.
            string[] hall = g.TreeUntil("SHLiveMainPanel(Clone)", "\"知识问答\"").Split('\n');
            int text = Array.FindIndex(hall, l => l.Trim() == "Text \"知识问答\"");
            // The line above the label is the tile itself, and its first word is the name to
            // click; if the label were missing, FindIndex gives -1 and hall[-2] throws.
            g.Do("click " + hall[text - 1].Trim().Split(' ')[0]);
            g.WaitFor("[panel] open KnowledgeManager");
            return g;
        }

        static Account Me(Store s) => s.ByUid(10001);

        [Fact]
        public void ViewMyForest()
        {
            using (GameSession g = InForest())
            {
                string tree = g.Tree("SHForestPanel(Clone)");
                Assert.Contains("Text \"" + g.State(s => Me(s).Energy) + "g\"", tree);
                // Bubble 0 is ripe at 35g while another still has 2:4 to go, matching the
                // 2-hour-4-minute tip in the collect test.
                Assert.Contains("Time \"35g\"", tree);
                Assert.Contains("Time \"2:4\"", tree);
                Assert.Contains("ShuoMing \"收取了50g能量\"", tree);
            }
        }

        [Fact]
        public void CollectRipeBubbleButNotAGrowingOne()
        {
            using (GameSession g = InForest())
            {
                int energy = g.State(s => Me(s).Energy);
                // Bubble 1 is the growing one and gets the tip; bubble 0 is the ripe 35g one.
                g.Do("click " + Bubbles + "/1");
                g.TreeUntil("ShowTipsPanel(Clone)", "2小时4分钟后可以收取");
                g.Do("click " + Bubbles + "/0");
                g.TreeUntil("Top/Energy", "\"" + (energy + 35) + "g\"");
                Assert.Equal(energy + 35, g.State(s => Me(s).Energy));
                // After collecting, the first three bubbles report statuses 2, 0 and 1 for now.
                Assert.Equal(new[] { 2, 0, 1 }, g.State(s => Me(s).Bubbles.Take(3).Select(b => b.Status(DateTime.Now)).ToArray()));
            }
        }

        [Fact]
        public void EnergyLog()
        {
            using (GameSession g = InForest())
            {
                g.Do("click Menu/Record");
                string log = g.TreeUntil("EnergyLogsPanel", "logItem3");
                Assert.Contains("Shuoming \"工作任务产出的能量\"", log);
                Assert.Contains("Status \"已收取\"", log);
                Assert.Contains("EnergyNum \"产出中\"", log);
            }
        }

        [Fact]
        public void ExchangeEnergyForFragmentRefusedBelow2500()
        {
            using (GameSession g = InForest())
            {
                // Assumes the player starts with at least 2500g, since the first exchange
                // succeeds.
                int energy = g.State(s => Me(s).Energy), debris = g.State(s => Me(s).Debris.Sum(d => d.Amount));
                g.Do("click Top/Energy");
                g.Do("click EnergyItem/GetButton");
                g.TreeUntil("CommonTipsPanel(Clone)", "兑换成功");
                Assert.Equal(energy - 2500, g.State(s => Me(s).Energy));
                Assert.Equal(debris + 1, g.State(s => Me(s).Debris.Sum(d => d.Amount)));
                // After the exchange the player holds energy - 2500, so the next 2500 is 5000 -
                // energy short: starting at 3000, the text shows 500.
                string item = g.TreeUntil("EnergyItem", "还差" + (5000 - energy) + "g能量");
                Assert.Contains("GetButton (button, disabled)", item);
            }
        }

        [Fact]
        public void EnergyRanking()
        {
            using (GameSession g = InForest())
            {
                g.Do("click Menu/Rank");
                string rank = g.TreeUntil("ForestRankPanel(Clone)", "青丘小狐");
                Assert.Contains("Score \"5200g\"", rank);
                Assert.Contains("Score \"" + g.State(s => Me(s).Energy) + "g\"", rank);
                Assert.DoesNotContain("未上榜", rank);
            }
        }

        [Fact]
        public void StealEnergyAfterAdThenWait60Seconds()
        {
            using (GameSession g = InForest())
            {
                int energy = g.State(s => Me(s).Energy);
                g.Do("click Menu/Steal");
                // Three ad steals are left before watching; after one steal, 2 remain.
                Assert.Contains("剩余3次", g.Tree("AdsPanel"));
                g.Do("click AdsPanel/AdsButton");
                g.WaitFor("[panel] open ForestTQManager");
                g.TreeUntil("SHForestTQPanel(Clone)", "青丘小狐的森林");
                g.Do("click SHForestTQPanel(Clone)/" + Bubbles + "/0");
                string forest = g.TreeUntil("SHForestTQPanel(Clone)/" + Bubbles, "42g");
                Assert.Contains("0 (button, disabled)", forest);
                // Stealing bubble 0 of the other forest adds 18g to this player, and that bubble's
                // button is then disabled.
                Assert.Equal(energy + 18, g.State(s => Me(s).Energy));
                Assert.Equal(2, g.State(s => Me(s).AdsSteal));
                g.Do("click SHForestTQPanel(Clone)/Top/Back");
                // Its result is ignored; this only gives the tip time to close before the second
                // steal.
                g.Sees("[panel] close ShowTips", 3000);
                g.Do("click Menu/Steal");
                // A second steal right away is refused with the too-often tip.
                g.TreeUntil("ShowTipsPanel(Clone)", "不要这么频繁偷取能量哦");
            }
        }

        [Fact]
        public void StealRefusedWithNoAdStealsLeft()
        {
            // ForestDay is set to today together with AdsSteal = 0, the same pairing the quiz
            // refill test uses with QuizDay.
            using (GameSession g = InForest(a => { a.ForestDay = Forest.Today(); a.AdsSteal = 0; }))
            {
                g.Do("click Menu/Steal");
                g.TreeUntil("ShowTipsPanel(Clone)", "今日偷取次数已用完");
            }
        }

        [Fact]
        public void AnswerQuizQuestionsNotWithoutAnAnswer()
        {
            using (GameSession g = InQuiz())
            {
                g.TreeUntil("SHKnowledgePanel(Clone)", "精卫");
                g.Do("click NextButton");
                // Clicking next without a choice gives the empty-answer tip.
                g.TreeUntil("ShowTipsPanel(Clone)", "答案不能为空！");
                // Waiting for the tip to close keeps the later tip checks from matching this old
                // one.
                g.WaitFor("[panel] close ShowTips");
                g.Do("toggle Choice/2");
                // Choice 2 is wrong and choice 1 is right.
                g.Do("click NextButton");
                g.TreeUntil("ShowTipsPanel(Clone)", "回答错误");
                g.Do("toggle Choice/1");
                g.Do("click NextButton");
                string quiz = g.TreeUntil("SHKnowledgePanel(Clone)", "下一题");
                Assert.Contains("Value \"3/5\"", quiz);
                Assert.Contains("作答人数：122人", quiz);
                Assert.Contains("ShuoMing \"精卫常衔西山之木石，以堙于东海。\"", quiz);
                // Only the right answer counts; the wrong one added nothing.
                Assert.Equal(1, g.State(s => Me(s).QuizCorrect));
                g.Do("click NextButton");
                g.TreeUntil("Knowledge/Subject", "夸父");
            }
        }

        [Fact]
        public void RefillQuizEnergyByAd()
        {
            // No quiz energy and three ads left, with QuizDay set to today.
            using (GameSession g = InQuiz(a => { a.QuizDay = Forest.Today(); a.QuizStrength = 0; a.QuizAdsLeft = 3; }))
            {
                g.TreeUntil("NextButton", "获取精力值");
                g.Do("click NextButton");
                Assert.Contains("剩余 3 次", g.Tree("GetEnergyPanel"));
                g.Do("click GetEnergyPanel/Image/GetButton");
                g.TreeUntil("Infos/Energy", "5/5");
                // Polls state until one ad has been used and the energy is full at 5.
                g.Until(s => Me(s).QuizAdsLeft == 2 && Me(s).QuizStrength == 5);
            }
        }

        [Fact]
        public void QuizRanking()
        {
            // Starting at 20 correct answers, one more right answer gives a score of 21, which the
            // ranking shows at place 2.
            using (GameSession g = InQuiz(a => a.QuizCorrect = 20))
            {
                g.TreeUntil("SHKnowledgePanel(Clone)", "精卫");
                g.Do("toggle Choice/1");
                g.Do("click NextButton");
                g.TreeUntil("SHKnowledgePanel(Clone)", "下一题");
                g.Do("click KnowSM/Rank");
                string rank = g.TreeUntil("KnowRankPanel(Clone)", "青丘小狐");
                Assert.Contains("rank \"2\"", rank);
                Assert.Contains("Score \"21\"", rank);
            }
        }
    }
}
