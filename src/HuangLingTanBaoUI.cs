/*
 * Previews the rewards of one of five events, grouped into three tiers that are drawn in the
 * containers go_five, go_four and go_three. SetUI chooses the event. OnLoadData loads that event's
 * prototype, sets the header text, and fills each tier from the prototype's matching reward
 * dictionary. The first event reads a Grave prototype and the other four read festival detail
 * prototypes with fixed ids. Each tier is laid out in a four-column grid of GoodsCell children,
 * built from a prefab that OnLoad loads.
 */
using System.Collections.Generic;
using UnityEngine;
public class HuangLingTanBaoUI : BaseUI
{
	/// <summary>
	/// Event whose rewards are previewed. Member order matches the int passed as the first SetUI
	/// parameter, and 0 is the value a fresh instance holds.
	/// </summary>
	public enum RewardPreviewEnum
	{
		RewardPreview_HuangLingTanBao,
		RewardPreview_ZuanShiLiHe,
		RewardPreview_FangBianPao,
		RewardPreview_51DianZan,
		RewardPreview_ZhengGuMoHe
	}
	private OfficialEventsModule officialEventsModule;
	public UIButton button_Close;
	public GameObject go_five;
	public GameObject go_four;
	public GameObject go_three;
	public UILabel Lbl_Title;
	public UILabel Lbl_FirstLine;
	public UILabel Lbl_SecondLine;
	private GravePrototype gravePrototype;
	private FestivalActiveDetailPrototype activeDetail;
	private GameObject goodsCellPrefab;
	private HuangLingTanBaoUI.RewardPreviewEnum rewardPreview;
	/// <summary>
	/// Fixed prototype id used for the first event's reward tables.
	/// </summary>
	private static int GravePrototype_pid = 10821;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theHuangLingTanBaoUI;
	}
	protected override void OnLoad()
	{
		this.officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		this.goodsCellPrefab = (ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject);
		UIManager.SetButtonEventHandler(this.button_Close.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Close), null, null);
		base.OnLoad();
	}
	/// <summary>
	/// The first parameter is unboxed as int and cast to the enum. With no parameters the stored
	/// event is kept, which on a fresh instance is the first member.
	/// </summary>
	protected override void SetUI(params object[] uiParams)
	{
		if (uiParams != null && uiParams.Length > 0)
		{
			this.rewardPreview = (HuangLingTanBaoUI.RewardPreviewEnum)((int)uiParams[0]);
		}
		base.SetUI(uiParams);
	}
	protected override void OnLoadData()
	{
		// The first event fills gravePrototype and the other four fill activeDetail. The tier
		// methods below check the matching field for null, so a missing prototype leaves its tiers
		// empty rather than failing.
		switch (this.rewardPreview)
		{
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_HuangLingTanBao:
			this.gravePrototype = PrototypeManager.Instance.GetPrototype<GravePrototype>(HuangLingTanBaoUI.GravePrototype_pid);
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZuanShiLiHe:
			this.activeDetail = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106006);
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_FangBianPao:
			this.activeDetail = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106003);
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_51DianZan:
			this.activeDetail = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106010);
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZhengGuMoHe:
			this.activeDetail = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106013);
			break;
		}
		// Text is set before the three tiers are filled. Each tier call stands alone, so an empty
		// tier only leaves its container without cells.
		this.showText();
		this.setFiveData();
		this.setFourData();
		this.setThreeData();
		base.OnLoadData();
	}
	protected override void OnRelease()
	{
		base.OnRelease();
	}
	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}
	/// <summary>
	/// Picks the top-tier dictionary for the chosen event. An absent or empty table leaves rewards
	/// null, and nothing is drawn. For the last three events the top tier is drawn only when their
	/// four tier is also non-empty; the first two events have no such condition.
	/// </summary>
	private void setFiveData()
	{
		Dictionary<int, int> rewards = null;
		switch (this.rewardPreview)
		{
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_HuangLingTanBao:
			if (this.gravePrototype != null && this.gravePrototype.fiveContents != null && this.gravePrototype.fiveContents.Count > 0)
			{
				rewards = this.gravePrototype.fiveContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZuanShiLiHe:
			if (this.activeDetail != null && this.activeDetail.fiveContents != null && this.activeDetail.fiveContents.Count > 0)
			{
				rewards = this.activeDetail.fiveContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_FangBianPao:
			if (this.activeDetail != null && this.activeDetail.fiveContents != null && this.activeDetail.fiveContents.Count > 0 && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fiveContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_51DianZan:
			if (this.activeDetail != null && this.activeDetail.fiveContents != null && this.activeDetail.fiveContents.Count > 0 && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fiveContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZhengGuMoHe:
			if (this.activeDetail != null && this.activeDetail.fiveContents != null && this.activeDetail.fiveContents.Count > 0 && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fiveContents;
			}
			break;
		}
		if (rewards != null)
		{
			int index = 0;
			// Four cells per row, 60 units apart, each row 60 units lower. For example, index 6
			// gives x = -90 + 60 * 2 = 30 and y = 40 - 60 * 1 = -20.
			foreach (KeyValuePair<int, int> reward in rewards)
			{
				int x = -90 + 60 * (index % 4);
				int y = 40 - 60 * (index / 4);
				this.addGoodsItem(x, y, reward.Key, reward.Value, this.go_five);
				index++;
			}
		}
	}
	/// <summary>
	/// Chooses the middle tier the same way as setFiveData. Here every event needs only this tier's
	/// own table to be non-empty.
	/// </summary>
	private void setFourData()
	{
		Dictionary<int, int> rewards = null;
		switch (this.rewardPreview)
		{
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_HuangLingTanBao:
			if (this.gravePrototype != null && this.gravePrototype.fourContents != null && this.gravePrototype.fourContents.Count > 0)
			{
				rewards = this.gravePrototype.fourContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZuanShiLiHe:
			if (this.activeDetail != null && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fourContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_FangBianPao:
			if (this.activeDetail != null && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fourContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_51DianZan:
			if (this.activeDetail != null && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fourContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZhengGuMoHe:
			if (this.activeDetail != null && this.activeDetail.fourContents != null && this.activeDetail.fourContents.Count > 0)
			{
				rewards = this.activeDetail.fourContents;
			}
			break;
		}
		if (rewards != null)
		{
			int index = 0;
			foreach (KeyValuePair<int, int> reward in rewards)
			{
				int x = -90 + 60 * (index % 4);
				int y = 40 - 60 * (index / 4);
				this.addGoodsItem(x, y, reward.Key, reward.Value, this.go_four);
				index++;
			}
		}
	}
	/// <summary>
	/// Lowest tier, chosen by the same null-and-empty checks and drawn into go_three with the same
	/// four-column grid.
	/// </summary>
	private void setThreeData()
	{
		Dictionary<int, int> rewards = null;
		switch (this.rewardPreview)
		{
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_HuangLingTanBao:
			if (this.gravePrototype != null && this.gravePrototype.threeContents != null && this.gravePrototype.threeContents.Count > 0)
			{
				rewards = this.gravePrototype.threeContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZuanShiLiHe:
			if (this.activeDetail != null && this.activeDetail.threeContents != null && this.activeDetail.threeContents.Count > 0)
			{
				rewards = this.activeDetail.threeContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_FangBianPao:
			if (this.activeDetail != null && this.activeDetail.threeContents != null && this.activeDetail.threeContents.Count > 0)
			{
				rewards = this.activeDetail.threeContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_51DianZan:
			if (this.activeDetail != null && this.activeDetail.threeContents != null && this.activeDetail.threeContents.Count > 0)
			{
				rewards = this.activeDetail.threeContents;
			}
			break;
		case HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZhengGuMoHe:
			if (this.activeDetail != null && this.activeDetail.threeContents != null && this.activeDetail.threeContents.Count > 0)
			{
				rewards = this.activeDetail.threeContents;
			}
			break;
		}
		if (rewards != null)
		{
			int index = 0;
			foreach (KeyValuePair<int, int> reward in rewards)
			{
				int x = -90 + 60 * (index % 4);
				int y = 40 - 60 * (index / 4);
				this.addGoodsItem(x, y, reward.Key, reward.Value, this.go_three);
				index++;
			}
		}
	}
	/// <summary>
	/// Builds one cell under the given tier container. The name is wrapped in the quality color tag
	/// and NGUI's [-] closing tag. It passes -1 where ChaKanJiangLiUI passes the item's quality.
	/// </summary>
	private void addGoodsItem(int x, int y, int pid, int num, GameObject go)
	{
		BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);
		GameObject cell = NGUITools.AddChild(go, this.goodsCellPrefab);
		cell.GetComponent<GoodsCell>().SetGoodsCellData(prototype.PrototypeId, prototype.BackIcon1, prototype.Icon, string.Empty + num, Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name + "[-]", EnumGoodsCellNumPos.NULL, false, false, -1, true);
		cell.transform.localPosition = new Vector3((float)x, (float)y, 0f);
	}
	/// <summary>
	/// Each event sets its own header. The first keeps the prefab's title and fills both lines from
	/// language texts. The second and third take title and first line from language texts. The last
	/// two use fixed literal strings. Every event but the first clears the second line, and a value
	/// outside the enum only clears both lines.
	/// </summary>
	private void showText()
	{
		HuangLingTanBaoUI.RewardPreviewEnum rewardPreviewEnum = this.rewardPreview;
		if (rewardPreviewEnum != HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_HuangLingTanBao)
		{
			if (rewardPreviewEnum != HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZuanShiLiHe)
			{
				if (rewardPreviewEnum != HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_FangBianPao)
				{
					if (rewardPreviewEnum != HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_51DianZan)
					{
						if (rewardPreviewEnum != HuangLingTanBaoUI.RewardPreviewEnum.RewardPreview_ZhengGuMoHe)
						{
							this.Lbl_FirstLine.text = string.Empty;
							this.Lbl_SecondLine.text = string.Empty;
						}
						else
						{
							this.Lbl_Title.text = "整蛊魔盒奖励预览";
							this.Lbl_FirstLine.text = "以下内容均可在整蛊魔盒中获得";
							this.Lbl_SecondLine.text = string.Empty;
						}
					}
					else
					{
						this.Lbl_Title.text = "为五一点赞奖励预览";
						this.Lbl_FirstLine.text = "以下内容均可在为五一点赞中获得";
						this.Lbl_SecondLine.text = string.Empty;
					}
				}
				else
				{
					this.Lbl_Title.text = LanguageManager.Instance.GetText(30196);
					this.Lbl_FirstLine.text = LanguageManager.Instance.GetText(30197);
					this.Lbl_SecondLine.text = string.Empty;
				}
			}
			else
			{
				this.Lbl_Title.text = LanguageManager.Instance.GetText(30194);
				this.Lbl_FirstLine.text = LanguageManager.Instance.GetText(30195);
				this.Lbl_SecondLine.text = string.Empty;
			}
		}
		else
		{
			this.Lbl_FirstLine.text = LanguageManager.Instance.GetText(1000766);
			this.Lbl_SecondLine.text = LanguageManager.Instance.GetText(1000767);
		}
	}
}
