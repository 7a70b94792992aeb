/*
 * Shows a daily dividend unit price trend as a row of sliders. Start subscribes to websocket
 * messages and sends a price request. OnServerMessage picks out the matching reply, stores the
 * entries in PlayerData and tracks the highest price in maxShf. UpdateSHFDailyInfos then fills the
 * prefab's pre-built rows, scaling each bar against the ceiling chosen by MaxSliderValue. OnClosed
 * removes the message handler that Start added.
 */
using System.Collections.Generic;
using BestHTTP.WebSocket;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SHEcosystemManager : PanelBase
{
    Button CloseBtn;
    Transform MainTran;
    Transform SHFParent;
    /// <summary>
    /// Highest price seen so far; it sets the scale ceiling and is reset to 0 only in Start.
    /// </summary>
    float maxShf;
    public override void Init(params object[] args)
    {
        base.Init(args);
        skinPath = "Prefabs/SHEcosystemPanel";
        layer = PanelLayer.Panel;
    }
    public override void OnShowing()
    {
        base.OnShowing();
        Transform skinTrans = skin.transform;
        CloseBtn = skinTrans.Find("TOPImage/Back").GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        MainTran = skinTrans.Find("Scroll View/Viewport/Content");
        SHFParent = MainTran.Find("SHF/Trend");
        

    }
    private void Start()
    {
        WSManager.instance.webSocket.OnMessage += OnServerMessage;
        // Cleared before the request goes out, so the ceiling comes only from prices received
        // after this panel starts.
        maxShf = 0;
        GetSHFPrice();
        Umeng.Analytics.Event("shecosystem_open");
    }
    //获取每日分红单价数据
    void GetSHFPrice()
    {
        GetDividendUnitPriceInfo getdividend = new GetDividendUnitPriceInfo();
        WSManager.instance.Send(JsonMapper.ToJson(getdividend));
    }


    void OnCloseBtnClick()
    {

        Close();

    }
    public override void OnClosed()
    {
        base.OnClosed();
        WSManager.instance.webSocket.OnMessage -= OnServerMessage;


    }

    private void OnServerMessage(WebSocket ws, string msg)
    {
        JsonData jsonMessage = JsonMapper.ToObject(msg);
        // Every websocket message reaches this handler; only a successful reply whose Whom field
        // names the price request is handled, and others are ignored.
        if (jsonMessage != null && (bool)jsonMessage["Result"] && jsonMessage["Whom"].ToString() == "GetDividendUnitPriceInfo")
        {
            JsonData sdata = jsonMessage["Infos"];

            // The stored list is replaced, not appended, so it holds only the latest reply.
            PlayerData.Instance.SHEcosystemSHFInfos = new List<DividendUnitPriceInfo>();
            for (int j = 0; j < sdata.Count; j++)
            {
                DividendUnitPriceInfo shfinfo = ResolveMsgTools.Instance.ResovleEcosystemSHFConfig(sdata[j]);
                PlayerData.Instance.SHEcosystemSHFInfos.Add(shfinfo);
                if(shfinfo.Price > maxShf)
                {
                    maxShf = shfinfo.Price;
                }

            }
            UpdateSHFDailyInfos(PlayerData.Instance.SHEcosystemSHFInfos);
              
        }
    }

    void UpdateSHFDailyInfos(List<DividendUnitPriceInfo> data)
    {
        float sliderMax =MaxSliderValue();
        // Walks the fixed rows under Trend, not the data: rows past data.Count are hidden, and
        // entries past the row count are never shown.
        for (int i = SHFParent.childCount,j =0;j<i;j++)
        {
            if(j < data.Count)
            {
                SHFParent.GetChild(j).gameObject.SetActive(true);
                Transform shfmodel=SHFParent.GetChild(j);
                shfmodel.Find("Times").GetComponent<Text>().text = data[j].DateTime;
                shfmodel.Find("Price").GetComponent<Text>().text = data[j].Price.ToString() + "元";
                // Bar fill is the price over the ceiling. For example, prices peaking at 3.2 give
                // a ceiling of 5, so a 3.2 entry fills 0.64.
                shfmodel.GetComponent<Slider>().value = (data[j].Price / sliderMax) ;
                // The label moves right from its current position by fill × 400, which is 256
                // units in the 0.64 case.
                shfmodel.Find("Price").localPosition = shfmodel.Find("Price").localPosition + new Vector3(shfmodel.GetComponent<Slider>().value * 400,0,0);
            }
            else
            {
                SHFParent.GetChild(j).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Rounds maxShf up to a step of 1, 2, 5, 10, 20 or 50, and anything 20 or more uses 50. Bounds
    /// are exclusive above 1: a peak of exactly 1 gives 1, but exactly 2 gives 5.
    /// </summary>
    float MaxSliderValue()
    {
        float sliderValue = 0;
        if(maxShf <= 1)
        {
            sliderValue = 1;
        }
        else if(maxShf<2)
        {
            sliderValue = 2;
        }
        else if(maxShf<5)
        {
            sliderValue = 5;
        }
        else if(maxShf<10)
        {
            sliderValue = 10;
        }
        else if(maxShf < 20)
        {
            sliderValue = 20;
        }
        else
        {
            sliderValue = 50;
        }
        return sliderValue;
    }
}
