using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Equipment and treasures as the player works them: wearing and taking off from the team screen's slots,
/// strengthening, refining, composing shards, selling and expanding the bags from the equipment screen and the bag,
/// and the team screen's auto equip and auto strengthen.
/// </summary>
[Collection("Game")]
public class GearTests
{
	private const int Weapon = (int)EnumEquipPart.Weapon;
	private const int Book = (int)EnumEquipPart.Book;
	private const int WeaponTemplate = 10140102;
	private const int GoodWeaponTemplate = 10140105;
	private const int WeaponShard = 10220101;
	private const int BookTemplate = 10160101;
	private const int RareBookTemplate = 10160103;
	private const int RefineStone = 10176;

	private readonly StartedGame game;

	public GearTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void EquipmentIsWornStrengthenedTakenOffComposedRefinedSoldAndItsBagsExpanded()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.EnterMainCity(game);
		GameState.Equipment weapon;
		long heroId;
		lock (game.Server.State.Sync)
		{
			heroId = player.MajorHeroId;
			// Selling opens at level 9 (LevelLimitManager); the hero starts with nothing on.
			player.Heroes.Find(h => h.HeroId == heroId).Level = 10;
			player.Equipments.ForEach(e => e.HeroId = 0);
			weapon = GearHandlers.AddEquipment(player, WeaponTemplate);
			// Twelve shards: ten compose a 4-star weapon, two are sold. Two stones: one normal refine.
			player.EquipmentShards[WeaponShard] = 12;
			player.Items[RefineStone] = 2;
			// The gold of both bag expansions: (100 - 30) * 5 + 25 and (100 - 50) * 5 + 25.
			player.Gold = 650;
		}
		Play.EnterMainCity(game, reload: true);
		EquipsModule equips = ModuleManager.Instance.GetModule<EquipsModule>();
		HeroModule heroes = ModuleManager.Instance.GetModule<HeroModule>();

		// Wear: the team screen's empty weapon slot opens the change screen, whose cell puts the weapon on.
		BattleTeamUIControl control = OpenTeam();
		Play.Click(Slot(control, Weapon));
		EquipChangeUIManager change = Play.Screen<EquipChangeUIManager>(game, EnumUIType.theEquipChangeUI);
		EquipChangeUICell cell = Cells<EquipChangeUICell>(change.equipTableview).First(c => c.ItemIndex == IndexOf(equips.GetEquipPartList(heroId, EnumEquipPart.Weapon), weapon.EquipId));
		Answer("DoEquip", () => Play.Click(cell.button_Equiped));
		Assert.Equal(weapon.EquipId, heroes.GetHeroItemData(heroId).dicHeroEquips[Weapon]);
		Assert.True(equips.GetEquipItemData(weapon.EquipId).IsEquiped);
		lock (game.Server.State.Sync)
			Assert.Equal(heroId, weapon.HeroId);

		// Strengthen: the worn weapon's slot opens its info, its strengthen button the strengthen screen.
		Play.Screen<BattleTeamUI>(game, EnumUIType.theTeamUI);
		control = Control();
		Play.Click(Slot(control, Weapon));
		EquipInfoUI info = Play.Screen<EquipInfoUI>(game, EnumUIType.theEquipInfoUI);
		// A weapon below four stars is not refined (its tip, no screen).
		Play.Click(info.button_Xilian);
		Assert.Equal(LanguageManager.Instance.GetText(30042), Play.Tip());
		Assert.Null(UIManager.Instance.GetUI<EquipRinseUI>(EnumUIType.theEquipRinseUI));
		Play.Click(info.button_Qianghua);
		EquipUpUI up = Play.Screen<EquipUpUI>(game, EnumUIType.theEquipUpUI);
		long silver = Silver();
		Answer("StrengEquip", () => Play.Click(up.button_Up));
		Assert.Equal(2, equips.GetEquipItemData(weapon.EquipId).StrengLevel);
		Assert.Equal(silver - 20, Silver());
		lock (game.Server.State.Sync)
			Assert.Equal(new[] { 2L, 20L, silver - 20 }, new[] { (long)weapon.StrengLevel, weapon.StrengSilver, player.Silver });

		// Take off, from the info screen of the slot.
		Play.Click(up.button_Back);
		Play.Screen<BattleTeamUI>(game, EnumUIType.theTeamUI);
		control = Control();
		Play.Click(Slot(control, Weapon));
		info = Play.Screen<EquipInfoUI>(game, EnumUIType.theEquipInfoUI);
		Answer("UnEquip", () => Play.Click(info.button_Xiexia));
		Assert.False(heroes.GetHeroItemData(heroId).dicHeroEquips.ContainsKey(Weapon));
		Assert.False(equips.GetEquipItemData(weapon.EquipId).IsEquiped);
		lock (game.Server.State.Sync)
			Assert.Equal(0, weapon.HeroId);

		// Compose: the equipment screen's shard tab.
		Play.Click(Play.MainUI().button_Equip);
		EquipUIManager equipUI = Play.Screen<EquipUIManager>(game, EnumUIType.theEquipUI);
		Play.Click(equipUI.checkbox_EquipSoulList);
		EquipUISoulCell soul = Cells<EquipUISoulCell>(equipUI.equipShardTabView).Single();
		List<long> held = equips.GetEquipList().Select(e => e.EquipId).ToList();
		Answer("EquipShardCompose", () => Play.Click(soul.button_Hechen));
		Assert.Equal(2, equips.GetEquipShardNum(WeaponShard));
		EquipItemData composed = equips.GetEquipList().Single(e => !held.Contains(e.EquipId));
		Assert.Equal(GoodWeaponTemplate, composed.TemplateId);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(2, player.EquipmentShards[WeaponShard]);
			Assert.Contains(player.Equipments, e => e.EquipId == composed.EquipId && e.TemplateId == GoodWeaponTemplate);
		}

		// Refine the composed weapon: one normal reroll takes both stones and offers its values, which are kept.
		Play.Click(equipUI.checkbox_EquipList);
		EquipUICell equipCell = Cells<EquipUICell>(equipUI.equipTableView).First(c => c.ItemIndex == IndexOf(equips.GetEquipList(), composed.EquipId));
		Play.Click(equipCell.button_Xilian);
		EquipRinseUI rinse = Play.Screen<EquipRinseUI>(game, EnumUIType.theEquipRinseUI);
		Answer("EquipmentRefine", () => Play.Click(rinse.button_Rinse[0]));
		Assert.Equal(0, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(RefineStone));
		Answer("DoRefine", () => Play.Click(rinse.button_DoRinse[2]));
		Assert.Equal(new Dictionary<int, float> { { 100012, 5f }, { 100011, 20f } }, equips.GetEquipItemData(composed.EquipId).dicRefine);
		// No stones left: the next reroll is refused with its tip and nothing is sent.
		int refines = game.Server.RequestCount("EquipmentRefine");
		Play.Click(rinse.button_Rinse[0]);
		Assert.Equal(LanguageManager.Instance.GetText(30088), Play.Tip());
		Assert.Equal(refines, game.Server.RequestCount("EquipmentRefine"));
		lock (game.Server.State.Sync)
		{
			GameState.Equipment refined = player.Equipments.Find(e => e.EquipId == composed.EquipId);
			Assert.Equal(new[] { 20f, 5f }, refined.Refine.Values);
			Assert.Empty(refined.RefineShow);
			Assert.False(player.Items.ContainsKey(RefineStone));
		}

		// Sell the strengthened weapon: its price and the silver spent on it.
		Play.Click(rinse.button_Close);
		equipUI = Play.Screen<EquipUIManager>(game, EnumUIType.theEquipUI);
		Play.Click(equipUI.button_Sell);
		TheItemSellUIManager sell = Play.Screen<TheItemSellUIManager>(game, EnumUIType.theItemSellUI);
		Play.Click(Cells<EquipSellUICell>(sell.selltableView).First(c => c.ItemIndex == IndexOf(equips.GetEquipSellList(), weapon.EquipId)).button_Self);
		Assert.Equal("120", sell.label_Silver.text);
		silver = Silver();
		Answer("SellEquipment", () => Play.Click(sell.button_Sell));
		Assert.Null(equips.GetEquipItemData(weapon.EquipId));
		Assert.Equal(silver + 120, Silver());
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(1000303), 120), Play.Tip());

		// Sell the two shards left.
		Play.Click(sell.button_Back);
		equipUI = Play.Screen<EquipUIManager>(game, EnumUIType.theEquipUI);
		Play.Click(equipUI.checkbox_EquipSoulList);
		Play.Click(equipUI.button_Sell);
		sell = Play.Screen<TheItemSellUIManager>(game, EnumUIType.theItemSellUI);
		Play.Click(Cells<EquipShardSellUICell>(sell.selltableView).Single().checkBox_Select);
		Answer("SellEquipmentShard", () => Play.Click(sell.button_Sell));
		Assert.Equal(0, equips.GetEquipShardNum(WeaponShard));
		Assert.Equal(silver + 160, Silver());

		// Expand both bags, confirming the cost.
		Play.Click(sell.button_Back);
		equipUI = Play.Screen<EquipUIManager>(game, EnumUIType.theEquipUI);
		Play.Click(equipUI.button_Expand);
		Answer("ExpandEquipShardBag", () => Play.Click(Play.Box().button_Confire));
		Play.Click(equipUI.checkbox_EquipList);
		Play.Click(equipUI.button_Expand);
		Answer("expandEquipmentBag", () => Play.Click(Play.Box().button_Confire));
		Assert.Equal(new[] { 105, 105 }, new[] { equips.equipMaxGuidNum, equips.equipShardMaxGuidNum });
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		lock (game.Server.State.Sync)
		{
			Assert.DoesNotContain(player.Equipments, e => e.EquipId == weapon.EquipId);
			Assert.Empty(player.EquipmentShards);
			Assert.Equal(silver + 160, player.Silver);
			Assert.Equal(new[] { 105, 105, 0 }, new[] { player.EquipBagSize, player.EquipShardBagSize, (int)player.Gold });
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TreasuresAreWornRefinedTakenOffStrengthenedSoldAndTheirBagExpanded()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.EnterMainCity(game);
		GameState.Treasure book, forRefine, forStrength;
		long heroId;
		lock (game.Server.State.Sync)
		{
			heroId = player.MajorHeroId;
			// Selling opens at level 9; the hero starts with no treasure on.
			player.Heroes.Find(h => h.HeroId == heroId).Level = 10;
			player.Treasures.ForEach(t => t.HeroId = 0);
			player.Treasures.RemoveAll(t => t.TemplateId == BookTemplate);
			// A book to work on, a copy of it that its first refine takes, another that strengthening feeds it.
			book = GearHandlers.AddTreasure(player, BookTemplate);
			forRefine = GearHandlers.AddTreasure(player, BookTemplate);
			forStrength = GearHandlers.AddTreasure(player, BookTemplate);
			// A quality 4 book and a copy that its refine takes.
			player.Treasures.RemoveAll(t => t.TemplateId == RareBookTemplate);
			GearHandlers.AddTreasure(player, RareBookTemplate);
			GearHandlers.AddTreasure(player, RareBookTemplate);
			// The refines' 500 silver each and the strengthening's 15 a point of experience (50); the bag expansion's gold.
			player.Silver = 2000;
			player.Gold = 375;
		}
		Play.EnterMainCity(game, reload: true);
		BagModule bag = ModuleManager.Instance.GetModule<BagModule>();
		HeroModule heroes = ModuleManager.Instance.GetModule<HeroModule>();

		// Wear: the team screen's empty book slot opens the treasure change screen.
		BattleTeamUIControl control = OpenTeam();
		Play.Click(Slot(control, Book));
		TreasureChangeUIManager change = Play.Screen<TreasureChangeUIManager>(game, EnumUIType.theTreasureChangeUI);
		List<TreasureItemData> books = bag.GetTreasureListByPartIndex(heroId, EnumEquipPart.Book);
		TreasureChangeCellUI cell = Cells<TreasureChangeCellUI>(change.treasuretableView).First(c => c.ItemIndex == books.FindIndex(t => t.ItemId == book.TalismanId));
		Answer("EquipTalisman", () => Play.Click(cell.button_Equip));
		Assert.Equal(book.TalismanId, heroes.GetHeroItemData(heroId).dicHeroEquips[Book]);
		Assert.Equal(heroId, bag.GetTreasureData(book.TalismanId).EquipHeroId);

		// Refine, from the slot's treasure screen: a copy of the book and 500 silver.
		Play.Screen<BattleTeamUI>(game, EnumUIType.theTeamUI);
		Play.Click(Slot(Control(), Book));
		TreasureInfoUI info = Play.Screen<TreasureInfoUI>(game, EnumUIType.theTreasureInfoUI);
		Play.Click(info.button_TeamRefine);
		TreasureRefiningUI refining = Play.Screen<TreasureRefiningUI>(game, EnumUIType.theTreasureRefiningUI);
		Answer("RefineTalisman", () => Play.Click(refining.button_Refining));
		TreasureItemData refined = bag.GetTreasureData(book.TalismanId);
		Assert.Equal(1, refined.RefineLevel);
		Assert.Equal(10, refined.dictRefine[100012]);
		Assert.Null(bag.GetTreasureData(forRefine.TalismanId));
		Assert.Equal("1500", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Take off, from the slot's treasure screen.
		Play.Click(refining.button_Back);
		Play.Screen<BattleTeamUI>(game, EnumUIType.theTeamUI);
		Play.Click(Slot(Control(), Book));
		info = Play.Screen<TreasureInfoUI>(game, EnumUIType.theTreasureInfoUI);
		Answer("UnEquipTalisman", () => Play.Click(info.button_TeamDisboard));
		Assert.False(heroes.GetHeroItemData(heroId).dicHeroEquips.ContainsKey(Book));
		Assert.Equal(0, bag.GetTreasureData(book.TalismanId).EquipHeroId);

		// Strengthen, from the bag's treasure tab: nothing to feed is refused with its tip; the auto fill feeds the copy.
		Play.Click(Play.MainUI().button_Bag);
		BagUIManager bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		Play.Click(bagUI.checkbox_TreasureList);
		BagTreasureCellUI bagCell = null;
		Assert.True(game.RunUntil(() => (bagCell = Cells<BagTreasureCellUI>(bagUI.treasuretableView).FirstOrDefault(c => c.lable_Refine.text == "1")) != null, 300));
		Play.Click(bagCell.button_QiangHua);
		BagTreasureStrengthenUI strengthen = Play.Screen<BagTreasureStrengthenUI>(game, EnumUIType.theTreasureStrengthenUI);
		int strengthens = game.Server.RequestCount("StrengTalisman");
		Play.Click(strengthen.button_Strengthen);
		Assert.Equal(LanguageManager.Instance.GetText(1000785), Play.Tip());
		Assert.Equal(strengthens, game.Server.RequestCount("StrengTalisman"));
		Play.Click(strengthen.button_AutoAdd);
		Assert.Equal(new List<long> { forStrength.TalismanId }, bag.addTreasureExpList);
		Answer("StrengTalisman", () => Play.Click(strengthen.button_Strengthen));
		Assert.Equal(new[] { 1, 50 }, new[] { bag.GetTreasureData(book.TalismanId).StrengLevel, bag.GetTreasureData(book.TalismanId).CumulativeExp });
		Assert.Null(bag.GetTreasureData(forStrength.TalismanId));
		Assert.Equal("750", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Sell it from the bag: its price and 15 silver a point of its experience.
		game.RunUntil(() => false, 40);
		Play.Click(strengthen.button_Back);
		bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		Play.Click(bagUI.button_Sell);
		TheItemSellUIManager sell = Play.Screen<TheItemSellUIManager>(game, EnumUIType.theItemSellUI);
		List<TreasureItemData> sellable = bag.GetTreasureSellList();
		Play.Click(Cells<BagTreasureSellCellUI>(sell.selltableView).First(c => c.ItemIndex == sellable.FindIndex(t => t.ItemId == book.TalismanId)).button_Self);
		Answer("SellTalisman", () => Play.Click(sell.button_Sell));
		Assert.Null(bag.GetTreasureData(book.TalismanId));
		Assert.Equal("1700", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Expand the treasure bag.
		Play.Click(sell.button_Back);
		bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		Play.Click(bagUI.button_Expand);
		Answer("ExpendTalismanBag", () => Play.Click(Play.Box().button_Confire));
		Assert.Equal(105, bag.maxTreasureMaxNum);

		// Refine the quality 4 book from the bag's treasure tab: its copy and 500 silver.
		Play.Click(Cells<BagTreasureCellUI>(bagUI.treasuretableView).First(c => c.label_Zizhi.text == "4").button_JinLian);
		refining = Play.Screen<TreasureRefiningUI>(game, EnumUIType.theTreasureRefiningUI);
		Answer("RefineTalisman", () => Play.Click(refining.button_Refining));
		Assert.Equal(1, bag.GetTreasureList().Single(t => t.TemplateID == RareBookTemplate).RefineLevel);
		Assert.Equal("1200", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		lock (game.Server.State.Sync)
		{
			Assert.DoesNotContain(player.Treasures, t => t.TemplateId == BookTemplate);
			Assert.Equal(1, player.Treasures.Single(t => t.TemplateId == RareBookTemplate).RefineLevel);
			Assert.Equal(new long[] { 1200, 0, 105 }, new long[] { player.Silver, player.Gold, player.TreasureBagSize });
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TheTeamScreenEquipsTheBestPiecesAndStrengthensThem()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.EnterMainCity(game);
		GameState.Equipment weapon;
		GameState.Treasure book;
		long heroId;
		lock (game.Server.State.Sync)
		{
			heroId = player.MajorHeroId;
			player.Heroes.Find(h => h.HeroId == heroId).Level = 10;
			player.Equipments.ForEach(e => e.HeroId = 0);
			player.Treasures.ForEach(t => t.HeroId = 0);
			// A 4-star weapon, the best of its part, and the only book; silver for strengthening. VIP stays 0 for now.
			weapon = GearHandlers.AddEquipment(player, GoodWeaponTemplate);
			player.Treasures.RemoveAll(t => t.TemplateId == BookTemplate);
			book = GearHandlers.AddTreasure(player, BookTemplate);
			player.Silver = 2000;
			player.VipLevel = 0;
		}
		Play.EnterMainCity(game, reload: true);

		// Auto equip: the best free piece on each empty slot.
		BattleTeamUIControl control = OpenTeam();
		Answer("atuoEquip", () => Play.Click(control.button_EquipGot));
		HeroItemData hero = ModuleManager.Instance.GetModule<HeroModule>().GetHeroItemData(heroId);
		Assert.Equal(weapon.EquipId, hero.dicHeroEquips[Weapon]);
		Assert.Equal(book.TalismanId, hero.dicHeroEquips[Book]);
		Assert.Equal(LanguageManager.Instance.GetText(30072), Play.Tip());
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new[] { heroId, heroId }, new[] { weapon.HeroId, book.HeroId });
			Assert.Equal(new[] { (int)EnumEquipPart.Helmet, (int)EnumEquipPart.Weapon, (int)EnumEquipPart.Clothing, (int)EnumEquipPart.Necklace }, player.Equipments.FindAll(e => e.HeroId == heroId)
				.Select(e => int.Parse(game.Server.Tables.Row("EquipmentPrototype", e.TemplateId)["part"])).OrderBy(p => p));
		}

		// Auto strengthen opens at VIP 2: below it, its tip and nothing sent.
		int strengthens = game.Server.RequestCount("AutoStrengEquipment");
		Play.Click(control.button_Strengthen);
		Assert.Equal(LanguageManager.Instance.GetText(30178), Play.Tip());
		Assert.Equal(strengthens, game.Server.RequestCount("AutoStrengEquipment"));

		// At VIP 2 (set on the stand-in, as a paid VIP would be): every worn piece as far as the silver goes.
		lock (game.Server.State.Sync)
			player.VipLevel = 2;
		Play.EnterMainCity(game, reload: true);
		EquipsModule equips = ModuleManager.Instance.GetModule<EquipsModule>();
		control = OpenTeam();
		Answer("AutoStrengEquipment", () => Play.Click(control.button_Strengthen));
		Assert.True(equips.GetEquipItemData(weapon.EquipId).StrengLevel > 1);
		lock (game.Server.State.Sync)
		{
			foreach (GameState.Equipment worn in player.Equipments.FindAll(e => e.HeroId == heroId))
				Assert.Equal(worn.StrengLevel, equips.GetEquipItemData(worn.EquipId).StrengLevel);
			Assert.True(player.Silver < 2000);
			Assert.Equal(player.Silver.ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void ANewCharacterHasAPieceOfEquipmentForEachPartAndATreasureForEachTreasurePart()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.EnterMainCity(game, "gearnew");
		List<EquipItemData> equipment = ModuleManager.Instance.GetModule<EquipsModule>().GetEquipList();
		List<TreasureItemData> treasures = ModuleManager.Instance.GetModule<BagModule>().GetTreasureList();
		Assert.Equal(new[] { (int)EnumEquipPart.Helmet, (int)EnumEquipPart.Weapon, (int)EnumEquipPart.Clothing, (int)EnumEquipPart.Necklace }, equipment.Select(e => e.equipmentPrototype.Part).OrderBy(p => p));
		Assert.Equal(new[] { (int)EnumEquipPart.Book, (int)EnumEquipPart.Mount }, treasures.Select(t => t.talismanPrototype.Part).OrderBy(p => p));
		Assert.DoesNotContain(equipment, e => e.IsEquiped);
		Assert.DoesNotContain(treasures, t => t.EquipHeroId != 0);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(equipment.Select(e => e.EquipId).OrderBy(id => id), player.Equipments.Select(e => e.EquipId));
			Assert.Equal(treasures.Select(t => t.ItemId).OrderBy(id => id), player.Treasures.Select(t => t.TalismanId));
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void StrengtheningAtTheCapSellingNothingAndRefiningWithoutACopyAreRefusedWithTheirTips()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.EnterMainCity(game);
		GameState.Equipment weapon;
		lock (game.Server.State.Sync)
		{
			// Level 10: strengthening stops at 20, selling is open. The only book has no copy for its refine (its silver
			// is there).
			player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = 10;
			player.Silver = 2000;
			weapon = GearHandlers.AddEquipment(player, WeaponTemplate);
			weapon.StrengLevel = 20;
			player.Treasures.RemoveAll(t => t.TemplateId == BookTemplate);
			GearHandlers.AddTreasure(player, BookTemplate);
		}
		Play.EnterMainCity(game, reload: true);
		EquipsModule equips = ModuleManager.Instance.GetModule<EquipsModule>();
		int strengthens = game.Server.RequestCount("StrengEquip");
		int sales = game.Server.RequestCount("SellEquipment");
		int refines = game.Server.RequestCount("RefineTalisman");

		Play.Click(Play.MainUI().button_Equip);
		EquipUIManager equipUI = Play.Screen<EquipUIManager>(game, EnumUIType.theEquipUI);
		Play.Click(Cells<EquipUICell>(equipUI.equipTableView).First(c => c.ItemIndex == IndexOf(equips.GetEquipList(), weapon.EquipId)).button_QiangHua);
		EquipUpUI up = Play.Screen<EquipUpUI>(game, EnumUIType.theEquipUpUI);
		Play.Click(up.button_Up);
		Assert.Equal(LanguageManager.Instance.GetText(30089), Play.Tip());

		Play.Click(up.button_Back);
		equipUI = Play.Screen<EquipUIManager>(game, EnumUIType.theEquipUI);
		Play.Click(equipUI.button_Sell);
		TheItemSellUIManager sell = Play.Screen<TheItemSellUIManager>(game, EnumUIType.theItemSellUI);
		Play.Click(sell.button_Sell);
		Assert.Equal(LanguageManager.Instance.GetText(1000759), Play.Tip());

		Play.Click(Play.MainUI().button_Bag);
		BagUIManager bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		Play.Click(bagUI.checkbox_TreasureList);
		BagTreasureCellUI bookCell = null;
		Assert.True(game.RunUntil(() => (bookCell = Cells<BagTreasureCellUI>(bagUI.treasuretableView).FirstOrDefault(c => c.label_Name.text.EndsWith("_" + BookTemplate, StringComparison.Ordinal))) != null, 300));
		Play.Click(bookCell.button_JinLian);
		TreasureRefiningUI refining = Play.Screen<TreasureRefiningUI>(game, EnumUIType.theTreasureRefiningUI);
		Play.Click(refining.button_Refining);
		Assert.Equal(LanguageManager.Instance.GetText(30069), Play.Tip());

		Assert.Equal(new[] { strengthens, sales, refines },
			new[] { game.Server.RequestCount("StrengEquip"), game.Server.RequestCount("SellEquipment"), game.Server.RequestCount("RefineTalisman") });
		Assert.Equal(before, game.Exceptions.Count);
	}

	#region Helpers
	private BattleTeamUIControl OpenTeam()
	{
		Play.Click(Play.MainUI().button_Team);
		Play.Screen<BattleTeamUI>(game, EnumUIType.theTeamUI);
		return Control();
	}

	/// <summary>
	/// The team screen's control panel (its prefab under panel_Control).
	/// </summary>
	private BattleTeamUIControl Control()
	{
		BattleTeamUI team = UIManager.Instance.GetUI<BattleTeamUI>(EnumUIType.theTeamUI);
		BattleTeamUIControl control = null;
		Assert.True(game.RunUntil(() =>
		{
			foreach (Transform child in team.panel_Control.transform)
				if (child.name.StartsWith("TheTeamUI_Control", StringComparison.Ordinal))
					control = child.GetComponent<BattleTeamUIControl>();
			return control != null;
		}, 100));
		// The panel fills in once it has slid to the chosen hero.
		game.RunUntil(() => false, 40);
		return control;
	}

	private static UIButton Slot(BattleTeamUIControl control, int part)
	{
		return control.button_Equips.Single(b => b.name == "Button_" + part);
	}

	private static T[] Cells<T>(Component list) where T : Component
	{
		return list.GetComponentsInChildren<T>();
	}

	private static int IndexOf(List<EquipItemData> list, long equipId)
	{
		return list.FindIndex(e => e.EquipId == equipId);
	}

	private static long Silver()
	{
		return long.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
	}

	/// <summary>
	/// Does the action and runs frames until the answer of the request has been handled.
	/// </summary>
	private void Answer(string request, System.Action action)
	{
		Play.Answered(game, request, action);
		// The screens' effects and refreshes that follow an answer.
		game.RunUntil(() => false, 40);
	}

	#endregion
}
