// An account of the stand-in server: the profile that GetSessionInfo's Player carries, the pets (Dogs), the bag (Goods) and the fragments (Debris).
// Areas keep their own per-account state in other parts of this partial class.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace StandIn
{
    public sealed partial class Account
    {
        public int UID;
        public string Password = "";
        public string WechatOpenId = "";
        public bool Deleted;
        public string Avatar = "";
        public string Nickname = "";
        public string PhoneNumber = "";
        public string Email = "";
        public string Wechat = "";
        public string Gender = "M";
        public int ExpCurrent;
        public double Money;
        public int Level = 1;
        public int Hair;
        public string Title = "萌新";
        public int ExpLevelUpNeed = 100;
        public int ExpTotal;
        public int RefUID;
        public string RefCode = "";
        public bool IsNew = true;
        public int AdsTime = 5;
        public string RealName = "";
        public string Alipay = "";
        public int Contribution;
        public int LuckyWheel;
        public int SHCrystal;
        public int Energy;
        public bool IsWithdraw;
        public long RelationID;
        public List<Dog> Dogs = new List<Dog>();
        public List<BagItem> Goods = new List<BagItem>();
        public List<DebrisItem> Debris = new List<DebrisItem>();

        /// <summary>How often the player's requests succeeded, by MessageName (a shop union's call made for the player by its type), in all and per day: what tasks count.</summary>
        public Dictionary<string, int> Actions = new Dictionary<string, int>();
        public Dictionary<string, int> ActionsToday = new Dictionary<string, int>();
        public string ActionsDay = "";

        public void Did(string action)
        {
            string today = System.DateTime.Now.ToString("yyyy-MM-dd");
            if (ActionsDay != today)
            {
                ActionsDay = today;
                ActionsToday.Clear();
            }
            Actions[action] = Actions.GetValueOrDefault(action) + 1;
            ActionsToday[action] = ActionsToday.GetValueOrDefault(action) + 1;
        }

        public int DoneToday(string action) => ActionsDay == System.DateTime.Now.ToString("yyyy-MM-dd") ? ActionsToday.GetValueOrDefault(action) : 0;

        public JsonObject PlayerJson(Store store)
        {
            Account referrer = store.ByUid(RefUID);
            return new JsonObject
            {
                ["UID"] = UID, ["Avatar"] = Avatar, ["Nickname"] = Nickname, ["PhoneNumber"] = PhoneNumber,
                ["Email"] = Email, ["Wechat"] = Wechat, ["Gender"] = Gender, ["ExpCurrent"] = ExpCurrent,
                ["Money"] = Money, ["Level"] = Level, ["Hair"] = Hair, ["Title"] = Title,
                ["ExpLevelUpNeed"] = ExpLevelUpNeed, ["ExpTotal"] = ExpTotal, ["RefUID"] = RefUID,
                ["RefUIDPhoneNumber"] = referrer?.PhoneNumber ?? "", ["RefCode"] = RefCode, ["IsNew"] = IsNew,
                ["AdsTime"] = AdsTime, ["RealName"] = RealName, ["Alipay"] = Alipay, ["Contribution"] = Contribution,
                ["LuckyWheel"] = LuckyWheel, ["SHCrystal"] = SHCrystal, ["Energy"] = Energy,
                ["IsWithdraw"] = IsWithdraw, ["RelationID"] = RelationID
            };
        }

        public JsonArray DogsJson() => new JsonArray(Dogs.Select(d => Data.ToNode(d)).ToArray());

        public JsonArray GoodsJson(Store store) => new JsonArray(Goods.Where(g => g.Amount > 0).Select(g =>
        {
            JsonObject cfg = store.GoodsConfigOf(g.GoodsID);
            return (JsonNode)new JsonObject
            {
                ["GoodsID"] = g.GoodsID, ["Name"] = cfg?["Name"]?.ToString() ?? "", ["Category"] = (int)(cfg?["Category"] ?? 0),
                ["Price"] = (int)(cfg?["Price"] ?? 0), ["Buff"] = (int)(cfg?["Buff"] ?? 0), ["Amount"] = g.Amount
            };
        }).ToArray());

        public JsonArray DebrisJson(Store store) => new JsonArray(Debris.Where(d => d.Amount > 0).Select(d => (JsonNode)new JsonObject
        {
            ["ID"] = d.ID, ["Name"] = store.DebrisConfigOf(d.ID)?["Name"]?.ToString() ?? "", ["Amount"] = d.Amount
        }).ToArray());

        /// <summary>Adds (or with a negative amount takes) goods in the bag.</summary>
        public void AddGoods(int goodsId, int amount)
        {
            BagItem item = Goods.Find(g => g.GoodsID == goodsId);
            if (item == null) Goods.Add(item = new BagItem { GoodsID = goodsId });
            item.Amount += amount;
        }

        public void AddDebris(int id, int amount)
        {
            DebrisItem item = Debris.Find(d => d.ID == id);
            if (item == null) Debris.Add(item = new DebrisItem { ID = id });
            item.Amount += amount;
        }
    }

    public sealed class Dog
    {
        public int DogID;
        public int IDDog;
        public string Nickname = "";
        public string Gender = "M";
        public double Growth;
        public int Strength = 100;
        public double Starvation;
        public double Thirsty;
        public double Neat;
        public double Healthy;
        public int Hair;
        public bool Athome;
        public string Birthday = "";
        public string Age = "1";
        public string Lineage = "";
        public string Generation = "1";
        public string Spouse = "";
        public int MaxStrength = 100;
        public int Stage = 1;
        public int Price;
        public int BonusPoints;
    }

    public sealed class BagItem
    {
        public int GoodsID;
        public int Amount;
    }

    public sealed class DebrisItem
    {
        public int ID;
        public int Amount;
    }
}
