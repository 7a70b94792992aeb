// The pet-world jobs (entering it, the AR world, the market): from the home screen, through the loading scene,
// the new-player guide, catching, pickups, GPS targets, the modes, the market and the AR scene's own components.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own GameSession, with a fresh server store and data folder, so no state
    /// carries from one test to the next; checks read the account with uid 10001 through Of.
    /// </summary>
    public class PetWorldTests
    {
        /// <summary>Logs in with the seeded account (changed first by seed) and enters the pet world from the home screen.</summary>
        static GameSession InPetWorld(Action<Account, Store> seed = null, string platform = "Android", string scene = "TalveTroScene")
        {
            // The seed runs as beforeStart, after the server is up but before the game process
            // starts, so the game sees the changed account from its first request; a null seed
            // changes nothing.
            GameSession g = new GameSession(platform, s => seed?.Invoke(s.Store.ByUid(10001), s.Store));
            g.LoginByPhone();
            g.Do("click SHButton");
            // WaitFor only looks past the last line it matched, so the panel line must come after
            // the scene line; the iPhone tests pass TalveTroScene2 here.
            g.WaitFor("[scene] " + scene);
            g.WaitFor("[panel] open TalveTroManager");
            return g;
        }

        /// <summary>
        /// State takes the server's game lock, so each read sees a settled store even while replies
        /// are being handled.
        /// </summary>
        static T Of<T>(GameSession g, Func<Account, T> read) => g.State(s => read(s.ByUid(10001)));

        /// <summary>
        /// Returns 0 when the account has no entry for the goods, so counts can be compared before
        /// the first pickup; e.g. 3 food plus a pickup of 1 reads 4.
        /// </summary>
        static int Bag(Account a, int goodsId) => a.Goods.Find(x => x.GoodsID == goodsId)?.Amount ?? 0;

        /// <summary>The pet world's first visit: the guide is not done yet.</summary>
        static void FirstVisit(Account a, Store s)
        {
            // With this entry gone and IsNew set, the scene runs its guide; the guide test later
            // waits for the entry to be written back.
            a.Home.FirstActions.Remove("talvetroscene");
            a.IsNew = true;
        }

        [Fact]
        public void EnteringFromHomeGoesThroughTheLoadingScene()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click SHButton");
                // The loading scene comes before the pet world, and its Loading text must show a
                // percent before the target scene is waited for.
                g.WaitFor("[scene] LoadingScene");
                g.TreeUntil("Loading", "%");
                g.WaitFor("[scene] TalveTroScene");
                g.WaitFor("[panel] open TalveTroManager");
                Assert.Contains("ModeButton", g.Tree("SHMainPanel(Clone)"));
                // The pet, goods and debris configs must each have been requested at least once on
                // the way in.
                Assert.True(Of(g, a => a.Actions.ContainsKey("GetDogsConfig") && a.Actions.ContainsKey("GetGoodsConfig") && a.Actions.ContainsKey("GetDebrisConfig")));
                Assert.False(g.Output.Contains("[exception]"), g.Output);
            }
        }

        [Fact]
        public void ArrivingShowsTheReleasedPetAndItsState()
        {
            // Marking the first pet at home is what puts its model, 1000101(Clone), under
            // dogTrans.
            using (GameSession g = InPetWorld((a, s) => a.Dogs[0].Athome = true))
            {
                g.TreeUntil("dogTrans", "1000101(Clone)");
                string top = g.Tree("SHMainPanel(Clone)/Top");
                Assert.Contains("AnimNameText \"小白\"", top);
                Assert.Contains("\"80/100\"", top);
                // GetValueOrDefault reads 0 when the action was never called: a visit after the
                // guide does not report entering the scene, unlike the first visit below, which
                // reports it once.
                Assert.Equal(0, Of(g, a => a.Actions.GetValueOrDefault("EnterTalveTroScene")));
            }
        }

        [Fact]
        public void NewPlayerGuidePicksAPetGetsFoodAndFeedsIt()
        {
            using (GameSession g = InPetWorld(FirstVisit))
            {
                Assert.Contains("欢迎来到", g.TreeUntil("FirstAnim", "欢迎来到"));
                Assert.Equal(1, Of(g, a => a.Actions.GetValueOrDefault("EnterTalveTroScene")));
                g.Do("click FirstAnim/Button");
                g.Do("click NewUserAnim/OKButton");
                // Pressing OK before picking a pet must raise this tip and no pet.
                g.TreeUntil("Tips", "请先点击选择一只宠物！");
                g.Do("click ConfirmButton");
                g.Do("click Anims/1000121");
                g.Do("click NewUserAnim/OKButton");
                g.TreeUntil("Tips", "获取成功");
                g.Do("click ConfirmButton");
                Assert.Contains("第一只宠物", g.TreeUntil("FirstAnim", "第一只宠物"));
                Assert.Contains("1000121(Clone)", g.Tree("dogTrans"));
                // Single throws unless exactly one pet is at home, so this also checks the pick
                // did not release a second.
                Assert.Equal(1000121, Of(g, a => a.Dogs.Single(d => d.Athome).IDDog));

                g.Do("click FirstAnim/Button");
                g.Do("tap Other/2001001(Clone)");
                g.WaitFor("[panel] open GetGoods");
                g.Do("click GetBtn");
                Assert.Contains("低级食物", g.TreeUntil("FirstAnim", "低级食物"));
                // The guide's food pickup adds one to the seeded three.
                Assert.Equal(4, Of(g, a => Bag(a, 2001001)));

                g.Do("click FirstAnim/Button");
                g.Do("click ToolsBtn");
                g.WaitFor("[panel] open ToolKit");
                // Dropping food from the toolkit onto the pet feeds it; the next step gets 30
                // seconds because feeding runs through more frames and requests.
                g.Do("drag toolItem_0/Img(Clone) dogTrans/1000121(Clone)");
                g.TreeUntil("FirstAnim", "我明白了", 30000);
                Assert.Equal(100, Of(g, a => a.Dogs.Single(d => d.Athome).Starvation));
                g.Do("click FirstAnim/Button");
                // The guide is only finished once the server has recorded the scene in
                // FirstActions.
                g.Until(s => s.ByUid(10001).Home.FirstActions.Contains("talvetroscene"));
            }
        }

        /// <summary>The explore button explores GPS targets (not the run game).</summary>
        static void Exploring(Account a, Store s) => s.Config["EnableFuncGames"] = false;

        [Fact]
        public void ExploringShowsTheGpsTargetsAround()
        {
            using (GameSession g = InPetWorld(Exploring))
            {
                g.Do("click ExploreBtn");
                // With function games off, the explore button lists the GPS targets: six in reach
                // of the device's position.
                Assert.Contains("附近有6个可收取目标", g.TreeUntil("WordTips", "附近有6个"));
                string near = g.TreeUntil("/Location", "103");
                Assert.Contains("101", near);
                Assert.Contains("102", near);
                string list = g.Tree("SHMainPanel(Clone)/Location");
                Assert.Contains("104", list);
                Assert.Contains("63.2米", list);
                g.Do("click ExploreBtn");
                // A second click closes exploring; the list must no longer hold target 104.
                g.TreeUntil(null, "ExploreBtn (button)");
                Assert.DoesNotContain("104", g.Tree("SHMainPanel(Clone)/Location"));
            }
        }

        [Fact]
        public void CollectingAGpsFragmentWithinReach()
        {
            using (GameSession g = InPetWorld(Exploring))
            {
                g.Do("click ExploreBtn");
                g.TreeUntil("/Location", "103");
                g.Do("tap Location/102");
                g.WaitFor("[panel] open GetGoods");
                g.TreeUntil("GetGoodsPanel(Clone)", "碎片-1000101");
                g.Do("click GetBtn");
                g.TreeUntil("Tips", "恭喜获得碎片-1000101×1");
                // The seeded two fragments of 3001 plus this one make 3.
                Assert.Equal(3, Of(g, a => a.Debris.Find(d => d.ID == 3001).Amount));
                Assert.DoesNotContain("102", g.Tree("/Location"));
                // The server remembers the collected target, which is why 102 leaves the map.
                Assert.Contains(102, Of(g, a => a.CollectedTargets));
            }
        }

        [Fact]
        public void CatchingAWildCreature()
        {
            using (GameSession g = InPetWorld(Exploring))
            {
                g.Do("click ExploreBtn");
                g.TreeUntil("/Location", "103");
                g.Do("tap Location/103/Body");
                g.TreeUntil("Tips", "恭喜获得小黄×1");
                // Tapping the creature's body catches it, making two pets of kind 1000111.
                Assert.Equal(2, Of(g, a => a.Dogs.Count(d => d.IDDog == 1000111)));
                Assert.DoesNotContain("103", g.Tree("/Location"));
            }
        }

        [Fact]
        public void WatchingAnAdDoublesAPickupButNotTwiceIn20Seconds()
        {
            using (GameSession g = InPetWorld(Exploring))
            {
                g.Do("click ExploreBtn");
                g.TreeUntil("/Location", "103");
                g.Do("tap Location/101");
                g.WaitFor("[ad] load reward");
                g.Do("click LookAdsBtn");
                g.TreeUntil("Tips", "恭喜获得狗粮×2");
                // Doubling gives 2, so 3 becomes 5; AdsTime is checked before and after the
                // refused ad, where it must not change.
                Assert.Equal(5, Of(g, a => Bag(a, 2001001)));
                Assert.Equal(4, Of(g, a => a.AdsTime));
                g.Do("click ConfirmButton");
                // The second ad comes well inside 20 seconds of the first, so the doubling is
                // refused.
                g.Do("tap Location/102");
                g.WaitFor("[ad] load reward");
                g.Do("click LookAdsBtn");
                g.TreeUntil("Tips", "观看广告不要这么频繁哦！");
                Assert.Equal(4, Of(g, a => a.AdsTime));
            }
        }

        [Fact]
        public void TappingMyPetMakesItWalk()
        {
            using (GameSession g = InPetWorld((a, s) => a.Dogs[0].Athome = true))
            {
                g.TreeUntil("dogTrans", "1000101(Clone)");
                g.Do("tap SurfaceTarget/dimian");
                // Tapping the ground sets the released pet running.
                g.TreeUntil("dogTrans", "anim=A_run");
            }
        }

        [Fact]
        public void AnUnhealthyPetRefusesToWalk()
        {
            using (GameSession g = InPetWorld((a, s) =>
            {
                a.Dogs[0].Athome = true;
                // Starvation 20 is low enough that the pet complains on arrival, before any tap.
                a.Dogs[0].Starvation = 20;
            }))
            {
                g.TreeUntil("Tips", "我太饿啦");
                g.Do("wait 2.2");
                g.Do("tap SurfaceTarget/dimian");
                g.TreeUntil("Tips", "我太饿啦");
                // The tip alone could be left from arrival; the missing run animation is what
                // shows the tap did not move the pet.
                Assert.DoesNotContain("A_run", g.Tree("dogTrans"));
            }
        }

        [Fact]
        public void SwitchingBetweenArAnd3D()
        {
            using (GameSession g = InPetWorld())
            {
                // The first click reloads TalveTroScene with the button now showing mode_3d; the
                // second leads to QuanSheScene, with the button showing mode_ar and a music
                // button.
                g.Do("click ModeButton");
                g.WaitFor("[scene] TalveTroScene");
                g.TreeUntil("SHMainPanel(Clone)", "ModeButton (button) image=mode_3d");
                g.Do("click ModeButton");
                g.WaitFor("[scene] QuanSheScene");
                Assert.Contains("MusicButton", g.TreeUntil("SHMainPanel(Clone)", "ModeButton (button) image=mode_ar"));
            }
        }

        [Fact]
        public void BackHome()
        {
            using (GameSession g = InPetWorld())
            {
                // The indexer throws if the login chain never called GetSessionInfo, so the count
                // taken here is at least 1; going home must call it again.
                int sessionInfos = Of(g, a => a.Actions["GetSessionInfo"]);
                g.Do("click HomeBtn");
                g.WaitFor("[scene] HomeScene");
                g.WaitFor("[panel] open SHLiveMainManager");
                g.Until(s => s.ByUid(10001).Actions["GetSessionInfo"] > sessionInfos);
            }
        }

        /// <summary>From the first visit's TalveTroScene, AR and then 3D, where the market stands.</summary>
        static GameSession AtTheMarket(Action<Account, Store> seed = null)
        {
            GameSession g = InPetWorld(seed);
            g.Do("click ModeButton");
            g.WaitFor("[scene] TalveTroScene");
            g.WaitFor("[panel] open TalveTroManager");
            g.Do("click ModeButton");
            g.WaitFor("[scene] QuanSheScene");
            g.WaitFor("[panel] open TalveTroManager");
            // The market is a scene object named 交易行, tapped rather than clicked.
            g.Do("tap 交易行");
            g.WaitFor("[panel] open SHJyhManger");
            return g;
        }

        [Fact]
        public void TappingTheMarketOpensIt()
        {
            using (GameSession g = AtTheMarket())
            {
                string list = g.TreeUntil("Viewport/Content", "小黑");
                // The seeded stock shows 10 left today, a member price of 30 and 500 crystals at
                // the top.
                Assert.Contains("今日剩余:10个", list);
                Assert.Contains("会员价格:30", list);
                Assert.Contains("\"500\"", g.Tree("TOPImage"));
            }
        }

        [Fact]
        public void BuyingInTheMarketSpendsCrystals()
        {
            using (GameSession g = AtTheMarket())
            {
                g.TreeUntil("Viewport/Content", "小黑");
                g.Do("click Content/2");
                // Empty, negative, and over the stock of 10 must each raise their own tip before a
                // valid count is bought.
                g.Do("type BuyPanel/Image/InputField");
                g.Do("click BuyPanel/Image/BuyButton");
                g.TreeUntil("Tips", "数量不能为空");
                g.Do("type BuyPanel/Image/InputField -1");
                g.Do("wait 2.2");
                g.Do("click BuyPanel/Image/BuyButton");
                g.TreeUntil("Tips", "数量不能小于0");
                g.Do("type BuyPanel/Image/InputField 99");
                g.Do("wait 2.2");
                g.Do("click BuyPanel/Image/BuyButton");
                g.TreeUntil("Tips", "超出了剩余库存哦！");
                g.Do("type BuyPanel/Image/InputField 2");
                g.Do("wait 2.2");
                g.Do("click BuyPanel/Image/BuyButton");
                g.TreeUntil("Tips", "购买成功！");
                // Two at the member price: 500 − 2 × 30 = 440, and the goods go from 1 to 3.
                Assert.Equal(440, Of(g, a => a.SHCrystal));
                Assert.Equal(3, Of(g, a => Bag(a, 2004001)));
            }
        }

        [Fact]
        public void RecyclingGivesCrystals()
        {
            using (GameSession g = AtTheMarket())
            {
                g.TreeUntil("Viewport/Content", "小黑");
                g.Do("click HuiShouZhan");
                // The recycle list shows the two fragments held and the daily limit of 10.
                string list = g.TreeUntil("Viewport/Content", "拥有:2个(今日还可回收10个)");
                Assert.Contains("小白", list);
                g.Do("click Content/13");
                g.Do("type HSPanel/Image/InputField 2");
                g.Do("click HSPanel/Image/BuyButton");
                g.TreeUntil("Tips", "回收物品成功");
                // Recycling both fragments gives 20 crystals, 500 to 520, which is 10 per
                // fragment.
                Assert.Equal(520, Of(g, a => a.SHCrystal));
                Assert.Equal(0, Of(g, a => a.Debris.Find(d => d.ID == 3001).Amount));
            }
        }

        [Fact]
        public void IPhoneEntersTheArFoundationScene()
        {
            // On IPhonePlayer the pet world is the AR Foundation scene, and no permission manager
            // is printed.
            using (GameSession g = InPetWorld(platform: "IPhonePlayer", scene: "TalveTroScene2"))
            {
                Assert.DoesNotContain("PermissionManager", g.Output);
                Assert.Contains("ModeButton", g.Tree("SHMainPanel(Clone)"));
            }
        }

        [Fact]
        public void ArSceneComponents()
        {
            using (GameSession g = InPetWorld(platform: "IPhonePlayer", scene: "TalveTroScene2"))
            {
                g.WaitFor("[ar] plane detected");
                g.Do("tap ARPlane");
                g.TreeUntil(null, "spawnPrefeb(Clone)");
                g.Do("tap ARPlane");
                string tree = g.Tree();
                // The second tap on the plane must not place a second spawnPrefeb.
                Assert.Single(tree.Split('\n'), l => l.Contains("spawnPrefeb(Clone)"));
                Assert.Contains("经度：34.79", tree);
                Assert.Contains("gui=\"matrix:", tree);
                g.Do("click PlaneDisplayButton");
                g.TreeUntil("ARCanvas", "显示平面");
                // With planes hidden, no ARPlane appears in the tree; showing them again brings it
                // back.
                Assert.DoesNotContain("ARPlane", g.Tree());
                g.Do("click PlaneDisplayButton");
                g.TreeUntil("ARCanvas", "隐藏平面");
                Assert.Contains("ARPlane", g.Tree());
                // Turning plane detection off removes the plane as well.
                g.Do("click PlaneDetectionButton");
                g.TreeUntil("ARCanvas", "启用平面检测");
                Assert.DoesNotContain("ARPlane", g.Tree());
            }
        }
    }
}
