// Stand-in for the Unity player (the host's part): what some screens' prefabs hold beyond their script's serialized
// fields, which the project does not carry and the code does not ask for by a type the placeholder could take.
// - A list template is a field of the cells' base type (ListItemBase); the prefab holds there the cell script of that
//   list (the code may only call the base's SetItemCellData). Listed by screen script and field.
// - A few screens' objects carry a second script that the screen gets from itself. Listed by screen script.
// - A few buttons carry a second script beside the button's (ButtonScript, which the code adds): a jump effect that
//   starts still until the code enables it. Listed by screen script and field.
// - A list (TableView) has its row height and its drag panel's clip set on the prefab; zero, no row is made. Each list
//   gets rows 100 high and TableView's own default clip (640 x 800 below its top left corner).
// - Slots that the code tells apart by where they stand (a drop on one) are laid out in rows. Listed by script and field.
// - A few cells' fields point at objects of their screen's own (the prefab links them). Listed by screen script, cells
//   field and cell field.
// - A frame animation (PlayFrameAnimation) has its frame count and speed set on the prefab; zero, it never plays to its
//   end. Listed by script and field.
// - A list whose cells the screen reuses in place (it fills only those the prefab holds) holds a page of cells under its
//   panel. Listed by screen script and field.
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
		// Heroes.
		{ "HeroUIManager.heroitemTemplate", "HeroUICell" },
		{ "HeroUIManager.herosoulitemTemplate", "HeroUISoulCell" },
		{ "HeroChangeManagerUI.heroItemTemplate", "HeroChangeUICell" },
		{ "TheItemSellUIManager.heroItemTemplate", "HeroSellUICell" },
		{ "TheItemSwallowUIManager.heroItemTemplate", "HeroSellUICell" },
	};

	// Slots that a screen's code tells apart by where they stand (a drop on one): laid out in rows on the prefab (screen
	// script.field: slots a row, distance between slots and between rows).
	static readonly Dictionary<string, float[]> s_Rows = new Dictionary<string, float[]>(StringComparer.Ordinal)
	{
		{ "BattleTeamUIBuzhen.button_Hero", new[] { 3f, 100f, 120f } },
	};

	// Cells' fields that the prefab points at the screen's own objects (screen script.cells field.cell field: the screen's
	// fields, one a cell).
	static readonly Dictionary<string, string[]> s_Links = new Dictionary<string, string[]>(StringComparer.Ordinal)
	{
		// Tournament: a fight cell's attack plays on the model of its slot (the first child of PlayerContainer), which
		// TournamentUI puts under position1..3.
		{ "TournamentUI.FightCells.PlayerContainer", new[] { "position1", "position2", "position3" } },
	};

	// Frame animations a screen waits for (screen script.field: frames, Update calls a frame).
	static readonly Dictionary<string, int[]> s_Frames = new Dictionary<string, int[]>(StringComparer.Ordinal)
	{
		// Snatch: the clash before the fight (SnatchEffectUI starts the fight when it ends).
		{ "SnatchEffectUI.playFrameAnimation", new[] { 8, 2 } },
	};

	// Lists whose cells a screen reuses in place: a page of cells under the list's panel (screen script.field: cell
	// script, cells).
	static readonly Dictionary<string, KeyValuePair<string, int>> s_Pages = new Dictionary<string, KeyValuePair<string, int>>(StringComparer.Ordinal)
	{
		// Friends: the recommended and found players (FriendUI.ShowList, card 1; a page is recommendPageSize).
		{ "FriendUI.draggablePanel_Recommend", new KeyValuePair<string, int>("FriendUICell", 10) },
	};

	static readonly Dictionary<string, string> s_Beside = new Dictionary<string, string>(StringComparer.Ordinal)
	{
		// The strengthen effect (EquipUpUI gets it from its own transform).
		{ "EquipUpUI", "UISpriteAnimaStrengthen" },
		// Official events: the shop's and the trader's bag check (their cells get it from the screen).
		{ "OfficialEventsShopUI", "BagCheckFull" },
		{ "OfficialEventsTraderUI", "BagCheckFull" },
	};

	static readonly Dictionary<string, string> s_OnButton = new Dictionary<string, string>(StringComparer.Ordinal)
	{
		// World boss, idle hang, monkey: the monkey's buttons bounce once his rescue has run out.
		{ "MainUI.button_Monkey", "PlayJumpEffect" },
		{ "OfficialWelfareResuceMonkeyUI.button_PreGet", "PlayJumpEffect" },
	};

	// Puts the listed cell scripts on the templates of a screen script on its (blank) prefab, the listed script beside
	// it and on its buttons, sets its frame animations, lays out its lists and puts in their pages of cells.
	public static void Put(Component screen)
	{
		Type type = screen.GetType();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			string cell;
			float[] rows;
			int[] frames;
			if (s_Frames.TryGetValue(type.Name + "." + field.Name, out frames))
			{
				Component animation = (Component)field.GetValue(screen);
				animation.GetType().GetField("imageCount").SetValue(animation, frames[0]);
				animation.GetType().GetField("playSpeed").SetValue(animation, frames[1]);
			}
			if (s_Rows.TryGetValue(type.Name + "." + field.Name, out rows))
			{
				Component[] slots = (Component[])field.GetValue(screen);
				for (int i = 0; i < slots.Length; i++)
					slots[i].transform.localPosition = new Vector3(i % (int)rows[0] * rows[1], -(i / (int)rows[0]) * rows[2], 0f);
			}
			Component template = field.GetValue(screen) as Component;
			KeyValuePair<string, int> page;
			if (template != null && s_Pages.TryGetValue(type.Name + "." + field.Name, out page))
				for (int i = 0; i < page.Value; i++)
					template.transform.Find(page.Key + i).gameObject.AddComponent(type.Assembly.GetType(page.Key, true));
			string onButton;
			if (template != null && s_OnButton.TryGetValue(type.Name + "." + field.Name, out onButton))
				((Behaviour)template.gameObject.AddComponent(type.Assembly.GetType(onButton, true))).enabled = false;
			if (template != null && template.GetType().Name == "TableView")
				LayOut(template);
			if (template == null || !s_Cells.TryGetValue(type.Name + "." + field.Name, out cell))
				continue;
			GameObject holder = template.gameObject;
			UnityEngine.Object.DestroyImmediate(template);
			field.SetValue(screen, holder.AddComponent(type.Assembly.GetType(cell, true)));
		}
		foreach (KeyValuePair<string, string[]> link in s_Links)
		{
			string[] path = link.Key.Split('.');
			if (path[0] != type.Name)
				continue;
			Array cells = (Array)type.GetField(path[1]).GetValue(screen);
			for (int i = 0; i < link.Value.Length; i++)
			{
				Component cell = (Component)cells.GetValue(i);
				GameObject target = (GameObject)type.GetField(link.Value[i]).GetValue(screen);
				cell.GetType().GetField(path[2]).SetValue(cell, target.transform);
			}
		}
		string beside;
		if (s_Beside.TryGetValue(type.Name, out beside))
			screen.gameObject.AddComponent(type.Assembly.GetType(beside, true));
	}

	static void LayOut(Component table)
	{
		FieldInfo cellHeight = table.GetType().GetField("cellHeight");
		if ((float)cellHeight.GetValue(table) == 0f)
			cellHeight.SetValue(table, 100f);
		Component drag = (Component)table.GetType().GetField("dragPanel").GetValue(table);
		UIPanel clip = drag.GetComponent<UIPanel>();
		clip.clipping = UIDrawCall.Clipping.HardClip;
		if (clip.clipRange.w == 0f)
			clip.clipRange = new Vector4(320f, -400f, 640f, 800f);
	}
}
