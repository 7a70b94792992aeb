// Daily sign-in and tasks, the activity center, the worker's-blessing challenges, invites and sharing.
using System;
using System.Linq;
using SkiaSharp;
using StandIn;
using Xunit;
using ZXing;

namespace Game.Tests
{
    public class TasksTests
    {
        /// <summary>
        /// The code after SH carries the UID, so SH010001 belongs to player 10001. The invite
        /// poster's QR code must decode to exactly this text.
        /// </summary>
        const string InviteUrl = "https://www.game.example/invite?code=SH010001";
        /// <summary>
        /// The campaign link that the share tests expect the phone layer to receive.
        /// </summary>
        const string CampaignUrl = "https://www.game.example/newplayer?code=SH010001";

        static Account Me(Store s) => s.ByUid(10001);

        /// <summary>The seeded player having done something before the game starts.</summary>
        static GameSession After(params string[] actions) => new GameSession(beforeStart: g =>
        {
            // Each listed action is recorded once per entry, so a repeated name counts several
            // times; three BuyDog entries give a count of 3.
            foreach (string a in actions) Me(g.Store).Did(a);
            if (!actions.Contains("RequestSignIn")) return;
            // Marks today's local date (yyyy-MM-dd) as signed with a streak of 1, so a session
            // started after RequestSignIn treats today's sign-in as already done.
            Me(g.Store).SignDay = DateTime.Now.ToString("yyyy-MM-dd");
            Me(g.Store).SignStreak = 1;
        });

        static void OpenSignIn(GameSession g)
        {
            g.Do("click SignButton");
            // Waits until SignTaskItem5 is in the tree, meaning the task list has filled in before
            // anything is clicked.
            g.TreeUntil("SignInPanel(Clone)", "SignTaskItem5");
        }

        static void OpenMe(GameSession g, string button, string panel)
        {
            g.Do("click MYButton");
            g.WaitFor("[panel] open PersonalCenter");
            g.Do("click " + button);
            g.WaitFor("[panel] open " + panel);
        }

        static string ShowTips(GameSession g, string text) => g.TreeUntil("ShowTipsPanel(Clone)", text);

        [Fact]
        public void SignInGivesThePrizeOnceADayAndCountedTasksPayUpToTheirLimit()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click SignButton");
                // The first sign-in of the day should show the prize tip with a count of +1.
                g.TreeUntil("PrizeTipPanel", "Count \"+1\"");
                g.Do("click SignInPanel(Clone)/TOPImage/Back");
                OpenSignIn(g);
                string tree = g.Tree("SignInPanel(Clone)");
                Assert.Contains("num \"1天\"", tree);
                Assert.Contains("Text \"已签到\"", tree);
                Assert.DoesNotContain("PrizeTipPanel", tree);
                // Checks the amount of goods item 2001001 together with the sign-in count of 1,
                // which shows the prize was not given a second time.
                Assert.Equal((4, 1), g.State(s => (Me(s).Goods.Find(x => x.GoodsID == 2001001).Amount, Me(s).Actions["RequestSignIn"])));
                // 每日签到 has paid 5; 观看视频 pays 10 for each of its first 3 ads a day.
                for (int i = 1; i <= 4; i++)
                {
                    g.Do("click SignTaskItem5/Button");
                    // Each click waits until the ad count reaches i before the next one. With four
                    // clicks, the fourth ad goes past the daily limit of 3.
                    g.Until(s => Me(s).DoneToday("ServerPushWatchTheAds") >= i);
                }
                Assert.Equal(535, g.State(s => Me(s).SHCrystal));
            }
        }

        [Fact]
        public void DailyTaskButtonsOpenTheirFeatures()
        {
            using (GameSession g = After("RequestSignIn"))
            {
                g.LoginByPhone();
                OpenSignIn(g);
                // WanCheng appears because After marked today as signed.
                Assert.Contains("WanCheng", g.Tree("SignTaskItem0"));
                g.Do("click SignTaskItem5/Button");
                g.WaitFor("[ad] show reward 日常任务");
                g.Do("click SignTaskItem2/Button");
                g.WaitFor("[panel] open NewFreeActivitiesManager");
                g.Do("click FirstZeroGoodsPanel(Clone)/TOPImage/Back");
                g.Do("click SignTaskItem3/Button");
                g.WaitFor("[panel] open JDModuleManager");
                // Paths passed to Do are quoted here and below, which is needed wherever a path
                // holds a space, such as "Scroll View".
                g.Do("click \"JDGoodSEPanel(Clone)/Top/Back\"");
                OpenSignIn(g);
                g.Do("click SignTaskItem4/Button");
                g.WaitFor("[panel] open GoodSearchManager");
                OpenSignIn(g);
                g.Do("click SignTaskItem1/Button");
                g.WaitFor("[scene] LoadingScene");
                g.WaitFor("[panel] open TalveTroManager");
                g.Do("click HomeBtn");
                g.WaitFor("[panel] open SHLiveMainManager");
                OpenSignIn(g);
                // Any exception logged while jumping through the task features fails the test.
                Assert.DoesNotContain("[exception]", g.Output);
            }
        }

        [Fact]
        public void ShareTaskPaysOnceAfterAShare()
        {
            using (GameSession g = After("RequestSignIn"))
            {
                g.LoginByPhone();
                OpenSignIn(g);
                g.Do("click SignTaskItem2/Button");
                g.WaitFor("[panel] open NewFreeActivitiesManager");
                for (int i = 0; i < 2; i++)
                {
                    g.Do("click FirstZeroGoodsPanel(Clone)/Bottom/ShareButton");
                    g.WaitFor("[umeng] newfreegood_share_start");
                    g.Do("click SelectSharePanel/WechatButton");
                    g.WaitFor("[phone] share 1 | " + CampaignUrl);
                    g.WaitFor("分享信息：分享成功");
                    // The reward tip is checked only after the first share. The second share must
                    // pay nothing.
                    if (i == 0) Assert.Contains("获得10刷好晶", g.TreeUntil("CommonTipsPanel(Clone)", "TipsContentText"));
                }
                // No Tips panel may open within the 1500 window after the second share. The
                // crystal total and a GetDailyTaskReward count of 1 then show that the task paid
                // only once.
                Assert.False(g.Sees("[panel] open Tips", 1500));
                Assert.Equal((510, 1), g.State(s => (Me(s).SHCrystal, Me(s).Actions["GetDailyTaskReward"])));
            }
        }

        [Fact]
        public void BrowsingGoodsFoundOnPinduoduoFinishesTheBrowseTask()
        {
            using (GameSession g = After("RequestSignIn"))
            {
                g.LoginByPhone();
                OpenSignIn(g);
                g.Do("click SignTaskItem4/Button");
                g.WaitFor("[panel] open GoodSearchManager");
                g.Do("type \"JDGoodSearchPanel(Clone)/Top/InputField\" 纸");
                g.Do("click \"JDGoodSearchPanel(Clone)/Top/SearchBtn\"");
                // Results come from the default platform first. The PDD tab must then refill
                // GoodItem0 with a result from the other platform before the item is opened.
                g.TreeUntil("\"SearchReturnPanel(Clone)/Scroll View/Viewport/Content\"", "京东");
                g.Do("click \"SearchReturnPanel(Clone)/Top/Platform/PDD\"");
                g.TreeUntil("\"SearchReturnPanel(Clone)/Scroll View/Viewport/Content/GoodItem0\"", "拼多多");
                g.Do("click \"SearchReturnPanel(Clone)/Scroll View/Viewport/Content/GoodItem0\"");
                g.TreeUntil("\"GoodsDetailsPanel(Clone)/Scroll View/Viewport/Content/GoodsDesc\"", "百亿补贴，正品保障");
                OpenSignIn(g);
                // Opening an item's details is enough to mark the browse task done.
                g.TreeUntil("SignTaskItem4", "WanCheng");
            }
        }

        [Fact]
        public void ActivityCenterPaysADoneTaskOnce()
        {
            using (GameSession g = After("BuyDog", "BuyDog", "BuyDog"))
            {
                g.LoginByPhone();
                OpenMe(g, "OtherPanel/WorkCenter", "WorkManager");
                // 4001002 is the task the three BuyDog actions complete, while 4001001 should
                // still be unfinished.
                g.TreeUntil("WorkPanel(Clone)", "4001002");
                Assert.Contains("未完成", g.Tree("4001001"));
                g.Do("click 4001002/Button");
                Assert.Contains("恭喜获得0.3元", g.TreeUntil("GetRewardPanel", "恭喜"));
                Assert.Contains("progress \"3/3\"", g.TreeUntil("4001002", "已完成"));
                // 12.8 here and 13.5 in the next test both imply a starting balance of 12.5: 12.5
                // + 0.3 = 12.8 and 12.5 + 1 = 13.5.
                Assert.Equal(12.8, g.State(s => Me(s).Money));
            }
        }

        [Fact]
        public void WorkersBlessingPaysADoneChallenge()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                string[] tiles = g.TreeUntil("\"SEScroll View\"", "劳动者的祝福").Split('\n');
                // The tile's name sits on the line just above its title text. For example, if that
                // line reads "  Tile2 ...", the test clicks "Tile2". If the title is missing,
                // FindIndex gives -1, the index becomes -2 and the lookup throws.
                g.Do("click " + tiles[Array.FindIndex(tiles, l => l.Trim() == "Text \"劳动者的祝福\"") - 1].Trim().Split(' ')[0]);
                g.WaitFor("[panel] open WorkerBlessManager");
                Assert.Contains("红包1元", g.TreeUntil("WorkersBlessPanel(Clone)", "5002"));
                g.Do("click 5001/OKButton");
                Assert.Contains("恭喜获得红包1元", g.TreeUntil("GetRewardPanel", "恭喜"));
                Assert.Contains("GiveOut \"1/100\"", g.TreeUntil("5001", "已完成"));
                Assert.Equal(13.5, g.State(s => Me(s).Money));
            }
        }

        [Fact]
        public void InvitePosterSharesTheInviteQrCode()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                OpenMe(g, "FirstEnter/AddFriend", "Invite");
                g.WaitFor("创建邀请海报");
                g.Do("click InvitePanel(Clone)/WechatButton");
                ShowTips(g, "请先选择一张海报");
                Assert.DoesNotContain("[phone] share picture 1 ", g.Output);
                g.Do("click shareImg1");
                g.Do("click InvitePanel(Clone)/WechatButton");
                string path = g.WaitFor("[phone] share picture 1 ").Split(' ').Last();
                g.WaitFor("分享信息：分享成功");
                using (SKBitmap poster = SKBitmap.Decode(path))
                {
                    // Each pixel is reduced to the mean of its red, green and blue values, so
                    // ZXing can read the poster as an 8-bit gray image of the same width and
                    // height.
                    byte[] gray = poster.Pixels.Select(c => (byte)((c.Red + c.Green + c.Blue) / 3)).ToArray();
                    LuminanceSource source = new RGBLuminanceSource(gray, poster.Width, poster.Height, RGBLuminanceSource.BitmapFormat.Gray8);
                    // Decode returns null when it finds no code. The ?. operator turns that into a
                    // null text, and the assertion then fails.
                    Assert.Equal(InviteUrl, new BarcodeReaderGeneric().Decode(source)?.Text);
                }
            }
        }

        [Fact]
        public void BindInviterCodeOnce()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                OpenMe(g, "OtherPanel/Set", "PlayerInfoPanel");
                g.Do("click InviterCode");
                g.WaitFor("[panel] open BindingRefCode");
                // SH06 is too short to be a valid code, so the client refuses it before the server
                // is involved.
                g.Do("type BindingRefCode(Clone)/InputField SH06");
                g.Do("click BindingButton");
                Assert.Contains("邀请码不合法", g.Tree("CommonTipsPanel(Clone)"));
                g.Do("click ConfirmButton");
                // A well-formed code whose UID does not exist, so this time the server refuses it.
                g.Do("type BindingRefCode(Clone)/InputField SH999999");
                g.Do("click BindingButton");
                ShowTips(g, "邀请码不存在");
                // Waits for the tip to close, so the next ShowTips check cannot match the earlier
                // message.
                g.WaitFor("[panel] close ShowTips");
                g.Do("type BindingRefCode(Clone)/InputField SH060001");
                g.Do("click BindingButton");
                ShowTips(g, "绑定邀请人成功！");
                // SH060001 binds UID 60001, which follows the same code-to-UID pattern as
                // SH010001.
                Assert.Equal(60001, g.State(s => Me(s).RefUID));
                g.Do("wait 1");
                g.Do("click InviterCode");
                // A second attempt is refused once the player has an inviter.
                g.TreeUntil("CommonTipsPanel(Clone)", "已绑定过邀请人，无需再绑定");
            }
        }

        [Fact]
        public void InviteCampaignShowsItsRewardsAndSharesItsUrl()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                OpenMe(g, "OtherPanel/AddTask", "NewPlayerActivitiesManager");
                // Sums what the player's still-pending invitees (InviteStatus 0) will bring,
                // formatted with two decimals to match the money label.
                string will = g.State(s => s.Accounts.Where(x => x.RefUID == 10001 && x.InviteStatus == 0).Sum(x => x.InviteWillGet).ToString("0.00"));
                string tree = g.TreeUntil("ActivitiesInfo", "待领取");
                Assert.Contains("money \"" + will + "\"", tree);
                Assert.Contains("money \"5.00\"", tree);
                g.Do("click \"NewPlayerActivitiesPanel(Clone)/Scroll View/Viewport/Content/ShareButton\"");
                g.WaitFor("[umeng] newplayerinvite_start_share");
                g.Do("click SelectSharePanel/WechatmomentButton");
                g.WaitFor("[phone] share 2 | " + CampaignUrl);
                g.WaitFor("分享信息：分享成功");
            }
        }

        [Fact]
        public void InviteeListShowsEachStatusAndTheBackKeyClosesIt()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                OpenMe(g, "OtherPanel/AddTask", "NewPlayerActivitiesManager");
                g.Do("click ActivitiesInfo/CheckButton");
                // The in-progress tab is shown first, and it must leave out invitees who have
                // finished.
                string doing = g.TreeUntil("NewPlayerTaskListPanel(Clone)", "阿木");
                Assert.Contains("已下单付款", doing);
                Assert.DoesNotContain("小林", doing);
                // Each tab is checked for what it should show and what it should hide.
                g.Do("click SelectList/Complete");
                Assert.DoesNotContain("阿木", g.TreeUntil("NewPlayerTaskListPanel(Clone)", "订单已完成"));
                g.Do("click SelectList/Failed");
                Assert.Contains("七七", g.TreeUntil("NewPlayerTaskListPanel(Clone)", "首单无效失败"));
                // the phone's back key closes the list, then the campaign panel
                g.Do("back");
                g.WaitFor("[panel] close NewPlayerActTaskInfos");
                g.Do("back");
                g.WaitFor("[panel] close NewPlayerActivitiesManager");
            }
        }

        [Fact]
        public void InviteRewardLogListsTheRewards()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                OpenMe(g, "OtherPanel/AddTask", "NewPlayerActivitiesManager");
                g.Do("click ActivitiesInfo/CheckButton");
                g.WaitFor("[panel] open NewPlayerActTaskInfos");
                g.Do("click NewPlayerTaskListPanel(Clone)/TOPImage/RewordLog");
                // The reward log should list the +5 reward from the invitee who finished the
                // new-player task.
                Assert.Contains("Num \"+5元\"", g.TreeUntil("NewPlayerRewardLogPanel(Clone)", "好友小林完成新人任务"));
            }
        }
    }
}
