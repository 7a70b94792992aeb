// The pet jobs: the cote, release and recall, growth, evolution, lore,
// feeding with the toolkit, the lucky wheel and its ad rewards — from the start, in the pet world.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test starts its own session through InPetWorld and disposes it with using. Pet reads a
    /// single pet from the server, and OnlySlot fixes the result of the lucky wheel.
    /// </summary>
    public class PetsTests
    {
        /// <summary>Logs in with the seeded account (changed first by seed) and enters the pet world.</summary>
        static GameSession InPetWorld(Action<Account, Store> seed = null)
        {
            // The seed runs inside beforeStart, so the account and Store are changed before the
            // game starts. A null seed leaves the seeded data as it is.
            GameSession g = new GameSession(beforeStart: s => seed?.Invoke(s.Store.ByUid(10001), s.Store));
            g.LoginByPhone();
            g.Do("click SHButton");
            // The session is returned still running, and the caller owns it and must dispose it.
            g.WaitFor("[panel] open TalveTroManager");
            return g;
        }

        /// <summary>
        /// The Find runs under the server's lock. It returns null if the account has no pet with
        /// that DogID.
        /// </summary>
        static Dog Pet(GameSession g, int dogId) => g.State(s => s.ByUid(10001).Dogs.Find(d => d.DogID == dogId));

        /// <summary>Only this slot of the wheel can come up.</summary>
        static void OnlySlot(Store store, int goodsType)
        {
            // Sets each wheel entry's Weight to 1 if its GoodsType matches and to 0 otherwise. For
            // example, OnlySlot(s, 5) leaves only the type 5 entry weighted. If no entry matches,
            // every weight is 0.
            foreach (JsonNode w in store.PetsConfig["Wheel"].AsArray()) w["Weight"] = (int)w["GoodsType"] == goodsType ? 1 : 0;
        }

        [Fact]
        public void CoteShowsMyPets()
        {
            using (GameSession g = InPetWorld())
            {
                g.Do("click AnimCoteBtn");
                g.WaitFor("[panel] open AnimCote");
                // The cote is polled until the first pet's growth 40/100 shows, and the other
                // fields are checked in that same tree.
                string tree = g.TreeUntil("AnimCotePanel(Clone)", "40/100");
                Assert.Contains("NameText \"小白\"", tree);
                Assert.Contains("HealthPointText \"90/100\"", tree);
                Assert.Contains("FormText \"幼崽\"", tree);
                Assert.Contains("\"放出\"", tree);
            }
        }

        [Fact]
        public void WithNoPetTheCoteAndTheToolkitRefuse()
        {
            using (GameSession g = InPetWorld((a, s) => a.Dogs.Clear()))
            {
                g.Do("click AnimCoteBtn");
                // TreeUntil with a null path runs "tree" over everything, so the tip text is found
                // wherever the tip panel is placed.
                g.TreeUntil(null, "您还没有捕捉到过呢！");
                // Waits for the tip to close before the next click.
                g.WaitFor("[panel] close ShowTips");
                g.Do("click ToolsBtn");
                g.WaitFor("[panel] open ToolKit");
                // The food is dropped on Other while no pet is following. The goods amount must
                // stay at 3.
                g.Do("drag toolItem_0/Img(Clone) Other");
                g.TreeUntil(null, "目前没有动物跟随！");
                Assert.Equal(3, g.State(s => s.ByUid(10001).Goods.Find(x => x.GoodsID == 2001001).Amount));
            }
        }

        [Fact]
        public void ReleasingAPetRecallsTheOneOutFirst()
        {
            // Dogs[1] starts out released. After the first pet is released, the checks show Athome
            // true for the pet that is out and false for the one recalled.
            using (GameSession g = InPetWorld((a, s) => a.Dogs[1].Athome = true))
            {
                g.Do("click AnimCoteBtn");
                g.TreeUntil("AnimCotePanel(Clone)", "NameText \"小黄\"");
                g.Do("click LastBtn");
                g.TreeUntil("AnimCotePanel(Clone)", "NameText \"小白\"");
                g.Do("click ControlBtn");
                g.TreeUntil("ControlBtn", "收回");
                // Pet 1 is now out and pet 2 is back, so releasing one pet recalled the other.
                Assert.True(Pet(g, 1).Athome);
                Assert.False(Pet(g, 2).Athome);
                g.Do("click ControlBtn");
                g.TreeUntil("ControlBtn", "放出");
                Assert.False(Pet(g, 1).Athome);
            }
        }

        [Fact]
        public void SpeedingUpGrowthSpendsAFragment()
        {
            using (GameSession g = InPetWorld())
            {
                g.Do("click AnimCoteBtn");
                g.WaitFor("[panel] open AnimCote");
                g.Do("click UpSpeedBtn");
                g.WaitFor("[panel] open AnimUpSpeed");
                // The fragment for pet 1000101 shows 2 before the speed-up.
                Assert.Contains("Num \"2\"", g.TreeUntil("AnimUpSpeedPanel(Clone)/bg/Debris/1000101", "Num"));
                g.Do("click bg/SpeedButton");
                g.TreeUntil(null, "成长值+20");
                g.TreeUntil("GrowthValueText", "60/100");
                // Growth goes from 40, as shown in the cote, plus 20, giving 60. Fragment 3001
                // goes from 2 to 1.
                Assert.Equal(60, Pet(g, 1).Growth);
                Assert.Equal(1, g.State(s => s.ByUid(10001).Debris.Find(d => d.ID == 3001).Amount));
            }
        }

        [Fact]
        public void EvolvingAnAdultWithFullGrowth()
        {
            using (GameSession g = InPetWorld())
            {
                g.Do("click AnimCoteBtn");
                g.TreeUntil("AnimCotePanel(Clone)", "NameText \"小白\"");
                g.Do("click NextBtn");
                g.TreeUntil("AnimCotePanel(Clone)", "NameText \"小黄\"");
                g.Do("click AnimEvolveBtn");
                g.WaitFor("[panel] open AnimUpSpeed");
                g.Do("click EvoButton");
                g.TreeUntil(null, "进化成功");
                g.TreeUntil("FormText", "神兽");
                // After evolving, the second pet is at Stage 4, its growth is reset to 0, and
                // fragment 3002 is used up.
                Assert.Equal(4, Pet(g, 2).Stage);
                Assert.Equal(0, Pet(g, 2).Growth);
                Assert.Equal(0, g.State(s => s.ByUid(10001).Debris.Find(d => d.ID == 3002).Amount));
            }
        }

        [Fact]
        public void EvolvingIsRefusedBelowAdultOrWithGrowthNotFull()
        {
            // The second pet gets Growth 50. The first pet is refused for being below adult and
            // the second for lacking full growth, and neither Stage changes.
            using (GameSession g = InPetWorld((a, s) => a.Dogs[1].Growth = 50))
            {
                g.Do("click AnimCoteBtn");
                g.TreeUntil("AnimCotePanel(Clone)", "NameText \"小白\"");
                g.Do("click AnimEvolveBtn");
                g.Do("click EvoButton");
                g.TreeUntil(null, "宠物还未成年，无法进化");
                g.WaitFor("[panel] close ShowTips");
                // The evolve panel is closed before moving to the next pet.
                g.Do("click bgevo/CloseButton");
                g.Do("click NextBtn");
                g.TreeUntil("AnimCotePanel(Clone)", "NameText \"小黄\"");
                g.Do("click AnimEvolveBtn");
                g.Do("click EvoButton");
                g.TreeUntil(null, "成长值不足，无法进化");
                Assert.Equal(3, Pet(g, 2).Stage);
                Assert.Equal(1, Pet(g, 1).Stage);
            }
        }

        [Fact]
        public void CreatureLoreOpensInTheWebView()
        {
            using (GameSession g = InPetWorld())
            {
                g.Do("click AnimCoteBtn");
                g.WaitFor("[panel] open AnimCote");
                g.Do("click TraditionBtn");
                g.WaitFor("[panel] open SHJBeast");
                // The lore URL is printed by the web view, and then the text it shows.
                g.WaitFor("[webview] https://files.example/Anims/TXT/1000101.txt");
                g.WaitFor("小白：生于东山雪谷");
            }
        }

        [Fact]
        public void DraggingFoodOntoTheFollowingPetFeedsIt()
        {
            // Dogs[0] is made the following pet, so it is the drop target in the scene.
            using (GameSession g = InPetWorld((a, s) => a.Dogs[0].Athome = true))
            {
                g.Do("click ToolsBtn");
                g.WaitFor("[panel] open ToolKit");
                g.TreeUntil("toolItem_0", "狗粮");
                g.Do("drag toolItem_0/Img(Clone) dogTrans/1000101(Clone)");
                g.WaitFor("[panel] close ToolKit");
                Assert.Contains("bowl(Clone)", g.Tree("Other"));
                // The food count must drop below the starting 3.
                Assert.True(g.State(s => s.ByUid(10001).Goods.Find(x => x.GoodsID == 2001001).Amount) < 3);
                // While the pet eats, the cote stays shut.
                g.Do("click AnimCoteBtn");
                g.TreeUntil(null, "正在进食请稍等！");
                // Hunger reaches 100/100 while the pet eats.
                g.TreeUntil("HungerBox", "100/100");
            }
        }

        [Fact]
        public void TheToolkitRefusesAFullOrHealthyPet()
        {
            using (GameSession g = InPetWorld((a, s) =>
            {
                a.Dogs[0].Athome = true;
                // Starvation 96 and Healthy 95 are values the toolkit refuses as full and as
                // healthy, going by the tips it shows.
                a.Dogs[0].Starvation = 96;
                a.Dogs[0].Healthy = 95;
            }))
            {
                g.Do("click ToolsBtn");
                g.WaitFor("[panel] open ToolKit");
                g.TreeUntil("toolItem_1", "药品");
                g.Do("drag toolItem_0/Img(Clone) dogTrans/1000101(Clone)");
                g.TreeUntil(null, "还很饱呢，不需要喂养");
                g.WaitFor("[panel] close ShowTips");
                g.Do("drag toolItem_1/Img(Clone) dogTrans/1000101(Clone)");
                g.TreeUntil(null, "还很健康呢，不需要吃药");
                // Both goods stay at their seeded amounts, 3 and 1, in the order of the account's
                // goods list.
                Assert.Equal(new[] { 3, 1 }, g.State(s => s.ByUid(10001).Goods.Select(x => x.Amount).ToArray()));
            }
        }

        [Fact]
        public void SpinningTheLuckyWheelGivesAPrize()
        {
            using (GameSession g = InPetWorld((a, s) => OnlySlot(s, 5)))
            {
                g.Do("click Play/Turntable");
                g.WaitFor("[panel] open TurntableManager");
                g.TreeUntil("Turntable/item5", "红包");
                g.Do("click StartButton");
                g.TreeUntil(null, "恭喜您获得了\\n红包1元");
                // One spin leaves LuckyWheel at 2. Money 13.5 is the 12.50 balance the me page
                // shows in HomeTests plus the one-yuan prize.
                Assert.Equal(2, g.State(s => s.ByUid(10001).LuckyWheel));
                Assert.Equal(13.5, g.State(s => s.ByUid(10001).Money));
            }
        }

        [Fact]
        public void ExtraSpinsComeByAdNotWithin15SecondsAndNoSpinIsRefused()
        {
            // With no spins left, the start button is not interactable, and the console prints
            // that when it is clicked.
            using (GameSession g = InPetWorld((a, s) => a.LuckyWheel = 0))
            {
                g.Do("click Play/Turntable");
                g.WaitFor("[panel] open TurntableManager");
                g.Do("click StartButton");
                g.WaitFor("StartButton is not interactable");
                g.Do("click AddButton");
                g.Do("click AdsPanel/AdsButton");
                g.TreeUntil("Num/Num", "\"1\"");
                Assert.Equal(1, g.State(s => s.ByUid(10001).LuckyWheel));
                // One ad adds exactly one spin.
                Assert.Equal(4, g.State(s => s.ByUid(10001).AdsTime));
                g.Do("click AddButton");
                // A second request right after the ad is refused with the tip about spinning too
                // often.
                g.TreeUntil(null, "增加转盘次数不要这么频繁哦！");
            }
        }

        [Fact]
        public void TheChestIsMultipliedFiveTimesByAd()
        {
            using (GameSession g = InPetWorld((a, s) => OnlySlot(s, 8)))
            {
                g.Do("click Play/Turntable");
                g.WaitFor("[panel] open TurntableManager");
                g.TreeUntil("Turntable/item8", "宝箱X5");
                g.Do("click StartButton");
                g.Do("wait 1");
                // The button is disabled while the wheel turns, checked one console wait after the
                // start.
                Assert.Contains("StartButton (button, disabled)", g.Tree("TurntablePanel(Clone)"));
                g.WaitFor("[ad] load reward");
                // Before the ad, the chest has added 1 to the seeded 3. With the reward multiplied
                // five times the chest gives 5, so 3 + 5 = 8.
                Assert.Equal(4, g.State(s => s.ByUid(10001).Goods.Find(x => x.GoodsID == 2001001).Amount));
                g.Do("click DoublePanel/AdsButton");
                // Until polls the server's state every 100 ms for up to 10 s, then asserts once
                // more.
                g.Until(s => s.ByUid(10001).Goods.Find(x => x.GoodsID == 2001001).Amount == 8);
            }
        }
    }
}
