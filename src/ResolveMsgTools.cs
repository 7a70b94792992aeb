/*
 * Converts LitJson JsonData records from the server into the client's typed data objects, with one
 * Resolve method per record kind, reached through the lazily created shared Instance. Each method
 * creates a new object, copies the fields key by key and returns it, keeping no state between
 * calls, so the methods can be called in any order. Whole numbers are read with explicit casts,
 * and fractional amounts by parsing the value's text. Large identifiers go through
 * SDKManager.SetLongType and then long.Parse. CloseWaitingPanel is the only member that touches
 * the UI: it asks PanelMgr to close the panel named Waiting.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class ResolveMsgTools
{
    /// <summary>
    /// Backing field for Instance. It stays null until Instance is first read.
    /// </summary>
    private static ResolveMsgTools instance;

    public static ResolveMsgTools Instance
    {
        get
        {
            // Creates the object on the first read and returns that same object on every later
            // read. Callers therefore share one ResolveMsgTools, although the class holds no
            // fields besides this one.
            if (ResolveMsgTools.instance == null)
            {
                ResolveMsgTools.instance = new ResolveMsgTools();
            }
            return ResolveMsgTools.instance;
        }
    }

    #region 公用处理          

    /// <summary>
    /// 关闭等待面板
    /// </summary>
    public void CloseWaitingPanel()
    {
        // Closes the panel registered under the name "Waiting" through the PanelMgr singleton. It
        // passes only that fixed name, so it cannot close any other panel.
        PanelMgr.instance.ClosePanel("Waiting");
    }

    #endregion        

    #region 解析用户数据

    /// <summary>
    /// 解析用户信息
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public PlayerData ResolvePlayerInfo(JsonData player)
    {
        // Each key is read without checking that it exists or what type it holds, so the server
        // record must carry every key below with the expected JSON type.
        var data = new PlayerData();
        // LitJson's (int) cast needs the value stored as a JSON integer. A quoted number or a
        // value with a fraction makes the cast throw InvalidCastException, and every (int) field
        // in this class follows the same rule.
        data.UID = (int)player["UID"];
        data.Avatar = player["Avatar"].ToString().Replace("avatar://", "");
        data.NickName = player["Nickname"].ToString();
        data.PhoneNum = player["PhoneNumber"].ToString();
        data.PlayerMail = player["Email"].ToString();
        data.WeChat = player["Wechat"].ToString();
        // Male receives the raw Gender text exactly as sent, not a boolean.
        data.Male = player["Gender"].ToString();
        data.EXP = (int)player["ExpCurrent"];
        // Money is read through its text rather than cast, so both an integer 12 and a double 3.5
        // are accepted and become 12f and 3.5f. float.Parse reads the text using the current
        // culture's number format.
        data.Money = float.Parse(player["Money"].ToString());
        data.Level = (int)player["Level"];
        data.Hair = (int)player["Hair"];
        data.Title = player["Title"].ToString();
        data.ExpLevelUpNeed = (int)player["ExpLevelUpNeed"];
        data.ExpTotal = (int)player["ExpTotal"];
        data.RefUID = (int)player["RefUID"];
        data.RefUIDPhoneNumber = player["RefUIDPhoneNumber"].ToString();
        data.RefCode = player["RefCode"].ToString();  //用户邀请码
        // isFirstCatch comes from the "IsNew" key. The (bool) cast needs a JSON true or false, not
        // 0 or 1.
        data.isFirstCatch = (bool)player["IsNew"];
        // remainAdsTime comes from "AdsTime", TurntableNum from "LuckyWheel" and Shjing from
        // "SHCrystal", so the field and key names differ here.
        data.remainAdsTime = (int)player["AdsTime"];
        data.RealName = player["RealName"].ToString();
        data.Alipay = player["Alipay"].ToString();
        data.Contribution = (int)player["Contribution"];
        data.TurntableNum = (int)player["LuckyWheel"];
        data.Shjing = (int)player["SHCrystal"];
        data.Energy = (int)player["Energy"];
        data.IsWithdraw = (bool)player["IsWithdraw"];
        // The RelationID value is passed through SDKManager.SetLongType, and the result is turned
        // into text and parsed as a long. long.Parse throws FormatException if that text is not an
        // integer.
        data.RelationID = long.Parse(SDKManager.SetLongType(player["RelationID"]).ToString());
        return data;
    }
    #endregion

    #region 解析动物基本数据

    /// <summary>
    /// 解析用户宠物数据
    /// </summary>
    /// <param name="dogInfo"></param>
    /// <returns></returns>
    public AnimData ResolvePlayerDogInfo(JsonData dogInfo)
    {
        // Builds an AnimData from one pet record. The pet's stats may arrive with fractions, but
        // they are stored as whole numbers.
        var data = new AnimData();
        data.AnimID = (int)dogInfo["DogID"];
        data.IDAnim = (int)dogInfo["IDDog"];
        data.Nickname = dogInfo["Nickname"].ToString();
        data.Gender = dogInfo["Gender"].ToString();
        // Converts the value to text and then to float, and floors the result, so both integers
        // and doubles are accepted: "37.8" gives 37 and "-0.5" gives -1, because flooring rounds
        // down rather than toward zero.
        data.Growth = Mathf.FloorToInt((Convert.ToSingle(dogInfo["Growth"].ToString())));
        data.Strength = (int)dogInfo["Strength"];
        // Starvation, Thirsty, Neat and Healthy below use the same text-to-float-then-floor
        // conversion as Growth, while Strength and Hair must already be JSON integers.
        data.Starvation = Mathf.FloorToInt((Convert.ToSingle(dogInfo["Starvation"].ToString())));
        data.Thirsty = Mathf.FloorToInt((Convert.ToSingle((dogInfo["Thirsty"].ToString()))));
        data.Neat = Mathf.FloorToInt((Convert.ToSingle(dogInfo["Neat"].ToString())));
        data.Healthy = Mathf.FloorToInt((Convert.ToSingle(dogInfo["Healthy"].ToString())));
        data.Hair = (int)dogInfo["Hair"];
        data.Athome = (bool)dogInfo["Athome"];
        // Birthday, Age, Lineage, Generation and Spouse are kept as raw text and are not parsed.
        data.Birthday = dogInfo["Birthday"].ToString();
        data.Age = dogInfo["Age"].ToString();
        data.Lineage = dogInfo["Lineage"].ToString();
        data.Generation = dogInfo["Generation"].ToString();
        data.Spouse = dogInfo["Spouse"].ToString();
        data.MaxStrength = (int)dogInfo["MaxStrength"];
        data.Stage = (int)dogInfo["Stage"];
        data.Price = (int)dogInfo["Price"];
        data.BonusPoints = (int)dogInfo["BonusPoints"];
        return data;
    }
    public AnimTypeInfo ResolveDogCfg(JsonData dogcfg)
    {
        // Builds an AnimTypeInfo from a pet type config. The plain keys "Health", "Starvation" and
        // "Growth" fill MaxHealth, MaxStarvation and MaxGrowth.
        var data = new AnimTypeInfo();
        // Both this method and ResolvePlayerDogInfo store the "IDDog" value in IDAnim.
        data.IDAnim = (int)dogcfg["IDDog"];
        data.Name = dogcfg["Name"].ToString();
        data.Species = (int)dogcfg["Species"];
        data.Price = (int)dogcfg["Price"];
        data.Level = (int)dogcfg["Level"];
        data.MaxHealth = (int)dogcfg["Health"];
        data.MaxStarvation = (int)dogcfg["Starvation"];
        data.MaxGrowth = (int)dogcfg["Growth"];
        data.Description = dogcfg["Description"].ToString();
        return data;
    }

    #endregion

    #region  物品表

    /// <summary>
    /// 物品类型
    /// </summary>
    /// <param name="bagcfg"></param>
    /// <returns></returns>
    public BagConfig ResolveBagCfg(JsonData bagcfg)
    {
        // Reads an item type from the bag table. It takes the first six keys that ResolveGoodsCfg
        // also reads, without Sold, Description or the lists.
        BagConfig data = new BagConfig();
        data.GoodsID = (int)bagcfg["GoodsID"];
        data.Name = bagcfg["Name"].ToString();
        data.Category = (int)bagcfg["Category"];
        data.Price = (int)bagcfg["Price"];
        data.Buff = (int)bagcfg["Buff"];
        data.Amount = (int)bagcfg["Amount"];
        return data;
    }

    /// <summary>
    /// 碎片类型
    /// </summary>
    /// <param name="debriscfg"></param>
    /// <returns></returns>
    public DebrisConfig ResolveDebrisCfg(JsonData debriscfg)
    {
        DebrisConfig data = new DebrisConfig();
        // DebrisID is filled from the generic "ID" key.
        data.DebrisID = (int)debriscfg["ID"];
        data.Name = debriscfg["Name"].ToString();
        data.Amount = (int)debriscfg["Amount"];
        return data;
    }

    #endregion

    #region 公告
    public NoticeInfo ResolveNoticeCfg(JsonData data)
    {
        // The start and end times are stored as the server's text. No date parsing is done here,
        // so any format passes through unchanged.
        NoticeInfo cfg = new NoticeInfo();
        cfg.Title = data["Title"].ToString();
        cfg.Content = data["Content"].ToString();
        cfg.StartTime = data["StartTime"].ToString();
        cfg.EndTime = data["EndTime"].ToString();
        return cfg;
    }
    #endregion

    #region 聊天
    /// <summary>
    /// 解析消息聊天详情
    /// </summary>
    public PersonalChatData ResolveChatPersonalMsgCfg(JsonData personalcfg)
    {
        // Builds one chat message. Direction is kept as text, just as the server sends it.
        PersonalChatData data = new PersonalChatData();
        data.MID = (int)personalcfg["MID"];
        data.Time = personalcfg["Time"].ToString();
        data.Content = personalcfg["Content"].ToString();
        data.Direction = personalcfg["Direction"].ToString();
        return data;
    }

    #endregion

    #region 商城

    /// <summary>
    /// 商品类型 
    /// </summary>
    /// <param name="goodcfg"></param>
    /// <returns></returns>
    public GoodsConfig ResolveGoodsCfg(JsonData goodcfg)
    {
        // Reads a shop goods entry. The scalar keys are mandatory, and the Species and Stage lists
        // are optional arrays.
        GoodsConfig data = new GoodsConfig();
        data.GoodsID = (int)goodcfg["GoodsID"];
        data.Name = goodcfg["Name"].ToString();
        data.Category = (int)goodcfg["Category"];
        data.Price = (int)goodcfg["Price"];
        data.Buff = (int)goodcfg["Buff"];
        data.Sold = (bool)goodcfg["Sold"];
        data.Description = goodcfg["Description"].ToString();
        // The JSON key is "LowerBound", but the target field is spelled Lowerbound.
        data.Lowerbound = (int)goodcfg["LowerBound"];
        // A new list is built only when Species is a JSON array; otherwise this method leaves
        // data.Species untouched. For example [1,3] gives {1,3}, and [] gives an empty list.
        if (goodcfg["Species"].IsArray)
        {
            data.Species = new List<int>();
            for (int i = 0; i < goodcfg["Species"].Count; i++)
            {
                data.Species.Add((int)goodcfg["Species"][i]);
            }
        }
        // Stage follows the same rule as Species: it is filled only from an array, and each
        // element must be a JSON integer for the cast.
        if (goodcfg["Stage"].IsArray)
        {
            data.Stage = new List<int>();
            for (int j = 0; j < goodcfg["Stage"].Count; j++)
            {
                data.Stage.Add((int)goodcfg["Stage"][j]);
            }
        }
        return data;
    }

    public GoodsDebrisConfig ResolveGDebrisCfg(JsonData gdebriscfg)
    {
        GoodsDebrisConfig data = new GoodsDebrisConfig();
        // Shares the key "ID" → DebrisID mapping with ResolveDebrisCfg but also reads a
        // Description.
        data.DebrisID = (int)gdebriscfg["ID"];
        data.Name = gdebriscfg["Name"].ToString();
        data.Description = gdebriscfg["Description"].ToString();
        return data;
    }
    /// <summary>
    /// 解析邮件
    /// </summary>
    /// <param name="mailcfg"></param>
    /// <returns></returns>
    public MailData ResolveMailCfg(JsonData mailcfg)
    {
        // Reads one mail. GoodsID and Amount are whole numbers.
        MailData data = new MailData();
        data.ID = (int)mailcfg["ID"];
        data.FUID = (int)mailcfg["FUID"];
        data.Time = mailcfg["Time"].ToString();
        data.Unread = (bool)mailcfg["Unread"];
        data.Message = mailcfg["Message"].ToString();
        data.GoodsID = (int)mailcfg["GoodsID"];
        data.Amount = (int)mailcfg["Amount"];
        return data;
    }
    /// <summary>
    /// 解析距离
    /// </summary>
    /// <param name="locationcfg"></param>
    /// <returns></returns>
    public LocationData ResolveLocationCfg(JsonData locationcfg)
    {
        LocationData data = new LocationData();
        // The (string) cast requires Name to be a JSON string, whereas the other fields use
        // ToString, which accepts any JSON type.
        data.name = (string)locationcfg["Name"];
        data.lon = locationcfg["Longitude"].ToString();
        data.lat = locationcfg["Latitude"].ToString();
        data.distance = locationcfg["Distance"].ToString();
        //解析扫码的物品信息
        data.goodID = locationcfg["Name"].ToString().Split('-')[2];
        data.mapID = locationcfg["Name"].ToString().Split('-')[1];
        data.goodClass = locationcfg["Name"].ToString().Split('-')[3];
        return data;
    }

    #endregion

    #region  任务
    /// <summary>
    /// 用户任务
    /// </summary>
    /// <param name="taskcfg"></param>
    /// <returns></returns>
    public Task ResolvePlayerTask(JsonData taskcfg)
    {
        // Reads a player task. ConfigDone and HasDone are both whole-number counts from the
        // record.
        Task data = new Task();
        data.ID = (int)taskcfg["ID"];
        data.Description = taskcfg["Description"].ToString();
        data.ConfigDone = (int)taskcfg["ConfigDone"];
        // Reward is kept as one text value. ResolveTribeTaskConfig instead reads the prize as
        // separate ID, name and count fields.
        data.Reward = taskcfg["Reward"].ToString();
        data.TaskType = (int)taskcfg["TaskType"];
        data.HasDone = (int)taskcfg["HasDone"];
        data.GotReward = (bool)taskcfg["GotReward"];
        return data;
    }
    #endregion

    #region 钱包

    public MoneyConfig ResolveMoneyConfig(JsonData moneycfg)
    {
        // Reads a wallet withdrawal option. Both amounts are parsed from text, so integer and
        // fractional JSON values are both accepted.
        MoneyConfig data = new MoneyConfig();
        data.ID = (int)moneycfg["ID"];
        data.Money = float.Parse(moneycfg["Money"].ToString());
        data.Chargefortrouble = float.Parse(moneycfg["Chargefortrouble"].ToString());
        return data;
    }

    public WithdrawDepositInfo ResolveWalletRecordConfig(JsonData wrcfg)
    {
        // Reads one withdrawal record. Money and RealMoney are parsed separately, and Status must
        // be a JSON integer.
        WithdrawDepositInfo data = new WithdrawDepositInfo();
        data.ID = (int)wrcfg["ID"];
        data.Money = float.Parse(wrcfg["Money"].ToString());
        data.RealMoney = float.Parse(wrcfg["RealMoney"].ToString());
        data.Status = (int)wrcfg["Status"];
        data.Time = wrcfg["Time"].ToString();
        return data;
    }
    public MoneyLogItem ResolveMoneyLogsConfig(JsonData mlgConfig)
    {
        MoneyLogItem data = new MoneyLogItem();
        // Reads one money log line. Only Money is numeric; Time and Description stay as text.
        data.Time = mlgConfig["Time"].ToString();
        data.Description = mlgConfig["Description"].ToString();
        data.Money = float.Parse(mlgConfig["Money"].ToString());
        return data;
    }

    public ClientLuckyWheelConfig ResolveLuckyWheelConfig(JsonData lwheelConfig)
    {
        // Reads one lucky-wheel slot. GoodsType and Count must be JSON integers.
        ClientLuckyWheelConfig data = new ClientLuckyWheelConfig();
        data.ID = (int)lwheelConfig["ID"];
        data.GoodsID = (int)lwheelConfig["GoodsID"];
        data.GoodsType = (int)lwheelConfig["GoodsType"];
        data.GoodsName = lwheelConfig["GoodsName"].ToString();
        data.Count = (int)lwheelConfig["Count"];
        return data;
    }
    #endregion

    #region 部落

    public TribalMember ResolveTribalMemberConfig(JsonData tribelConfig)
    {
        // Reads one tribe member. The earnings values are parsed from text, and the IDs are cast.
        TribalMember data = new TribalMember();
        data.ID = (int)tribelConfig["ID"];
        data.NickName = tribelConfig["NickName"].ToString();
        data.Avatar = tribelConfig["Avatar"].ToString().Replace("avatar://", "");
        data.TribalEarnings = float.Parse(tribelConfig["TribalEarnings"].ToString());
        data.MonthEarnings = float.Parse(tribelConfig["MonthEarnings"].ToString());
        data.EnterTime = tribelConfig["EnterTime"].ToString();
        // This key is spelled "Refuid", while the player record uses "RefUID", so the casing must
        // match each message.
        data.Refuid = (int)tribelConfig["Refuid"];
        data.RefNickName = tribelConfig["RefNickName"].ToString();
        return data;
    }
    public TribalWithdrawDepositInfo ResolveTribleGetWithdrawPositConfig(JsonData tribeInfo)
    {
        // Reads the same keys as ResolveWalletRecordConfig but fills a TribalWithdrawDepositInfo.
        TribalWithdrawDepositInfo data = new TribalWithdrawDepositInfo();
        data.ID = (int)tribeInfo["ID"];
        data.Money = float.Parse(tribeInfo["Money"].ToString());
        data.RealMoney = float.Parse(tribeInfo["RealMoney"].ToString());
        data.Status = (int)tribeInfo["Status"];
        data.Time = tribeInfo["Time"].ToString();
        return data;
    }
    public TribalMoneyConfig ResolveTribeMoneyConfig(JsonData moneycfg)
    {
        // Reads the same keys as ResolveMoneyConfig, filling TribalMoneyConfig.
        TribalMoneyConfig data = new TribalMoneyConfig();
        data.ID = (int)moneycfg["ID"];
        data.Money = float.Parse(moneycfg["Money"].ToString());
        data.Chargefortrouble = float.Parse(moneycfg["Chargefortrouble"].ToString());
        return data;
    }
    public TribalEarningsEveryday ResolveTribeEarningsEverydayConfig(JsonData config)
    {
        TribalEarningsEveryday data = new TribalEarningsEveryday();
        // All four earnings amounts are parsed from text, so whole and fractional JSON numbers are
        // both accepted.
        data.EarningsSum = float.Parse(config["EarningsSum"].ToString());
        data.EarningsOfSon = float.Parse(config["EarningsOfSon"].ToString());
        data.EarningsOfGrandson = float.Parse(config["EarningsOfGrandson"].ToString());
        data.Dividend = float.Parse(config["Dividend"].ToString());
        data.Time = config["Time"].ToString();
        return data;
    }
    public TribalTask ResolveTribeTaskConfig(JsonData config)
    {
        // Reads a tribe task. Its prize comes as PrizeID, PrizeName and PrizeCount, and progress
        // comes as HasDone against ConfigDone.
        TribalTask data = new TribalTask();
        data.ID = (int)config["ID"];
        data.Description = config["Description"].ToString();
        data.ConfigDone = (int)config["ConfigDone"];
        data.PrizeID = (int)config["PrizeID"];
        data.PrizeName = config["PrizeName"].ToString();
        data.PrizeCount = (int)config["PrizeCount"];
        data.TaskType = (int)config["TaskType"];
        data.HasDone = (int)config["HasDone"];
        data.GotReward = (bool)config["GotReward"];
        return data;
    }

    #endregion

    #region 跑酷
    public ParkourTopMember ResoveDomesRankConfig(JsonData rankConfig)
    {
        ParkourTopMember data = new ParkourTopMember();
        data.UID = (int)rankConfig["UID"];
        data.Rank = (int)rankConfig["Rank"];
        data.Avatar = rankConfig["Avatar"].ToString();
        data.NickName = rankConfig["NickName"].ToString();
        data.Score = (int)rankConfig["Score"];
        return data;
    }
    public ParkourPrize ResoveDomesPrizeConfig(JsonData prizeConfig)
    {
        // Reads one parkour prize entry. All fields except the name must be JSON integers.
        ParkourPrize data = new ParkourPrize();
        data.PrizeID = (int)prizeConfig["PrizeID"];
        data.PrizeName = prizeConfig["PrizeName"].ToString();
        data.PrizeCount = (int)prizeConfig["PrizeCount"];
        return data;
    }
    public Barrier ResoveDomesBarrierConfig(JsonData barrierConfig)
    {
        // Reads one barrier. Site and Speed must be JSON integers, so fractional values throw.
        Barrier data = new Barrier();
        data.ID = (int)barrierConfig["ID"];
        data.Site = (int)barrierConfig["Site"];
        data.Speed = (int)barrierConfig["Speed"];
        return data;

    }
    #endregion

    #region 幸运顾客
    public ActivityInfo ResoveWorkerBlessConfig(JsonData config)
    {
        // Reads one activity entry. The limits and counts are integers.
        ActivityInfo data = new ActivityInfo();
        data.ID = (int)config["ID"];
        data.Description = config["Description"].ToString();
        data.ConfigDone = (int)config["ConfigDone"];
        data.PrizeID = (int)config["PrizeID"];
        data.PrizeCount = (int)config["PrizeCount"];
        data.GotCount = (int)config["GotCount"];
        data.LimitCount = (int)config["LimitCount"];
        // HasDone is parsed as a float here, unlike the integer HasDone in the task readers, so
        // fractional progress such as "0.5" is accepted.
        data.HasDone = float.Parse(config["HasDone"].ToString());
        data.GotReward = (bool)config["GotReward"];
        return data;
    }

    #endregion

    #region UI提示消息
    public UIInfoToClient ResovleUIInfoConfig(JsonData config)
    {
        // Reads one UI prompt. OpenTarget and PictureUrl stay as raw text.
        UIInfoToClient data = new UIInfoToClient();

        data.ID = (int)config["ID"];
        data.UIType = (int)config["UIType"];
        data.Title = config["Title"].ToString();
        data.OpenTarget = config["OpenTarget"].ToString();
        data.PictureUrl = config["PictureUrl"].ToString();
        data.PlatFormID = (int)config["PlatFormID"];
        data.ChildID = (int)config["ChildID"];
        return data;
    }
    #endregion

    #region 捡宝壶
    public StoreConfig ResovleJyhStoreConfig(JsonData config)
    {
        // Reads one store entry. Price, DiscountPrice and RemainCount must be JSON integers.
        StoreConfig data = new StoreConfig();

        data.ID = (int)config["ID"];
        data.StoreID = (int)config["StoreID"];
        data.StoreName = config["StoreName"].ToString();
        data.StoreType = (int)config["StoreType"];
        data.Price = (int)config["Price"];
        data.DiscountPrice = (int)config["DiscountPrice"];
        data.RemainCount = (int)config["RemainCount"];
        data.Description = config["Description"].ToString();
        return data;
    }
    public RecycleConfig ResoleJyhRecycleConfig(JsonData config)
    {
        // Reads one recycle entry. IsRecycle is an integer here, not a JSON boolean.
        RecycleConfig data = new RecycleConfig();

        data.ID = (int)config["ID"];
        data.RecycleID = (int)config["RecycleID"];
        data.Count = (int)config["Count"];
        data.RecycleName = config["RecycleName"].ToString();
        data.RecycleType = (int)config["RecycleType"];
        data.Price = (int)config["Price"];
        data.RemainCount = (int)config["RemainCount"];
        data.IsRecycle = (int)config["IsRecycle"];
        data.LimitCount = (int)config["LimitCount"];
        data.Description = config["Description"].ToString();
        data.DogID = (int)config["DogID"];
        return data;
    }
    #endregion

    #region 森林银行
    public EnergyInfo ResovleForstEnergyConfig(JsonData config)
    {
        // Reads one of the player's own energy entries. CreateType is kept as text.
        EnergyInfo data = new EnergyInfo();

        data.ID = (int)config["ID"];
        data.EnergyValue = (int)config["EnergyValue"];
        data.Status = (int)config["Status"];
        data.RemainHarvestTime = (int)config["RemainHarvestTime"];
        data.CreateType = config["CreateType"].ToString();
        return data;
    }
    public OtherPlayerEnergyInfo ResovleForestTQEnergyConfig(JsonData config)
    {
        // Reads another player's energy entry. It matches ResolveForstEnergyConfig except that it
        // reads HasStolen as an integer instead of CreateType.
        OtherPlayerEnergyInfo data = new OtherPlayerEnergyInfo();

        data.ID = (int)config["ID"];
        data.EnergyValue = (int)config["EnergyValue"];
        data.Status = (int)config["Status"];
        data.RemainHarvestTime = (int)config["RemainHarvestTime"];
        data.HasStolen = (int)config["HasStolen"];
        return data;
    }
    public ForestLog ResovleForstDTConfig(JsonData config)
    {
        // Reads one forest log line, keeping the time as text.
        ForestLog data = new ForestLog();

        data.ID = (int)config["ID"];
        data.Description = config["Description"].ToString();
        data.CreateTime = config["CreateTime"].ToString();

        return data;
    }

    public EnergyLog ResovleForestEnergyLogsConfig(JsonData config)
    {
        // Reads one energy log line. EnergyValue and Status must be JSON integers.
        EnergyLog data = new EnergyLog();
        data.ID = (int)config["ID"];
        data.EnergyValue = (int)config["EnergyValue"];
        data.Status = (int)config["Status"];
        data.CreateTime = config["CreateTime"].ToString();
        data.Description = config["Description"].ToString();
        return data;
    }
    public EnergyRank ResovleForestRankConfig(JsonData config)
    {
        // Reads one energy ranking row. As in the other ranking readers, Avatar is kept
        // unstripped.
        EnergyRank data = new EnergyRank();
        data.RankNum = (int)config["RankNum"];
        data.UID = (int)config["UID"];
        data.NickName = config["NickName"].ToString();
        data.Avatar = config["Avatar"].ToString();
        data.EnergySum = (int)config["EnergySum"];
        return data;
    }
    #endregion

    #region 小小奖学金
    public KnowledgeInfo ResovleKnowledgeInfoConfig(JsonData config)
    {
        // Reads one quiz question with four answer texts. QuestionType is kept as text.
        KnowledgeInfo data = new KnowledgeInfo();

        data.ID = (int)config["ID"];
        data.Question = config["Question"].ToString();
        data.AnswerA = config["AnswerA"].ToString();
        data.AnswerB = config["AnswerB"].ToString();
        data.AnswerC = config["AnswerC"].ToString();
        data.AnswerD = config["AnswerD"].ToString();
        data.QuestionType = config["QuestionType"].ToString();
        data.Description = config["Description"].ToString();
        return data;
    }
    public KnowledgeTopMember ResovleKnowRankConfig(JsonData config)
    {
        // Reads one quiz ranking row. CorrectCount must be a JSON integer.
        KnowledgeTopMember data = new KnowledgeTopMember();

        data.Rank = (int)config["Rank"];
        data.UID = (int)config["UID"];
        data.NickName = config["NickName"].ToString();
        data.Avatar = config["Avatar"].ToString();
        data.CorrectCount = (int)config["CorrectCount"];
        return data;
    }
    public SignInConfig ResovleSignInConfig(JsonData config)
    {
        // Reads one sign-in prize. PrizeType and IntegralCount are whole numbers.
        SignInConfig data = new SignInConfig();

        data.ID = (int)config["ID"];
        data.PrizeID = (int)config["PrizeID"];
        data.PrizeName = config["PrizeName"].ToString();
        data.PrizeCount = (int)config["PrizeCount"];
        data.PrizeType = (int)config["PrizeType"];
        data.IntegralCount = (int)config["IntegralCount"];
        return data;
    }
    public DividendUnitPriceInfo ResovleEcosystemSHFConfig(JsonData config)
    {
        DividendUnitPriceInfo data = new DividendUnitPriceInfo();

        // The price is parsed from text. DateTime stays as the server's string.
        data.Price = float.Parse(config["Price"].ToString());
        data.DateTime = config["DateTime"].ToString();
        return data;
    }
    public IntegralLog ResovleIntegralLogConfig(JsonData config)
    {
        IntegralLog data = new IntegralLog();

        // Integral must be a JSON integer. The time stays as text.
        data.Integral = (int)config["Integral"];
        data.Description = config["Description"].ToString();
        data.CreateTime = config["CreateTime"].ToString();
        return data;
    }
    #endregion

    #region 邀请海报
    public PosterConfig ResovleInvitPosterConfig(JsonData config)
    {
        // Reads one poster template. The QR code and text offsets must be JSON integers.
        PosterConfig data = new PosterConfig();

        data.ID = (int)config["ID"];
        data.Name = config["Name"].ToString();
        data.Url = config["Url"].ToString();
        data.PosterType = config["PosterType"].ToString();
        data.QRCodeOffsetX = (int)config["QRCodeOffsetX"];
        data.QRCodeOffsetY = (int)config["QRCodeOffsetY"];
        data.FontOffsetX = (int)config["FontOffsetX"];
        data.FontOffsetY = (int)config["FontOffsetY"];
        return data;
    }
    #endregion

    #region 京东订单
    public JDOrderInfo ResovleJDOrderConfig(JsonData config)
    {
        JDOrderInfo data = new JDOrderInfo();

        // SkuID, OrderID and SkuNum go through SDKManager.SetLongType and long.Parse. OrderID is
        // numeric here, whereas the PDD and TB readers keep it as text.
        data.SkuID = long.Parse(SDKManager.SetLongType(config["SkuID"]).ToString());
        data.OrderID = long.Parse(SDKManager.SetLongType(config["OrderID"]).ToString());
        data.SkuName = config["SkuName"].ToString();
        data.SkuNum = long.Parse(SDKManager.SetLongType(config["SkuNum"]).ToString());
        data.OrderTime = config["OrderTime"].ToString();
        // The price, estimate and subsidy are parsed from text. IsFree and OrderStatus are
        // integers.
        data.EstimateCosPrice = float.Parse(config["EstimateCosPrice"].ToString());
        data.OrderStatus = (int)config["OrderStatus"];
        data.EstimateMoney = float.Parse(config["EstimateMoney"].ToString());
        data.UserName = config["UserName"].ToString();
        data.IsFree = (int)config["IsFree"];
        data.Subsidy = float.Parse(config["Subsidy"].ToString());
        return data;
    }
    public ClearedLog ResovleJDCleareLogConfig(JsonData config)
    {
        ClearedLog data = new ClearedLog();

        // All four amounts are parsed from text. The month and time stay as strings.
        data.ClearedMoney = float.Parse(config["ClearedMoney"].ToString());
        data.ClearedMonthDate = config["ClearedMonthDate"].ToString();
        data.ClearedTime = config["ClearedTime"].ToString();
        data.ClearedJDMoney = float.Parse(config["ClearedJDMoney"].ToString());
        data.ClearedPDDMoney = float.Parse(config["ClearedPDDMoney"].ToString());
        data.ClearedTBMoney = float.Parse(config["ClearedTBMoney"].ToString());
        return data;
    }
    #endregion

    #region 新用户任务
    public PlayerInviteActivityInfo ResovleNewPlayerInfoConfig(JsonData config)
    {
        // Reads one invited player. TaskStatus1 to TaskStatus3 are separate integers, and the
        // money values are parsed from text.
        PlayerInviteActivityInfo data = new PlayerInviteActivityInfo();

        data.UID = (int)config["UID"];
        data.NickName = config["NickName"].ToString();
        data.HeadImg = config["HeadImg"].ToString();
        data.TaskStatus1 = (int)config["TaskStatus1"];
        data.TaskStatus2 = (int)config["TaskStatus2"];
        data.TaskStatus3 = (int)config["TaskStatus3"];
        data.HasGotMoney = float.Parse(config["HasGotMoney"].ToString());
        data.WillGetMoney = float.Parse(config["WillGetMoney"].ToString());
        data.LoginTimes = (int)config["LoginTimes"];
        data.AddTime = config["AddTime"].ToString();
        data.Status = (int)config["Status"];
        return data;
    }

    public PlayerInviteActivityLog ResovleNewPlayerLogsConfig(JsonData config)
    {
        // Reads one invite reward log line. RewardMoney is parsed from text.
        PlayerInviteActivityLog data = new PlayerInviteActivityLog();
        data.UID = (int)config["UID"];
        data.NickName = config["NickName"].ToString();
        data.HeadImg = config["HeadImg"].ToString();
        data.CreateOn = config["CreateOn"].ToString();
        data.Description = config["Description"].ToString();
        data.RewardMoney = float.Parse(config["RewardMoney"].ToString());
        return data;
    }
    #endregion

    #region 自由购
    public FreeShoppingConfig ResovleFreeShopingConfig(JsonData config)
    {
        // Reads one free-shopping goods entry. GoodsID and PositionID take the long path, and the
        // prices are parsed from text.
        FreeShoppingConfig data = new FreeShoppingConfig();

        data.ID = (int)config["ID"];
        data.GoodsID = long.Parse(SDKManager.SetLongType(config["GoodsID"]).ToString());
        data.GoodsName = config["GoodsName"].ToString();
        data.GoodsImageUrl = config["GoodsImageUrl"].ToString();
        data.GoodsPrice = float.Parse(config["GoodsPrice"].ToString());
        data.GoodsUrl = config["GoodsUrl"].ToString();
        data.GoodsCouponUrl = config["GoodsCouponUrl"].ToString();
        data.GoodsCouponPrice = float.Parse(config["GoodsCouponPrice"].ToString());
        data.PositionID = long.Parse(SDKManager.SetLongType(config["PositionID"]).ToString());
        data.PlatFormID = (int)config["PlatFormID"];
        return data;
    }
    public PDDOrderInfo ResovlePDDOrderConfig(JsonData config)
    {
        PDDOrderInfo data = new PDDOrderInfo();
        // OrderID is kept as text, while GoodsID, GoodsNum and OrderAmount take the long path, so
        // OrderAmount must be a whole number.
        data.GoodsID = long.Parse(SDKManager.SetLongType(config["GoodsID"]).ToString());
        data.OrderID = config["OrderID"].ToString();
        data.GoodsName = config["GoodsName"].ToString();
        data.GoodsNum = long.Parse(SDKManager.SetLongType(config["GoodsNum"]).ToString());
        data.OrderTime = config["OrderTime"].ToString();
        data.OrderAmount = long.Parse(SDKManager.SetLongType(config["OrderAmount"]).ToString());
        data.OrderStatus = (int)config["OrderStatus"];
        data.EstimateMoney = float.Parse(config["EstimateMoney"].ToString());
        data.UserName = config["UserName"].ToString();
        data.IsFree = (int)config["IsFree"];
        data.Subsidy = float.Parse(config["Subsidy"].ToString());
        data.GoodsThumbnailUrl = config["GoodsThumbnailUrl"].ToString();
        return data;
    }
    public TBOrderInfo ResovleTBOrderConfig(JsonData config)
    {
        TBOrderInfo data = new TBOrderInfo();
        // Reads the same fields as the PDD reader, except that AlipayTotalPrice is kept as
        // unparsed text and the image comes from "GoodsImg".
        data.GoodsID = long.Parse(SDKManager.SetLongType(config["GoodsID"]).ToString());
        data.OrderID = config["OrderID"].ToString();
        data.GoodsName = config["GoodsName"].ToString();
        data.GoodsNum = long.Parse(SDKManager.SetLongType(config["GoodsNum"]).ToString());
        data.OrderTime = config["OrderTime"].ToString();
        data.AlipayTotalPrice = config["AlipayTotalPrice"].ToString();
        data.OrderStatus = (int)config["OrderStatus"];
        data.EstimateMoney = float.Parse(config["EstimateMoney"].ToString());
        data.UserName = config["UserName"].ToString();
        data.IsFree = (int)config["IsFree"];
        data.Subsidy = float.Parse(config["Subsidy"].ToString());
        data.GoodsImg = config["GoodsImg"].ToString();
        return data;
    }
    #endregion

    #region 商惠金加油卡
    public ChangeGiftGoodsConfig ResovleSHJGiftGoodsConfig(JsonData config)
    {
        // Reads the same keys as ResolveFreeShopingConfig plus GiftMoney, parsed from text, and
        // Shcrystal, which must be a JSON integer.
        ChangeGiftGoodsConfig data = new ChangeGiftGoodsConfig();

        data.ID = (int)config["ID"];
        data.GoodsID = long.Parse(SDKManager.SetLongType(config["GoodsID"]).ToString());
        data.GoodsName = config["GoodsName"].ToString();
        data.GoodsImageUrl = config["GoodsImageUrl"].ToString();
        data.GoodsPrice = float.Parse(config["GoodsPrice"].ToString());
        data.GoodsUrl = config["GoodsUrl"].ToString();
        data.GoodsCouponUrl = config["GoodsCouponUrl"].ToString();
        data.GoodsCouponPrice = float.Parse(config["GoodsCouponPrice"].ToString());
        data.PositionID = long.Parse(SDKManager.SetLongType(config["PositionID"]).ToString());
        data.PlatFormID = (int)config["PlatFormID"];
        data.GiftMoney = float.Parse(config["GiftMoney"].ToString());
        data.Shcrystal = (int)config["Shcrystal"];
        return data;
    }
    public ChangeGiftMoneyLog ResovleSHJTiGiftLogsConfig(JsonData config)
    {
        // Reads one gift money record. GiftCouponKey is kept raw, and only the coupon URL is
        // decoded.
        ChangeGiftMoneyLog data = new ChangeGiftMoneyLog();
        data.ID = (int)config["ID"];
        data.GoodsID = long.Parse(SDKManager.SetLongType(config["GoodsID"]).ToString());
        data.GoodsName = config["GoodsName"].ToString();
        data.GoodsImageUrl = config["GoodsImageUrl"].ToString();
        data.GoodsPrice = float.Parse(config["GoodsPrice"].ToString());
        data.GoodsUrl = config["GoodsUrl"].ToString();
        data.GiftMoney = float.Parse(config["GiftMoney"].ToString());
        data.Shcrystal = (int)config["Shcrystal"];
        data.ShopPlatform = (int)config["ShopPlatform"];
        data.HasUsed = (int)config["HasUsed"];
        data.CreateTime = config["CreateTime"].ToString();
        data.GiftCouponKey = config["GiftCouponKey"].ToString();
        data.GiftCouponUrl = WWW.UnEscapeURL(config["GiftCouponUrl"].ToString());

        return data;
    }
    #endregion

    #region 商惠金
    public ShcrystalLog ResovleSHJLogConfig(JsonData config)
    {
        // ChangeVal must be a JSON integer. Description and CreateTime stay as text.
        ShcrystalLog data = new ShcrystalLog();

        data.ChangeVal = (int)config["ChangeVal"];
        data.Description = config["Description"].ToString();
        data.CreateTime = config["CreateTime"].ToString();
        return data;
    }
    #endregion

    #region 签到
    public DailyTask ResovleSignDailyTaskConfig(JsonData config)
    {
        // Reads one daily task. Reward, LimitTimes, GotRewardTimes and HasFinished are all whole
        // numbers, and Detail is kept as text.
        DailyTask data = new DailyTask();

        data.ID = (int)config["ID"];
        data.Reward = (int)config["Reward"];
        data.LimitTimes = (int)config["LimitTimes"];
        data.Description = config["Description"].ToString();
        data.Detail = config["Detail"].ToString();
        data.GotRewardTimes = (int)config["GotRewardTimes"];
        data.HasFinished = (int)config["HasFinished"];
        data.TaskType = (int)config["TaskType"];
        return data;
    }
    #endregion
}
