/*
 * Shows a popup that sells a pack of three of one tool for gold. InitItemPark picks the tool,
 * setting its sprite, price, name and description, and stores the ToolManager that is told to
 * refill afterwards. Start localizes the labels, wires the close and buy buttons, and plays the
 * move-in animation. Buying with too little gold opens the shop and keeps the popup open;
 * otherwise the gold is deducted, the tools are added, the spend is reported, and the popup moves
 * out.
 */
using UnityEngine;
using UnityEngine.UI;//Unity5.0之后
using DG.Tweening;

using CommonCode;

public class GetMoreTool : MonoBehaviour {
	public GameObject Shop;

	GameObject Button_Close;
	GameObject Button_Buy;

	/// <summary>
	/// Prices indexed by tool: Hammer 0, FlyBroom 1, MagicCap 2, ExchangeItems 3, ResetAllItems 4;
	/// for example, MagicCap costs 690. m_items must follow the same order and hold at least five
	/// sprites.
	/// </summary>
	private int[] GoldNeeds = {190,390,690,290,490};
	private int[] GoldNeeds_Sale = {590,1190,2090,890,1490};

	Transform m_transform;

	HeadInMap m_headInMap;

	M_Tool_Type m_toolType;

	private int m_GoldNeedSale = 590;
	private int m_GoldNeed = 190;

	public Sprite[] m_items;
	[HideInInspector]
	public ToolManager m_toolManager;

	[SerializeField]
	Text Text_Item;

	[SerializeField]
	Text Text_Title;
	[SerializeField]
	Text Text_Buy;
	[SerializeField]
	Text m_Text_Discribe;

	bool isEnd;
	// Use this for initialization
	void Start () {
		Common_Expand.SetFont(this);
		Text_Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyTool_Title);
		Text_Buy.text = LanguageManager.GetInstance().GetGameText (LanguageText.Buy);
		m_transform = transform.Find ("Scaler").Find ("Scaler");

		Button_Close = m_transform.Find("Background_Level").Find ("Button_Close").gameObject;
		Button_Buy = m_transform.Find("Background_Level").Find ("Buy").gameObject;

		addListener(Button_Close);
		addListener(Button_Buy);

		if(Application.loadedLevelName == "MapScene")
		{
			m_headInMap = HeadInMap.Instance;
		}
		
		UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);
	}
	
	/// <summary>
	/// Resolves m_transform itself, because it can run right after Instantiate, before Unity calls
	/// Start. An unlisted tool type keeps the default price of 190 and an empty name.
	/// </summary>
	public void InitItemPark(M_Tool_Type m_Type,ToolManager m_toolMan)
	{
		
		m_toolManager = m_toolMan;
		m_transform = transform.Find ("Scaler").Find ("Scaler");
		Transform m_tranBG = m_transform.Find ("Background_Level");
		Image image = m_tranBG.Find ("Item").Find ("Image").GetComponent<Image> ();
		
		Transform m_tranBuy = m_tranBG.Find ("Buy");
		
		m_toolType = m_Type;

		string m_ItemName = string.Empty;
		
		switch (m_Type) {
		case M_Tool_Type.Hammer:
			image.sprite = m_items [0];
			m_GoldNeed = GoldNeeds [0];
			m_GoldNeedSale = GoldNeeds_Sale [0];
			m_ItemName = LanguageManager.GetInstance().GetGameText (LanguageText.Tool_Lollipop);
			m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText (LanguageText.BuyTool_Text_Lollipop);
			break;
		case M_Tool_Type.FlyBroom:
			image.sprite = m_items [1];
			m_GoldNeed = GoldNeeds [1];
			m_GoldNeedSale = GoldNeeds_Sale [1];
			m_ItemName = LanguageManager.GetInstance().GetGameText (LanguageText.Tool_FireWork);
			m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText (LanguageText.BuyTool_FireWork);
			break;
		case M_Tool_Type.MagicCap:
			image.sprite = m_items [2];
			m_GoldNeed = GoldNeeds [2];
			m_GoldNeedSale = GoldNeeds_Sale [2];
			m_ItemName = LanguageManager.GetInstance().GetGameText (LanguageText.Tool_Saucer);
			m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText (LanguageText.BuyTool_Saucer);
			break;
		case M_Tool_Type.ExchangeItems:
			image.sprite = m_items [3];
			m_GoldNeed = GoldNeeds [3];
			m_GoldNeedSale = GoldNeeds_Sale [3];
			m_ItemName = LanguageManager.GetInstance().GetGameText (LanguageText.Tool_Glove);
			m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText (LanguageText.BuyTool_Glove);
			break;
		case M_Tool_Type.ResetAllItems:
			image.sprite = m_items [4];
			m_GoldNeed = GoldNeeds [4];
			m_GoldNeedSale = GoldNeeds_Sale [4];
			m_ItemName = LanguageManager.GetInstance().GetGameText (LanguageText.Tool_FairyWand);
			m_Text_Discribe.text = LanguageManager.GetInstance().GetGameText (LanguageText.BuyTool_FairyWand);
			break;
		default:
			break;
		}
		image.SetNativeSize();
		m_tranBuy.Find ("GoldBar").Find ("Text_Count").GetComponent <Text> ().text = m_GoldNeed.ToString ();
		image.SetNativeSize();
		
		Text_Item.text = m_ItemName;
	}
	
	/// <summary>
	/// 增加 触发器监听
	/// </summary>
	/// <param name="m_obj">M_object.</param>
	void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	
	// 按钮Click
	void OnButtonClick(GameObject go)
	{
		if(isEnd)	return;
		
		LevelSounds.Instance.PlayAudio (M_Functions.M_AudioName.UI_PushButton);
		
		//关闭窗口
		if(go == Button_Close)
		{
			isEnd = true;
			UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
		}
		else if(go == Button_Buy)
		{
			// A purchase needs gold at least equal to m_GoldNeed; with less, nothing is deducted.
			if (M_GameData.GetPlayerGold () < m_GoldNeed)
			{
				Instantiate(Shop,Vector2.zero,Quaternion.identity);
				return;
			}
			else
			{
				M_GameData.AddPlayerGold (-m_GoldNeed);
				
				// Each purchase adds 3 of the chosen tool, and the analytics call is labelled by
				// tool type.
				M_GameData.AddTool (m_toolType, 3);

				switch (m_toolType)
				{

				case M_Tool_Type.Hammer:
					Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("Tool_Hammer",1,m_GoldNeed);
					break;
				case M_Tool_Type.FlyBroom:
					Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("Tool_FlyBroom",1,m_GoldNeed);
					break;
				case M_Tool_Type.ExchangeItems:
					Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("Tool_ExchangeItems",1,m_GoldNeed);
					break;
				case M_Tool_Type.ResetAllItems:
					Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("Tool_ResetAllItems",1,m_GoldNeed);
					break;
				case M_Tool_Type.MagicCap:
					Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("Tool_MagicCap",1,m_GoldNeed);
					break;
				default:
					Glb<Aux_UnityAndroid>.Inst.umengGoldCost ("未知道具",1,m_GoldNeed);
					break;
				}
				
				// m_toolManager is only set through InitItemPark, so the popup must have been
				// initialized before Buy is pressed.
				m_toolManager.ReFillTool ();
				
				// m_headInMap exists only in MapScene; the empty catch lets a purchase complete in
				// other scenes.
				try
				{
					m_headInMap.checkTime ();
				}
				catch
				{}
				
				// isEnd blocks further clicks during the move-out, so a second tap cannot charge
				// the player twice.
				isEnd = true;
				UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
			}
		}
	}
}
