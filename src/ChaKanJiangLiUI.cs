/*
 * Shows a read-only grid of reward item cells with a title and a close button. SetUI takes the
 * rewards in one of three shapes: an item-id-to-count dictionary, a GoodsBean list, or a
 * comma-separated id string. It can also take title text. OnLoadData then builds one GoodsCell per
 * reward under cellPanel from the prefab that OnLoad loads, so OnLoad must run before any cell is
 * built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ChaKanJiangLiUI : BaseUI
{
	public UIButton Button_Close;
	public UILabel Label_Title;
	public UILabel Label_Desc;
	public UIDraggablePanel cellPanel;
	private GameObject goodsCellPrefab;
	private string jiangLi;
	private Dictionary<int, int> jiangLiDic;
	private List<GoodsBean> jiangLiList;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theChaKanJiangLiUI;
	}
	protected override void OnLoad()
	{
		UIManager.SetButtonEventHandler(this.Button_Close.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Close), null, null);
		this.goodsCellPrefab = (ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject);
		base.OnLoad();
	}
	/// <summary>
	/// The runtime type of the first parameter decides which of the three reward fields is set. A
	/// parameter of any other type sets none of them, and nothing is drawn unless a field already
	/// holds rewards.
	/// </summary>
	protected override void SetUI(params object[] uiParams)
	{
		if (uiParams != null && uiParams.Length > 0)
		{
			if (uiParams[0] is Dictionary<int, int>)
			{
				this.jiangLiDic = (uiParams[0] as Dictionary<int, int>);
			}
			else if (uiParams[0] is List<GoodsBean>)
			{
				this.jiangLiList = (uiParams[0] as List<GoodsBean>);
			}
			else if (uiParams[0] is string)
			{
				this.jiangLi = (uiParams[0] as string);
			}
			if (uiParams.Length >= 2)
			{
				this.Label_Title.text = uiParams[1].ToString();
			}
			if (uiParams.Length >= 3)
			{
				this.Label_Desc.text = uiParams[2].ToString();
			}
		}
		this.Label_Desc.text = LanguageManager.Instance.GetText(30183);
		base.SetUI(uiParams);
	}
	protected override void OnLoadData()
	{
		this.show();
		base.OnLoadData();
	}
	protected override void OnRelease()
	{
		base.OnRelease();
	}
	/// <summary>
	/// Only the first non-null source is drawn, checked in the order dictionary, list, string. Each
	/// branch places cells four per row, 64 units apart across and 60 units lower per row. For
	/// example, index 5 gives x = -90 + 64 * 1 = -26 and y = 100 - 60 * 1 = 40.
	/// </summary>
	private void show()
	{
		if (this.jiangLiDic != null)
		{
			int index = 0;
			foreach (KeyValuePair<int, int> reward in this.jiangLiDic)
			{
				float x = (float)(-90 + 64 * (index % 4));
				float y = 100f - (float)(60 * (index / 4));
				this.addGoodsItem(x, y, reward.Key, reward.Value, this.cellPanel.gameObject);
				index++;
			}
		}
		else if (this.jiangLiList != null)
		{
			int index = 0;
			foreach (GoodsBean reward in this.jiangLiList)
			{
				float x = (float)(-90 + 64 * (index % 4));
				float y = 100f - (float)(60 * (index / 4));
				this.addGoodsItem(x, y, reward.Pid, reward.Num, this.cellPanel.gameObject);
				index++;
			}
		}
		else if (this.jiangLi != null)
		{
			// Each comma-separated entry is parsed as an item id and shown with a count of 1.
			// int.Parse throws on any entry that is not an integer, including the empty entry a
			// trailing comma produces.
			string[] pids = this.jiangLi.Split(new char[]
			{
				','
			});
			int index = 0;
			for (int i = 0; i < pids.Length; i++)
			{
				string pid = pids[i];
				float x = (float)(-90 + 64 * (index % 4));
				float y = 100f - (float)(60 * (index / 4));
				this.addGoodsItem(x, y, int.Parse(pid), 1, this.cellPanel.gameObject);
				index++;
			}
		}
	}
	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}
	private void addGoodsItem(float x, float y, int pid, int num, GameObject go)
	{
		// The name is prefixed with the color tag for the item's quality, and the count is turned
		// into plain text.
		BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);
		GameObject cell = NGUITools.AddChild(go, this.goodsCellPrefab);
		cell.GetComponent<GoodsCell>().SetGoodsCellData(prototype.PrototypeId, prototype.BackIcon1, prototype.Icon, string.Empty + num, Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name, EnumGoodsCellNumPos.NULL, false, false, prototype.Quality, true);
		cell.transform.localPosition = new Vector3(x, y, 0f);
	}
}
