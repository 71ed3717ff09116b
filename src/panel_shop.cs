/*
 * Runs the shop screen. Start caches its widgets, fills up to twelve item slots from shop's
 * filtered list, selects the first id and plays an entry transition. A slot click sets
 * current_item_id and moves the highlight. showinfo fills the info area and wires the buy button,
 * and buy checks repeat rules, snack count and money from the "shop" XML row before charging and
 * granting that row's rewards. Awake adds a lottery icon that opens Panel_Lottery.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using GameAnalyticsSDK;
using Spine.Unity;


public class panel_shop : MonoBehaviour {

	static private panel_shop instanceShop = null;

	public GameObject ItemGameObject;
	public GameObject ItemlistGameObject;

	public int current_item_id;

	public Text NameText;
	public Text DescText;
	public Text moneyText;

	public GameObject BuyGameObject;
	// 乐透
	private GameObject lottery;
	private Dictionary<string, UnityEngine.UI.Image> mImages;
	private void Awake ()
	{
		mImages = UI.GetImage (transform);
		// The icon appears when lottery plays remain or numbers are already drawn. Its sprite is
		// "lottery" when there are no numbers or they were bought, otherwise "lottery_open".
		if (player_data.Instance.lotteryCount > 0 || player_data.Instance.lotteryNum != null) {
			int[] lotteryNum = player_data.Instance.lotteryNum;
			lottery = transform.Find ("Image_Lottery").gameObject;
			lottery.SetActive (true);
			string imgStr =
				lotteryNum == null || player_data.Instance.lotteryBought ? "lottery" : "lottery_open";
			lottery.GetComponent<Image> ().sprite =
				Resources.Load<Sprite> ("UI/lottery/" + imgStr);
			EventTriggerListener.Get(lottery).onClick = OpenLotteryPanel;


		}
	}

	private void OpenLotteryPanel(GameObject go)
	{
		GameObject panelObj = (GameObject) Resources.Load("UIPanel/Panel_Lottery");
		// The lottery panel is parented beside the shop, not inside it, and is handed the icon
		// object through Init.
		GameObject panel = Instantiate(panelObj, transform.parent);
		Panel_Lottery lotteryPanel = panel.GetComponent<Panel_Lottery>();
		lotteryPanel.Init(lottery);

	}
		
	static public panel_shop InstanceShop
	{
		get
		{
			if (instanceShop == null)
			{
				// Only reached before Start assigns the instance; the open shop panel is looked up.
				instanceShop = FindObjectOfType<panel_shop>();
			}
			return instanceShop;
		}
		set {
			instanceShop = value;
		}
	}

	public void create_item(int itemid,int index)
	{
		GameObject Item = ItemlistGameObject.transform.GetChild(index).gameObject;
		Item.SetActive (true);
		Item.GetComponent<shop_item>().create(itemid);

		Item.transform.Find ("spine").gameObject.SetActive (false);

		// The closure captures this call's itemid and Item, so each slot's click selects its own
		// id and shows its own spine highlight.
		Item.GetComponent<Button>().onClick.AddListener(delegate{//添加响应函数
			current_item_id = itemid;
			print(itemid);
			show_arrow ();
			Item.transform.Find("spine").gameObject.SetActive(true);
		});

	}

	public void show_arrow()
	{
		for(int i =0;i<ItemlistGameObject.transform.childCount;i++)
		{
			ItemlistGameObject.transform.GetChild (i).transform.Find ("spine").gameObject.SetActive (false);
		}
		// The slot is found by child name, so the highlight needs each slot to be named with its
		// item id as a string.
		transform.Find("mask").Find("Rect").Find("list").Find (current_item_id.ToString()).gameObject.transform.Find ("spine").gameObject.SetActive (true);
	}

	public void showinfo()
	{
		int id = current_item_id;
		XmlData sd = ReadXml.GetData ("shop", id);
		NameText.text = sd.GetString ("name");
		// The XML text stores line breaks as a literal backslash-n, which is turned here into real
		// newlines.
		DescText.text = sd.GetString ("desc").Replace("\\n","\n");
		moneyText.text = sd.GetString ("money");
		BuyGameObject = gameObject.transform.Find ("info").Find ("buy").gameObject;

		// Clearing listeners first means repeated showinfo calls leave one buy handler, not one
		// per call.
		gameObject.transform.Find ("info").Find ("buy").gameObject.GetComponent<Button> ().onClick.RemoveAllListeners ();
		BuyGameObject.GetComponent<Button>().onClick.AddListener(delegate{//添加响应函数
			buy();
		});

		ForKuwo (id);
	}

	public void ForKuwo(int id)
	{
		mImages ["Kuwo"].gameObject.SetActive (id == 721006);
	}

	public void buy () {
		XmlData sd = ReadXml.GetData("shop", current_item_id);
		int money = sd.GetInt ("money");
		int can_repeat = sd.GetInt("can_repeat");
		// can_repeat 0 marks a one-time item, refused when shop's is_condition check fails.
		// can_repeat 1 marks a repeatable item, which also needs snacksTime above zero. Other
		// values skip both checks and both branches below.
		if (can_repeat == 0 && !shop.InstanceShop.is_condition (current_item_id)) {
			TipsManager.instance.AddTips (ReadXml.GetString ("Shop_BuyOnce"));
			return;
		}

		if (can_repeat == 1 && player_data.Instance.snacksTime <= 0) {
			TipsManager.instance.AddTips (ReadXml.GetString ("Shop_CantBuy"));
			return;
		}

		if (player_data.Instance.Money >= money) {
		
			// Analytics logs the balance before the charge: with 100 money and a price of 30, the
			// event carries 100 and Money ends at 70.
			GameAnalytics.NewDesignEvent(begin_analytic.ShopMoney+(player_data.Instance.Money));
			GameAnalytics.NewDesignEvent(begin_analytic.ShopItem + current_item_id);
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "money", money, "shopItem", current_item_id.ToString());

			player_data.Instance.Money -= money;

			if (can_repeat == 1) {
				player_data.Instance.snacksTime--;
				TipsManager.instance.AddTips (ReadXml.GetString ("Shop_BuySuccess"));
			}
			if (can_repeat == 0) {
				shop.InstanceShop.BoughtList.Add (current_item_id);
				Instantiate (Resources.Load ("UI/shop/soldout"), transform.Find ("mask").Find ("Rect").Find ("list").Find (current_item_id.ToString ()).transform.position, Quaternion.identity, transform.Find ("mask").Find ("Rect").Find ("list").Find (current_item_id.ToString ()).transform);
			}

			// Each reward column is applied only when nonzero, in this order: life process,
			// effect, skill unlock, chat.
			int process = sd.GetInt ("process");
			if (process != 0) {
				lifeprocess_manager.InstanceLifeprocessManager.CurrentLifeprocesseslList.Add(lifeprocess.create(process));
				lifeprocess_manager.InstanceLifeprocessManager.NewAmuse += 1;
				TipsManager.instance.AddTips (ReadXml.GetString ("Shop_GetNewAmuse") + ReadXml.GetData ("lifeprocess", process).GetString ("Name"), 2);
			}

			int effectId = sd.GetInt ("effect_id");
			// 执行对应effect
			if(effectId != 0)
				effect_data.Instance.Effect (effectId, false, null);

			int uncontain_skill = sd.GetInt ("uncontain_skill");
			if (uncontain_skill != 0) {
				skill_manager.InstanceManager.unlock_skill(uncontain_skill);
			}
			int chatId = sd.GetInt ("chat_id");
			if (chatId != 0) {
				chat_manager.InstanceChatManager.start_chat(chatId);
			}
		} else {
			TipsManager.instance.AddTips (ReadXml.GetString ("Shop_MoneyNotEnough"));
		}
	}



	public void refresh_panel( )
	{
		// Every slot is hidden and unhighlighted first, so slots left over from an earlier fill do
		// not stay visible.
		for (int j = 0; j < ItemlistGameObject.transform.childCount; j++) {
			ItemlistGameObject.transform.GetChild(j).transform.Find("spine").gameObject.SetActive(false);
			ItemlistGameObject.transform.GetChild(j).gameObject.SetActive(false);
		}

		shop.InstanceShop.filter ();
		int number1 = 0;
		int number2 = 0;
		int number3 = 0;

		for (int i = 0; i < shop.InstanceShop.finalList.Count; i++) {
			XmlData sd = ReadXml.GetData ("shop", shop.InstanceShop.finalList [i]);
			int type = sd.GetInt ("type");
			// Types 1, 2 and 3 fill slot ranges 0–3, 4–7 and 8–11, four per type. For example, the
			// third type-2 item lands in slot 4 + 2 = 6. Extra items of a type and items of other
			// types are not placed.
			if (type == 1 && number1 < 4) {
				create_item (shop.InstanceShop.finalList [i], number1);
				number1++;
			}
			if (type == 2 && number2 < 4) {
				create_item (shop.InstanceShop.finalList [i], number2+4);
				number2++;
			}
			if (type == 3 && number3 < 4) {
				create_item (shop.InstanceShop.finalList [i], number3+8);
				number3++;
			}
		}
		current_item_id=shop.InstanceShop.finalList[0];
		show_arrow ();
		showinfo ();
	}

	//初始化方法
	void Start () {
		InstanceShop = this;
		gameObject.transform.Find ("Button").gameObject.GetComponent<Button>().onClick.AddListener(delegate{//添加响应函数
			Destroy(gameObject);
			audio_manager.InstanceAudioManager.PlayMainBGM();//播放背景音乐
		});

		ItemlistGameObject = gameObject.transform.Find("mask").Find ("Rect").Find("list").gameObject;
		NameText = transform.Find ("info").Find("name").gameObject.GetComponent<Text>();
		DescText = transform.Find ("info").Find("desc").gameObject.GetComponent<Text>();
		moneyText = transform.Find ("info").Find("money").gameObject.GetComponent<Text>();

		refresh_panel ();

		//处理面板顺序问题
		gameObject.transform.parent.Find("panel_money").gameObject.transform.SetAsLastSibling();
		// Moving these sibling panels to the end of the parent makes them draw over the shop,
		// since later UI siblings render on top. Each call pushes its panel past the ones moved
		// before it.
		gameObject.transform.parent.Find("panel_wisdom").gameObject.transform.SetAsLastSibling();


		gameObject.transform.parent.Find("panel_potential").gameObject.transform.SetAsLastSibling();
		gameObject.transform.parent.Find("panel_pressure").gameObject.transform.SetAsLastSibling();
		gameObject.transform.parent.Find("panel_parentdream").gameObject.transform.SetAsLastSibling();

		// The shop guide chat runs on the shop-opening round of the first generation, and
		// is_guide_shop then blocks repeats. The single & operators evaluate all three operands.
		if (player_data.Instance.Round_current == player_data.shop_open_round & player_data.Instance.Generations == 1 & !guide_manager.InstanceGuideManager.is_guide_shop) {
			chat_manager.InstanceChatManager.start_chat(23001);
			guide_manager.InstanceGuideManager.is_guide_shop = true;
		}



		//过渡动画
		transform.Find ("Image").GetComponent<Image>().DOFade(0,0);

		// The overlay Image is made transparent at once. When the transition clip for the player's
		// sex ends, the Image turns opaque black, since Color.black has alpha 1, fades out over
		// 0.5 s and is destroyed, and the transition object is destroyed too.
		transform.Find("transition").GetComponent<Spine.Unity.SkeletonGraphic>().change_anim_ui (transform.Find("transition").GetComponent<Spine.Unity.SkeletonGraphic>().SkeletonDataAsset, record_manager.InstanceManagerRecord.IsBoy () ? "animation" : "animation2", false, () => {
			transform.Find ("Image").GetComponent<Image> ().color = Color.black;
			transform.Find ("Image").GetComponent<Image> ().DOFade (0, 0.5f).OnComplete (() => {
				Destroy (transform.Find ("Image").gameObject);
			});
			Destroy (transform.Find ("transition").transform.gameObject);
		});


	}
}
