// The activities: weekly help-free goods, new-player 0-yuan goods, the subsidy zone, SHCrystal gift coupons and their logs.
using System;
using StandIn;
using StandIn.Areas;
using Xunit;

namespace Game.Tests
{
    public class ActivitiesTests
    {
        /// <summary>
        /// Root of every free-goods tree lookup below.
        /// </summary>
        const string Free = "FreeGoodsActivityPanel(Clone)";

        /// <summary>
        /// Every test's player is uid 10001, looked up afresh in whatever Store the lambda is
        /// given, so the checks read live game state.
        /// </summary>
        static Account Me(Store s) => s.ByUid(10001);

        /// <summary>The seeded player, signed in to Taobao (RelationID) when asked, with more setup.</summary>
        static GameSession Start(bool taobao = false, Action<Store> more = null) => new GameSession(beforeStart: g =>
        {
            // Runs before the game starts, so the player is already signed in; this id is what the
            // expected links end with (rid=2700010001).
            if (taobao) Me(g.Store).RelationID = 2700010001;
            // Extra setup runs after the sign-in, so a test can still change any field it sets.
            more?.Invoke(g.Store);
        });

        static void OpenFreeGoods(GameSession g)
        {
            g.LoginByPhone();
            // The click only follows once the pop-up's button is in the tree.
            g.TreeUntil("ActivityTanChuangPanel", "TanChuang (button)");
            g.Do("click ActivityTanChuangPanel/TanChuang");
            g.WaitFor("[panel] open FreeGoodsActivity");
        }

        static void OpenSignIn(GameSession g)
        {
            g.LoginByPhone();
            g.Do("click SignButton");
            g.TreeUntil("SignInPanel(Clone)", "每日坚果");
        }

        /// <summary>Logs in and clicks a home tile once the tiles are there.</summary>
        static void Tile(GameSession g, int i)
        {
            g.LoginByPhone();
            // Waits for tile 18 before clicking tile i, so it relies on the tiles appearing
            // together; the tests click 16 and 18.
            g.TreeUntil("SHLiveMainPanel(Clone)", "shliveseItem18");
            g.Do("click shliveseItem" + i);
        }

        static void OpenSubsidyItem(GameSession g)
        {
            Tile(g, 18);
            g.TreeUntil("SubsidyRedGoodsPanel(Clone)", "SubrideRedItem0");
            g.Do("click SubrideRedItem0");
            // 18.50 is the player's gift money before any purchase; a 2.17 subsidy brings it to
            // 16.33 in the purchase test.
            g.TreeUntil("BottomImage", "MyMoney \"18.50元\"");
        }

        static string ShowTips(GameSession g, string text) => g.TreeUntil("ShowTipsPanel(Clone)", text);

        [Fact]
        public void WeeklyFreeGoodsShowTheGoodsAndTheHelpers()
        {
            using (GameSession g = Start())
            {
                OpenFreeGoods(g);
                // The seeded player shows 2 of 3 helpers here; the claim test adds helper 70003 to
                // reach 3/3.
                string tree = g.TreeUntil(Free, "progressText \"2/3\"");
                // The expected goods name is chosen from the week's goods id in state, so the test
                // holds for either goods.
                Assert.Contains(g.State(s => Activities.FreeGoods(s.Activities).GoodsID == 100012043978 ? "抽纸" : "牛奶"), tree);
                Assert.Contains("Text \"京东\"", tree);
                Assert.Contains("RemainCountText \"20\"", tree);
                Assert.Contains("InviteButton (button)", tree);
                // Without enough helpers there is an invite button and no buy button.
                Assert.DoesNotContain("BuyBtn", tree);
            }
        }

        [Fact]
        public void InviteButtonSharesTheHelpLink()
        {
            using (GameSession g = Start())
            {
                OpenFreeGoods(g);
                g.TreeUntil(Free, "progressText \"2/3\"");
                g.Do("click InviteButton");
                g.Do("click SelectSharePanel/WechatButton");
                // The number after share is 1 for WechatButton and 2 for WechatmomentButton (see
                // the gift-coupon list test).
                g.WaitFor("[phone] share 1 | https://www.game.example/freegoods/help?code=SH010001 | ");
            }
        }

        [Fact]
        public void EnoughHelpersClaimTheFreeGoodsOnce()
        {
            using (GameSession g = Start(more: s => Me(s).Helpers.Add(70003)))
            {
                OpenFreeGoods(g);
                g.TreeUntil(Free, "立即领取免单");
                g.Do("click BuyBtn");
                long goodsId = g.State(s => Activities.FreeGoods(s.Activities).GoodsID);
                // The link carries the week's goods id read from state.
                g.WaitFor("[open-url] https://u.jd.com/" + goodsId + "?sub=shsj10001&pos=3002783038");
                // The stock drops from 20 to 19 after one claim.
                Assert.Contains("RemainCountText \"19\"", g.TreeUntil(Free, "本期已完成免单"));
                // The claim records the current week, which is what marks it as done for this
                // period.
                Assert.Equal(Activities.Week(), g.State(s => Me(s).FreeGoodsWeek));
            }
        }

        [Fact]
        public void NewPlayerZeroYuanGoodsAfterTaobaoSignIn()
        {
            using (GameSession g = Start())
            {
                Tile(g, 16);
                Assert.Contains("新人红包：¥6.9", g.TreeUntil("FirstZeroGoodsPanel(Clone)", "NewPlayerGiftGoodItem2"));
                // This player starts without a RelationID, so the first click gives the sign-in
                // tip and only the second reaches the confirmation.
                g.Do("click NewPlayerGiftGoodItem0/BuyButton");
                ShowTips(g, "淘宝授权成功");
                g.Do("click NewPlayerGiftGoodItem0/BuyButton");
                g.Do("click IsBuyThisPanel/Image/OKButton");
                // The sign-in leaves the same rid that Start(taobao: true) sets by hand.
                Assert.EndsWith("&itemId=620345100008&rid=2700010001", g.WaitFor("[open-url] https://uland.taobao.com/taolijin/edetail?vegasCode="));
                // Marks the once-per-player use; the third case of SpendingRefusals starts at 1
                // and is refused.
                Assert.Equal(1, g.State(s => Me(s).NewPlayerShopping));
                g.Do("click FirstZeroGoodsPanel(Clone)/Bottom/ShareButton");
                g.Do("click SelectSharePanel/WechatButton");
                g.WaitFor("[phone] share 1 | https://www.game.example/newplayer?code=SH010001 | ");
            }
        }

        [Fact]
        public void SubsidyZoneListsGoodsAndShares()
        {
            using (GameSession g = Start())
            {
                Tile(g, 18);
                // Waits for the tenth item (index 9), so the whole list is in the tree.
                string tree = g.TreeUntil("SubsidyRedGoodsPanel(Clone)", "SubrideRedItem9");
                Assert.Contains("Money \"18.50元\"", tree);
                Assert.Contains("GoodsName \"淘宝懒人抹布\"", tree);
                g.Do("click Bottom/ShareButton");
                g.Do("click SelectSharePanel/WechatButton");
                g.WaitFor("[phone] share 1 | https://www.game.example/subsidy?code=SH010001 | 每天登录都能领取购物补贴");
            }
        }

        [Fact]
        public void SubsidisedItemTakesTheSubsidyFromGiftMoney()
        {
            using (GameSession g = Start(taobao: true))
            {
                OpenSubsidyItem(g);
                // With 18.50 gift money and a 2.17 subsidy, 18.50 - 2.17 = 16.33 is what the
                // checks below expect.
                Assert.Contains("SubsidyRed \"2.17\"", g.Tree("SubsidyGoodsDetailsPanel(Clone)"));
                g.Do("click BottomImage/Buy");
                Assert.EndsWith("&itemId=620345100008&rid=2700010001", g.WaitFor("[open-url] https://uland.taobao.com/taolijin/"));
                g.TreeUntil("BottomImage", "MyMoney \"16.33\"");
                Assert.Equal(16.33, g.State(s => Me(s).GiftMoney));
            }
        }

        [Fact]
        public void SignInGiftCardRedeemsShcrystalForAJdGiftCoupon()
        {
            using (GameSession g = Start())
            {
                OpenSignIn(g);
                g.Do("click Goods/SHJGoodsItem/BuyButton");
                g.TreeUntil("SHJGiftExchangePanel(Clone)", "GiftInfo \"5元商品礼金券\"");
                g.Do("click ExchangeBtn");
                // The coupon key is the text after "&gift=" in the opened link; without it,
                // indexing [1] throws and the test fails.
                string key = g.WaitFor("[open-url] https://u.jd.com/100016034372?sub=shsj10001").Split("&gift=")[1];
                // The player starts with 505 SHCrystal and 2 coupon logs (see SpendingRefusals),
                // so 305 means the coupon cost 200, and [2] is the new third log whose key must
                // match the link.
                Assert.Equal((305, key, 3), g.State(s => (Me(s).SHCrystal, Me(s).GiftCouponLogs[2].GiftCouponKey, Me(s).ShcrystalLogs.Count)));
            }
        }

        [Fact]
        public void GiftCouponGoodsListAndShare()
        {
            using (GameSession g = Start())
            {
                OpenSignIn(g);
                g.Do("click Goods/CheckMuch");
                string tree = g.TreeUntil("SHJToGiftGoodsPanel(Clone)", "SHJGoodsItem2");
                Assert.Contains("SHJ \"800\"", tree);
                Assert.Contains("PostCouponPrice \"79.00  到手价\"", tree);
                g.Do("click Bottom/ShareButton");
                g.Do("click SelectSharePanel/WechatmomentButton");
                g.WaitFor("[phone] share 2 | https://www.game.example/subsidy?code=SH010001 | ");
            }
        }

        [Fact]
        public void RedemptionLogAndShcrystalLog()
        {
            // A third coupon log is added; its link is stored escaped while the click below
            // expects the plain link, so the game must unescape it.
            using (GameSession g = Start(more: s => Me(s).GiftCouponLogs.Add(new GiftCouponLog
            {
                ID = 3, GiftID = 2, GiftMoney = 3, Shcrystal = 150, CreateTime = "2026-12-01 09:00:00", GiftCouponUrl = Uri.EscapeDataString("https://uland.taobao.com/taolijin/edetail?vegasCode=AB12")
            })))
            {
                OpenSignIn(g);
                g.Do("click Goods/CheckMuch");
                g.Do("click TOPImage/ExchangeLogs");
                // Three items: the two seeded logs plus this one, each with a different status.
                string tree = g.TreeUntil("SHJToGiftLogPanel(Clone)", "SHJToGiftLogItem2");
                Assert.Contains("Status \"已领取\"", tree);
                Assert.Contains("Status \"已下单\"", tree);
                Assert.Contains("Status \"已失效\"", tree);
                // Item 0 is the added log, since its link is the one opened.
                g.Do("click SHJToGiftLogItem0/BuyButton");
                g.WaitFor("[open-url] https://uland.taobao.com/taolijin/edetail?vegasCode=AB12");
                g.Do("click SHJToGiftLogPanel(Clone)/BackButton");
                g.Do("click SHJToGiftGoodsPanel(Clone)/TOPImage/Back");
                g.Do("click SHJ/CheckLog");
                tree = g.TreeUntil("SHJLogsPanel(Clone)", "SHJLogItem1");
                Assert.Contains("Num \"-200\"", tree);
                // The -200 entry matches the 200 SHCrystal a coupon costs in the redemption test.
                Assert.Contains("Shuoming \"兑换3元商品礼金券\"", tree);
            }
        }

        [Fact]
        public void FreeGoodsRefusals()
        {
            // No goods left this week: the invite ends.
            using (GameSession g = Start(more: s => s.Activities.Stock = 0))
            {
                OpenFreeGoods(g);
                // The node name has a space, so it is quoted within the path.
                g.TreeUntil(Free + "/\"Scroll View\"/Viewport/Content/InviteButton", "本期助力活动已结束");
                g.Do("click InviteButton");
                // No share may appear within a wait of 1000.
                Assert.False(g.Sees("[phone] share", 1000));
            }
            // The claim is refused when the helpers fall short after the panel showed.
            using (GameSession g = Start(more: s => Me(s).Helpers.Add(70003)))
            {
                OpenFreeGoods(g);
                g.TreeUntil(Free, "立即领取免单");
                // Removing the helper after the panel showed 3/3 makes the claim depend on the
                // check made at the click, which now finds 1 short.
                g.State(s => Me(s).Helpers.Remove(70003));
                g.Do("click BuyBtn");
                ShowTips(g, "助力人数不足，还差1人");
                // Nothing was opened anywhere in the output.
                Assert.DoesNotContain("[open-url]", g.Output);
            }
        }

        [Fact]
        public void SpendingRefusals()
        {
            // Not enough SHCrystal for the 800-crystal coupon.
            using (GameSession g = Start(taobao: true))
            {
                OpenSignIn(g);
                g.Do("click Goods/CheckMuch");
                g.TreeUntil("SHJToGiftGoodsPanel(Clone)", "SHJGoodsItem2");
                g.Do("click SHJGoodsItem0/BuyButton");
                g.Do("click ExchangeBtn");
                // 800 is more than the 505 the player holds.
                ShowTips(g, "山海晶不足");
                // Crystals and coupon logs are unchanged after the refusal.
                Assert.Equal((505, 2), g.State(s => (Me(s).SHCrystal, Me(s).GiftCouponLogs.Count)));
            }
            // A subsidy above the gift money left (spent elsewhere after the zone showed it).
            using (GameSession g = Start(taobao: true))
            {
                OpenSubsidyItem(g);
                // Below the 2.17 subsidy the item needs, while the panel still shows the older
                // 18.50.
                g.State(s => Me(s).GiftMoney = 1.5);
                g.Do("click BottomImage/Buy");
                ShowTips(g, "您的补贴红包不足");
                // The refusal leaves the gift money as it was.
                Assert.Equal(1.5, g.State(s => Me(s).GiftMoney));
            }
            // The new-player goods once per player.
            using (GameSession g = Start(taobao: true, more: s => Me(s).NewPlayerShopping = 1))
            {
                Tile(g, 16);
                g.TreeUntil("FirstZeroGoodsPanel(Clone)", "NewPlayerGiftGoodItem1");
                g.Do("click NewPlayerGiftGoodItem1/BuyButton");
                g.Do("click IsBuyThisPanel/Image/OKButton");
                ShowTips(g, "新人0元购每人仅限一次");
                Assert.Equal(1, g.State(s => Me(s).NewPlayerShopping));
            }
        }
    }
}
