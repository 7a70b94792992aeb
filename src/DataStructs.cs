/*
 * Holds the client's data model. PlayerData is a lazily created shared object that keeps one
 * player's profile values behind property pairs, along with many lists and single-object slots.
 * Apart from AnimTypeList, this code never fills those lists, so each one starts null.
 * UpdatePlayerData copies a fixed set of profile values from another PlayerData into the current
 * one. A group of Get methods does linear first-match searches over the lists and returns null on
 * a miss. AtlasData is a second lazily created holder for three sprite atlases, and every other
 * class is a plain property bag with no behaviour.
 */
using System.Collections.Generic;

/// <summary>
/// PlayerData is used both as the shared object behind Instance and as an ordinary value.
/// visitFriData, RandomPlayerInfo.Player and the argument of UpdatePlayerData are separate objects
/// built by the public constructor, and each gets its own AnimTypeList.
/// </summary>
public class PlayerData
{
    /// <summary>
    /// 动物名字对应的图像名称
    /// </summary>
    public Dictionary<int, string> AnimTypeList;

    /// <summary>
    /// Backing store for Instance; it stays null until Instance is first read.
    /// </summary>
    private static PlayerData instance;
    private int uID;
    private string avatar;
    private string nickName;
    private float money;
    private int shjing;
    private int eXP;
    private int expLevelUpNeed;
    private int expTotal;
    private string male;
    private int level;
    private string playerTitle;
    private string phoneNum;
    private string playerMail;
    private string weChat;
    private int hair;
    private string title;
    private int refUID;
    private string refUIDPhoneNumber;
    private string refCode;
    private string alipay;
    private string realName;
    /// <summary>
    /// RelationID is stored as a long, while UID and RefUID are int, so values beyond the int range
    /// fit only here.
    /// </summary>
    private long m_RelationID;
    /// <summary>
    /// ShoppingCommissionProportion has a property, but UpdatePlayerData does not copy it, so it
    /// keeps whatever value was last set directly.
    /// </summary>
    private float m_ShoppingCommissionProportion;
    /// <summary>
    /// contribution, turntableNum and energy are public fields that also have matching properties.
    /// Writing through either the field or the property reaches the same storage, so the setters
    /// are not the only way these values change.
    /// </summary>
    public int contribution;
    public int turntableNum;
    public int energy;
    private string skuImgUrl;
    private string m_SkuID;
    private bool isWithdraw;
    /// <summary>
    /// Null until assigned. This grade data is separate from the cutentGrade and cutentGradeTitle
    /// auto-properties, and nothing here keeps the two in step.
    /// </summary>
    public UserGradeInfo userGradeInfo;
    /// <summary>
    /// A further PlayerData, distinct from Instance, holding another player's data. Its constructor
    /// seeds its own AnimTypeList, and its lists start null just like the shared object's.
    /// </summary>
    public PlayerData visitFriData;
    public List<AnimData> visitFriAnimDataList;
    public int postImgIndex;
    public PlayerFirstActionInfo PlayerFirstInfo;
    public List<UIInfoToClient> UIInfoList;
    public List<UIInfoToClient> SEUIInfoList;
    public List<UIInfoToClient> HomeMainUIList;
    public List<UIInfoToClient> ShopWheelUIlist;
    public List<UIInfoToClient> HdtcUIList;
    public List<StoreConfig> JyhScList;
    public List<RecycleConfig> JYHRecycleList;

    public List<EnergyInfo> ForstEnergyInfos;
    public List<ForestLog> ForstDTList;
    public List<EnergyLog> ForstEnergyLogs;
    public List<EnergyRank> ForestRankList;
    public List<OtherPlayerEnergyInfo> ForestTQEnergyList;

    //----每日打卡--------
    public List<SignInConfig> SignWeeklyList;
    public List<SignInConfig> SignDailyList;
    public List<DailyTask> SignDailyTaskList;
    public int cuttentSignID;
    //------------------------

    //--------每周答题----
    public List<KnowledgeTopMember> KnowRankList;
    //---------------------

    public List<DividendUnitPriceInfo> SHEcosystemSHFInfos; //商盟收获份统计

    public List<IntegralLog> GradeIntegralLogs; //商盟等级积分日志

    public List<PosterConfig> InvitFriendPosterList;
    //---------------------
    
    //京东购--------
    public List<JDOrderInfo> JDguideMyOrderList;
    public List<ClearedLog> JDGuideCleareList;

    public JDGoodsInfo JDgoodDetailInfo;

    public JFGoodsInfo JFgoodDetailInfo;

    public PDDGoodsDetail PDDGoodsDetailInfo;

    public List<PDDOrderInfo> MyPDDOrderList;
    //-------------------

    //淘宝
    public List<TBOrderInfo> MyTBOrderList;

    //-------新人专享---
    public List<PlayerInviteActivityInfo> NewPlayerInfosList;
    public List<PlayerInviteActivityLog> NewPlayerRewardList;
    public List<FreeShoppingConfig> NewFreeGoodsList;

    public List<ChangeGiftGoodsConfig> SHJGiftGoodsList;
    public ChangeGiftGoodsConfig SHJGiftGoodsinfo;
    public List<ChangeGiftMoneyLog> SHJToGiftLogList;
    public List<ShcrystalLog> SHJLogsList;
    public PlayerProfitInfo PersonCentProfitinfo;

    /// <summary>
    /// Creates the object on the first read and returns that same object on every read after that.
    /// Because the constructor is public, holding a PlayerData reference does not guarantee you are
    /// holding Instance.
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerData();
            }
            return instance;
        }
    }
    /// <summary>
    /// DoorPlate is derived from UID, so changing UID also changes what DoorPlate returns on its
    /// next read.
    /// </summary>
    public int UID
    {
        get
        {
            return uID;
        }

        set
        {
            uID = value;
        }
    }

    public string Avatar
    {
        get
        {
            return avatar;
        }

        set
        {
            avatar = value;
        }
    }

    public string NickName
    {
        get
        {
            return nickName;
        }

        set
        {
            nickName = value;
        }
    }

    public float Money
    {
        get
        {
            return money;
        }

        set
        {
            money = value;
        }
    }

    public int Shjing
    {
        get
        {
            return shjing;
        }

        set
        {
            shjing = value;
        }
    }

    public int EXP
    {
        get
        {
            return eXP;
        }

        set
        {
            eXP = value;
        }
    }

    public int ExpLevelUpNeed
    {
        get
        {
            return expLevelUpNeed;
        }

        set
        {
            expLevelUpNeed = value;
        }
    }

    public int ExpTotal
    {
        get
        {
            return expTotal;
        }

        set
        {
            expTotal = value;
        }
    }

    public string Male
    {
        get
        {
            return male;
        }

        set
        {
            male = value;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }

    public string PlayerTitle
    {
        get
        {
            return playerTitle;
        }

        set
        {
            playerTitle = value;
        }
    }

    public string PhoneNum
    {
        get
        {
            return phoneNum;
        }

        set
        {
            phoneNum = value;
        }
    }

    public string PlayerMail
    {
        get
        {
            return playerMail;
        }

        set
        {
            playerMail = value;
        }
    }

    public string WeChat
    {
        get
        {
            return weChat;
        }

        set
        {
            weChat = value;
        }
    }

    public int Hair
    {
        get
        {
            return hair;
        }

        set
        {
            hair = value;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }

        set
        {
            title = value;
        }
    }

    public int RefUID
    {
        get
        {
            return refUID;
        }

        set
        {
            refUID = value;
        }
    }

    public string RefUIDPhoneNumber
    {
        get
        {
            return refUIDPhoneNumber;
        }

        set
        {
            refUIDPhoneNumber = value;
        }
    }

    public string RefCode
    {
        get
        {
            return refCode;
        }

        set
        {
            refCode = value;
        }
    }

    public string Alipay
    {
        get
        {
            return alipay;
        }

        set
        {
            alipay = value;
        }
    }

    public string RealName
    {
        get
        {
            return realName;
        }

        set
        {
            realName = value;
        }
    }

    /// <summary>
    /// Computed from UID on each read rather than stored. For example, UID 1024 gives "1024", and
    /// an unset UID gives "0".
    /// </summary>
    public string DoorPlate
    {
        get
        {
            return UID.ToString();
        }
    }

    public int Contribution
    {
        get
        {
            return contribution;
        }

        set
        {
            contribution = value;
        }
    }

    public int TurntableNum
    {
        get
        {
            return turntableNum;
        }

        set
        {
            turntableNum = value;
        }
    }

    public bool IsWithdraw
    {
        get
        {
            return isWithdraw;
        }

        set
        {
            isWithdraw = value;
        }
    }

    public int Energy
    {
        get
        {
            return energy;
        }

        set
        {
            energy = value;
        }
    }

    public long RelationID
    {
        get
        {
            return m_RelationID;
        }

        set
        {
            m_RelationID = value;
        }
    }
    public float ShoppingCommissionProportion
    {
        get
        {
            return m_ShoppingCommissionProportion;
        }

        set
        {
            m_ShoppingCommissionProportion = value;
        }
    }

    /// <summary>
    /// cutentGradeTitle and cutentGrade are auto-properties without separate fields, and
    /// UpdatePlayerData does not copy them.
    /// </summary>
    public string cutentGradeTitle { get; set; }

    public int cutentGrade { get; set; }

    public string SkuImgUrl
    {
        get
        {
            return skuImgUrl;
        }

        set
        {
            skuImgUrl = value;
        }
    }

    public string SKUid
    {
        get
        {
            return m_SkuID;
        }

        set
        {
            m_SkuID = value;
        }
    }


    /// <summary>
    /// GetAnimDataFromAnimId and GetCurrentAnimData search this list. It starts null, and both
    /// methods throw NullReferenceException until it is assigned.
    /// </summary>
    public List<AnimData> AnimInfos { get; set; }

    /// <summary>
    /// GetAnimTypeInfoFromID searches this list by IDAnim; it is null until assigned.
    /// </summary>
    public List<AnimTypeInfo> AnimTypes { get; set; }

    /// <summary>
    /// GetBagInfoFromID searches this list by GoodsID.
    /// </summary>
    public List<BagConfig> BagDatas { get; set; }

    /// <summary>
    /// No method here reads DebrisData. GetDebrisInfoFromID searches GoodsDebriList instead, so
    /// debris amounts and debris descriptions live in two separate lists.
    /// </summary>
    public List<DebrisConfig> DebrisData { get; set; }

    /// <summary>
    /// GetFriendById walks this list; if it is still null, that call throws.
    /// </summary>
    public List<FriendData> FriendDataList { get; set; }

    /// <summary>
    /// GetGoodInfoFromID searches this list by GoodsID.
    /// </summary>
    public List<GoodsConfig> shopDataList { get; set; }

    /// <summary>
    /// NeedUseGoodsAnim and UseGoodsConfig are single-object slots, not lists, and stay null until
    /// assigned.
    /// </summary>
    public AnimData NeedUseGoodsAnim { get; set; }

    public GoodsConfig UseGoodsConfig { get; set; }

    /// <summary>
    /// GetDebrisInfoFromID searches this list by DebrisID.
    /// </summary>
    public List<GoodsDebrisConfig> GoodsDebriList { get; set; }

    public List<NoticeInfo> NoticeDataList { get; set; }

    /// <summary>
    /// Task here refers to the Task class declared further down. A file that also imports
    /// System.Threading.Tasks has to qualify the name to avoid ambiguity.
    /// </summary>
    public List<Task> PlayerTaskDaily { get; set; }

    public List<Task> PlayerTaskGrowth { get; set; }

    public bool IsChangeAcount { get; set; }

    public bool isShowNotice { get; set; }

    /// <summary>
    /// UpdatePlayerData copies this flag. GuidanceInfo.IsFirstCatch is a separate value, and
    /// nothing here synchronises the two.
    /// </summary>
    public bool isFirstCatch { get; set; }

    /// <summary>
    /// The update and version values are held here directly. AppConfigs has similar members, but
    /// nothing here copies between the two, so each must be assigned on its own.
    /// </summary>
    public string UpdateUrl { get; set; }
    public string ServerVerSion { get; set; }

    public string VersionDes { get; set; }

    public string AppUpdateType { get; set; }

    public string UpdateTime { get; set; }

    public int SbunldCode { get; set; }

    public int SminCode { get; set; }

    /// <summary>
    /// UpdatePlayerData copies this value along with the profile fields.
    /// </summary>
    public int remainAdsTime { get; set; }

    /// <summary>
    /// The elements are LocationData, whose coordinates and distance are strings, so numeric use
    /// requires parsing.
    /// </summary>
    public List<LocationData> locationlist { get; set; }

    public List<LocationData> locationgolist { get; set; }

    /// <summary>
    /// Element type MoneyConfig; the tribal lists below use TribalMoneyConfig, which has the same
    /// shape but is a different type.
    /// </summary>
    public List<MoneyConfig> CashMoneyList { get; set; }

    public List<WithdrawDepositInfo> WalletRecordList { get; set; }

    //钱包收支明细
    public List<MoneyLogItem> MoneyLogsList { get; set; }

    //幸运转盘
    public List<ClientLuckyWheelConfig> LuckyWheelConfigList { get; set; }

    //引导模式
    public GuidanceInfo GuidanceConfig { get; set; }

    //商盟
    public List<TribalMember> TribalList { get; set; }

    /// <summary>
    /// TribeMoneyConfigs and TribeMoneyList are two separate lists with the same element type, and
    /// nothing here links them.
    /// </summary>
    public List<TribalMoneyConfig> TribeMoneyConfigs { get; set; }

    public List<TribalWithdrawDepositInfo> TribeCashRecordList { get; set; }

    //商盟钱包
    public List<TribalMoneyConfig> TribeMoneyList { get; set; }

    public List<TribalTask> TribeTaskList { get; set; }

    public List<TribalEarningsEveryday> TribeEarningEveryDayList { get; set; }

    //暴走小人
    public List<ParkourTopMember> DomesThisWeekRankList { get; set; }

    public List<ParkourTopMember> DomesLastWeekList { get; set; }

    public List<ParkourPrize> DomesLastWeekPrizeList { get; set; }

    /// <summary>
    /// Copies profile values from playerData into this object through its setters. The setters only
    /// store the value, so the assignment order has no effect. Passing null throws
    /// NullReferenceException on the first read.
    /// </summary>
    public void UpdatePlayerData(PlayerData playerData)
    {
        UID = playerData.UID;
        Avatar = playerData.Avatar;
        NickName = playerData.NickName;
        PhoneNum = playerData.PhoneNum;
        PlayerMail = playerData.PlayerMail;
        WeChat = playerData.WeChat;
        Money = playerData.Money;
        Male = playerData.Male;
        Level = playerData.Level;
        EXP = playerData.EXP;
        Hair = playerData.Hair;
        Title = playerData.Title;
        ExpLevelUpNeed = playerData.ExpLevelUpNeed;
        ExpTotal = playerData.ExpTotal;
        RefCode = playerData.RefCode;
        RefUIDPhoneNumber = playerData.RefUIDPhoneNumber;
        RefUID = playerData.RefUID;
        // isFirstCatch and remainAdsTime are auto-properties, copied the same way as the
        // field-backed properties.
        isFirstCatch = playerData.isFirstCatch;
        remainAdsTime = playerData.remainAdsTime;
        Alipay = playerData.Alipay;
        RealName = playerData.RealName;
        Contribution = playerData.Contribution;
        TurntableNum = playerData.TurntableNum;
        Shjing = playerData.Shjing;
        Energy = playerData.Energy;
        IsWithdraw = playerData.IsWithdraw;
        // Copying stops at RelationID. ShoppingCommissionProportion, the grade auto-properties,
        // SkuImgUrl, SKUid and every list keep this object's current values.
        RelationID = playerData.RelationID;
    }

    /// <summary>
    /// Returns the first FriendData whose UID equals id, or null if none matches. When two entries
    /// share a UID, the earlier one in the list wins.
    /// </summary>
    public FriendData GetFriendById(int id)
    {
        // foreach over a null FriendDataList throws NullReferenceException rather than returning
        // null.
        foreach (var item in FriendDataList)
        {
            if (item.UID == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on AnimID, not IDAnim. With entries whose AnimIDs are 7 and 9, an argument of 9
    /// returns the second entry and 8 returns null.
    /// </summary>
    public AnimData GetAnimDataFromAnimId(int AnimID)
    {
        // An empty list goes straight to the null return; the loop by itself would give the same
        // result.
        if (AnimInfos.Count > 0)
        {
            for (int i = 0; i < AnimInfos.Count; i++)
            {
                if (AnimInfos[i].AnimID == AnimID)
                    return AnimInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry whose Athome is true. If several are true, the earliest one in the
    /// list wins; if none is true, the result is null.
    /// </summary>
    public AnimData GetCurrentAnimData()
    {
        if (AnimInfos.Count > 0)
        {
            for (int i = 0; i < AnimInfos.Count; i++)
            {
                if (AnimInfos[i].Athome)
                    return AnimInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search of shopDataList by GoodsID. An id that is not present returns null.
    /// </summary>
    public GoodsConfig GetGoodInfoFromID(int id)
    {
        for (int i = 0; i < shopDataList.Count; i++)
        {
            if (shopDataList[i].GoodsID == id)
                return shopDataList[i];
        }
        return null;
    }

    /// <summary>
    /// Searches BagDatas by GoodsID. An item absent from the bag returns null rather than an entry
    /// with Amount 0, so callers must handle null.
    /// </summary>
    public BagConfig GetBagInfoFromID(int id)
    {
        for (int i = 0; i < BagDatas.Count; i++)
        {
            if (BagDatas[i].GoodsID == id)
                return BagDatas[i];
        }
        return null;
    }

    /// <summary>
    /// Matches GoodsDebrisConfig.DebrisID within GoodsDebriList and does not look at DebrisData.
    /// </summary>
    public GoodsDebrisConfig GetDebrisInfoFromID(int id)
    {
        for (int i = 0; i < GoodsDebriList.Count; i++)
        {
            if (GoodsDebriList[i].DebrisID == id)
                return GoodsDebriList[i];
        }
        return null;
    }

    //根据ID返回动画的信息
    public AnimTypeInfo GetAnimTypeInfoFromID(int id)
    {
        for (int i = 0; i < AnimTypes.Count; i++)
        {
            if (AnimTypes[i].IDAnim == id)
                return AnimTypes[i];
        }
        return null;
    }

    //根据幸运转盘配置的ID获取配置的信息
    public ClientLuckyWheelConfig GetLuckyWheelInfoFromID(int id)
    {
        for (int i = 0; i < LuckyWheelConfigList.Count; i++)
        {
            if (LuckyWheelConfigList[i].ID == id)
                return LuckyWheelConfigList[i];
        }
        return null;
    }

    /// <summary>
    /// Initialises only AnimTypeList. Every list and object slot starts null, numbers start at 0
    /// and bools start false.
    /// </summary>
    public PlayerData()
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so the four keys added here
        // must stay distinct.
        AnimTypeList = new Dictionary<int, string>();
        AnimTypeList.Add(100010, "1000101");
        AnimTypeList.Add(100013, "1000131");
        AnimTypeList.Add(100011, "1000111");
        AnimTypeList.Add(100012, "1000121");
    }
}

//宠物数据
public class AnimData
{
    /// <summary>
    /// AnimInfo数据表ID
    /// </summary>
    public int AnimID { get; set; }

    /// <summary>
    /// 宠物的类型ID 
    /// </summary>
    public int IDAnim { get; set; }

    public string Nickname { get; set; }

    public string Gender { get; set; }

    public int Growth { get; set; }

    public int Stage { get; set; }

    /// <summary>
    /// StageProcess is a float, while Stage is an int; no code here derives one from the other.
    /// </summary>
    public float StageProcess { get; set; }

    public int Strength { get; set; }

    public int Starvation { get; set; }

    public int Thirsty { get; set; }

    public int Neat { get; set; }

    public int Healthy { get; set; }

    public int Hair { get; set; }

    /// <summary>
    /// GetCurrentAnimData reads this flag.
    /// </summary>
    public bool Athome { get; set; }

    /// <summary>
    /// Birthday and Age are plain strings with no parsing in this code.
    /// </summary>
    public string Birthday { get; set; }

    public string Age { get; set; }

    public string Lineage { get; set; }

    public string Generation { get; set; }

    public string Spouse { get; set; }

    public int MaxStrength { get; set; }

    public int Price { get; set; }

    public int BonusPoints { get; set; }
}

//宠物基础信息数据
public class AnimTypeInfo
{
    /// <summary>
    /// 宠物类型ID
    /// </summary>
    public int IDAnim { get; set; }

    /// <summary>
    /// 宠物类型名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 物种
    /// </summary>
    public int Species { get; set; }

    public int Price { get; set; }

    public int Level { get; set; }

    /// <summary>
    /// 达到最大成长值的条件
    /// </summary>
    public int MaxHealth { get; set; }

    public int MaxStarvation { get; set; }

    public int MaxGrowth { get; set; }

    /// <summary>
    /// A list of ints that stays null until assigned.
    /// </summary>
    public List<int> GrowthDebris { get; set; }

    public string Description { get; set; }
}

/// <summary>
/// The element type of shopDataList and the type of UseGoodsConfig; GetGoodInfoFromID returns it.
/// </summary>
public class GoodsConfig
{
    /// <summary>
    /// GoodsConfig数据表ID
    /// </summary>
    public int GoodsID { get; set; }

    public string Name { get; set; }

    public int Category { get; set; }

    public int Price { get; set; }

    public int Buff { get; set; }

    /// <summary>
    /// Species and Stage are lists rather than single values, so one goods entry can carry several
    /// of each.
    /// </summary>
    public List<int> Species { get; set; }

    public List<int> Stage { get; set; }

    public bool Sold { get; set; }

    public string Description { get; set; }

    public int Lowerbound { get; set; }
}

/// <summary>
/// The element type of GoodsDebriList. It shares the DebrisID name with DebrisConfig but has no
/// Amount.
/// </summary>
public class GoodsDebrisConfig
{
    public int DebrisID { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
}

/// <summary>
/// A second lazily created holder. Its atlases are public fields that stay null until assigned, and
/// it has no method to load or release them.
/// </summary>
public class AtlasData
{
    private static AtlasData instance;

    public UnityEngine.U2D.SpriteAtlas shopAtlas;
    public UnityEngine.U2D.SpriteAtlas hallAtlas;
    public UnityEngine.U2D.SpriteAtlas faceAtlas;

    /// <summary>
    /// The same first-read creation as PlayerData.Instance, and it returns one object from then on.
    /// </summary>
    public static AtlasData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AtlasData();
            }

            return instance;
        }
    }
}

//背包数据结构
public class BagConfig
{
    /// <summary>
    /// BagConfig数据表ID
    /// </summary>
    public int GoodsID { get; set; }

    public string Name { get; set; }

    public int Price { get; set; }

    public int Buff { get; set; }

    /// <summary>
    /// Amount is the only count on a bag entry.
    /// </summary>
    public int Amount { get; set; }

    public int Category { get; set; }
}

//碎片数据结构
public class DebrisConfig
{
    /// <summary>
    /// The element type of DebrisData, with a count in Amount.
    /// </summary>
    public int DebrisID { get; set; }

    public string Name { get; set; }

    public int Amount { get; set; }
}

//充值面板
public class RechargeConfig
{
    /// <summary>
    /// 配置表唯一标识Id
    /// </summary>
    public int RechargeId { get; set; }

    public int Score { get; set; }
    public int Price { get; set; }

    public string Type { get; set; }
}

//联系人信息
public class FriendData
{
    /// <summary>
    /// UID
    /// </summary>
    public int UID { get; set; }

    public string Avatar { get; set; }

    public string Nickname { get; set; }

    public string PhoneNumber { get; set; }

    public string Email { get; set; }

    public string Wechat { get; set; }

    public string Gender { get; set; }

    public int Level { get; set; }

    public int ExpCurrent { get; set; }

    public int ExpLevelUpNeed { get; set; }

    public string Title { get; set; }

    public bool IsOnline { get; set; }
}

/// <summary>
/// 邮件信息
/// </summary>
public class MailData
{
    public int ID { get; set; }

    /// <summary>
    /// FUID is an int, as are GoodsID and Amount below; Time is a string.
    /// </summary>
    public int FUID { get; set; }

    public string Time { get; set; }

    public bool Unread { get; set; }

    public string Message { get; set; }

    public int GoodsID { get; set; }

    public int Amount { get; set; }
}

/// <summary>
/// 世界消息数据
/// </summary>
public class WorldMessageData
{
    public int ID { get; set; }

    public int UID { get; set; }


    /// <summary>
    /// Time is stored as text and never parsed here.
    /// </summary>
    public string Time { get; set; }

    public string Message { get; set; }

    public string Avatar { get; set; }

    public string NickName { get; set; }
}

public class LogData
{
    public string Time { get; set; }

    public string Description { get; set; }
}

public class ChatsPreviewData
{
    public int UID { get; set; }

    public string Avatar { get; set; }

    public string Nickname { get; set; }

    public string Time { get; set; }

    public string Content { get; set; }
}

public class PersonalChatData
{
    public int MID { get; set; }

    public string Time { get; set; }

    public string Content { get; set; }

    public string Direction { get; set; }
}

public class RandomPlayerInfo
{
    /// <summary>
    /// Player is a full PlayerData built separately from Instance, so it carries its own
    /// AnimTypeList.
    /// </summary>
    public PlayerData Player { get; set; }

    public AnimData Anim { get; set; }

    public bool IsFriend { get; set; }
}
public class NoticeInfo
{
    public string Title { get; set; }

    public string Content { get; set; }

    public string StartTime { get; set; }

    public string EndTime { get; set; }
}

/// <summary>
/// Every member of LocationData is a lower-case string, including the coordinates and distance.
/// </summary>
public class LocationData
{
    public string name { get; set; }
    public string distance { get; set; }
    public string lat { get; set; }

    public string lon { get; set; }

    public string goodID { get; set; }

    public string mapID { get; set; }

    public string goodClass { get; set; }
}

/// <summary>
/// This class name is the Task that PlayerTaskDaily and PlayerTaskGrowth use. In files that also
/// import System.Threading.Tasks, the name must be qualified.
/// </summary>
public class Task
{
    public int ID { get; set; }

    public string Description { get; set; }

    public int ConfigDone { get; set; }

    public string Reward { get; set; }

    public int TaskType { get; set; }

    public int HasDone { get; set; }

    /// <summary>
    /// GotReward is a bool, while HasDone and ConfigDone are ints.
    /// </summary>
    public bool GotReward { get; set; }
}

public class MoneyConfig
{
    public int ID { get; set; }

    public float Money { get; set; }

    /// <summary>
    /// Chargefortrouble sits beside Money, but nothing here computes with the two together.
    /// </summary>
    public float Chargefortrouble { get; set; }
}

public class WithdrawDepositInfo
{
    public int ID { get; set; }

    public float Money { get; set; }

    public float RealMoney { get; set; }

    /// <summary>
    /// Status is a plain int whose values are not defined in this code.
    /// </summary>
    public int Status { get; set; }

    public string Time { get; set; }
}

public class MoneyLogItem
{
    public string Time { get; set; }

    public string Description { get; set; }

    public float Money { get; set; }
}



public class AppConfigs
{
    /// <summary>
    /// Serverversion is spelled differently from PlayerData.ServerVerSion, so code that copies by
    /// name will not match the two.
    /// </summary>
    public string Serverversion { get; set; }

    public string VersionDes { get; set; }

    public string AppUpdateType { get; set; }

    public string UpdateUrl { get; set; }

    public string UpdateTime { get; set; }
}


/// <summary>
/// ID is the key used by GetLuckyWheelInfoFromID; GoodsID and GoodsType describe the prize.
/// </summary>
public class ClientLuckyWheelConfig
{
    public int ID { get; set; }

    public int GoodsID { get; set; }

    public int GoodsType { get; set; }

    public string GoodsName { get; set; }

    public int Count { get; set; }
}

/// <summary>
/// Four independent first-time flags with no ordering enforced here.
/// </summary>
public class GuidanceInfo
{
    public bool IsFirstCatch { get; set; }

    public bool IsFirstFeed { get; set; }

    public bool IsFirstEnterScene { get; set; }

    public bool IsFirstGetFood { get; set; }
}

public class Helper
{
    /// <summary>
    /// Holds a title with two URL strings.
    /// </summary>
    public int ID { get; set; }

    public string Title { get; set; }

    public string ThumbUrl { get; set; }

    public string VideoUrl { get; set; }
}

//商盟数据

public class TribalMember
{
    public int ID { get; set; }

    public string NickName { get; set; }

    public string Avatar { get; set; }

    public float TribalEarnings { get; set; }

    public float MonthEarnings { get; set; }

    public string EnterTime { get; set; }

    /// <summary>
    /// Refuid and RefNickName are stored next to the member's own ID and NickName.
    /// </summary>
    public int Refuid { get; set; }

    public string RefNickName { get; set; }
}


/// <summary>
/// It has the same shape as WithdrawDepositInfo but is a distinct type, so lists of one cannot be
/// assigned to lists of the other.
/// </summary>
public class TribalWithdrawDepositInfo
{
    public int ID { get; set; }

    public float Money { get; set; }

    public float RealMoney { get; set; }

    public int Status { get; set; }

    public string Time { get; set; }
}

public class TribalMoneyConfig
{
    public int ID { get; set; }

    public float Money { get; set; }

    public float Chargefortrouble { get; set; }
}

public class TribalEarningsEveryday
{
    /// <summary>
    /// EarningsSum is stored as received; nothing here adds up EarningsOfSon and
    /// EarningsOfGrandson.
    /// </summary>
    public float EarningsSum { get; set; }

    public float EarningsOfSon { get; set; }

    public float EarningsOfGrandson { get; set; }

    public float Dividend { get; set; }

    public string Time { get; set; }
}

/// <summary>
/// Like Task, but the prize is split into PrizeID, PrizeName and PrizeCount instead of one Reward
/// string.
/// </summary>
public class TribalTask
{
    public int ID { get; set; }

    public string Description { get; set; }

    public int ConfigDone { get; set; }

    public int PrizeID { get; set; }

    public string PrizeName { get; set; }

    public int PrizeCount { get; set; }

    public int TaskType { get; set; }

    public int HasDone { get; set; }

    public bool GotReward { get; set; }
}
//end


//暴走小人数据

public class ParkourTopMember
{
    public int UID { get; set; }

    /// <summary>
    /// Rank is stored with each entry; the list order in the rank lists is not checked against it.
    /// </summary>
    public int Rank { get; set; }

    public string Avatar { get; set; }

    public string NickName { get; set; }

    public int Score { get; set; }
}

public class ParkourPrize
{
    public int PrizeID { get; set; }

    public string PrizeName { get; set; }

    public int PrizeCount { get; set; }
}
/// <summary>
/// No PlayerData member holds this type.
/// </summary>
public class Barrier
{
    public int ID { get; set; }

    public int Site { get; set; }

    public int Speed { get; set; }
}

//——————————————————————————————
//权益包/契约礼包
//活动数据
public class ActivityInfo
{

    public int ID { get; set; }

    public string Description { get; set; }

    public int ConfigDone { get; set; }

    public int PrizeID { get; set; }

    public int PrizeCount { get; set; }

    public int GotCount { get; set; }

    public int LimitCount { get; set; }

    /// <summary>
    /// HasDone is a float here, while in Task and TribalTask it is an int.
    /// </summary>
    public float HasDone { get; set; }

    public bool GotReward { get; set; }

}


/// <summary>
/// Five PlayerData lists share this element type; they are told apart only by which list an entry
/// sits in, and UIType is also stored on each entry.
/// </summary>
public class UIInfoToClient
{
    public int ID { get; set; }

    public int UIType { get; set; }

    public string Title { get; set; }

    public string OpenTarget { get; set; }

    public string PictureUrl { get; set; }

    public int PlatFormID { get; set; }

    public int ChildID { get; set; }
}

public class StoreConfig
{
    public int ID { get; set; }

    public int StoreID { get; set; }

    public string StoreName { get; set; }

    public int StoreType { get; set; }

    public int Price { get; set; }

    /// <summary>
    /// Price and DiscountPrice are both ints; nothing here compares them.
    /// </summary>
    public int DiscountPrice { get; set; }

    public int RemainCount { get; set; }

    public string Description { get; set; }
}

public class RecycleConfig
{
    public int ID { get; set; }

    public int RecycleID { get; set; }

    public int Count { get; set; }

    public string RecycleName { get; set; }

    public int RecycleType { get; set; }

    public int Price { get; set; }

    public int RemainCount { get; set; }

    /// <summary>
    /// IsRecycle is an int rather than a bool.
    /// </summary>
    public int IsRecycle { get; set; }

    public int LimitCount { get; set; }

    public string Description { get; set; }

    public int DogID { get; set; }
}


//森林
public class EnergyInfo
{
    /// <summary>
    /// The element type of ForstEnergyInfos. RemainHarvestTime is an int whose unit is not defined
    /// in this code.
    /// </summary>
    public int ID { get; set; }

    public int EnergyValue { get; set; }

    public int Status { get; set; }

    public int RemainHarvestTime { get; set; }

    public string CreateType { get; set; }
}

//他人的森林中能量控件详情
public class OtherPlayerEnergyInfo
{
    /// <summary>
    /// The element type of ForestTQEnergyList. It mirrors EnergyInfo without CreateType and adds
    /// HasStolen.
    /// </summary>
    public int ID { get; set; }

    public int EnergyValue { get; set; }

    public int Status { get; set; }

    public int RemainHarvestTime { get; set; }

    //被偷的次数
    public int HasStolen { get; set; }
}

//森林日志
public class ForestLog
{
    public int ID { get; set; }

    public string Description { get; set; }

    public string CreateTime { get; set; }
}
/// <summary>
/// The element type of ForstEnergyLogs; CreateTime is a string.
/// </summary>
public class EnergyLog
{
    public int ID { get; set; }

    public int EnergyValue { get; set; }

    public int Status { get; set; }

    public string CreateTime { get; set; }

    public string Description { get; set; }
}

public class EnergyRank
{
    public int RankNum { get; set; }

    public int UID { get; set; }

    public string NickName { get; set; }

    public string Avatar { get; set; }

    public int EnergySum { get; set; }
}

/// <summary>
/// No PlayerData list holds this type; DateTime here is a string property, not the System.DateTime
/// struct.
/// </summary>
public class EnergyChangeLog
{
    public int ID { get; set; }

    public int PropID { get; set; }

    public string PropName { get; set; }

    public string Description { get; set; }

    public int EnergyValue { get; set; }

    public string DateTime { get; set; }
}

//周三周六答题-----------------------
//答题
public class KnowledgeInfo
{
    /// <summary>
    /// Four answer strings plus a type, with no member marking the correct answer.
    /// </summary>
    public int ID { get; set; }

    public string Question { get; set; }

    public string AnswerA { get; set; }

    public string AnswerB { get; set; }

    public string AnswerC { get; set; }

    public string AnswerD { get; set; }

    public string QuestionType { get; set; }

    public string Description { get; set; }
}

//答题排行榜
public class KnowledgeTopMember
{
    public int UID { get; set; }

    public int Rank { get; set; }

    public string NickName { get; set; }

    public string Avatar { get; set; }

    public int CorrectCount { get; set; }
}


//打卡-----------------------
public class SignInConfig
{
    /// <summary>
    /// SignWeeklyList and SignDailyList both use this element type.
    /// </summary>
    public int ID { get; set; }

    public int PrizeID { get; set; }

    public string PrizeName { get; set; }

    public int PrizeCount { get; set; }

    public int PrizeType { get; set; }

    public int IntegralCount { get; set; }
}

//商盟------------------------
public class DividendUnitPriceInfo
{
    /// <summary>
    /// The element type of SHEcosystemSHFInfos.
    /// </summary>
    public float Price { get; set; }

    public string DateTime { get; set; }
}

//用户等级
public class UserGradeInfo
{
    /// <summary>
    /// Holds the current and next Integral values side by side; no progress is computed here.
    /// </summary>
    public int Grade { get; set; }

    public string Title { get; set; }

    public int Integral { get; set; }

    public string NextTitle { get; set; }

    public int NextIntegral { get; set; }

    public float CommissionSelf { get; set; }

    public float NextCommissionSelf { get; set; }
}

//用户等级
public class GradeRightsConfig
{
    /// <summary>
    /// No PlayerData member holds this type.
    /// </summary>
    public int ID { get; set; }

    public string Name { get; set; }

    public int NeedIntegral { get; set; }
}
/// <summary>
/// The element type of GradeIntegralLogs.
/// </summary>
public class IntegralLog
{
    public int Integral { get; set; }

    public string Description { get; set; }

    public string CreateTime { get; set; }
}

//邀请有礼
public class PosterConfig
{
    public int ID { get; set; }

    public string Name { get; set; }

    public string Url { get; set; }

    public string PosterType { get; set; }

    //二维码位置
    public int QRCodeOffsetX { get; set; }

    /// <summary>
    /// The QR code and font offsets are ints, stored as received with no range checks.
    /// </summary>
    public int QRCodeOffsetY { get; set; }

    public int FontOffsetX { get; set; }

    public int FontOffsetY { get; set; }
}

//------------------京东订单------------------------------
public class JDOrderInfo
{
    //商品SKUID
    public long SkuID { set; get; }

    //订单ID
    public long OrderID { set; get; }

    //SKU名称
    public string SkuName { set; get; }

    //SKU数量
    public long SkuNum { set; get; }

    //订单下单时间
    public string OrderTime { set; get; }


    //预估计算的佣金---注：已经确认废弃，不再赋值请使用Subsidy字段
    public float EstimateCosPrice { set; get; }

    //1为新锐用户，0表示成熟用户---注：新锐/成熟用户提供补贴时，补贴只发生在有效订单中)
    public int IsFree { set; get; }

    //订单状态 0-有效订单 -1 订单异常
    public int OrderStatus { set; get; }

    //订单推广收入乘以分成比例
    public float EstimateMoney { set; get; }

    //下单用户昵称
    public string UserName { set; get; }

    //用户类型(用户为补贴用户，并且订单生效的情况下才对补贴字段进行赋值，否则赋值为0)
    //成熟用户：0 ---不赋值(若为成熟用户，则子段取值为0)
    //新锐用户：1 ---补贴没填的情况下。默认显示0元
    public float Subsidy { set; get; }
}
