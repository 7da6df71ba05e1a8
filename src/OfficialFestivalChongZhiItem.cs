/*
 * Renders one recharge reward tier: which of three buttons is visible, the charge amount, and the
 * gold amount drawn as one sprite per digit. Assigning ItemInfo stores the info and redraws at
 * once, which is how the list panel fills each cell right after instantiating it. The claim button
 * sends a claim for the tier's PrototypeId, choosing the message by whether the current festival
 * is laodongjie or chunjie.
 */
using UnityEngine;

public class OfficialFestivalChongZhiItem : MonoBehaviour
{
	public UIButton BtnGet ;
	public UIButton BtnAlreadyGet ;
	public UIButton BtnCantGet ;
	public UILabel LblMoney ;
	public GameObject GoNum ;
	public UIGrid Grid ;
	
	private OfficialFestivalModule festivalModule ;
	private OfficialFestivalChongZhiItemInfo itemInfo ;
	public OfficialFestivalChongZhiItemInfo ItemInfo
	{
		get
		{
			return itemInfo ;
		}
		// Setting ItemInfo always redraws; there is no separate refresh call.
		set
		{
			itemInfo = value ;
			show () ;
		}
	}
	
	private void Start ()
	{
		festivalModule = ModuleManager.Instance.GetModule <OfficialFestivalModule> ();
		
		UIManager.SetButtonEventHandler (BtnGet.gameObject, EnumButtonEvent.OnClick, BtnGet_Click);
	}
	
	private void BtnGet_Click (ButtonScript obj, object args, object param1, object param2)
	{
		// Any festival other than chunjie and laodongjie counts as over and shows the closing
		// message box.
		if (festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.chunjie &&
			festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.laodongjie) {
			UIManager.Instance.OpenMessageBox (LanguageManager.Instance.GetText (30198), ButtonFestivalOver, ButtonFestivalOver);
			return;
		}
		if (festivalModule.GetCurrFestivalType () != EnumOfficialFestivalType.laodongjie) {
			festivalModule.SendChongZhiJiaMa(ItemInfo.ChargePrototype.PrototypeId) ;
		} else {
			festivalModule.SendWuYiChongZhiJiaMa(ItemInfo.ChargePrototype.PrototypeId) ;
		}
		
	}
	
	/// <summary>
	/// As a plain MonoBehaviour the cell has no GetUIType of its own, so it names the recharge
	/// panel's type directly.
	/// </summary>
	private void ButtonFestivalOver (ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalChongZhiUI);
		UIManager.Instance.CloseMutexUI (EnumUIType.theOfficialFestivalEventsUI);
	}
	
	private void show ()
	{
		switch (ItemInfo.BuyState) {
		case 0:
			BtnGet.gameObject.SetActive (true);
			BtnCantGet.gameObject.SetActive (false);
			BtnAlreadyGet.gameObject.SetActive (false);
			break;
		case 1:
			BtnGet.gameObject.SetActive (false);
			BtnCantGet.gameObject.SetActive (true);
			BtnAlreadyGet.gameObject.SetActive (false);
			break;
		case 2:
			BtnGet.gameObject.SetActive (false);
			BtnCantGet.gameObject.SetActive (false);
			BtnAlreadyGet.gameObject.SetActive (true);
			break;
		// A BuyState outside 0 to 2 hides all three buttons.
		default:
			BtnGet.gameObject.SetActive (false);
			BtnCantGet.gameObject.SetActive (false);
			BtnAlreadyGet.gameObject.SetActive (false);
			break;
		}
		
		LblMoney.text = ItemInfo.ChargePrototype.Charge;
		string numStr = itemInfo.ChargePrototype.Gold;
		char[] chNum = numStr.ToCharArray ();
		// Each character of Gold becomes a sprite named "BattleUI|00" plus that character, so Gold
		// "120" yields sprites ending 001, 002 and 000.
		for (int i=0 ; i < chNum.Length ; i++)
		{
			GameObject go = Instantiate (GoNum) as GameObject;
			go.transform.parent = Grid.transform ;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(25,25,1);
			UISprite sprite = go.GetComponent<UISprite>();
			AtlasManager.SetSpriteName(sprite, "BattleUI|00" + chNum[i].ToString());
			sprite.depth = 10;
			go.SetActive(true);
		}
		
		Grid.Reposition();
	}
}

public class OfficialFestivalChongZhiItemInfo
{
	public SpringChargePrototype ChargePrototype { get ; set ;}
	public int BuyState { get ; set ;}
}
