// Stand-in for the Unity player (the host's part): what some screens' prefabs hold beyond their script's serialized
// fields, which the project does not carry and the code does not ask for by a type the placeholder could take.
// - A list template is a field of the cells' base type (ListItemBase); the prefab holds there the cell script of that
//   list (the code may only call the base's SetItemCellData). Listed by screen script and field.
// - A few screens' objects carry a second script that the screen gets from itself. Listed by screen script.
// - A list (TableView) has its row height and its drag panel's clip set on the prefab; zero, no row is made. Each list
//   gets rows 100 high and TableView's own default clip (640 x 800 below its top left corner).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class ScreenContents
{
	static readonly Dictionary<string, string> s_Cells = new Dictionary<string, string>(StringComparer.Ordinal)
	{
		// Equipment and treasures.
		{ "EquipUIManager.equipTemplate", "EquipUICell" },
		{ "EquipUIManager.equipShardTemplate", "EquipUISoulCell" },
		{ "EquipChangeUIManager.equipItemTemplete", "EquipChangeUICell" },
		{ "TreasureChangeUIManager.treasureItemTemplete", "TreasureChangeCellUI" },
		{ "TheItemSellUIManager.equipItemTemplate", "EquipSellUICell" },
		{ "TheItemSellUIManager.equipShardItemTemplate", "EquipShardSellUICell" },
		{ "TheItemSellUIManager.treasureItemTemplate", "BagTreasureSellCellUI" },
		// Bag, melting, rebirth.
		{ "BagUIManager.propsItemTemplate", "BagPropsCellUI" },
		{ "BagUIManager.treasureItemTemplate", "BagTreasureCellUI" },
		{ "TheItemSellUIManager.propsItemTemplate", "BagPropsSellCellUI" },
		{ "MeltChoseUIManager.heroItemTemplate", "HeroSellUICell" },
		{ "MeltChoseUIManager.equipItemTemplate", "EquipSellUICell" },
		{ "MeltChoseUIManager.treasureItemTemplate", "BagTreasureSellCellUI" },
	};

	static readonly Dictionary<string, string> s_Beside = new Dictionary<string, string>(StringComparer.Ordinal)
	{
		// The strengthen effect (EquipUpUI gets it from its own transform).
		{ "EquipUpUI", "UISpriteAnimaStrengthen" },
	};

	// Puts the listed cell scripts on the templates of a screen script on its (blank) prefab, the listed script beside
	// it, and lays out its lists.
	public static void Put(Component screen)
	{
		Type type = screen.GetType();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			string cell;
			Component template = field.GetValue(screen) as Component;
			if (template != null && template.GetType().Name == "TableView")
				LayOut(template);
			if (template == null || !s_Cells.TryGetValue(type.Name + "." + field.Name, out cell))
				continue;
			GameObject holder = template.gameObject;
			UnityEngine.Object.DestroyImmediate(template);
			field.SetValue(screen, holder.AddComponent(type.Assembly.GetType(cell, true)));
		}
		string beside;
		if (s_Beside.TryGetValue(type.Name, out beside))
			screen.gameObject.AddComponent(type.Assembly.GetType(beside, true));
	}

	static void LayOut(Component table)
	{
		table.GetType().GetField("cellHeight").SetValue(table, 100f);
		Component drag = (Component)table.GetType().GetField("dragPanel").GetValue(table);
		UIPanel clip = drag.GetComponent<UIPanel>();
		clip.clipping = UIDrawCall.Clipping.HardClip;
		clip.clipRange = new Vector4(320f, -400f, 640f, 800f);
	}
}
