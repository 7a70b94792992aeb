/*
 * Shows a frequently-asked-questions panel. Init sets the skin prefab path and layer. OnShowing
 * looks up the back button, eight question buttons under the scroll view's content and a separate
 * answer panel. Each question button is wired to OnOderBtnClick with a fixed index from 0 to 7,
 * matching the numbered child it was found under. That method reveals the answer panel and writes
 * the matching question and answer into its Ques and Anser labels. The answer panel's own back
 * button only hides it, while the top back button closes the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonProblemManager : PanelBase {
    Button BackBtn;
    Transform MainTran;
    Transform mainParent;

    #region//答案信息面板
    Transform AnserTran;
    Button CloseAnserBtn;
    string QuesStr;
    string AnserStr;
    #endregion

    #region//信息面板
    Button Order1Btn;
    Button Order2Btn;
    Button Commission1Btn;
    Button Commission2Btn;
    Button coupon1Btn;
    Button coupon2Btn;
    Button share1Btn;
    Button share2Btn;
    #endregion

    /// <summary>
    /// Only records the skin prefab path and layer; no UI objects are looked up here.
    /// </summary>
    public override void Init(params object[] args) {
        base.Init(args);
        skinPath = "Prefabs/Person/CommonProblemPanel";
        layer = PanelLayer.Panel;
    }

    // Use this for initialization
    public override void OnShowing() {
        base.OnShowing();
        Transform skinTransform = skin.transform;
        BackBtn = skinTransform.Find("TOPImage/Back").GetComponent<Button>();
        BackBtn.onClick.AddListener(OnBackOnClick);
        MainTran = skinTransform.Find("Scroll View");
        mainParent = MainTran.Find("Viewport/Content");
        // Each button sits under a group object (Order, Commission, coupon, share) and is named by
        // its index, and its lambda passes that same index, so renaming a child and reordering the
        // switch cases below must be done together.
        Order1Btn = mainParent.Find("Order/0").GetComponent<Button>();
        Order1Btn.onClick.AddListener(() => OnOderBtnClick(0));
        Order2Btn = mainParent.Find("Order/1").GetComponent<Button>();
        Order2Btn.onClick.AddListener(() => OnOderBtnClick(1));
        Commission1Btn = mainParent.Find("Commission/2").GetComponent<Button>();
        Commission1Btn.onClick.AddListener(() => OnOderBtnClick(2));
        Commission2Btn = mainParent.Find("Commission/3").GetComponent<Button>();
        Commission2Btn.onClick.AddListener(() => OnOderBtnClick(3));
        coupon1Btn = mainParent.Find("coupon/4").GetComponent<Button>();
        coupon1Btn.onClick.AddListener(() => OnOderBtnClick(4));
        coupon2Btn = mainParent.Find("coupon/5").GetComponent<Button>();
        coupon2Btn.onClick.AddListener(() => OnOderBtnClick(5));
        share1Btn = mainParent.Find("share/6").GetComponent<Button>();
        share1Btn.onClick.AddListener(() => OnOderBtnClick(6));
        share2Btn = mainParent.Find("share/7").GetComponent<Button>();
        share2Btn.onClick.AddListener(() => OnOderBtnClick(7));

        // The answer panel is a sibling of the scroll view rather than part of it, and its back
        // button uses the TOPImage/Back path relative to that panel.
        AnserTran = skinTransform.Find("AnserPanel");
        CloseAnserBtn = AnserTran.Find("TOPImage/Back").GetComponent<Button>();
        CloseAnserBtn.onClick.AddListener(OnBackAnserBtnClick);
    }
    // Use this for initialization
    void Start() {
        QuesStr = "";
        AnserStr = "";
    }
    public void OnBackOnClick() {
        Close();
    }

    public override void OnClosed() {
        base.OnClosed();

    }
    /// <summary>
    /// Hides only the answer panel, so the user returns to the question list while the FAQ panel
    /// stays open.
    /// </summary>
    void OnBackAnserBtnClick() {
        AnserTran.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the answer panel first, then overwrites the Ques and Anser labels for index i; for
    /// example, index 3 (the second Commission button) fills in the commission question. An index
    /// outside 0–7 matches no case, so the panel opens with whatever text it held before.
    /// </summary>
    void OnOderBtnClick(int i) {
        AnserTran.gameObject.SetActive(true);
        switch (i) {
            case 0:
        AnserTran.Find("Ques").GetComponent<Text>().text = "问：已确认收货的订单为什么失效了？";
        AnserTran.Find("Anser").GetComponent<Text>().text = "答：如果确认收货之后再申请售后，比如退邮费或退货这样的情况，订单就会失效！";       
                break;
            case 1:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：为什么下单后没有显示？";
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：一般情况下，拍下订单5分钟内就可以同步到山海世界，如果超过10分钟仍未同步到山海世界，可以联系客服，提供您的订单号，进行确认原因";
                break;
            case 2:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：什么时候可以提现?？";
                // The string is joined with + only to keep source lines short; each \n starts a
                // new line inside the label.
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：本月自购或分享商品的订单佣金，会在次月25号统一结算至钱包可提现余额，即可提现。\n完成的" +
                                                                    "邀请拉新活动奖励在次月10号统一结算至钱包可提现余额，即可提现";
                break;
            case 3:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：为什么下单后没有佣金？";
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：购买商品时请注意避免以下几种操作，否则将会得不到佣金。\n一、领券后加入购物车或收藏后再购买\n二、使用集分宝、" +
                                                                    "红包以及其他第三方优惠\n三、领券后购买了店铺的其他商品\n四、咨询点击时，通过店家发的链接下单\n" +
                                                                    "五、使用手机淘宝、京东、拼多多以外的任何手机APP下单\n\n正确的下单方式：复制口令或链接->打开淘宝/京东/拼多多->领券->选择规格->立即下单。";
                break;
            case 4:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：为什么领券提示优惠券已失效？";
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：购物平台的商家设置的优惠券是有时效性，等过了时效性，优惠券就会显示失效了，可以查看其他商品";
                break;
            case 5:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：在商品详情中立即购买无法跳转怎么解决？";
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：一、有可能是您手机网络问题，切换一下网络重新刷新试一下\n二、您可以关闭您的APP，重新启动打开试一下\n三、如果以上两种方式都不行，可以联系我们的官方客服，将问题反馈给客服";
                break;
            case 6:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：怎么分享推广商品优惠券？";
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：在山海世界中，打开您想要分享的商品详情页，在下方会出现“分享赚钱”，点击，即可分享啦，目前可以分享到微信好友或朋友圈";
                break;
            case 7:
                AnserTran.Find("Ques").GetComponent<Text>().text = "问：怎么邀请注册？";
                AnserTran.Find("Anser").GetComponent<Text>().text = "答：目前山海世界有四种方式可以邀请好友注册\n一、进入新人0元购页面，进行分享给好友\n二、进入邀请任务页面，分享链接给好友\n" +
                                                                    "三、进入我的部落、邀请好友\n四、在“我的-邀请好友”直接分享海报给好友\n\n微信识别链接或二维码，会自动锁定关系";
                break;
        }
    }
}
