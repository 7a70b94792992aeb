// The stand-in server's wallet: the balance (Account.Money) withdrawn to Alipay, the withdrawal record, the money log, the saved name and Alipay account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Account
    {
        /// <summary>The money log, oldest first; AddMoney writes it.</summary>
        public List<MoneyLog> MoneyLogs = new List<MoneyLog>();
        public List<Withdrawal> Withdrawals = new List<Withdrawal>();

        /// <summary>Adds (or with a negative amount takes) money and logs it.</summary>
        public void AddMoney(double amount, string description)
        {
            Money = Math.Round(Money + amount, 2);
            MoneyLogs.Add(new MoneyLog { Time = Areas.Wallet.Now(), Description = description, Money = amount });
        }
    }

    public sealed class MoneyLog
    {
        public string Time = "";
        public string Description = "";
        public double Money;
    }

    /// <summary>A withdrawal to Alipay: Status 1 under review, 2 paying, 3 done, 4 failed.</summary>
    public sealed class Withdrawal
    {
        public int ID;
        public double Money;
        public double RealMoney;
        public int Status = 1;
        public string Time = "";
        public string Alipay = "";
        public string RealName = "";

        public JsonNode Json() => new JsonObject { ["ID"] = ID, ["Money"] = Money, ["RealMoney"] = RealMoney, ["Status"] = Status, ["Time"] = Time };
    }
}

namespace StandIn.Areas
{
    public static class Wallet
    {
        sealed class Seed
        {
            public int UID;
            public List<MoneyLog> MoneyLogs;
            public List<Withdrawal> Withdrawals;
        }

        sealed class WalletData
        {
            public JsonArray Configs;
            public List<Seed> Accounts;
        }

        public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        public static void Register(StandInServer server)
        {
            GameServer g = server.Game;
            Store store = g.Store;
            WalletData data = Data.Load<WalletData>("wallet.json");
            foreach (Seed s in data.Accounts)
            {
                Account a = store.ByUid(s.UID);
                a.MoneyLogs = s.MoneyLogs;
                a.Withdrawals = s.Withdrawals;
            }

            g.On("GetWithdrawDepositConfig", (s, req) => new JsonObject { ["Configs"] = data.Configs.DeepClone() });
            g.On("GetWithdrawDeposit", (s, req) =>
            {
                Account a = s.Account;
                JsonObject reply = Withdraw(data.Configs, a.Withdrawals, a.Money, req);
                if ((bool)reply["Result"])
                {
                    Withdrawal w = a.Withdrawals[a.Withdrawals.Count - 1];
                    a.AddMoney(-w.Money, "提现(支付宝" + w.Alipay + ")");
                    a.IsWithdraw = true;
                }
                return reply;
            });
            g.On("GetWithdrawDepositInfo", (s, req) => new JsonObject { ["Infos"] = new JsonArray(s.Account.Withdrawals.AsEnumerable().Reverse().Select(w => w.Json()).ToArray()) });
            g.On("GetMoneyLogs", (s, req) => new JsonObject
            {
                ["Logs"] = Reply.Page(s.Account.MoneyLogs.AsEnumerable().Reverse(), req,
                    l => new JsonObject { ["Time"] = l.Time, ["Description"] = l.Description, ["Money"] = l.Money })
            });
            g.On("UpdatePlayerInfo", (s, req) =>
            {
                if (req["RealName"] != null) s.Account.RealName = Reply.Str(req, "RealName");
                if (req["Alipay"] != null) s.Account.Alipay = Reply.Str(req, "Alipay");
                return Reply.Ok("保存成功");
            });
        }

        /// <summary>Records a pending withdrawal of the configured amount ID when the balance covers it (the caller takes the money).</summary>
        public static JsonObject Withdraw(JsonArray configs, List<Withdrawal> record, double balance, JsonObject req)
        {
            JsonNode cfg = configs.FirstOrDefault(c => (int)c["ID"] == Reply.Int(req, "ID"));
            if (cfg == null) return Reply.Fail("请选择提现金额");
            string name = Reply.Str(req, "RealName"), alipay = Reply.Str(req, "Alipay");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(alipay)) return Reply.Fail("请填写姓名和支付宝账号");
            double money = (double)cfg["Money"];
            if (money > balance) return Reply.Fail("余额不足");
            record.Add(new Withdrawal
            {
                ID = record.Count == 0 ? 1 : record.Max(w => w.ID) + 1, Money = money, RealMoney = Math.Round(money - (double)cfg["Chargefortrouble"], 2),
                Time = Now(), Alipay = alipay, RealName = name
            });
            return Reply.Ok("提现申请已提交");
        }

    }
}
