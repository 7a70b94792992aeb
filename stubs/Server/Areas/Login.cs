// The stand-in server's start and account messages: config, session keys, login, the session info, registration, SMS codes, password reset, account deletion.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Areas
{
    public static class Login
    {
        static readonly Random random = new Random();

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;

            g.On("HeartBeat", (s, req) => Reply.Ok());
            g.On("GetConfig", (s, req) =>
            {
                JsonObject reply = store.Config.DeepClone().AsObject();
                reply["Result"] = true;
                return reply;
            });
            g.On("GetDogsConfig", (s, req) => new JsonObject { ["Configs"] = store.DogsConfig.DeepClone() });
            g.On("GetGoodsConfig", (s, req) => new JsonObject { ["Configs"] = store.GoodsConfig.DeepClone() });
            g.On("GetDebrisConfig", (s, req) => new JsonObject { ["Configs"] = store.DebrisConfig.DeepClone() });

            g.On("RequestSessionKey", (s, req) =>
            {
                string code = Reply.Str(req, "PonyMaCode");
                Account a;
                if (!string.IsNullOrEmpty(code))
                {
                    // The WeChat sign-in code the phone's side gives; the server exchanges it for the player's WeChat id.
                    if (!code.StartsWith("wechat-")) return Reply.Fail("微信授权失败");
                    // WeChat sign-in gives a one-time code that a server exchanges with WeChat for
                    // the user's id. This stub makes no such exchange: it only checks the
                    // "wechat-" prefix and stores the code itself as the account's WeChat id.
                    a = store.Accounts.Find(x => x.WechatOpenId == code && !x.Deleted);
                    if (a == null)
                    {
                        a = store.NewAccount(null);
                        a.WechatOpenId = code;
                        Account inviter = store.ByRefCode(Reply.Str(req, "PromotionCode"));
                        if (inviter != null) a.RefUID = inviter.UID;
                    }
                }
                else
                {
                    a = store.ByPhone(Reply.Str(req, "Phone"));
                    if (a == null || a.Deleted) return Reply.Fail("账号尚未注册");
                    if (a.Password != Reply.Str(req, "Password")) return Reply.Fail("账号或密码错误");
                }
                return new JsonObject { ["SessionKey"] = store.NewSessionKey(a) };
            });

            g.On("Login", (s, req) =>
            {
                if (!store.SessionKeys.TryGetValue(Reply.Str(req, "SessionKey") ?? "", out Account a)) return Reply.Fail("登录已失效，请重新登录");
                if (a.Deleted) return Reply.Fail("您的账号已被删除");
                foreach (Session other in g.SessionsOf(a).Where(o => o != s))
                {
                    other.Send("OtherDeviceLoginPush", Reply.Ok("您的账号已在其他设备登录"));
                    other.Account = null;
                }
                s.Account = a;
                return Reply.Ok();
            });

            g.OnPlayer("GetSessionInfo", (a, req) =>
            {
                return new JsonObject
                {
                    ["Player"] = a.PlayerJson(store),
                    ["Dogs"] = a.DogsJson(),
                    ["Goods"] = a.GoodsJson(store),
                    ["Debris"] = a.DebrisJson(store)
                };
            });

            g.On("RequestSMSVerifyCode", (s, req) =>
            {
                string phone = Reply.Str(req, "PhoneNumber") ?? "";
                if (phone.Length < 11) return Reply.Fail("请输入正确的手机号");
                // This stub sends no SMS. It only keeps the new code for the phone and writes it
                // to the server log, and the reply still says the code was sent.
                string code = random.Next(1000, 10000).ToString();
                store.SmsCodes[phone] = code;
                g.Log("[sms] " + phone + ": " + code);
                return Reply.Ok("验证码已发送");
            });

            g.On("RegAccount", (s, req) =>
            {
                string phone = Reply.Str(req, "PhoneNumber") ?? "";
                if (store.ByPhone(phone) is Account existing && !existing.Deleted) return Reply.Fail("该手机号已注册");
                if (!CodeMatches(store, phone, Reply.Str(req, "VerifyCode"))) return Reply.Fail("验证码错误");
                Account a = store.NewAccount(Reply.Str(req, "Nickname"));
                a.PhoneNumber = phone;
                a.Password = Reply.Str(req, "Password") ?? "";
                Account inviter = store.ByRefCode(Reply.Str(req, "RefCode"));
                if (inviter != null) a.RefUID = inviter.UID;
                return Reply.Ok("注册成功");
            });

            g.On("ResetPassword", (s, req) =>
            {
                string phone = Reply.Str(req, "PhoneNumber") ?? "";
                Account a = store.ByPhone(phone);
                if (a == null || a.Deleted) return Reply.Fail("账号尚未注册");
                if (!CodeMatches(store, phone, Reply.Str(req, "VerifyCode"))) return Reply.Fail("验证码错误");
                a.Password = Reply.Str(req, "Password") ?? "";
                return Reply.Ok("密码修改成功");
            });

            g.OnPlayer("LogoutAccount", (a, req) =>
            {
                a.Deleted = true;
                a.PhoneNumber = "";
                a.WechatOpenId = "";
                return Reply.Ok("注销成功");
            });
        }

        /// <summary>A code is good once: it must be the last one sent to that phone.</summary>
        public static bool CodeMatches(Store store, string phone, string code)
        {
            if (!store.SmsCodes.TryGetValue(phone ?? "", out string sent) || sent != code) return false;
            store.SmsCodes.Remove(phone);
            return true;
        }
    }
}
