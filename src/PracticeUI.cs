/*
 * Builds the practice menu: OnLoadData registers six entries that map a UI type to its display
 * name, then creates one PracticeCell per entry in a vertical column, each wired to open its UI.
 */
using UnityEngine;
using System.Collections.Generic;
public class PracticeUI : BaseUI {

	public UIPanel panle_CellList;
	private GameObject objPracticeCell;

	private Dictionary<EnumUIType,string> dictUIList;
	public override EnumUIType GetUIType(){ return EnumUIType.thePracticeUI; }
	protected override void OnLoad()
	{
		dictUIList = new Dictionary<EnumUIType, string>();
		objPracticeCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheXiuLianUICell") as GameObject;
		base.OnLoad();
	}
	
	protected override void OnLoadData()
	{
		AddUICell(EnumUIType.theDivineUI ,"八卦阵");
		AddUICell(EnumUIType.theBattleSoulUI ,"星魂");
		AddUICell(EnumUIType.thePetUI ,"宠物");
		AddUICell(EnumUIType.theFriendUI ,"好友");
		AddUICell(EnumUIType.theEmailUI ,"邮箱");
		AddUICell(EnumUIType.theAchievementUI ,"成就");

		float cellOffY = 85;
		int cellCount = 0;
		Vector3 posOff = new Vector3(0,163.72f,0);
		
		Vector3 posTemp = Vector3.zero;

		foreach(KeyValuePair<EnumUIType,string> kvp in dictUIList)
		{
			GameObject obj = NGUITools.AddChild(panle_CellList.gameObject, objPracticeCell);
			PracticeCell cell = obj.GetComponent<PracticeCell>();
			cell.SetOpenUIData(kvp.Key,kvp.Value);
			
			// Cells step down 85 units from y 163.72, so the third cell (count 2) sits at 163.72 -
			// 170 = -6.28.
			posTemp.y = posOff.y - cellOffY * cellCount;
			obj.transform.localPosition = posTemp;
			cellCount++;
		}

		base.OnLoadData();
	}

	private void AddUICell(EnumUIType uiType, string uiName)
	{
		// A type that is already present keeps its first name, so a duplicate adds no cell.
		if (!dictUIList.ContainsKey(uiType))
		{
			dictUIList.Add(uiType,uiName);
		}
	}
}
