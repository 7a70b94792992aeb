// Shopping: the shop lists, search, detail, buying and sharing links, orders and earnings,
// from the start with the stand-in server and its replacements of the shops' web APIs.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// These paths contain spaces, so they are kept wrapped in quotes to pass as one command
        /// argument.
        /// </summary>
        const string Hall = "\"SHLiveMainPanel(Clone)/Scroll ViewMain/Viewport/Content/Scroll View/Viewport/Content\"";
        const string Module = "\"JDGoodSEPanel(Clone)/Scroll View/Viewport/Content\"";
        const string Results = "\"SearchReturnPanel(Clone)/Scroll View/Viewport/Content\"";
        const string Detail = "\"GoodsDetailsPanel(Clone)/Scroll View/Viewport/Content\"";
        const string Orders = "\"MyGuideOrderPanel(Clone)/Scroll View/Viewport/Content\"";
        /// <summary>
        /// This path has no spaces, so it is used without quotes.
        /// </summary>
        const string Tips = "ShowTipsPanel(Clone)";

        static Account Me(Store s) => s.ByUid(10001);

        /// <summary>Logged in, with the home hall's JD list shown.</summary>
        static GameSession Start(Action<GameSession> before = null)
        {
            GameSession g = new GameSession(beforeStart: before);
            g.LoginByPhone();
            // GoodItem9 is the tenth item, so waiting for it means the whole first page has
            // rendered.
            g.TreeUntil(Hall, "GoodItem9");
            return g;
        }

        /// <summary>Only one home banner, so it stays still and a tap follows it.</summary>
        static void OnlyBanner(GameSession s, int id)
        {
            JsonArray ui = s.Store.HomeData["UI"].AsArray();
            // ToList copies the matches first, so the array is not changed while it is being
            // enumerated; only entries of the Shopping list with another ID go, and the other
            // lists stay.
            foreach (JsonNode e in ui.Where(e => (string)e["List"] == "Shopping" && (int)e["ID"] != id).ToList()) ui.Remove(e);
        }

        static int At(string tree, string text)
        {
            int i = tree.IndexOf(text);
            // On failure the message carries the whole tree; on success the index lets a caller
            // compare positions.
            Assert.True(i >= 0, "\"" + text + "\" not in:\n" + tree);
            return i;
        }

        /// <summary>The item of a list (by its prefab name) whose text is the title.</summary>
        static string ItemOf(string tree, string item, string title) => Regex.Match(tree, "(" + item + @"\d+)[^\n]*\(button\)\s+Text """ + Regex.Escape(title) + "\"").Groups[1].Value;

        static void OpenDetail(GameSession g, string list, string item, string name)
        {
            // The list constant ends in a quote, which is trimmed and put back after the item:
            // Results and GoodItem0 give one quoted path ending in /Content/GoodItem0.
            g.Do("click " + list.TrimEnd('"') + "/" + item + "\"");
            g.WaitFor("[panel] open JDGoodDetailManager");
            g.TreeUntil(Detail + "/GoodDetail", name);
        }

        static void Search(GameSession g, string word)
        {
            g.Do("click Top/Search");
            g.WaitFor("[panel] open GoodSearchManager");
            // The type command takes the quoted field path, then the text.
            g.Do("type \"JDGoodSearchPanel(Clone)/Top/InputField\" " + word);
            g.Do("click \"JDGoodSearchPanel(Clone)/Top/SearchBtn\"");
            g.WaitFor("[panel] open GoodSearchReturnManager");
        }

        static void OpenOrderCenter(GameSession g)
        {
            g.Do("click MYButton");
            g.WaitFor("[panel] open PersonalCenter");
            g.Do("click FirstEnter/Order");
            g.WaitFor("[panel] open GoodGruideOrderManager");
        }

        [Fact]
        public void HallListsShowEachShopsGoodsPageByPage()
        {
            // With Pinduoduo already authorised, its tab shows goods rather than the authorisation
            // panel.
            using (GameSession g = Start(s => Me(s.Store).PddAuthorized = true))
            {
                string jd = g.Tree(Hall);
                // The first page keeps the store's order, and the item checked next is not on it
                // yet.
                Assert.True(At(jd, "农夫山泉") < At(jd, "伊利"));
                Assert.DoesNotContain("得力", jd);
                // Scrolling the hall loads the next page into the same list.
                g.Do("scroll \"SHLiveMainPanel(Clone)/Scroll ViewMain\" 0.1");
                g.TreeUntil(Hall, "得力");
                g.Do("click PDDTops");
                Assert.Contains("拼多多", g.TreeUntil(Hall, "加厚垃圾袋"));
                g.Do("click TBTops");
                Assert.Contains("淘宝", g.TreeUntil(Hall, "懒人抹布"));
            }
        }

        [Fact]
        public void UnboundPinduoduoIsAuthorisedFirst()
        {
            using (GameSession g = Start())
            {
                g.Do("click PDDTops");
                g.WaitFor("[panel] open PDDBeiAnManager");
                // Opening the authorisation panel alone does not authorise.
                Assert.False(g.State(s => Me(s).PddAuthorized));
                g.Do("click \"IsPDDBAPanel(Clone)/Image/OKButton\"");
                g.WaitFor("[panel] close PDDBeiAnManager");
                g.WaitFor("[open-url] https://p.pinduoduo.com/w?channel_type=10");
                // Only after OK does the store record the authorisation, and the authorisation
                // link is opened.
                Assert.True(g.State(s => Me(s).PddAuthorized));
                g.Do("click JDTops");
                g.TreeUntil(Hall, "农夫山泉");
                g.Do("click PDDTops");
                // Once authorised, returning to the tab lists goods directly.
                g.TreeUntil(Hall, "加厚垃圾袋");
            }
        }

        [Fact]
        public void JdThemeListsAndTheirSorts()
        {
            using (GameSession g = Start())
            {
                g.Do("click jiukuaijiu");
                g.WaitFor("[panel] open JDModuleManager");
                string nine = g.TreeUntil(Module, "GoodItem6");
                // This theme list has seven items, 0 to 6, so an eighth would be an error.
                Assert.DoesNotContain("GoodItem7", nine);
                Assert.True(At(nine, "心相印") < At(nine, "绿联"));
                Assert.Contains("九块九包邮", g.Tree("JDGoodSEPanel(Clone)/Top"));
                g.Do("click \"JDGoodSEPanel(Clone)/Title/Price\"");
                // The price sort puts a different item first, checked through GoodItem0 alone.
                g.TreeUntil(Module + "/GoodItem0", "绿联");
                g.Do("click \"JDGoodSEPanel(Clone)/Top/Back\"");
                g.Do("click pingou");
                Assert.Contains("南极人", g.TreeUntil(Module, "GoodItem5"));
                Assert.Contains("京东拼购", g.Tree("JDGoodSEPanel(Clone)/Top"));
                g.Do("click \"JDGoodSEPanel(Clone)/Top/Back\"");
                // The theme is found by its title through ItemOf, since its item number is not
                // fixed.
                g.Do("click " + ItemOf(g.Tree("\"SEScroll View/Viewport/Content\""), "shliveseItem", "今日必推"));
                g.TreeUntil(Module + "/GoodItem0", "良品铺子");
                Assert.Contains("今日必推", g.Tree("JDGoodSEPanel(Clone)/Top"));
            }
        }

        [Fact]
        public void ShoppingGuideHomeOpensFromItsBanner()
        {
            // With only banner 110 left, R_1 is that banner.
            using (GameSession g = Start(s => OnlyBanner(s, 110)))
            {
                g.Do("click \"SHLiveMainPanel(Clone)/Scroll ViewMain/Viewport/Content/Rotary/Scroll View/Viewport/Content/R_1\"");
                g.WaitFor("[panel] open GoodGruideManager");
                g.TreeUntil("\"GoodGuideTJPanel(Clone)/Scroll ViewMain/Viewport/Content/Rotary\"", "R_1 texture=1x1");
                // With nothing copied first, no clipboard search tip is offered.
                Assert.DoesNotContain("SearchTipPanel", g.Tree("GoodGuideTJPanel(Clone)"));
                const string list = "\"GoodGuideTJPanel(Clone)/Scroll ViewMain/Viewport/Content/Scroll View/Viewport/Content\"";
                Assert.DoesNotContain("得力", g.TreeUntil(list, "农夫山泉"));
                g.Do("scroll \"GoodGuideTJPanel(Clone)/Scroll ViewMain\" 0.1");
                g.TreeUntil(list, "得力");
                g.Do("click \"GoodGuideTJPanel(Clone)/MenuControlObject/MenuBottomObject/MYButton\"");
                g.WaitFor("[panel] open GoodGruideOrderManager");
            }
        }

        [Fact]
        public void ShoppingGuideHomeOffersTheClipboardAsSearch()
        {
            using (GameSession g = Start(s => OnlyBanner(s, 110)))
            {
                // The copy puts the text on the clipboard before the guide home opens and reads
                // it.
                g.Do("copy 农夫山泉");
                g.Do("click \"SHLiveMainPanel(Clone)/Scroll ViewMain/Viewport/Content/Rotary/Scroll View/Viewport/Content/R_1\"");
                g.TreeUntil("GoodGuideTJPanel(Clone)/SearchTipPanel", "SeachInfos \"农夫山泉");
                g.Do("click GoodGuideTJPanel(Clone)/SearchTipPanel/Image/OKButton");
                g.WaitFor("[panel] open GoodSearchReturnManager");
                // OK searches with the clipboard text and fills the search field with it.
                Assert.Contains("input=\"农夫山泉\"", g.Tree("\"JDGoodSearchPanel(Clone)/Top/InputField\""));
                g.TreeUntil(Results, "农夫山泉");
            }
        }

        [Fact]
        public void SearchOffersSuggestionsKeepsHistoryAndRefusesAnEmptyTerm()
        {
            using (GameSession g = Start())
            {
                g.Do("click Top/Search");
                g.WaitFor("[panel] open GoodSearchManager");
                g.Do("click \"JDGoodSearchPanel(Clone)/Top/SearchBtn\"");
                g.TreeUntil(Tips, "搜索商品不能为空");
                // An empty term only shows a tip and never opens the results panel.
                Assert.DoesNotContain("[panel] open GoodSearchReturnManager", g.Output);
                g.Do("type \"JDGoodSearchPanel(Clone)/Top/InputField\" 耳机");
                g.Do("click \"JDGoodSearchPanel(Clone)/Top/SearchBtn\"");
                g.WaitFor("[panel] open GoodSearchReturnManager");
                g.TreeUntil(Results, "FreeBuds");
                g.Do("click \"SearchReturnPanel(Clone)/Top/Back\"");
                g.Do("type \"JDGoodSearchPanel(Clone)/Top/InputField\" 牛");
                // Typing a partial term fills the suggestion list, from which ItemOf picks the
                // entry.
                string offered = g.TreeUntil("\"JDGoodSearchPanel(Clone)/LXCScroll View\"", "纯牛奶");
                g.Do("click " + ItemOf(offered, "SeachInputLXCItem", "纯牛奶"));
                g.WaitFor("[panel] open GoodSearchReturnManager");
                g.TreeUntil(Results, "伊利");
                g.Do("click \"SearchReturnPanel(Clone)/Top/Back\"");
                g.Do("click \"JDGoodSearchPanel(Clone)/Top/Back\"");
                g.Do("click Top/Search");
                string history = g.TreeUntil("JDGoodSearchPanel(Clone)/RecordPanel", "纯牛奶");
                At(history, "耳机");
                // History holds both terms and no blank entry.
                Assert.DoesNotContain("Text \"\"", history);
            }
        }

        [Fact]
        public void SearchResultsPageSortAndFilter()
        {
            using (GameSession g = Start())
            {
                Search(g, "京东");
                // A results page holds twelve items, and the item checked next is beyond it.
                string first = g.TreeUntil(Results, "GoodItem11");
                Assert.DoesNotContain("得力", first);
                g.Do("scroll \"SearchReturnPanel(Clone)/Scroll View\" -0.5");
                g.TreeUntil(Results, "得力");
                g.Do("type \"SearchReturnPanel(Clone)/Top/InputField\" 牛奶");
                g.Do("click \"SearchReturnPanel(Clone)/Top/SearchBtn\"");
                // The predicate waits until the old results are gone as well as the new ones being
                // present, since a new search replaces the list.
                string milk = g.TreeUntil(Results, t => t.Contains("特仑苏") && !t.Contains("农夫山泉"));
                Assert.True(At(milk, "伊利") < At(milk, "特仑苏"));
                g.Do("click \"SearchReturnPanel(Clone)/Title/Price\"");
                // The price sort brings a different item to GoodItem0.
                g.TreeUntil(Results + "/GoodItem0", "特仑苏");
                // The platform is switched before the search, so the next search runs against that
                // shop.
                g.Do("click \"SearchReturnPanel(Clone)/Top/Platform/TB\"");
                g.Do("type \"SearchReturnPanel(Clone)/Top/InputField\" 纸巾");
                g.Do("click \"SearchReturnPanel(Clone)/Top/SearchBtn\"");
                g.TreeUntil(Results, "婴儿湿纸巾");
                g.Do("click \"SearchReturnPanel(Clone)/TBTmallButton\"");
                // The Tmall button filters the list, dropping an item of the previous results.
                string tmall = g.TreeUntil(Results, t => !t.Contains("婴儿湿纸巾"));
                Assert.Contains("维达", tmall);
            }
        }

        [Fact]
        public void GoodsDetailShowsItsTextAndCopiesTheTitle()
        {
            using (GameSession g = Start())
            {
                Search(g, "牛奶");
                g.TreeUntil(Results, "特仑苏");
                OpenDetail(g, Results, "GoodItem0", "伊利");
                string detail = g.TreeUntil(Detail, "优质奶源");
                // The substring from IntroductionPanel on checks that the name also appears in the
                // introduction.
                Assert.Contains("特仑苏", detail.Substring(At(detail, "IntroductionPanel")));
                g.Do("click GoodDetail/Name");
                // Tapping the name copies the title, and the tip shows the clipboard holding it.
                Assert.Contains("clipboard \"伊利", g.TreeUntil(Tips, "复制标题成功"));
            }
        }

        [Fact]
        public void BuyingOpensTheShopsPromotionLinks()
        {
            using (GameSession g = Start(s => Me(s.Store).PddAuthorized = true))
            {
                OpenDetail(g, Hall, "GoodItem0", "农夫山泉");
                g.Do("click BottomImage/Buy");
                // The JD link carries the player's uid 10001 in its sub parameter, plus a
                // position.
                g.WaitFor("[open-url] https://u.jd.com/100007136953?sub=shsj10001&pos=3002678147");
                g.Do("click \"GoodsDetailsPanel(Clone)/TOPImage/Back\"");
                g.Do("click PDDTops");
                g.TreeUntil(Hall, "加厚垃圾袋");
                OpenDetail(g, Hall, "GoodItem0", "加厚垃圾袋");
                g.Do("click BottomImage/Buy");
                // The Pinduoduo link carries the goods id and uid 10001 as customParameters.
                g.WaitFor("[open-url] https://p.pinduoduo.com/w?goods_id=186543210012&pid=YOUR_PDD_PID&customParameters=10001");
            }
        }

        [Fact]
        public void SharingPutsTheLinkTextOnTheClipboardAndThePictureOnThePhone()
        {
            using (GameSession g = Start())
            {
                OpenDetail(g, Hall, "GoodItem0", "农夫山泉");
                g.Do("click BottomImage/Share");
                g.WaitFor("[panel] open JDGoodShareManager");
                // The shared text carries the JD link with a different pos than the buy link.
                g.TreeUntil("JDGoodSharePanel(Clone)/ShareTextBG", "【抢购地址】https://u.jd.com/100007136953?sub=shsj10001&pos=2338138551");
                g.Do("click \"JDGoodSharePanel(Clone)/Scroll View/Viewport/Content/ShareImgItem0\"");
                g.Do("click JDGoodSharePanel(Clone)/Bottom/WechatButton");
                // Only the picture goes to the phone; the text goes to the clipboard.
                g.WaitFor("[phone] share picture 1 ");
                Assert.Contains("clipboard \"农夫山泉", g.TreeUntil(Tips, "分享内容已复制到剪切板"));
            }
        }

        [Fact]
        public void TaobaoBuyingAsksForTheRelationFirst()
        {
            using (GameSession g = Start())
            {
                g.Do("click TBTops");
                g.TreeUntil(Hall, "懒人抹布");
                OpenDetail(g, Hall, "GoodItem0", "懒人抹布");
                g.Do("click BottomImage/Buy");
                g.TreeUntil(Tips, "淘宝授权成功");
                // The first Buy only binds the Taobao relation, stores RelationID, and opens no
                // link.
                Assert.Equal(2700010001L, g.State(s => Me(s).RelationID));
                Assert.DoesNotContain("[open-url] https://s.click.taobao.com", g.Output);
                g.Do("click BottomImage/Buy");
                // The second Buy opens the link with the stored relation as rid.
                g.WaitFor("[open-url] https://s.click.taobao.com/t?e=620345100008&pid=YOUR_TAOBAO_PID&rid=2700010001");
            }
        }

        [Fact]
        public void MyOrdersByShopAndStatus()
        {
            using (GameSession g = Start())
            {
                OpenOrderCenter(g);
                g.Do("click OtherPanel/MyOrders");
                g.WaitFor("[panel] open MyGoodsOrderManager");
                string all = g.TreeUntil(Orders, "苏泊尔");
                Assert.Contains("已结算", all);
                g.Do("click \"MyGuideOrderPanel(Clone)/SelectList/Paid\"");
                // The predicate waits for the filtered list to drop the unpaid order.
                string paid = g.TreeUntil(Orders, t => !t.Contains("苏泊尔"));
                Assert.Contains("卫龙", paid);
                Assert.DoesNotContain("已完成", paid);
                g.Do("click \"MyGuideOrderPanel(Clone)/TOPImage/Platform/PDD\"");
                // The Pinduoduo tab shows its orders with their subsidy amount.
                Assert.Contains("补贴金额：¥11.8", g.TreeUntil(Orders, "加厚垃圾袋"));
                g.Do("click \"MyGuideOrderPanel(Clone)/TOPImage/Platform/TB\"");
                g.TreeUntil(Orders, "良品铺子");
            }
        }

        [Fact]
        public void TribeMembersOrders()
        {
            using (GameSession g = Start())
            {
                OpenOrderCenter(g);
                g.Do("click OtherPanel/TribeJDOrder");
                g.WaitFor("[panel] open TribeGoodsOrderManager");
                string sons = g.TreeUntil("TribeGuideOrderPanel(Clone)", "贡献人:青丘白狐");
                Assert.Contains("贡献人:昆仑旅人", sons);
                g.Do("click TribSelectList/ZY");
                // The ZY filter drops one contributor and keeps another.
                Assert.DoesNotContain("青丘白狐", g.TreeUntil("TribeGuideOrderPanel(Clone)", "贡献人:小狐狸"));
            }
        }

        [Fact]
        public void TribeOrdersOfPinduoduoLoadTheirNextPageOnScroll()
        {
            // Ten Pinduoduo orders from uid 20001 are added before start, so the tribe list has
            // more than one page.
            using (GameSession g = Start(s => s.Store.ShopOrders.AddRange(Enumerable.Range(0, 10).Select(i => new ShopOrder { UID = 20001, Shop = "pdd", Goods = 186543210003, OrderID = "pdd" + i, Time = DateTime.Now }))))
            {
                OpenOrderCenter(g);
                g.Do("click OtherPanel/TribePDDOrder");
                g.WaitFor("[panel] open TribeGoodsOrderManager");
                g.TreeUntil("TribeGuideOrderPanel(Clone)", t => Regex.Matches(t, "贡献人:").Count == 10);
                g.Do("scroll \"TribeGuideOrderPanel(Clone)/Scroll View\" -0.5");
                // The first page shows 10 contributor lines, and scrolling adds the next page,
                // making 12.
                g.TreeUntil("TribeGuideOrderPanel(Clone)", t => Regex.Matches(t, "贡献人:").Count == 12);
            }
        }

        [Fact]
        public void GuideRulesOpen()
        {
            using (GameSession g = Start())
            {
                OpenOrderCenter(g);
                g.Do("click OtherPanel/SHHelp");
                g.WaitFor("[panel] open JDGuideRulesManager");
            }
        }

        [Fact]
        public void GuideEarningsSummaryAddsUpTheOrdersAsTheMePageDoes()
        {
            // One more order today: 农夫山泉 29.90 at 5% commission, half of it the player's.
            using (GameSession g = Start(s => s.Store.ShopOrders.Add(new ShopOrder { UID = 10001, Shop = "jd", Goods = 100007136953, OrderID = "230599999999", Time = DateTime.Now })))
            {
                g.Do("click MYButton");
                g.WaitFor("[panel] open PersonalCenter");
                // Without the added order the detail page shows 7.14 today and 50.50 in total; the
                // order adds 29.90 × 5% / 2 ≈ 0.75, giving 7.89 today and 51.25 in total.
                string me = g.TreeUntil("\"PersonaCenterlPanel(Clone)/Scroll View/Viewport/Content/ProfitPanel\"", "Earnings_Total \"51.25\"");
                Assert.Contains("Earnings_Today \"7.89\"", me);
                g.Do("click FirstEnter/Order");
                g.WaitFor("[panel] open GoodGruideOrderManager");
                string sums = g.TreeUntil("GoodsOrdersCenterPanel(Clone)/ProfitPanel", "Earnings_Sum \"51.25\"");
                Assert.Contains("SumSettlement \"17.45\"", sums);
                // Settled plus unsettled must equal the total: 17.45 + 33.80 = 51.25.
                Assert.Contains("UnsettledSum \"33.80\"", sums);
                Assert.Contains("Earnings_Today \"7.89\"", sums);
                // This month's figure is read off the me page and must match on the center page,
                // without fixing its value.
                Assert.Contains(Regex.Match(me, "Earnings_ThisMonth \"[\\d.]+\"").Value, sums);
            }
        }

        [Fact]
        public void EarningsDetailByPeriod()
        {
            using (GameSession g = Start())
            {
                OpenOrderCenter(g);
                g.Do("click ProfitPanel/Details");
                g.WaitFor("[panel] open JDGuideProfitDetailManger");
                string today = g.TreeUntil("JDGuideProfitDetailPanel(Clone)/DetailInfos/Infos", "EstimatedRevenue \"7.14\"");
                // Today's estimate of 7.14 comes from one ZY order.
                Assert.Contains("ZYOrderNums \"1\"", today);
                g.Do("click Title/All");
                string all = g.TreeUntil("JDGuideProfitDetailPanel(Clone)/DetailInfos", "EstimatedRevenue \"50.50\"");
                Assert.Contains("OrderNums \"21\"", all);
                // The All period sums 21 orders to 50.50, in the estimate and in ProfitSum alike.
                Assert.Matches("ProfitSum\\s+Text \"50.50\"", all);
                g.Do("click Platform/SHSJ");
                g.TreeUntil("JDGuideProfitDetailPanel(Clone)/SHDetailInfos/Infos", "AnimReward \"1.26\"");
                g.Do("click Title/All");
                // The SHSJ platform has its own panel, whose All period sums to 10.96.
                Assert.Matches("ProfitSum\\s+Text \"10.96\"", g.TreeUntil("JDGuideProfitDetailPanel(Clone)/SHDetailInfos", "EstimatedRevenue \"10.96\""));
            }
        }

        [Fact]
        public void SettlementRecordAddsUpTheSettledOrders()
        {
            using (GameSession g = Start())
            {
                OpenOrderCenter(g);
                g.Do("click ProfitPanel/Details");
                g.Do("click DetailInfos/ClearedLog");
                g.WaitFor("[panel] open JDClearedRecordManager");
                string logs = g.TreeUntil("JDCleareRecordPanel(Clone)", "CleareRecordItem0");
                Assert.Contains("月推广收益结算", logs);
                // Every "+amount元" line in the record is summed, and the total must equal the
                // settled sum of 17.45.
                decimal sum = Regex.Matches(logs, @"Money ""\+([\d.]+)元""").Sum(m => decimal.Parse(m.Groups[1].Value));
                Assert.Equal(17.45m, sum);
            }
        }

        [Fact]
        public void HomeBannerShopLinkOpensThePromotionLink()
        {
            // Banner 103 is a shop link, so tapping it opens the JD link at position 0.
            using (GameSession g = Start(s => OnlyBanner(s, 103)))
            {
                g.Do("click \"SHLiveMainPanel(Clone)/Scroll ViewMain/Viewport/Content/Rotary/Scroll View/Viewport/Content/R_1\"");
                g.WaitFor("[open-url] https://u.jd.com/100012043978?sub=shsj10001&pos=0");
            }
        }

        [Fact]
        public void HomeBannerPinduoduoGoodsLinkOpensItsPromotionLink()
        {
            // Banner 104 is a Pinduoduo goods link, and authorisation is seeded so the tap opens
            // the link rather than the authorisation panel.
            using (GameSession g = Start(s => { OnlyBanner(s, 104); Me(s.Store).PddAuthorized = true; }))
            {
                g.Do("click \"SHLiveMainPanel(Clone)/Scroll ViewMain/Viewport/Content/Rotary/Scroll View/Viewport/Content/R_1\"");
                g.WaitFor("[open-url] https://p.pinduoduo.com/w?goods_id=186543210001");
            }
        }
    }
}
