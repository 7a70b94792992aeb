// The tribe, wallet and ecosystem-dividend jobs (but the shopping-guide earnings), from the "me" page after login.
using System.Linq;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public class TribeTests
    {
        /// <summary>
        /// Logs in by phone and opens the personal centre from the bottom menu. It returns only
        /// after the PersonalCenter panel is logged as open, so callers can click the page's
        /// entries at once. Each test disposes the session it returns.
        /// </summary>
        static GameSession Me()
        {
            GameSession g = new GameSession();
            g.LoginByPhone();
            g.Do("click MenuBottomObject/MYButton");
            g.WaitFor("[panel] open PersonalCenter");
            return g;
        }

        /// <summary>
        /// Builds on Me and opens the tribe page. It waits until the MyTribeprofit node shows
        /// 18.02, so every tribe test starts with the tribe figures already loaded and not just the
        /// panel created.
        /// </summary>
        static GameSession Tribe()
        {
            GameSession g = Me();
            g.Do("click FirstEnter/Tribe");
            g.TreeUntil("MyTribeprofit", "18.02");
            return g;
        }

        /// <summary>
        /// Looks up account 10001 in the session's store. Tests call it only inside lambdas passed
        /// to g.State, which they use both to read results and to change data behind the UI.
        /// </summary>
        static Account Player(GameSession g) => g.Store.ByUid(10001);

        [Fact]
        public void OverviewShowsEarningsTasksAndMembers()
        {
            using (GameSession g = Tribe())
            {
                // The today-earnings node has to show both 1.12 and 0.12. The values are matched
                // with their quotes so that a longer number containing the same digits does not
                // pass.
                string today = g.Tree("MyTribeTodayprofit");
                Assert.Contains("\"1.12\"", today);
                Assert.Contains("\"0.12\"", today);
                // Waits for the growth task list to finish drawing before checking it. A task
                // counted 1/1 must offer a GetButton.
                string tasks = g.TreeUntil("TribeGrowth", "红包5元");
                Assert.Contains("\"1/1\"", tasks);
                Assert.Contains("GetButton", tasks);
                g.TreeUntil("MyTribe/Friends/2", "Image");
                Assert.Contains("Num \"15\"", g.Tree("MyTribe/NumButton"));
                // Opens the cash manager and, while it is open, sets the first tribe dividend in
                // the store to 7.7. Going Back must redraw the overview from the store, so
                // SHFProfit then shows 7.7.
                g.Do("click SHTribePanel(Clone)/TOPImage/CashButton");
                g.WaitFor("[panel] open SHTribeCashManager");
                g.State(s => Player(g).TribeDividend[0] = 7.7);
                g.Do("click TribeCashPanel(Clone)/TOPImage/Back");
                g.TreeUntil("MyTribeTodayprofit/SHFProfit", "7.7");
                g.Do("click Content/MyTribeprofit");
                // After one click on the profit entry, exactly one analytics event must be logged.
                // The assertion then allows 1000 ms for a duplicate event and fails if one
                // appears.
                g.WaitFor("[umeng] shsj_tribel_profit");
                Assert.False(g.Sees("[umeng] shsj_tribel_profit", 1000));
            }
        }

        [Fact]
        public void TaskRewardIsClaimedOnceWhenDone()
        {
            using (GameSession g = Tribe())
            {
                // The path is quoted because "Scroll View" contains a space. Task 3 is not done,
                // so it must have no GetButton.
                Assert.DoesNotContain("GetButton", g.TreeUntil("\"TribeGrowth/Scroll View/Viewport/Content/3\"", "红包5元"));
                // Clicks the same GetButton twice in a row. The later assertions check that the
                // reward is granted once: the goods amount is 5, and TribeTasksClaimed holds only
                // task 1, with no duplicate entry.
                g.Do("click Content/1/GetButton");
                g.Do("click Content/1/GetButton");
                Assert.Contains("狗粮2个", g.TreeUntil("GetRewardPanel", "恭喜获得奖励"));
                // After claiming, task 1's row must switch to its finished text instead of showing
                // the button again.
                g.TreeUntil("\"TribeGrowth/Scroll View/Viewport/Content/1\"", "已完成");
                Assert.Equal(5, g.State(s => Player(g).Goods.Find(x => x.GoodsID == 2001001).Amount));
                Assert.Equal(new[] { 1 }, g.State(s => Player(g).TribeTasksClaimed.ToArray()));
            }
        }

        [Fact]
        public void ReferrerIsBoundWhenNoneThenShown()
        {
            using (GameSession g = Tribe())
            {
                g.Do("click TOPImage/MyRef");
                g.WaitFor("[panel] open BindingRefCode");
                // Binding a code to an account that has no referrer closes the panel. The explicit
                // wait gives the tribe page time to refresh before MyRef is clicked again, so the
                // second click shows the referrer card instead of the binding form.
                g.Do("type BindingRefCode(Clone)/InputField SH020099");
                g.Do("click BindingRefCode(Clone)/BindingButton");
                g.WaitFor("[panel] close BindingRefCode");
                g.Do("wait 1");
                g.Do("click TOPImage/MyRef");
                Assert.Contains("微信号: laozuzhang88", g.TreeUntil("SHTribePanel(Clone)/RefPanel", "老族长"));
                // The store must record the bound referrer's uid, 20099. This is the numeric part
                // of the code typed above.
                Assert.Equal(20099, g.State(s => Player(g).RefUID));
            }
        }

        [Fact]
        public void MembersAreListedAndFoundByID()
        {
            using (GameSession g = Tribe())
            {
                // Quoted because of the space in "Scroll View". The same list node is reused for
                // the full list, the search result and the second tab.
                const string list = "\"TribeList(Clone)/Scroll View/Viewport/Content\"";
                // Counts, straight from the store, the accounts whose RefUID is the player's uid.
                // The list header must show that same number, so the test follows the store rather
                // than a fixed value.
                int sons = g.State(s => s.Accounts.Count(a => a.RefUID == 10001));
                g.Do("click Content/MyTribe");
                g.TreeUntil(list, "东海渔夫(20003)");
                Assert.Contains("\"" + sons + "\"", g.Tree("TribeList(Clone)/Num/Zulao"));
                // Searching by ID 20003 must narrow the list to that member. The assertion on
                // another member's name checks that the list was filtered and not just scrolled.
                g.Do("type Check/InputField 20003");
                g.Do("click Check/CheckButton");
                string found = g.TreeUntil(list, "TribeItem(Clone)");
                Assert.Contains("东海渔夫(20003)", found);
                Assert.DoesNotContain("青丘白狐", found);
                // Typing an empty quoted string clears the search. The next click must restore the
                // full list, shown by a member that the filtered result did not contain.
                g.Do("type Check/InputField \"\"");
                g.Do("click Check/CheckButton");
                g.TreeUntil(list, "北冥有鱼(20006)");
                // The ZuYuan tab lists members together with their 族老. After switching, the count
                // node under Num/Zulao reads 5.
                g.Do("click SelectList/ZuYuan");
                Assert.Contains("族老:东海渔夫(20003)", g.TreeUntil(list, "采薇(20011)"));
                Assert.Contains("\"5\"", g.Tree("TribeList(Clone)/Num/Zulao"));
            }
        }

        [Fact]
        public void DailyEarningsAreListed()
        {
            using (GameSession g = Tribe())
            {
                g.Do("click Content/MyTribeprofit");
                string rows = g.TreeUntil("Tribeprofit(Clone)", "TribeProfitItem12");
                Assert.Contains("族老贡献:1.55元", rows);
                Assert.Contains("\"2.2元\"", rows);
                // Rows carry dates as yyyy-MM-dd, and at least one row must carry the test
                // machine's local date for today.
                Assert.Contains(System.DateTime.Today.ToString("yyyy-MM-dd"), rows);
            }
        }

        [Fact]
        public void TribeBalanceIsWithdrawnToAlipay()
        {
            using (GameSession g = Tribe())
            {
                g.Do("click Content/MyTribeprofit");
                g.Do("click Tribeprofit(Clone)/TOPImage/Balance");
                // The cash panel opened from the profit page must show its payout line before a
                // slot is chosen.
                g.TreeUntil("TribeCashPanel(Clone)", "实际到账9.5元");
                g.Do("click Wallet/Cash/2");
                g.Do("click Wallet/CashButton");
                g.Do("type NameInputField 张三");
                g.Do("type AlipayInputField zs@example.com");
                g.Do("toggle CashConfirm/Toggle");
                g.Do("click CashConfirm/CashButton");
                g.ConfirmTip("提现申请已提交,请耐心等待");
                // Withdrawing slot 2 records Money 10.0 with RealMoney 9.5 and Status 1. The
                // balance label must drop to 3.02, for example 13.02 − 10.0. Unlike the wallet
                // path, this path stores the entered name and Alipay on the account.
                g.TreeUntil("TribeCashPanel(Clone)/Wallet/Money", "3.02元");
                Withdrawal w = g.State(s => Player(g).TribeWithdrawals.Last());
                Assert.Equal((10.0, 9.5, 1), (w.Money, w.RealMoney, w.Status));
                Assert.Equal(("张三", "zs@example.com"), g.State(s => (Player(g).RealName, Player(g).Alipay)));
            }
        }

        [Fact]
        public void TribeWithdrawalRecordIsShown()
        {
            using (GameSession g = Tribe())
            {
                g.Do("click Content/MyTribe");
                g.Do("click TribeList(Clone)/TOPImage/CashButton");
                g.Do("click Wallet/RecordButton");
                // Opened from the tribe list's cash button instead of the profit page. The record
                // panel must list a finished 5元 withdrawal with its full timestamp.
                string record = g.TreeUntil("WalletRecordPanel(Clone)", "提现已完成");
                Assert.Contains("\"5元\"", record);
                Assert.Contains("2026-11-28 10:20:00", record);
            }
        }

        [Fact]
        public void OneTapShareAndRules()
        {
            using (GameSession g = Tribe())
            {
                g.Do("click ShareFriend/DownButton");
                // WaitFor returns the matched log line, and the share text in it must carry the
                // player's invite code 10001. A share-success message must follow.
                Assert.Contains("我的邀请码：10001", g.WaitFor("[phone] share 1 |"));
                g.WaitFor("分享信息：分享成功");
                g.Do("click MyTribeprofit/Rules");
                g.WaitFor("[panel] open TribeRules");
            }
        }

        [Fact]
        public void EcosystemDividendTrendIsDrawn()
        {
            using (GameSession g = Me())
            {
                g.Do("click OtherPanel/SHEcosystem");
                // The ecosystem page is reached from Me, not Tribe. Trend bar 2 must have its
                // slider at 0.85, and the trend must include today's date.
                string trend = g.TreeUntil("SHF/Trend", "0.68元");
                Assert.Contains("2 slider=0.85", trend);
                Assert.Contains(System.DateTime.Today.ToString("yyyy-MM-dd"), trend);
            }
        }

        [Fact]
        public void WalletBalanceIsWithdrawnToAlipay()
        {
            using (GameSession g = Me())
            {
                g.Do("click FirstEnter/Wallet");
                g.TreeUntil("WalletPanel(Clone)", "免手续费");
                // Slot 1 is 3元. Money falls from 12.5 to 9.5 and a Status 1 withdrawal is
                // appended. No toggle is clicked here, unlike the tribe confirm.
                g.Do("click Wallet/Cash/1");
                g.Do("click Wallet/CashButton");
                g.Do("type NameInputField 李四");
                g.Do("type AlipayInputField 13800000001");
                g.Do("click CashConfirm/CashButton");
                g.ConfirmTip("提现申请已提交,请耐心等待");
                Assert.Equal(9.5, g.State(s => Player(g).Money));
                Assert.Equal((3.0, 1), g.State(s => (Player(g).Withdrawals.Last().Money, Player(g).Withdrawals.Last().Status)));
                // Even with a name typed, a wallet withdrawal must leave RealName empty.
                Assert.Equal("", g.State(s => Player(g).RealName));
                g.TreeUntil("WalletPanel(Clone)/Wallet/Money", "9.5元");
            }
        }

        [Fact]
        public void WalletMoneyLogIsShown()
        {
            using (GameSession g = Me())
            {
                g.Do("click FirstEnter/Wallet");
                g.Do("click Wallet/RecordButton");
                string log = g.TreeUntil("WalletRecordPanel(Clone)", "新人红包");
                Assert.Contains("钱包记录", log);
                // The money log has to list a 9.5元 entry alongside the text it waits for.
                Assert.Contains("\"9.5元\"", log);
            }
        }

        [Fact]
        public void WalletWithdrawalRecordIsShown()
        {
            using (GameSession g = Me())
            {
                g.Do("click FirstEnter/Wallet");
                g.Do("click Wallet/CashRecordButton");
                string record = g.TreeUntil("WalletRecordPanel(Clone)", "提现已完成");
                // Wallet withdrawals show as negative amounts, here −3元.
                Assert.Contains("\"-3元\"", record);
            }
        }

        /// <summary>Each withdrawal panel refuses no amount, an empty name or Alipay, more than the balance, and an account without a phone.</summary>
        [Fact]
        public void WithdrawalsRefuseBadRequests()
        {
            using (GameSession g = Tribe())
            {
                g.Do("click Content/MyTribe");
                g.Do("click TribeList(Clone)/TOPImage/CashButton");
                // Opened from the tribe list, the tribe cash panel shows a payout of 48元 before
                // any slot is picked.
                g.TreeUntil("TribeCashPanel(Clone)", "实际到账48元");
                Refusals(g, "TribeCashPanel(Clone)", 3);
                g.Do("click FirstEnter/Wallet");
                g.TreeUntil("WalletPanel(Clone)", "免手续费");
                Refusals(g, "WalletPanel(Clone)", 3);
                // None of the refused requests may add a withdrawal or change Money. Both lists
                // still hold one entry each, and Money stays 12.5.
                Assert.Equal((1, 1, 12.5), g.State(s => (Player(g).TribeWithdrawals.Count, Player(g).Withdrawals.Count, Player(g).Money)));

                // Clears the phone number in the store. The wallet is then closed and reopened so
                // that it reads the account again. Both cash buttons must then refuse with the
                // bind-phone tip.
                g.State(s => Player(g).PhoneNumber = "");
                g.Do("click WalletPanel(Clone)/TOPImage/Back");
                g.Do("click FirstEnter/Wallet");
                g.TreeUntil("WalletPanel(Clone)", "免手续费");
                g.Do("click WalletPanel(Clone)/Wallet/Cash/1");
                g.Do("click WalletPanel(Clone)/Wallet/CashButton");
                g.ConfirmTip("请先绑定手机号");
                g.Do("click TribeCashPanel(Clone)/Wallet/CashButton");
                g.ConfirmTip("请先绑定手机号");
            }
        }

        /// <summary>
        /// Runs the confirm checks in the order the panel applies them: no amount chosen, then
        /// empty name, then empty Alipay, then a balance too low. Each step fills in only the field
        /// the previous tip asked for, so exactly one check fails each time. The slot passed in
        /// must exceed the panel's balance. Closing the confirm panel at the end leaves the panel
        /// ready for the next call.
        /// </summary>
        static void Refusals(GameSession g, string panel, int slotAboveBalance)
        {
            string confirm = panel + "/CashConfirmPanel/CashConfirm/";
            g.Do("click " + panel + "/Wallet/CashButton");
            g.ConfirmTip("请选择提现金额");
            g.Do("click " + panel + "/Wallet/Cash/" + slotAboveBalance);
            g.Do("click " + panel + "/Wallet/CashButton");
            g.Do("click " + confirm + "CashButton");
            g.ConfirmTip("姓名不能为空");
            g.Do("type " + confirm + "NameInputField 张三");
            g.Do("click " + confirm + "CashButton");
            g.ConfirmTip("支付宝不能为空");
            g.Do("type " + confirm + "AlipayInputField zs@example.com");
            g.Do("click " + confirm + "CashButton");
            g.ConfirmTip("余额不足");
            g.Do("click " + confirm + "CloseButton");
        }
    }
}
