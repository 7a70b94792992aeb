// The domestication run game's jobs: entering it from the pet world, the run status, a run with
// its lanes, obstacles and hit, the rest skipped by an ad, the run prize, the leaderboard with last week's prize, the rules, going back.
using System;
using System.Collections.Generic;
using StandIn;
using StandIn.Areas;
using Xunit;

namespace Game.Tests
{
    public class RunGameTests
    {
        /// <summary>Logs in with the seeded account, its pet out (changed first by seed), and goes into the pet world.</summary>
        static GameSession InPetWorld(Action<Account> seed = null)
        {
            // The callback edits the store before the game starts, so login already sees the
            // changes; the first dog is put at home before the caller's seed runs, so a seed can
            // still override it.
            GameSession g = new GameSession(beforeStart: s =>
            {
                Account a = s.Store.ByUid(10001);
                a.Dogs[0].Athome = true;
                // With no seed, the account keeps only the change made above.
                seed?.Invoke(a);
            });
            g.LoginByPhone();
            g.Do("click SHButton");
            // WaitFor blocks until this line shows up in the output, so the next command finds the
            // pet world's panel open.
            g.WaitFor("[panel] open TalveTroManager");
            return g;
        }

        /// <summary>From the pet world's explore button into the run game, until the run status is shown.</summary>
        static GameSession InRunGame(Action<Account> seed = null)
        {
            GameSession g = InPetWorld(seed);
            g.Do("click ExploreBtn");
            g.WaitFor("[scene] DomesticationScene");
            // TreeUntil polls the subtree until it contains the text; the play count appearing
            // marks the run status as loaded, not just the scene.
            g.TreeUntil("MddleInfo", "今日还可以驯养");
            return g;
        }

        static T Of<T>(GameSession g, Func<Account, T> read) => g.State(s => read(s.ByUid(10001)));

        /// <summary>
        /// A goods id with no entry in the bag reads as 0 instead of throwing.
        /// </summary>
        static int Bag(Account a, int goodsId) => a.Goods.Find(x => x.GoodsID == goodsId)?.Amount ?? 0;

        /// <summary>
        /// Compared with the clock at call time, so a rest time already in the past counts as not
        /// resting.
        /// </summary>
        static bool Resting(Account a) => a.RunRestUntil > DateTime.Now;

        static void Start(GameSession g)
        {
            g.Do("click MddleInfo/StartButton");
            // The run counts as started once its analytics event is logged, not once the panel
            // changes.
            g.WaitFor("[umeng] shsj_domestation_start");
        }

        [Fact]
        public void EnteringPutsThePetOnTheTrackAndShowsTheRunStatus()
        {
            using (GameSession g = InRunGame(a =>
            {
                // The best is keyed by the current week and shown as minutes, seconds and
                // hundredths: 83456 reads as 1分23秒45.
                a.RunBests[RunGame.Week()] = 83456;
                // A rest of 125 seconds shows in whole minutes: 125 / 60 gives 2分.
                a.RunRestUntil = DateTime.Now.AddSeconds(125);
            }))
            {
                Assert.Contains("DomesticationContore", g.Tree("animTrans"));
                string status = g.Tree("DomesticationPanel(Clone)");
                // No RunDay is seeded here, and the count shows 5.
                Assert.Contains("今日还可以驯养:5次", status);
                Assert.True(status.Contains("还需休息:2分"), status);
                Assert.Contains("BestTime \"1分23秒45\"", status);
                // The reward ad is loaded on entry, before any start button asks to show it.
                Assert.Contains("[ad] load reward ANDROID_REWARD_AD_SLOT_ID 驯养", g.Output);
            }
        }

        [Fact]
        public void ARunMovesBetweenLanesPassesObstaclesAndEndsOnAHit()
        {
            using (GameSession g = InRunGame())
            {
                Start(g);
                // Once the run starts, the status block leaves the panel.
                Assert.DoesNotContain("MddleInfo", g.Tree("DomesticationPanel(Clone)"));
                g.Do("tap PlayWay/One");
                // Polls the store until lane One has carried the pet past at least one obstacle.
                g.Until(s => s.ByUid(10001).RunPassed >= 1);
                Assert.Contains("{BallsContror}", g.Tree("BallsParents"));
                g.Do("tap PlayWay/Three");
                g.WaitFor("[umeng] shsj_domestation_failed");
                string fail = g.TreeUntil("FailPanel", "还需休息");
                Assert.Contains("ThisScore \"本局成绩为:0分", fail);
                Assert.Contains("Num \"4\"", fail);
                // The panel's score begins with 0分 while the stored best exceeds 4000, because the
                // score is shown as minutes first; one play is spent and a rest starts.
                Assert.True(Of(g, a => a.RunPlaysLeft == 4 && Resting(a) && a.RunBests[RunGame.Week()] > 4000));
            }
        }

        [Fact]
        public void AWeakPetCannotEnterAndNoPlaysLeftRefusesARun()
        {
            // A health of 40 is enough to be refused entry.
            using (GameSession g = InPetWorld(a => a.Dogs[0].Healthy = 40))
            {
                g.Do("click ExploreBtn");
                g.TreeUntil("Tips", "您的小白的健康值过低，它懒得活动");
                // Sees returns false when the line does not appear within 1000 ms, so the scene
                // never loads.
                Assert.False(g.Sees("[scene] DomesticationScene", 1000));
            }
            using (GameSession g = InRunGame(a =>
            {
                // RunDay is set to today in the same yyyy-MM-dd form, so the zero count counts as
                // today's.
                a.RunDay = DateTime.Today.ToString("yyyy-MM-dd");
                a.RunPlaysLeft = 0;
            }))
            {
                Assert.Contains("今日还可以驯养:0次", g.Tree("MddleInfo"));
                g.Do("click MddleInfo/StartButton");
                g.TreeUntil("Tips", "今天驯养次数已用完，明天再来吧");
                Assert.False(Of(g, a => a.Actions.ContainsKey("ParkourGameStart")));
            }
        }

        [Fact]
        public void AnAdSkipsTheRestButNotTwiceWithin25Seconds()
        {
            // With 300 seconds of rest left, the start button shows the reward ad instead of a
            // run.
            using (GameSession g = InRunGame(a => a.RunRestUntil = DateTime.Now.AddSeconds(300)))
            {
                g.Do("click MddleInfo/StartButton");
                g.WaitFor("[ad] show reward 驯养");
                g.TreeUntil("MddleInfo", "精神饱满");
                // Watching the ad clears the rest in the store, not only in the UI.
                Assert.False(Of(g, Resting));
                // A run into the first obstacle's lane brings the rest back; the ad is refused so soon after the last.
                Start(g);
                g.Do("tap PlayWay/Three");
                g.WaitFor("[umeng] shsj_domestation_failed");
                g.TreeUntil("FailPanel", "还需休息");
                // The fail panel's start button asks for the ad again while the pet rests.
                g.Do("click FailPanel/Image/StartButton");
                g.TreeUntil("Tips", "观看广告不要这么频繁哦");
                Assert.False(g.Sees("[ad] show reward", 500));
                Assert.True(Of(g, Resting));
            }
        }

        [Fact]
        public void ALongRunEarnsThePrizeClaimedAfterThreeSeconds()
        {
            using (GameSession g = InRunGame())
            {
                Start(g);
                g.Do("tap PlayWay/One");
                // Staying in lane One lets the run go on; the wait allows 30000 ms for the prize
                // event.
                g.WaitFor("[umeng] shsj_domestation_getreward", 30000);
                string won = g.Tree("SuccessPanel");
                Assert.Contains("RewardInfo \"狗粮x1\"", won);
                Assert.Contains("ThisScore \"本局成绩为:0分1", won);
                Assert.Contains("Button (button, disabled)", won);
                // The store already holds 4 of goods 2001001 before the claim button is pressed.
                Assert.Equal(4, Of(g, a => Bag(a, 2001001)));
                g.Do("click SuccessPanel/Image/Button");
                // The first click is refused while the button is still disabled.
                g.WaitFor("! button Button is not interactable");
                // The claim text appears once the button becomes usable.
                g.TreeUntil("SuccessPanel", "领取奖励");
                g.Do("click SuccessPanel/Image/Button");
                // Disposing the banner ad marks the prize panel closing.
                g.WaitFor("[ad] dispose banner");
                // After the one run, the count drops from 5 to 4.
                string home = g.TreeUntil("DomesticationPanel(Clone)", "今日还可以驯养:4次");
                Assert.DoesNotContain("SuccessPanel", home);
                Assert.Contains("BestTime \"0分1", home);
            }
        }

        [Fact]
        public void TheLeaderboardShowsTheWeeksAndHandsOutLastWeeksPrize()
        {
            // A best of 50000 shows as 0分50秒0, with zero hundredths written as a single 0.
            using (GameSession g = InRunGame(a => a.RunBests[RunGame.Week()] = 50000))
            {
                g.Do("click RankingButton");
                string week = g.TreeUntil("DomesRankPanel(Clone)/Rank", "RankItem3");
                Assert.Contains("NickName \"追风少年\"", week);
                // With this best, the player is 4th in this week's list.
                Assert.Contains("rank \"4\"", week);
                Assert.Contains("Score \"0分50秒0\"", week);
                string prize = g.TreeUntil("LastRankPrizePanel", "PrizeItem1");
                Assert.Contains("PrizeText \"药品X3\"", prize);
                Assert.Contains("PrizeText \"狗粮X5\"", prize);
                Assert.Contains("Text \"1\"", g.Tree("myrankText"));
                // Opening the board pays last week's prize into the bag and sets RunPrizeWeek to
                // the current week before OK is clicked, so a second visit finds it already paid.
                Assert.True(Of(g, a => Bag(a, 2004001) == 4 && Bag(a, 2001001) == 8 && a.RunPrizeWeek == RunGame.Week()));
                g.TreeUntil("LastRankPrizePanel", "领取奖励");
                g.Do("click LastRankPrizePanel/Image/OKButton");
                Assert.DoesNotContain("LastRankPrizePanel", g.Tree("DomesRankPanel(Clone)"));
                g.Do("click LastWeekButton");
                string last = g.TreeUntil("DomesRankPanel(Clone)/Rank", "追风少年");
                // In last week's list the player stands above the other entry, matching the rank 1
                // shown.
                Assert.True(last.IndexOf("测试玩家") < last.IndexOf("追风少年"));
                g.Do("click Rank/CloseButton");
                g.WaitFor("[panel] close DomesticationRank");
            }
        }

        [Fact]
        public void TheRulesShowTheRulesImage()
        {
            using (GameSession g = InRunGame())
            {
                g.Do("click RuleButton");
                g.TreeUntil("RulesPanel", "Image image=");
                g.Do("click RulesPanel/BG/CloseButton");
                Assert.DoesNotContain("RulesPanel", g.Tree("DomesticationPanel(Clone)"));
            }
        }

        [Fact]
        public void BackGoesToThePetWorld()
        {
            using (GameSession g = InRunGame())
            {
                // The GetSessionInfo count is read before leaving, so the check below needs a new
                // request rather than any earlier one.
                int asked = Of(g, a => a.Actions.GetValueOrDefault("GetSessionInfo"));
                g.Do("click MddleInfo/SleepButton");
                g.WaitFor("[scene] TalveTroScene");
                g.WaitFor("[panel] open TalveTroManager");
                // Coming back to the pet world makes the session info be asked for again.
                g.Until(s => s.ByUid(10001).Actions.GetValueOrDefault("GetSessionInfo") > asked);
            }
        }
    }
}
