// The start and login jobs, from the start with the stand-in server.
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using StandIn;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        const string Seeded = "13800000001";

        [Fact]
        public void BootFetchesConfigAndShowsLoginScreen()
        {
            using (GameSession game = new GameSession())
            {
                game.WaitFor("[scene] LoginScene");
                game.WaitFor("[panel] open Login");
                Assert.Contains("PasswordLogin", game.Tree("LoginPanel(Clone)"));
            }
        }

        [Fact]
        public void LaterRunShowsSplashAdThenLoginScreen()
        {
            // No beforeLater step is given, so the second run uses the store as it was. The first
            // run only has to get as far as the login panel so that the install's data folder
            // holds a completed first start before the splash ad is expected.
            TwoRuns(first => first.WaitFor("[panel] open Login"), null, later =>
            {
                later.WaitFor("[ad] splash");
                later.WaitFor("[scene] LoginScene");
                later.WaitFor("[panel] open Login");
            });
        }

        [Fact]
        public void LaterRunLogsInWithSavedSessionKey()
        {
            string key = null;
            TwoRuns(first =>
            {
                first.LoginByPhone();
                key = first.State(s => s.SessionKeys.First(k => k.Value.UID == 10001).Key);
            },
            // the game server still knows the key it gave out
            later => later.Store.SessionKeys[key] = later.Store.ByUid(10001),
            later => later.WaitFor("[scene] HomeScene"));
        }

        [Fact]
        public void LosingTheServerReturnsToLoginScreen()
        {
            using (GameSession game = new GameSession())
            {
                game.LoginByPhone();
                Account me = game.State(s => s.ByUid(10001));
                // Waits up to 6000 for the client's first HeartBeat, so the session is already
                // live when the server side closes it below.
                game.Until(s => me.DoneToday("HeartBeat") > 0, 6000);
                // Closes every server session of this account, so the client sees a dropped
                // connection rather than a logout.
                foreach (Session s in game.Server.Game.SessionsOf(me)) s.Close();
                game.TreeUntil("CommonTipsPanel(Clone)", "服务器断开连接");
                game.Do("click CommonTipsPanel(Clone)/ConfirmButton");
                game.WaitFor("[scene] LoginScene");
                game.WaitFor("[panel] open Login");
            }
        }

        [Fact]
        public void AnotherDevicesLoginReturnsToLoginScreen()
        {
            using (GameSession game = new GameSession())
            using (ClientWebSocket other = new ClientWebSocket())
            {
                game.LoginByPhone();
                // Mints a second key for the same account so that a separate connection can log in
                // as that player.
                string key = game.State(s => s.NewSessionKey(s.ByUid(10001)));
                other.ConnectAsync(new Uri("ws://127.0.0.1:" + game.Server.Port + "/"), CancellationToken.None).Wait();
                // The login message is built by hand and the key is inserted without escaping, so
                // it relies on the key holding no quote characters.
                byte[] login = Encoding.UTF8.GetBytes("{\"MessageName\":\"Login\",\"SessionKey\":\"" + key + "\"}");
                other.SendAsync(new ArraySegment<byte>(login), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                game.WaitFor("[scene] LoginScene");
                game.WaitFor("[panel] open Login");
            }
        }

        [Fact]
        public void NewerBuildOnServerPromptsUpdateToChannelStore()
        {
            using (GameSession game = new GameSession(beforeStart: g =>
            {
                // Both config values are set in beforeStart so that they are already present when
                // the client fetches config at boot. The build code and update type together are
                // what should bring up the update panel.
                g.Store.Config["AppBunldCodeAndroid"] = 63;
                g.Store.Config["AppUpdateTypeAndroid"] = "强更新";
            }))
            {
                game.WaitFor("[panel] open UpdateVersion");
                game.Do("click UpdateVersionPanel(Clone)/BG/OKButton");
                // Confirming the update should open the channel store's URL, which the client
                // reports as an open-url line.
                game.WaitFor("[open-url] https://h5coml.vivo.com.cn/");
            }
        }

        [Fact]
        public void PhoneLoginReachesHomeHall()
        {
            using (GameSession game = new GameSession())
            {
                game.LoginByPhone();
            }
        }

        [Fact]
        public void PhoneLoginRefusals()
        {
            using (GameSession game = new GameSession())
            {
                game.WaitFor("[panel] open Login");
                // Step one: the privacy toggle is still off here, so the login button only brings
                // up the agreement tip.
                game.Do("click LoginPanel(Clone)/LoginButton");
                game.ConfirmTip("请先阅读并同意用户隐私协议");
                game.Do("toggle LoginPanel(Clone)/Toggle");
                game.Do("click LoginPanel(Clone)/LoginButton");
                // Step two: both fields are empty, so the empty-field tip is expected.
                game.Do("click PasswordLogin/LoginButton");
                game.ConfirmTip("手机号或密码不能为空");
                // Step three: a known phone with a wrong password, so the refusal comes from the
                // server rather than from the client's own checks.
                game.Do("type AcountInputField " + Seeded);
                game.Do("type PassWordInputField 000000");
                game.Do("click PasswordLogin/LoginButton");
                game.TreeUntil("ShowTipsPanel(Clone)", "账号或密码错误");

                // the server goes away: the connection drops and nothing answers any more
                foreach (Session s in game.Server.Game.SessionsOf(null)) s.Close();
                // The server is stopped after its sessions are closed, so the client's next login
                // attempt finds nothing listening and gets the cannot-connect tip instead of a
                // reply.
                game.Server.Stop();
                game.ConfirmTip("服务器断开连接");
                game.WaitFor("[panel] open Login");
                game.Do("toggle LoginPanel(Clone)/Toggle");
                game.Do("click LoginPanel(Clone)/LoginButton");
                game.Do("click PasswordLogin/LoginButton");
                game.ConfirmTip("无法连接服务器");
                // Checks the whole run's output, so a home scene reached at any point during the
                // refusals fails the test.
                Assert.DoesNotContain("[scene] HomeScene", game.Output);
            }
        }

        [Fact]
        public void WechatLoginMakesAccountAndIsRememberedForTheNextRun()
        {
            string key = null;
            TwoRuns(first =>
            {
                first.WaitFor("[panel] open Login");
                first.Do("toggle LoginPanel(Clone)/Toggle");
                first.Do("click LoginPanel(Clone)/WechatBtn");
                first.WaitFor("[scene] HomeScene");
                // Picks the key of the account that the WeChat login created, found by the prefix
                // of its open id.
                key = first.State(s => s.SessionKeys.First(k => k.Value.WechatOpenId.StartsWith("wechat-")).Key);
            },
            // the game server still knows the key it gave out
            later => later.Store.SessionKeys[key] = later.Store.ByUid(10001),
            later =>
            {
                later.WaitFor("[umeng] login_wechat");
                later.WaitFor("[scene] HomeScene");
            });
        }

        [Fact]
        public void RegisterByPhoneThenLogIn()
        {
            const string phone = "13900000002";
            using (GameSession game = new GameSession())
            {
                // SmsCode leaves the forgotten-password panel open, and its back button returns to
                // the login panel before registering.
                string code = SmsCode(game, phone);
                game.Do("click ForgetPwdPanel(Clone)/BackButton");
                game.Do("click LoginPanel(Clone)/RegisterText");
                game.WaitFor("[panel] open Register");
                // Ten digits, one short of a full number, to get the phone-format refusal.
                game.Do("type PhoneNumInputField 1390000000");
                game.Do("click RegistButton");
                game.ConfirmTip("请输入正确的手机号");
                game.Do("type PhoneNumInputField " + phone);
                game.Do("type PasswordInputField abc123");
                // The repeat field differs by one character, to get the mismatch refusal.
                game.Do("type RePwdInputField abc124");
                game.Do("click RegistButton");
                game.ConfirmTip("两次输入的密码不一样");
                game.Do("type RePwdInputField abc123");
                // A code that does not match the texted one, to get the wrong-code refusal.
                game.Do("type RegistPanel(Clone)/CodeInputField 123");
                game.Do("click RegistButton");
                game.ConfirmTip("请输入正确的验证码");
                game.Do("type RegistPanel(Clone)/CodeInputField " + code);
                game.Do("click RegistButton");
                game.ConfirmTip("注册成功");
                // Registration is checked in the store itself, not only through the tip.
                Assert.Equal("abc123", game.State(s => s.ByPhone(phone).Password));
                game.Do("click PasswordLogin/LoginButton");
                game.WaitFor("[scene] HomeScene");
            }
        }

        [Fact]
        public void ResetForgottenPasswordBySmsCode()
        {
            using (GameSession game = new GameSession())
            {
                string code = SmsCode(game, Seeded);
                game.Do("type PwdInputField 654321");
                game.Do("type ForgetPwdPanel(Clone)/CodeInputField " + code);
                game.Do("click CustomButton");
                game.ConfirmTip("密码修改成功");
                Assert.Equal("654321", game.State(s => s.ByPhone(Seeded).Password));
                game.Do("click PasswordLogin/LoginButton");
                game.WaitFor("[scene] HomeScene");
            }
        }

        [Fact]
        public void ReadPrivacyAndUserAgreements()
        {
            using (GameSession game = new GameSession())
            {
                game.WaitFor("[panel] open Login");
                game.Do("click Toggle/yinsixieyi");
                game.TreeUntil("PrivacyPanel(Clone)/TOPImage", "隐私协议");
                game.Do("click PrivacyPanel(Clone)/TOPImage/Back");
                game.WaitFor("[panel] close PrivacyProtocol");
                game.Do("click Toggle/fuwuxieyi");
                game.TreeUntil("PrivacyPanel(Clone)/TOPImage", "用户协议");
            }
        }

        [Fact]
        public void LogOutFromSettings()
        {
            using (GameSession game = new GameSession())
            {
                game.LoginByPhone();
                game.Do("click MenuBottomObject/MYButton");
                game.WaitFor("[panel] open PersonalCenter");
                game.Do("click Set");
                game.WaitFor("[panel] open PlayerInfoPanel");
                game.Do("click PlayerInfoPanel(Clone)/OutButton");
                game.WaitFor("[scene] LoginScene");
                game.WaitFor("[panel] open Login");
                Account me = game.State(s => s.ByUid(10001));
                // Logout should also end the account's sessions on the server. The test polls for
                // up to 6000 until none are left.
                game.Until(s => game.Server.Game.SessionsOf(me).Count == 0, 6000);
            }
        }

        /// <summary>Two starts of the same install (one data folder).</summary>
        static void TwoRuns(Action<GameSession> first, Action<GameSession> beforeLater, Action<GameSession> later)
        {
            // The GUID in "N" form gives each test its own folder under the temp path, so parallel
            // or repeated runs never share saved state.
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The first session is disposed before the second starts, so the two runs never
                // share the data folder at the same time.
                using (GameSession game = new GameSession(dataDir: data)) first(game);
                // beforeLater is passed only to the second run, so the store can be changed
                // between the two starts.
                using (GameSession game = new GameSession(beforeStart: beforeLater, dataDir: data)) later(game);
            }
            finally
            {
                // The finally block deletes the folder recursively even when either run fails.
                Directory.Delete(data, true);
            }
        }

        /// <summary>Asks for a code with the forgotten-password panel's send button; the code the server texted.</summary>
        static string SmsCode(GameSession game, string phone)
        {
            game.WaitFor("[panel] open Login");
            game.Do("toggle LoginPanel(Clone)/Toggle");
            game.Do("click LoginPanel(Clone)/LoginButton");
            game.Do("click PasswordLogin/ForgetPwdButton");
            game.WaitFor("[panel] open ForgetPwd");
            game.Do("type IphoneInputField " + phone);
            game.Do("click CodeButton");
            game.WaitFor("[sms] " + phone);
            game.ConfirmTip("验证码已发送");
            return game.State(s => s.SmsCodes[phone]);
        }
    }
}
