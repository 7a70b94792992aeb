// The stand-in server's state: accounts and their belongings in memory, seeded from the data files beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Store
    {
        public readonly JsonObject Config = Data.Json("config.json").AsObject();
        public readonly JsonArray DogsConfig = Data.Json("dogs.json").AsArray();
        public readonly JsonArray GoodsConfig = Data.Json("goods.json").AsArray();
        public readonly JsonArray DebrisConfig = Data.Json("debris.json").AsArray();
        public readonly List<Account> Accounts = Data.Load<List<Account>>("accounts.json");
        public readonly Dictionary<string, Account> SessionKeys = new Dictionary<string, Account>();

        /// <summary>The last SMS code sent to each phone.</summary>
        public readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();

        public Account ByUid(int uid) => Accounts.Find(a => a.UID == uid);
        public Account ByPhone(string phone) => string.IsNullOrEmpty(phone) ? null : Accounts.Find(a => a.PhoneNumber == phone);
        public Account ByRefCode(string code) => string.IsNullOrEmpty(code) ? null : Accounts.Find(a => a.RefCode == code);

        /// <summary>The players with a score, best first (the lower UID first on a tie), the first take of them.</summary>
        public List<Account> Ranking(Func<Account, int> score, int take) =>
            Accounts.Where(x => !x.Deleted && score(x) > 0).OrderByDescending(score).ThenBy(x => x.UID).Take(take).ToList();

        public Account NewAccount(string nickname)
        {
            int uid = Accounts.Count == 0 ? 10001 : Accounts.Max(a => a.UID) + 1;
            Account a = new Account
            {
                UID = uid,
                Nickname = string.IsNullOrEmpty(nickname) ? "玩家" + uid : nickname,
                RefCode = "SH" + uid.ToString("D6"),
                IsNew = true
            };
            Accounts.Add(a);
            return a;
        }

        public string NewSessionKey(Account a)
        {
            string key = Guid.NewGuid().ToString("N");
            SessionKeys[key] = a;
            return key;
        }

        public JsonObject GoodsConfigOf(int goodsId) => GoodsConfig.Select(n => n.AsObject()).FirstOrDefault(g => (int)g["GoodsID"] == goodsId);
        public JsonObject DogConfigOf(int idDog) => DogsConfig.Select(n => n.AsObject()).FirstOrDefault(g => (int)g["IDDog"] == idDog);
        public JsonObject DebrisConfigOf(int id) => DebrisConfig.Select(n => n.AsObject()).FirstOrDefault(g => (int)g["ID"] == id);
    }

    /// <summary>Reads the data files in the data folder beside the server.</summary>
    public static class Data
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

        public static string PathOf(string file) => Path.Combine(AppContext.BaseDirectory, "data", file);
        public static JsonNode Json(string file) => JsonNode.Parse(File.ReadAllText(PathOf(file)));
        public static T Load<T>(string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(file)), Options);
        public static JsonNode ToNode(object value) => JsonSerializer.SerializeToNode(value, Options);
    }
}
