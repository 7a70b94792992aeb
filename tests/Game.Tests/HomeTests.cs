// The home screen, navigation and "me" page, notices, mail and chat, profile, settings and bindings,
// from the start with the stand-in server.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Every test here starts its own GameSession inside a using block, so each gets a fresh
        /// server, data folder and game process, and disposes them at the end. Main is the new home
        /// hall's root object, used as the start of most tree paths below.
        /// </summary>
        const string Main = "SHLiveMainPanel(Clone)";

        /// <summary>Logs in with WeChat: a new player with no phone.</summary>
        static void WechatLogin(GameSession g)
        {
            // WaitFor moves the session's cursor past the matched line, so every later wait only
            // looks at output printed after the login panel opened.
            g.WaitFor("[panel] open Login");
            // The toggle is clicked before the WeChat button, in the same order LoginByPhone
            // clicks it before its own login.
            g.Do("toggle LoginPanel(Clone)/Toggle");
            g.Do("click LoginPanel(Clone)/WechatBtn");
            g.WaitFor("[scene] HomeScene");
            // Unlike LoginByPhone, this waits only for the hall panel to open and not for the
            // notice text, so the hall may still be loading when the caller continues.
            g.WaitFor("[panel] open SHLiveMainManager");
        }

        static void MeSettings(GameSession g)
        {
            // Do waits only for the console's echo of the command, not for what it does. Each
            // click is therefore followed by a WaitFor on the panel it opens, so the next click
            // finds its target.
            g.Do("click " + Main + "/MenuControlObject/MenuBottomObject/MYButton");
            g.WaitFor("[panel] open PersonalCenter");
            g.Do("click OtherPanel/Set");
            g.WaitFor("[panel] open PlayerInfoPanel");
        }

        /// <summary>The last SMS code the server sent to a phone.</summary>
        static string SmsCode(GameSession g, string phone) => g.WaitFor("[sms] " + phone + ": ").Split(": ").Last();

        /// <summary>
        /// The hall loads its pieces one request after another, so each piece is polled with
        /// TreeUntil. That re-reads the tree every 200 ms and fails after 20 s with the last tree
        /// it saw.
        /// </summary>
        [Fact]
        public void HomeHallLoadsTilesBannerAndNotice()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                // Passes once the first banner entry R_1 shows a 1x1 texture.
                g.TreeUntil(Main, "R_1 texture=1x1");
                g.TreeUntil(Main, "jiukuaijiu (button) image=");
                // TreeUntil returns the tree that passed, so the tile's label is checked in the
                // same snapshot in which its texture appeared.
                Assert.Contains("Text \"补贴专区\"", g.TreeUntil(Main, "shliveseItem18 texture=1x1"));
                // Output joins every line from both the game and the server, so this fails if an
                // exception line was printed anywhere during the run.
                Assert.DoesNotContain("[exception]", g.Output);
            }
        }

        [Fact]
        public void HomeHallLoadsItsTilesWithNoBanner()
        {
            // beforeStart runs after the hosts file is written and before the game process starts,
            // so changes to the server's Store are in place before the game's first request.
            using (GameSession g = new GameSession(beforeStart: s =>
            {
                JsonArray ui = s.Store.HomeData["UI"].AsArray();
                // ToList copies the matching entries first, so removing them does not change the
                // JsonArray while Where is still enumerating it.
                foreach (JsonNode e in ui.Where(e => (string)e["List"] == "Shopping").ToList()) ui.Remove(e);
            }))
            {
                g.LoginByPhone();
                // Removing every Shopping entry leaves no banner. The test passes if the tiles
                // still load, with the last tile's texture standing for all of them.
                g.TreeUntil(Main, "shliveseItem18 texture=1x1");
            }
        }

        [Fact]
        public void OldHomeLoadsOnIPhoneBelow62WithItsMePage()
        {
            // The game process is started with --platform IPhonePlayer. The server's
            // AppBunldCodeiOS config is set to 61, the case the test name calls below 62.
            using (GameSession g = new GameSession("IPhonePlayer", s => s.Store.Config["AppBunldCodeiOS"] = 61))
            {
                // On this platform the login panel is IOSLogin, with no LoginButton to click
                // first, so the fields are typed straight away instead of going through
                // LoginByPhone.
                g.WaitFor("[panel] open IOSLogin");
                g.Do("type AcountInputField 13800000001");
                g.Do("type PassWordInputField 123456");
                g.Do("toggle IOSLoginPanel(Clone)/Toggle");
                g.Do("click PasswordLogin/LoginButton");
                g.WaitFor("[panel] open Home");
                // The returned tree is checked for a second tile label, read from the same
                // snapshot in which the first appeared.
                string tree = g.TreeUntil("HomePanel(Clone)", "新人手册");
                Assert.Contains("Text \"知识问答\"", tree);
                g.Do("click HomePanel(Clone)/MenuControlObject/MenuBottomObject/MYButton");
                g.WaitFor("[panel] open Personal");
                // Earnings are compared as the printed text, so the value must show exactly two
                // decimals, as in 0.35.
                tree = g.TreeUntil("PersonalPanel(Clone)", "Earnings_Yesday \"0.35\"");
                Assert.Contains("Earnings_Point \"3\"", tree);
            }
        }

        [Fact]
        public void TileAndBannerOpenTheirFeatures()
        {
            // One banner, so it stays still and a tap opens that entry.
            using (GameSession g = new GameSession(beforeStart: s =>
            {
                JsonArray ui = s.Store.HomeData["UI"].AsArray();
                // This keeps the one Shopping entry with ID 101 and every non-Shopping entry. The
                // (int) cast is only reached for Shopping entries, because of the &&
                // short-circuit.
                foreach (JsonNode e in ui.Where(e => (string)e["List"] == "Shopping" && (int)e["ID"] != 101).ToList()) ui.Remove(e);
            }))
            {
                g.LoginByPhone();
                g.Do("click shliveseItem10");
                g.WaitFor("[panel] open Notice");
                // The notice panel is closed first, and only then is the banner clicked.
                g.Do("click NoticePanel(Clone)/TOPImage/Back");
                // The path segment with a space is quoted, as in the other tree paths that contain
                // spaces.
                g.Do("click Rotary/\"Scroll View\"/Viewport/Content/R_1");
                g.WaitFor("[panel] open MyGoodsOrderManager");
            }
        }

        [Fact]
        public void FirstLoginWelcomeGuideIsStoredOnce()
        {
            // The seeded account with uid 10001 is the one every State check in these tests reads
            // after the default phone login. Setting IsNew before start makes the login a first
            // one.
            using (GameSession g = new GameSession(beforeStart: s => s.Store.ByUid(10001).IsNew = true))
            {
                g.LoginByPhone();
                // The tree is read once, with no polling, right after LoginByPhone has waited for
                // the notice text.
                Assert.Contains("Welcome", g.Tree(Main + "/MenuControlObject/NewPanel"));
                g.Do("click NewPanel/Welcome/Button");
                // Passes once the tree of NewPanel reports no active object, meaning the guide was
                // closed.
                Assert.Contains("! no active object", g.TreeUntil(Main + "/MenuControlObject/NewPanel", "! no active object"));
                // State runs the check under the server's Game.Lock, so the read does not overlap
                // the server changing the same Store.
                Assert.True(g.State(s => s.ByUid(10001).Home.FirstActions.Contains("login")));
            }
        }

        [Fact]
        public void ActivityPopUpShowsAndOpensItsFeature()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                // Waits for any texture under the pop-up, then requires it to be a button with a
                // 1x1 texture.
                Assert.Contains("TanChuang (button) texture=1x1", g.TreeUntil("ActivityTanChuangPanel", "texture"));
                g.Do("click ActivityTanChuangPanel/TanChuang");
                g.WaitFor("[panel] open FreeGoodsActivity");
            }
        }

        [Fact]
        public void ClipboardIsOfferedAsSearchOnTheSameHour()
        {
            using (GameSession g = new GameSession(beforeStart: s =>
            {
                // The time is taken at setup, and the key holds year, month, day and hour with no
                // padding. For example, month 3, day 5, hour 14 ends in ".3.5.14". If the hour
                // rolls over before the game reads the key, the stored value no longer matches the
                // current hour.
                DateTime n = DateTime.Now;
                // The player has seen this hour's activity pop-up already.
                File.WriteAllText(Path.Combine(s.DataDir, "playerprefs.json"), "{\"huodongtanchuang10001\":\"" + n.Year + "." + n.Month + "." + n.Day + "." + n.Hour + "\"}");
            }))
            {
                // The copy is issued before login, so the clipboard already holds the text when
                // the hall loads.
                g.Do("copy 无线蓝牙耳机");
                g.LoginByPhone();
                Assert.Contains("SeachInfos \"无线蓝牙耳机", g.TreeUntil("SearchTipPanel", "SeachInfos"));
                g.Do("click SearchTipPanel/Image/OKButton");
                g.WaitFor("[panel] open GoodSearchManager");
                // the offered text is searched straight away
                g.WaitFor("[panel] open GoodSearchReturnManager");
                // After the search, the hall's tree no longer has a clipboard entry.
                Assert.DoesNotContain("clipboard ", g.Tree(Main));
                Assert.Contains("input=\"无线蓝牙耳机\"", g.Tree("\"JDGoodSearchPanel(Clone)/Top/InputField\""));
                // This waits for a result whose text contains the searched product, in the results
                // list under the quoted path with a space.
                g.TreeUntil("\"SearchReturnPanel(Clone)/Scroll View/Viewport/Content\"", "FreeBuds");
            }
        }

        [Fact]
        public void BroadcastScrollsOnTheHallMarquee()
        {
            // The server's broadcast interval is set to one second, so a broadcast is reached
            // within the polling time.
            using (GameSession g = new GameSession(beforeStart: s => s.Store.HomeData["Broadcasts"]["EverySeconds"] = 1))
            {
                g.LoginByPhone();
                g.TreeUntil("NoticePanel/BGImage", "bg");
                // Matches accepts either broadcast text, because which one is on the marquee
                // depends on when the tree is read.
                Assert.Matches("Text \"(恭喜|森林能量)", g.Tree("NoticePanel/BGImage/bg"));
            }
        }

        [Fact]
        public void UnreadMailLightsTheDotUntilRead()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                // Waits for the unread dot (Tips) under the message button before the mailbox is
                // opened.
                g.TreeUntil(Main + "/Top/MessageButton", "Tips");
                g.Do("click Top/MessageButton");
                g.WaitFor("[panel] open Message");
                // Waiting for MailItem1 means at least two mails are listed before the first one
                // is opened.
                g.TreeUntil("MessagePanel(Clone)", "MailItem1");
                g.Do("click MailItem0");
                g.Do("click ShowMailObj/TOPImage/Back");
                g.Do("click MessagePanel(Clone)/TOPImage/Back");
                // The poll for MessageButton passes as soon as the button is in the tree. The
                // assertion then requires that its Tips dot is gone.
                Assert.DoesNotContain("Tips", g.TreeUntil(Main + "/Top/MessageButton", "MessageButton"));
            }
        }

        [Fact]
        public void MePageShowsEarningsGradeAndBanner()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click " + Main + "/MenuControlObject/MenuBottomObject/MYButton");
                g.WaitFor("[panel] open PersonalCenter");
                // Two separate polls, because the banner texture and the balance text can arrive
                // at different times. The second tree is used for the grade check.
                g.TreeUntil("PersonaCenterlPanel(Clone)", "R_1 texture=1x1");
                string tree = g.TreeUntil("PersonaCenterlPanel(Clone)", "Balance \"12.50\"");
                Assert.Contains("GradeInfo \"驯兽师\"", tree);
            }
        }

        [Fact]
        public void HelpGuideFaqAndHelpVideos()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click shliveseItem13");
                g.WaitFor("[panel] open TalveTroHelper");
                g.TreeUntil("TalveTroHelperPanel(Clone)", "如何捕捉神兽");
                g.Do("click SHHelpItem(Clone)");
                // The game prints a video line with the URL of the help item that was clicked.
                g.WaitFor("[video] play https://assets.example/help/catch.mp4");
                g.Do("click PlayerVideoBox/BackBtn");
                g.Do("click TalveTroHelperPanel(Clone)/TOPImage/Back");
                g.Do("click " + Main + "/MenuControlObject/MenuBottomObject/MYButton");
                g.Do("click OtherPanel/NewGruide");
                g.WaitFor("[panel] open NewGuideManager");
                g.Do("click NewGuide(Clone)/BackButton");
                g.Do("click OtherPanel/Commonproblem");
                g.WaitFor("[panel] open CommonProblemManager");
                g.Do("click Order/1");
                // The answer is read once, right after the click on the first Order question.
                Assert.Contains("为什么下单后没有显示", g.Tree("AnserPanel"));
            }
        }

        [Fact]
        public void ReadNotices()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click NoticePanel/BGImage");
                g.WaitFor("[panel] open Notice");
                g.TreeUntil("NoticePanel(Clone)", "年末活动预告");
                g.Do("click NoticeItem0");
                // The notice body is read once after the first notice item is clicked.
                Assert.Contains("每日签到可领取食物与水晶", g.Tree("ContentPanel"));
            }
        }

        [Fact]
        public void ReadMailMarksItReadAndGivesItsGoods()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click shliveseItem11");
                g.WaitFor("[panel] open Message");
                // Checks that the mail is marked unread before it is opened, in the same tree that
                // first showed its title.
                Assert.Contains("ReadText \"未读\"", g.TreeUntil("MailItem0", "签到奖励补发"));
                g.Do("click MailItem0");
                g.Do("click ShowMailObj/TOPImage/Back");
                // A tip panel opens after the mail is closed.
                g.WaitFor("[panel] open Tips");
                Assert.Contains("ReadText \"已读\"", g.TreeUntil("MailItem0", "已读"));
                // Checks the server's state: the mail with ID 2 is no longer unread, and goods
                // 2001001 now number 5.
                Assert.False(g.State(s => s.ByUid(10001).Home.Mails.Find(m => m.ID == 2).Unread));
                Assert.Equal(5, g.State(s => s.ByUid(10001).Goods.Find(x => x.GoodsID == 2001001).Amount));
            }
        }

        [Fact]
        public void ChatWithCustomerServiceSendsOnlyNonEmptyText()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click shliveseItem12");
                g.WaitFor("[panel] open FeedBack");
                g.TreeUntil("FeedBackPanel(Clone)", "请问有什么可以帮您");
                // Types whitespace only, quoted so the spaces are kept. The send after it is the
                // empty case, and the final check shows that only the real message reached the
                // server's chat list.
                g.Do("type InputPanel/MessegeInputField \"   \"");
                g.Do("click InputPanel/SendButton");
                g.Do("type InputPanel/MessegeInputField 我的订单没有到账");
                g.Do("click InputPanel/SendButton");
                g.TreeUntil("FeedBackPanel(Clone)", "我的订单没有到账");
                Assert.Equal(new[] { "我的订单没有到账" }, g.State(s => s.ByUid(10001).Home.Chats.Select(c => c.Content).ToArray()));
                // Passes only if no ShowTips panel opened at any point in the run, including after
                // the whitespace send.
                Assert.DoesNotContain("[panel] open ShowTips", g.Output);
            }
        }

        [Fact]
        public void ProfileShowsTheAccount()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                MeSettings(g);
                // Read once. MeSettings has already waited for the panel to open.
                string tree = g.Tree("PlayerInfoPanel(Clone)");
                Assert.Contains("nickname \"测试玩家\"", tree);
                Assert.Contains("num \"13800000001\"", tree);
                // The second num row shows 未设置 for the field the account has not set.
                Assert.Contains("num \"未设置\"", tree);
            }
        }

        [Fact]
        public void BindPhoneWithSmsCodeAndGetTheBindingMail()
        {
            using (GameSession g = new GameSession())
            {
                // WeChat login gives a player with no phone, so binding starts from nothing.
                WechatLogin(g);
                MeSettings(g);
                g.Do("click IphoneNum");
                g.WaitFor("[panel] open Binding");
                // A seven-digit number is sent first, and the test waits for a tip. The full
                // eleven-digit number is typed after that.
                g.Do("type bg/PhoneNumInputField 1390000");
                g.Do("click bg/SendButton");
                g.WaitFor("[panel] open Tips");
                g.Do("type bg/PhoneNumInputField 13900000002");
                g.Do("click bg/SendButton");
                // SmsCode waits for the server's "[sms] phone: " line, which goes into the same
                // output list as the game's lines. It takes the text after the last ": ".
                g.Do("type bg/CodeInputField " + SmsCode(g, "13900000002"));
                g.Do("click bg/BindingButton");
                g.WaitFor("[panel] close Binding");
                Assert.Contains("num \"13900000002\"", g.Tree("PlayerInfoPanel(Clone)"));
                // Reads the last account in the server's list, the one the test expects the WeChat
                // login to have added.
                Assert.Equal("13900000002", g.State(s => s.Accounts.Last().PhoneNumber));
                // The binding mail lights the unread dot on the hall's message button.
                g.TreeUntil(Main + "/Top/MessageButton", "Tips");
            }
        }

        [Fact]
        public void ChangePasswordFromSettingsAfterAnAutoLogin()
        {
            // a later run: the saved session logs in by itself, so the login panel never opens
            using (GameSession g = new GameSession(beforeStart: s =>
            {
                // The server maps "saved-key" to account 10001, and the prefs file in the data
                // folder carries the same key. Both are written before the game process starts.
                s.Store.SessionKeys["saved-key"] = s.Store.ByUid(10001);
                File.WriteAllText(Path.Combine(s.DataDir, "playerprefs.json"), "{\"SessionKey\":\"saved-key\",\"loginway\":\"iphone\"}");
            }))
            {
                // No login steps here: the session logs in by itself, so the test waits for the
                // hall directly.
                g.WaitFor("[panel] open SHLiveMainManager");
                MeSettings(g);
                g.Do("click PlayerInfoPanel(Clone)/Password");
                g.WaitFor("[panel] open ForgetPwd");
                // The phone field is filled in already with the account's number.
                Assert.Contains("input=\"13800000001\"", g.Tree("IphoneInputField"));
                g.Do("click CodeButton");
                // The code is read before the tip is confirmed. WaitFor has already moved the
                // cursor past the SMS line, so the later waits start after it.
                string code = SmsCode(g, "13800000001");
                g.TreeUntil("CommonTipsPanel(Clone)", "验证码已发送");
                g.Do("click CommonTipsPanel(Clone)/ConfirmButton");
                g.Do("type PwdInputField 654321");
                g.Do("type CodeInputField " + code);
                g.Do("click CustomButton");
                g.WaitFor("[panel] close ForgetPwd");
                g.TreeUntil("CommonTipsPanel(Clone)", "密码修改成功");
                // The new password is checked in the server's Store, not only on screen.
                Assert.Equal("654321", g.State(s => s.ByUid(10001).Password));
            }
        }

        [Fact]
        public void SetWechatAccountOfSixOrMoreCharacters()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                MeSettings(g);
                g.Do("click PlayerInfoPanel(Clone)/Wechat");
                g.WaitFor("[panel] open SetWechatManager");
                g.Do("type SetWechat(Clone)/InputField abc");
                g.Do("click SetWechat(Clone)/BindingButton");
                g.WaitFor("[panel] open Tips");
                // A three-character entry is refused: a tip opens and the server keeps an empty
                // Wechat.
                Assert.Equal("", g.State(s => s.ByUid(10001).Wechat));
                g.Do("type SetWechat(Clone)/InputField wx_player01");
                g.Do("click SetWechat(Clone)/BindingButton");
                g.WaitFor("[panel] open ShowTips");
                Assert.Equal("wx_player01", g.State(s => s.ByUid(10001).Wechat));
                Assert.Contains("num \"wx_player01\"", g.Tree("PlayerInfoPanel(Clone)/Wechat"));
            }
        }

        [Fact]
        public void GradeAndPointsLog()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                g.Do("click " + Main + "/MenuControlObject/MenuBottomObject/MYButton");
                g.Do("click GradeInfo/Button");
                g.WaitFor("[panel] open GradeInterestManager");
                // Waits for the points text 620/2000 under the first grade row.
                string tree = g.TreeUntil("grade_1", "620/2000");
                Assert.Contains("CuttentLevel (button) \"驯兽师\"", tree);
                Assert.Contains("Integral \"620/2000\"", tree);
                g.Do("click grade_1/CuttentLevel");
                g.WaitFor("[panel] open IntegralRecordManger");
                tree = g.TreeUntil("IntegralRecordPanel(Clone)", "首次购物奖励");
                // The log lists the first-purchase reward as +120.
                Assert.Contains("Num \"+120\"", tree);
            }
        }

        [Fact]
        public void AccountSecurityAuthorisesTaobao()
        {
            using (GameSession g = new GameSession())
            {
                g.LoginByPhone();
                MeSettings(g);
                g.Do("click PlayerInfoPanel(Clone)/AccountAQ");
                g.WaitFor("[panel] open AccountAQManager");
                g.Do("click AccountAQPanel(Clone)/TaoBao/AuthButton");
                g.TreeUntil("ShowTipsPanel(Clone)", "淘宝授权成功");
                // The Taobao authorisation sets the account's RelationID on the server.
                Assert.Equal(2700010001L, g.State(s => s.ByUid(10001).RelationID));
            }
        }
    }
}
