/*
 * Shows a paged list of tribe members on one of two tabs (zulao and zuyuan), with a search by ID
 * and a header of total earnings and balance. OnShowing binds the widgets, and Start then
 * subscribes to socket messages and requests the first page. Replies arrive in OnServerMessage,
 * which turns them into TribalMember rows and either replaces or appends list items. offSet,
 * isTribeInfo and ttype are shared across these steps: they track how many rows are loaded,
 * whether another page may be requested, and which tab is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BestHTTP.WebSocket;

public class SHTribeListManager : PanelBase
{
	private Transform TopTran;
	private Transform MiddleTran;

	private Button BackBtn;

	private Text TotalProfit;
	private Text Balance;

	/// <summary>
	/// Count of rows received so far for the current tab, sent as Offset in the next page request.
	/// It is reset to 0 when the list reloads or the tab changes.
	/// </summary>
	private int offSet;

	private ScrollRect scrollViewRect;
	private GameObject TribeItem;
	/// <summary>
	/// Pagination gate. It is set once rows are added and cleared when a scroll triggers a request,
	/// so one overscroll sends at most one request until the reply adds rows.
	/// </summary>
	private bool isTribeInfo;

	private Button CashBtn;
	private Button BalanceBtn;
	private InputField CheckInput;
	private Button CheckBtn;
	private bool isCheck;
	private Button TribeZLBtn;
	private Button TribeZYBtn;
	/// <summary>
	/// The Total value from the last list reply, shown next to the count label.
	/// </summary>
	private int tribelNum;
	private Transform TribeNumTran;
	/// <summary>
	/// Active tab. It chooses the request type, which list replies are accepted, the tab sprites,
	/// and whether rows show the zulao line.
	/// </summary>
	private TribeType ttype;

	/// <summary>
	/// Only records the prefab path and layer; widgets are looked up later in OnShowing, once skin
	/// exists.
	/// </summary>
	public override void Init(params object[] args)
	{
		base.Init(args);
		skinPath = "Prefabs/Tribe/TribeList";
		layer = PanelLayer.Panel;
	}

	/// <summary>
	/// The Find paths must match the TribeList prefab hierarchy: a missing child gives a null
	/// Transform and the GetComponent call after it throws.
	/// </summary>
	public override void OnShowing()
	{
		base.OnShowing();
		var trans = skin.transform;
		TopTran = trans.Find("TOPImage").transform;
		BackBtn = TopTran.Find("Back").GetComponent<Button>();
		BackBtn.onClick.AddListener(OnBackBtnClick);

		CashBtn = TopTran.Find("CashButton").GetComponent<Button>();
		CashBtn.onClick.AddListener(OnCaSHBtnClick);

		TotalProfit = TopTran.Find("Profit/Num").GetComponent<Text>();
		Balance = TopTran.Find("Balance/Num").GetComponent<Text>();

		BalanceBtn = TopTran.Find("Balance").GetComponent<Button>();
		BalanceBtn.onClick.AddListener(OnCaSHBtnClick);

		MiddleTran = trans.Find("Scroll View/Viewport/Content").transform;
		scrollViewRect = trans.Find("Scroll View").GetComponent<ScrollRect>();
		scrollViewRect.onValueChanged.AddListener(CheckScrollPos);
		// The row prefab is loaded once here and instantiated for every row.
		TribeItem = Resources.Load("Prefabs/Tribe/TribeItem", typeof(GameObject)) as GameObject;

		TribeZLBtn = trans.Find("SelectList/ZuLao").GetComponent<Button>();
		TribeZLBtn.onClick.AddListener(OnTribeZLBtnClick);

		TribeZYBtn = trans.Find("SelectList/ZuYuan").GetComponent<Button>();
		TribeZYBtn.onClick.AddListener(OnTribeZYBtnClick);

		CheckInput = trans.Find("Check/InputField").GetComponent<InputField>();

		CheckBtn = trans.Find("Check/CheckButton").GetComponent<Button>();
		CheckBtn.onClick.AddListener(GetTribelMemerByID);

		TribeNumTran = trans.Find("Num").transform;
	}

	/// <summary>
	/// Needs the fields set in OnShowing, since UpdatePlayerInfo writes to the header Text objects.
	/// The OnMessage subscription made here is removed in OnClosed.
	/// </summary>
	private void Start()
	{
		isCheck = false;			
		ttype = TribeType.zulao;
		UpdatePlayerInfo();
		WSManager.instance.webSocket.OnMessage += OnServerMessage;
		isTribeInfo = false;
		GetTribeList();
	}

	public void GetTribeList()
	{
		offSet = 0;
		GetTribeConfig(offSet);
	}

	/// <summary>
	/// Search for the active tab. Empty input drops back to the paged list; otherwise a by-ID
	/// request is sent, and its reply replaces the list with one row.
	/// </summary>
	private void GetTribelMemerByID()
	{
		switch (ttype)
		{
			case TribeType.zulao:
				if (CheckInput.text == "")
				{
					isCheck = false;
					GetTribeList();
					return;
				}
				isCheck = true;
				GetTribalMembersByID msg = new GetTribalMembersByID() { UID = int.Parse(CheckInput.text) };
				WSManager.instance.Send(JsonMapper.ToJson(msg));
				break;
			case TribeType.zuyuan:
				if (CheckInput.text == "")
				{
					isCheck = false;
					GetTribeList();
					return;
				}
				isCheck = true;
				GetTribalGrandsonByID gmsg = new GetTribalGrandsonByID() { UID = int.Parse(CheckInput.text) };
				WSManager.instance.Send(JsonMapper.ToJson(gmsg));
				break;
		}
	}

	/// <summary>
	/// Requests a page of 20 starting at start. Example: with offSet 20 this asks for rows 20 to
	/// 39, and the reply then raises offSet to 40.
	/// </summary>
	private void GetTribeConfig(int start)
	{
		switch (ttype)
		{
			case TribeType.zulao:
				var msg1 = new GetTribalMembersList() { Offset = start, Count = 20 };
				var json1 = JsonMapper.ToJson(msg1);
				WSManager.instance.Send(json1);
				break;
			case TribeType.zuyuan:
				var msg2 = new GetTribalGrandsonList() { Offset = start, Count = 20 };
				var json2 = JsonMapper.ToJson(msg2);
				WSManager.instance.Send(json2);
				break;
		}
	}

	/// <summary>
	/// Copies the header totals from SHTribeManager and sets the active sprite on the current tab
	/// and the normal sprite on the other.
	/// </summary>
	public void UpdatePlayerInfo()
	{
		TotalProfit.text = SHTribeManager.TribalEarnings.ToString();
		Balance.text = SHTribeManager.TribalBalance.ToString();
		switch (ttype)
		{
			case TribeType.zulao:
				TribeZLBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zulao_active", typeof(Sprite)) as Sprite;
				TribeZYBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zuyuan_nomal", typeof(Sprite)) as Sprite;
				break;
			case TribeType.zuyuan:
				TribeZLBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zulao_nomal", typeof(Sprite)) as Sprite;
				TribeZYBtn.GetComponent<Image>().sprite = Resources.Load("TextureUI/Tribe/tribe_zuyuan_active", typeof(Sprite)) as Sprite;
				break;
		}
	}

	public enum TribeType
	{
		zulao,
		zuyuan
	}

	/// <summary>
	/// Does nothing if the tab is already active. Otherwise it clears rows, resets offSet, repaints
	/// the tabs and loads page one. List replies still in flight for the old tab are later dropped
	/// by the ttype check.
	/// </summary>
	private void OnTribeZLBtnClick()
	{
		if (ttype == TribeType.zulao)
		{
			return;
		}
		ttype = TribeType.zulao;
		ClearItem();
		offSet = 0;
		UpdatePlayerInfo();
		GetTribeConfig(offSet);
	}

	private void OnTribeZYBtnClick()
	{
		if (ttype == TribeType.zuyuan)
		{
			return;
		}
		ttype = TribeType.zuyuan;
		ClearItem();
		offSet = 0;
		UpdatePlayerInfo();
		GetTribeConfig(offSet);
	}

	public void OnBackBtnClick()
	{
		Close();
	}

	public override void OnClosed()
	{
		base.OnClosed();
		WSManager.instance.webSocket.OnMessage -= OnServerMessage;
	}

	/// <summary>
	/// A y of 0 is the bottom of the ScrollRect, so a value below -0.01 occurs only when elastic
	/// overscroll pulls past the bottom. That is when the next page is fetched.
	/// </summary>
	private void CheckScrollPos(Vector2 pos)
	{
		if (pos.y < -0.01)
		{
			if (isTribeInfo)
			{
				GetTribeConfig(offSet);
				isTribeInfo = false;
			}
		}
	}

	/// <summary>
	/// First-page path: the grid fills from the top-left with a top pivot, old rows are cleared,
	/// and the view jumps back to the top.
	/// </summary>
	public void AddTribeMemberItem(List<TribalMember> data)
	{
		MiddleTran.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperLeft;
		MiddleTran.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
		ClearItem();
		AddTribeMemberSingle(data);
		scrollViewRect.verticalNormalizedPosition = 1;
	}

	/// <summary>
	/// Appends rows. An empty list returns without re-arming isTribeInfo. Names use the index
	/// within the page, so they repeat across pages.
	/// </summary>
	private void AddTribeMemberSingle(List<TribalMember> data)
	{
		if (data.Count < 1)
		{
			return;
		}

		for (int i = 0; i < data.Count; i++)
		{
			var tribeItem = GameObject.Instantiate(TribeItem, MiddleTran);
			tribeItem.name = TribeItem.name + i;
			UpdateTribeMemberItem(tribeItem, data[i]);
		}
		isTribeInfo = true;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid for
	/// the whole loop.
	/// </summary>
	private void ClearItem()
	{
		var childcnt = MiddleTran.childCount;
		if (childcnt > 0)
		{
			for (int i = 0; i < childcnt; i++)
			{
				GameObject.Destroy(MiddleTran.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// An Avatar of 6 or more characters is passed to SDKManager to load; shorter values get the
	/// bundled default head icon.
	/// </summary>
	private void UpdateTribeMemberItem(GameObject item, TribalMember data)
	{
		if (data.Avatar.Length >= 6)
		{
			SDKManager._instance.SetHeadImg(data.Avatar, item.transform.Find("HeadImg/Image").GetComponent<Image>());
		}
		else
		{
			item.transform.Find("HeadImg/Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
		}

		item.transform.Find("Name").GetComponent<Text>().text = data.NickName + "(" + data.ID + ")";
		item.transform.Find("Time").GetComponent<Text>().text = "加入时间: " + data.EnterTime;
		item.transform.Find("Profit").GetComponent<Text>().text = "贡献收益(元): " + data.TribalEarnings;
		item.transform.Find("CurrentProfit").GetComponent<Text>().text = "本月贡献(元): " + data.MonthEarnings;
		if (ttype == TribeType.zulao)
		{
			item.transform.Find("Zulao").gameObject.SetActive(false);
		}
		else
		{
			item.transform.Find("Zulao").gameObject.SetActive(true);
			item.transform.Find("Zulao").GetComponent<Text>().text = "族老:" + data.RefNickName + "(" + data.Refuid + ")";
		}
	}

	private void OnCaSHBtnClick()
	{
		PanelMgr.instance.OpenPanel<SHTribeCashManager>("");
	}

	/// <summary>
	/// Only messages whose Result is true are handled, dispatched on Whom. A list reply for the
	/// other tab is dropped. Total updates the count even on an empty page, where a tip is shown
	/// and offSet stays unchanged. PlayerData.Instance.TribalList is rebuilt on each reply, so it
	/// holds only the latest page.
	/// </summary>
	private void OnServerMessage(WebSocket ws, string msg)
	{
		JsonData jd = JsonMapper.ToObject(msg);
		if (jd != null && (bool)jd["Result"])
		{
			if (jd["Whom"].ToString() == "GetTribalMembersList")
			{
				JsonData jdList = jd["Members"];
				if (ttype != TribeType.zulao)
				{
					return;
				}
				tribelNum = (int)jd["Total"];
				UpdateTribeNumStatus(0);
				if (jdList.Count < 1)
				{
					PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
					return;
				}
				PlayerData.Instance.TribalList = new List<TribalMember>();
				for (int i = 0; i < jdList.Count; i++)
				{
					TribalMember data =ResolveMsgTools.Instance.ResolveTribalMemberConfig(jdList[i]);
					PlayerData.Instance.TribalList.Add(data);
				}

				// offSet 0 means this is the first page, which replaces the list; later pages are
				// appended. Example: two pages of 20 leave offSet at 40.
				if(offSet == 0)
				{
					AddTribeMemberItem(PlayerData.Instance.TribalList);
				}
				else
				{
					AddTribeMemberSingle(PlayerData.Instance.TribalList);
				}
				offSet += jdList.Count;
			}else if (jd["Whom"].ToString() == "GetTribalMembersByID")
			{
				JsonData jdList = jd["Info"];
				if (jdList == null)
				{
					return;
				}
				TribalMember member = ResolveMsgTools.Instance.ResolveTribalMemberConfig(jdList);
				CreatTribeItemByID(member);
			}else if (jd["Whom"].ToString() == "GetTribalGrandsonList")
			{
				JsonData jdList = jd["Members"];
				if (ttype != TribeType.zuyuan)
				{
					return;
				}
				tribelNum = (int)jd["Total"];
				UpdateTribeNumStatus(1);
				if (jdList.Count < 1)
				{
					PanelMgr.instance.OpenPanel<ShowTips>("", "没有更多的信息了...");
					return;
				}
				PlayerData.Instance.TribalList = new List<TribalMember>();
				for (int i = 0; i < jdList.Count; i++)
				{
					TribalMember data = ResolveMsgTools.Instance.ResolveTribalMemberConfig(jdList[i]);
					PlayerData.Instance.TribalList.Add(data);
				}

				if (offSet == 0)
				{
					AddTribeMemberItem(PlayerData.Instance.TribalList);
				}
				else
				{
					AddTribeMemberSingle(PlayerData.Instance.TribalList);
				}
				offSet += jdList.Count;
			}else if (jd["Whom"].ToString() == "GetTribalGrandsonByID")
			{
				JsonData jdList = jd["Info"];
				if (jdList == null)
				{
					return;
				}
				TribalMember member = ResolveMsgTools.Instance.ResolveTribalMemberConfig(jdList);
				CreatTribeItemByID(member);
			}
		}
	}

	/// <summary>
	/// 0 sets the zulao count label and 1 the zuyuan label; any other value keeps the label and
	/// updates only the number.
	/// </summary>
	private void UpdateTribeNumStatus(int type)
	{
		if(type == 0)
		{
			TribeNumTran.Find("Text").GetComponent<Text>().text = "当前族老数量:";
		}else if(type == 1)
		{
			TribeNumTran.Find("Text").GetComponent<Text>().text = "当前族员数量:";
		}
		TribeNumTran.Find("Zulao").GetComponent<Text>().text = tribelNum.ToString();
	}

	/// <summary>
	/// Clears the list and fills one new row, using the same field layout as UpdateTribeMemberItem.
	/// </summary>
	private void CreatTribeItemByID(TribalMember data)
	{
		ClearItem();
		var item = GameObject.Instantiate(TribeItem, MiddleTran);

		if (data.Avatar.Length >= 6)
		{
			SDKManager._instance.SetHeadImg(data.Avatar, item.transform.Find("HeadImg/Image").GetComponent<Image>());
		}
		else
		{
			item.transform.Find("HeadImg/Image").GetComponent<Image>().sprite = Resources.Load("TextureUI/HeadIcon/sh_juese05", typeof(Sprite)) as Sprite;
		}

		item.transform.Find("Name").GetComponent<Text>().text = data.NickName + "(" + data.ID + ")";
		item.transform.Find("Time").GetComponent<Text>().text = "加入时间: " + data.EnterTime;
		item.transform.Find("Profit").GetComponent<Text>().text = "贡献收益(元): " + data.TribalEarnings;
		item.transform.Find("CurrentProfit").GetComponent<Text>().text = "本月贡献(元): " + data.MonthEarnings;
		if ( ttype == TribeType.zulao)
		{
			item.transform.Find("Zulao").gameObject.SetActive(false);
		}
		else
		{
			item.transform.Find("Zulao").gameObject.SetActive(true);
			item.transform.Find("Zulao").GetComponent<Text>().text = "族老:" + data.RefNickName + "(" + data.Refuid + ")";
		}
	}
}
