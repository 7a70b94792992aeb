/*
 * Shows the tribe's daily earnings records as a paged, scrollable list, with a header of total
 * earnings and balance and a button that opens SHTribeCashManager. Start subscribes to socket
 * messages and asks for the first 20 records. OnServerMessage turns each reply into rows, and
 * overscrolling past the bottom asks for the next page. offset and isTribeInfo are shared between
 * the request, reply and scroll handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BestHTTP.WebSocket;

public class SHTribeProfitManager : PanelBase
{
	private Button BackBtn;
	/// <summary>
	/// Records received so far, used as the Offset of the next request.
	/// </summary>
	private int offset;

	private Transform TribeTrans;
	private ScrollRect scrollViewRect;
	private GameObject tribeItem;
	/// <summary>
	/// Set after rows are added and cleared when a page request fires, so only one request is sent
	/// per reply.
	/// </summary>
	private bool isTribeInfo;

	private Transform TopTran;
	private Button CashBtn;
	private Button BalanceBtn;
	private Text TotalProfit;
	private Text Balance;

	public override void Init(params object[] args)
	{ 
		base.Init(args);
		skinPath = "Prefabs/Tribe/Tribeprofit";
		layer = PanelLayer.Panel;
	}

	public override void OnShowing()
	{
		base.OnShowing();

		var trans = skin.transform;
	    
		BackBtn= trans.Find("TOPImage/Back").GetComponent<Button>();
		BackBtn.onClick.AddListener(OnBackBtnClick);

		scrollViewRect = trans.Find("Scroll View").GetComponent<ScrollRect>();
		scrollViewRect.onValueChanged.AddListener(CheckScrollPos);
		TribeTrans = trans.Find("Scroll View/Viewport/Content").transform;

		tribeItem = Resources.Load("Prefabs/Tribe/TribeProfitItem", typeof(GameObject)) as GameObject;

		TopTran = trans.Find("TOPImage").transform;
		CashBtn = TopTran.Find("CashButton").GetComponent<Button>();
		CashBtn.onClick.AddListener(OnCaSHBtnClick);

		BalanceBtn = TopTran.Find("Balance").GetComponent<Button>();
		BalanceBtn.onClick.AddListener(OnCaSHBtnClick);

		TotalProfit = TopTran.Find("Profit/Num").GetComponent<Text>();
		Balance = TopTran.Find("Balance/Num").GetComponent<Text>();
	}

	/// <summary>
	/// Relies on the Text fields bound in OnShowing. The OnMessage subscription is removed in
	/// OnClosed.
	/// </summary>
	private void Start()
	{
		WSManager.instance.webSocket.OnMessage += OnServerMessage;
		offset = 0;
		isTribeInfo = false;
		TotalProfit.text = SHTribeManager.TribalEarnings.ToString();
		Balance.text = SHTribeManager.TribalBalance.ToString();
		
		GetTribeEaeningInfo(offset);
	}

	/// <summary>
	/// Asks for 20 daily records from start; the reply handler advances offset by the number
	/// received.
	/// </summary>
	private void GetTribeEaeningInfo(int start)
	{
		var msg = new GetTribalEarningsEverydayList() { Offset = start, Count = 20 };
		var json = JsonMapper.ToJson(msg);
		WSManager.instance.Send(json);
	}
    
	private void OnBackBtnClick()
	{
		Close();
	}

	public override void OnClosed()
	{
		base.OnClosed();
		WSManager.instance.webSocket.OnMessage -= OnServerMessage;
	}

	private void OnCaSHBtnClick()
	{
		PanelMgr.instance.OpenPanel<SHTribeCashManager>("");
	}

	/// <summary>
	/// Handles only messages whose Result is true. A GetTribalInfo reply redraws the header from
	/// SHTribeManager values, and an empty earnings page shows a tip and leaves offset unchanged.
	/// </summary>
	private void OnServerMessage(WebSocket ws, string msg)
	{
		JsonData jd = JsonMapper.ToObject(msg);
		if (jd != null && (bool)jd["Result"])
		{
			 if (jd["Whom"].ToString() == "GetTribalEarningsEverydayList")
			{
				JsonData jdList = jd["Infos"];
				if (jdList.Count < 1)
				{
					PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
					return;
				}

				PlayerData.Instance.TribeEarningEveryDayList = new List<TribalEarningsEveryday>();
				for (int i = 0; i < jdList.Count; i++)
				{
					TribalEarningsEveryday data = ResolveMsgTools.Instance.ResolveTribeEarningsEverydayConfig(jdList[i]);
					PlayerData.Instance.TribeEarningEveryDayList.Add(data);
				}

				// At offset 0 the layout is reset and the view scrolled to the top. Later pages
				// are appended below, so after pages of 20 and 15, offset is 35.
				if (offset == 0)
				{
					AddTribeEarningSingle(PlayerData.Instance.TribeEarningEveryDayList);
				}
				else
				{
					AddTribeEarningItem(PlayerData.Instance.TribeEarningEveryDayList);
				}
				offset += jdList.Count;
			}
			 else if (jd["Whom"].ToString() == "GetTribalInfo")
			{
				TotalProfit.text = SHTribeManager.TribalEarnings.ToString();
				Balance.text = SHTribeManager.TribalBalance.ToString();
			}
		}
	}

	/// <summary>
	/// Fixes the grid to fill from the top-left with a top pivot before adding rows, then scrolls
	/// to the top. It does not remove existing rows.
	/// </summary>
	private void AddTribeEarningSingle(List<TribalEarningsEveryday> data)
	{
		TribeTrans.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
		TribeTrans.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
		AddTribeEarningItem(data);
		scrollViewRect.verticalNormalizedPosition = 1;
	}

	/// <summary>
	/// An empty list returns without re-arming isTribeInfo. Names use the index within the page, so
	/// they repeat across pages.
	/// </summary>
	private void AddTribeEarningItem(List<TribalEarningsEveryday> data)
	{
		if (data.Count < 1)
		{
			return;
		}

		for (int i = 0; i < data.Count; i++)
		{
			var tribeItem = GameObject.Instantiate(this.tribeItem, TribeTrans);
			tribeItem.name = this.tribeItem.name + i;
			UpdateTribeEarningItem(tribeItem, data[i]);
		}
		isTribeInfo = true;
	}

	private void UpdateTribeEarningItem(GameObject item, TribalEarningsEveryday data)
	{
		item.transform.Find("Time").GetComponent<Text>().text = data.Time;
		item.transform.Find("ZuLaoProfit").GetComponent<Text>().text = "族老贡献:" + data.EarningsOfSon + "元";
		item.transform.Find("ZuYuanProfit").GetComponent<Text>().text = "族员贡献:" + data.EarningsOfGrandson + "元";
		item.transform.Find("SHFReward").GetComponent<Text>().text = "分红奖励:" + data.Dividend+ "元";
		item.transform.Find("SumProfit").GetComponent<Text>().text = data.EarningsSum + "元";
	}

	private void ClearItem()
	{
		var childcnt = TribeTrans.childCount;
		if (childcnt > 0)
		{
			for (int i = 0; i < childcnt; i++)
			{
				GameObject.Destroy(TribeTrans.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// A y below -0.01 occurs only during elastic overscroll past the bottom, which triggers the
	/// next page while isTribeInfo is set.
	/// </summary>
	private void CheckScrollPos(Vector2 pos)
	{
		if (pos.y < -0.01)
		{
			if (isTribeInfo)
			{
				GetTribeEaeningInfo(offset);
				isTribeInfo = false;
			}
		}
	}
}
