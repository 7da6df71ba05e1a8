using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The bag (MainUI's bag button: using, selling props, expanding the bag) and melting and rebirth (MainUI's melt
/// button), as the player does them.
/// </summary>
[Collection("Game")]
public class BagTests
{
	// Props of PropsItemPrototype: ten energy a pill (sells for 50), twenty stamina a pill, a package (500 silver and
	// two energy pills), a chest opened by its key (1000 silver and a stamina pill), the key, pet food (150 exp).
	private const int EnergyPill = 10170101;
	private const int StaminaPill = 10170102;
	private const int Package = 10170103;
	private const int Chest = 10170104;
	private const int ChestKey = 10170105;
	private const int PetFood = 10170106;
	private const int RefineStone = 10176;
	// A piece of equipment that melts into 300 silver and a refining stone; a quality 4 treasure that melts into 600
	// silver and two stones; a hero that melts into 200 silver and an energy pill and advances into the second.
	private const int MeltWeapon = 10140106;
	private const int MeltBook = 10160103;
	private const int StarterBook = 10160101;
	private const int MeltHero = 10029001;
	private const int AdvancedMeltHero = 10029002;

	private readonly StartedGame game;

	public BagTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void PropsAreUsedSoldAndTheBagExpanded()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.Player(game);
		// Selling opens at level 9. The bag at its first size; the gold of one expansion: (100 - 30) * 5 + 25.
		Play.SetLevel(game, player, 10);
		lock (game.Server.State.Sync)
		{
			foreach (int id in new[] { EnergyPill, StaminaPill, Package, Chest, ChestKey, PetFood })
				player.Items.Remove(id);
			player.Items[Package] = 1;
			player.Items[Chest] = 1;
			player.Items[EnergyPill] = 1;
			player.Items[StaminaPill] = 3;
			player.BagSize = 100;
			player.Gold = 375;
			player.Energy = 5;
			player.LastUpdateEnergyTime = GameState.Now();
			player.Vitatly = 5;
			player.LastUpdateVitatlyTime = GameState.Now();
		}
		Play.EnterMainCity(game, reload: true);
		BagModule bag = ModuleManager.Instance.GetModule<BagModule>();
		long silver = player.Silver;

		Play.Click(Play.MainUI().button_Bag);
		BagUIManager bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		// The chest without its key: refused with its tip, nothing sent.
		int uses = game.Server.RequestCount("UseItem");
		Play.Click(PropCell(bagUI, Chest).button_Use);
		Assert.Equal(LanguageManager.Instance.GetText(1000794) + Utilities.GetQualityColorStr(2) + "PropsItemPrototype_" + ChestKey + "[-]", Play.Tip());
		Assert.Equal(uses, game.Server.RequestCount("UseItem"));

		// The package: its goods are shown, the package is gone.
		Answer("UseItem", () => Play.Click(PropCell(bagUI, Package).button_Use));
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		Assert.Null(bag.GetPropsData(Package));
		Assert.Equal(3, bag.GetPropsDataItemNum(EnergyPill));
		Assert.Equal((silver + 500).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Two of the three energy pills, picked on the number screen: twenty energy and its tip.
		Play.Click(PropCell(bagUI, EnergyPill).button_Use);
		SelectNumberUI number = Play.Screen<SelectNumberUI>(game, EnumUIType.theSelectNumberUI);
		Play.Click(number.button_Add);
		Answer("UseItem", () => Play.Click(number.button_Confire));
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(1000306), 20), Play.Tip());
		Assert.Equal(1, bag.GetPropsDataItemNum(EnergyPill));
		Assert.Equal("25", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));

		// Two of the three stamina pills, alike: forty stamina and its tip.
		Play.Click(PropCell(bagUI, StaminaPill).button_Use);
		number = Play.Screen<SelectNumberUI>(game, EnumUIType.theSelectNumberUI);
		Play.Click(number.button_Add);
		Answer("UseItem", () => Play.Click(number.button_Confire));
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(1000305), 40), Play.Tip());
		Assert.Equal(1, bag.GetPropsDataItemNum(StaminaPill));
		Assert.Equal("45", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly));

		// Sell: nothing ticked is refused with its tip; the pill left sells for 50.
		Play.Click(bagUI.button_Sell);
		TheItemSellUIManager sell = Play.Screen<TheItemSellUIManager>(game, EnumUIType.theItemSellUI);
		int sales = game.Server.RequestCount("ItemSell");
		Play.Click(sell.button_Sell);
		Assert.Equal(LanguageManager.Instance.GetText(1000759), Play.Tip());
		Assert.Equal(sales, game.Server.RequestCount("ItemSell"));
		Play.Click(sell.selltableView.GetComponentsInChildren<BagPropsSellCellUI>().Single(c => c.lable_Name.text.EndsWith("_" + EnergyPill, StringComparison.Ordinal)).button_Self);
		Assert.Equal("50", sell.label_Silver.text);
		Answer("ItemSell", () => Play.Click(sell.button_Sell));
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(1000303), 50), Play.Tip());
		Assert.Null(bag.GetPropsData(EnergyPill));

		// Expand, confirming the cost the box shows.
		Play.Click(sell.button_Back);
		bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		Play.Click(bagUI.button_Expand);
		MessageBox box = Play.Box();
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(1000307), 375), box.label_Text.text);
		Answer("ExpandBag", () => Play.Click(box.button_Confire));
		Assert.Equal(105, bag.maxPropsMaxNum);
		Assert.Equal(bag.GetSortList().Count + "/105", bagUI.label_GuidNum.text);
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new[] { 1, 0, 0, 0, 1 }, new[] { Held(player, Chest), Held(player, Package), Held(player, EnergyPill), Held(player, ChestKey), Held(player, StaminaPill) });
			Assert.Equal(new[] { silver + 550, 25, 45, 0, 105 }, new[] { player.Silver, player.Energy, player.Vitatly, player.Gold, player.BagSize });
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void EquipmentIsMeltedAndATreasureReborn()
	{
		int before = game.Exceptions.Count;
		// A player of its own: melting takes what its bag holds. Melting opens at level 16.
		GameState.Player player = Play.Player(game, "melter");
		Play.SetLevel(game, player, 16);
		GameState.Treasure book;
		lock (game.Server.State.Sync)
		{
			// The starting pieces worn (not melted), two pieces to melt, a treasure strengthened with 200 exp.
			player.Equipments.ForEach(e => e.HeroId = player.MajorHeroId);
			player.Treasures.ForEach(t => t.HeroId = player.MajorHeroId);
			GearHandlers.AddEquipment(player, MeltWeapon);
			GearHandlers.AddEquipment(player, MeltWeapon);
			book = GearHandlers.AddTreasure(player, MeltBook);
			book.StrengLevel = 2;
			book.Exp = 200;
			// The rebirth's 20 gold.
			player.Gold = 20;
		}
		Play.EnterMainCity(game, "melter", reload: true);
		EquipsModule equips = ModuleManager.Instance.GetModule<EquipsModule>();
		BagModule bag = ModuleManager.Instance.GetModule<BagModule>();
		long silver = player.Silver;

		Play.Click(Play.MainUI().button_Melt);
		MeltUI melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		// No hero to melt: its tip, nothing sent.
		int melts = game.Server.RequestCount("Smelt");
		Play.Click(melt.button_AddHero);
		Assert.Equal(LanguageManager.Instance.GetText(1000760), Play.Tip());
		Play.Click(melt.button_StartMelt);
		Play.Screen<MeltChoseUIManager>(game, EnumUIType.theMeltChoseUI);
		Assert.Equal(melts, game.Server.RequestCount("Smelt"));
		// The pieces: both taken, melted, their goods shown.
		Play.Click(UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI).button_Back);
		melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		Play.Click(melt.button_AddEquip);
		Assert.Equal(2, equips.meltEquipList.Count);
		// Their tab on the choice screen left and opened again, then Back: the two pieces, each once.
		Play.Click(melt.button_AddMelt[0]);
		MeltChoseUIManager pieces = Play.Screen<MeltChoseUIManager>(game, EnumUIType.theMeltChoseUI);
		Play.Click(pieces.checkbox_addHeroList);
		Play.Click(pieces.checkbox_addEquipList);
		Play.Click(pieces.button_Back);
		melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		Assert.Equal(2, equips.meltEquipList.Count);
		Answer("Smelt", () => Play.Click(melt.button_StartMelt));
		MeltSuccessUI success = Play.Screen<MeltSuccessUI>(game, EnumUIType.theMeltSuccessUI);
		Assert.Equal(new[] { RefineStone, GameGoods.Silver }, success.listGoods.Select(g => g.basePrototype.PrototypeId).OrderBy(id => id));
		Assert.Empty(equips.GetEquipMeltList(EnumMeltType.meltList));
		Assert.Equal(2, bag.GetPropsDataItemNum(RefineStone));
		Assert.Equal((silver + 600).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Play.Click(success.button_Ok);

		// Rebirth of the treasure, chosen on the choice screen: 20 gold, its strengthening's 15 silver a point back.
		Play.Click(melt.checkbox_RebirthList);
		Play.Click(melt.button_AddRebirth);
		MeltChoseUIManager chose = Play.Screen<MeltChoseUIManager>(game, EnumUIType.theMeltChoseUI);
		Play.Click(chose.checkbox_addTreasureList);
		Play.Click(chose.treasuretableView.GetComponentsInChildren<BagTreasureSellCellUI>().Single().button_Self);
		Play.Click(chose.button_Confire);
		melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		Assert.Equal("20", melt.label_RebirthMoney.text);
		Answer("Rebirth", () => Play.Click(melt.button_Rebirth));
		success = Play.Screen<MeltSuccessUI>(game, EnumUIType.theMeltSuccessUI);
		Assert.True(success.sprite_RebirthSign.gameObject.activeSelf);
		TreasureItemData reborn = bag.GetTreasureData(book.TalismanId);
		Assert.Equal(new[] { 0, 0 }, new[] { reborn.StrengLevel, reborn.CumulativeExp });
		Assert.Equal((silver + 3600).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		lock (game.Server.State.Sync)
		{
			Assert.DoesNotContain(player.Equipments, e => e.TemplateId == MeltWeapon);
			Assert.Equal(new[] { 0, 0, 2 }, new[] { book.StrengLevel, book.Exp, Held(player, RefineStone) });
			Assert.Equal(new[] { silver + 3600, 0 }, new[] { player.Silver, player.Gold });
		}

		// The next data load shows it.
		Play.EnterMainCity(game, "melter", reload: true);
		equips = ModuleManager.Instance.GetModule<EquipsModule>();
		Assert.DoesNotContain(equips.GetEquipList(), e => e.TemplateId == MeltWeapon);
		Assert.Equal(0, ModuleManager.Instance.GetModule<BagModule>().GetTreasureData(book.TalismanId).StrengLevel);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void RebirthReturnsAHerosAdvanceAndExperienceAndATreasuresRefining()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.Player(game, "melter");
		Play.SetLevel(game, player, 16);
		GameState.Hero plain, advanced;
		GameState.Treasure book;
		lock (game.Server.State.Sync)
		{
			// A hero to melt; a hero advanced once, raised to level 3 with 50 exp; a starting book refined once.
			player.Heroes.RemoveAll(h => h.HeroId != player.MajorHeroId);
			plain = new GameState.Hero { HeroId = 901, TemplateId = MeltHero };
			advanced = new GameState.Hero { HeroId = 902, TemplateId = AdvancedMeltHero, ClassLevel = 1, Level = 3, Exp = 50 };
			player.Heroes.Add(plain);
			player.Heroes.Add(advanced);
			player.Items.Clear();
			player.Treasures.ForEach(t => t.HeroId = player.MajorHeroId);
			book = GearHandlers.AddTreasure(player, StarterBook);
			book.RefineLevel = 1;
			book.Refine[100012] = 10;
			// The hero's rebirth: (1 + 1) * 20 gold; the book's quality asks none.
			player.Gold = 40;
		}
		Play.EnterMainCity(game, "melter", reload: true);
		HeroModule heroes = ModuleManager.Instance.GetModule<HeroModule>();
		BagModule bag = ModuleManager.Instance.GetModule<BagModule>();
		long silver = player.Silver;

		// Melt: only the hero not advanced is taken; it gives 200 silver and an energy pill.
		Play.Click(Play.MainUI().button_Melt);
		MeltUI melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		Play.Click(melt.button_AddHero);
		Assert.Equal(new[] { plain.HeroId }, heroes.meltHeroList);
		Answer("Smelt", () => Play.Click(melt.button_StartMelt));
		Play.Click(Play.Screen<MeltSuccessUI>(game, EnumUIType.theMeltSuccessUI).button_Ok);
		Assert.Null(heroes.GetHeroItemData(plain.HeroId));
		Assert.Equal(1, bag.GetPropsDataItemNum(EnergyPill));

		// Rebirth of the advanced hero: its first form at level 1, the advance's 2000 silver and stamina pill, its
		// 50 exp as silver.
		Play.Click(melt.checkbox_RebirthList);
		Play.Click(melt.button_AddRebirth);
		MeltChoseUIManager chose = Play.Screen<MeltChoseUIManager>(game, EnumUIType.theMeltChoseUI);
		Play.Click(chose.herotableView.GetComponentsInChildren<HeroSellUICell>().Single().button_Self);
		Play.Click(chose.button_Confire);
		melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		Assert.Equal("40", melt.label_RebirthMoney.text);
		Answer("Rebirth", () => Play.Click(melt.button_Rebirth));
		HeroItemData reborn = heroes.GetHeroItemData(advanced.HeroId);
		Assert.Equal(new[] { MeltHero, 1, 0, 0 }, new[] { reborn.TemplateId, reborn.Level, reborn.ClassLevel, reborn.Exp });
		Assert.Equal(1, bag.GetPropsDataItemNum(StaminaPill));
		Assert.Equal((silver + 2250).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Rebirth of the refined book: the refine's 500 silver and a copy of the book back.
		Play.Click(Play.Screen<MeltSuccessUI>(game, EnumUIType.theMeltSuccessUI).button_Ok);
		Play.Click(melt.button_AddRebirth);
		chose = Play.Screen<MeltChoseUIManager>(game, EnumUIType.theMeltChoseUI);
		Play.Click(chose.checkbox_addTreasureList);
		Play.Click(chose.treasuretableView.GetComponentsInChildren<BagTreasureSellCellUI>().Single().button_Self);
		Play.Click(chose.button_Confire);
		melt = Play.Screen<MeltUI>(game, EnumUIType.theMeltUI);
		Answer("Rebirth", () => Play.Click(melt.button_Rebirth));
		Assert.Equal(0, bag.GetTreasureData(book.TalismanId).RefineLevel);
		Assert.Equal(2, bag.GetTreasureList().Count(t => t.TemplateID == StarterBook && t.EquipHeroId == 0));
		lock (game.Server.State.Sync)
		{
			Assert.DoesNotContain(player.Heroes, h => h.HeroId == plain.HeroId);
			Assert.Equal(new[] { MeltHero, 1, 0, 0 }, new[] { advanced.TemplateId, advanced.Level, advanced.ClassLevel, advanced.Exp });
			Assert.Equal(new[] { 0, 0 }, new[] { book.RefineLevel, book.Refine.Count });
			Assert.Equal(2, player.Treasures.Count(t => t.TemplateId == StarterBook && t.HeroId == 0));
			Assert.Equal(new[] { silver + 2750, 0 }, new[] { player.Silver, player.Gold });
			Assert.Equal(new[] { 1, 1 }, new[] { Held(player, EnergyPill), Held(player, StaminaPill) });
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void AChestOpensWithItsKeyAndNotIntoAFullBag()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.Player(game);
		long silver;
		lock (game.Server.State.Sync)
		{
			// The chest and its key; the bag as full as the props it holds.
			player.Items[Chest] = 1;
			player.Items[ChestKey] = 1;
			player.Items.Remove(StaminaPill);
			player.BagSize = player.Items.Count;
			silver = player.Silver;
		}
		Play.EnterMainCity(game, reload: true);
		Play.Click(Play.MainUI().button_Bag);
		BagUIManager bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		// The chest needs a free slot: refused with the full bag's box, nothing sent.
		int uses = game.Server.RequestCount("UseItem");
		Play.Click(PropCell(bagUI, Chest).button_Use);
		Assert.Equal(LanguageManager.Instance.GetText(100071), Play.Tip());
		Assert.Equal(uses, game.Server.RequestCount("UseItem"));

		// With room, the chest takes its key and gives its goods.
		lock (game.Server.State.Sync)
			player.BagSize = 100;
		Play.EnterMainCity(game, reload: true);
		Play.Click(Play.MainUI().button_Bag);
		bagUI = Play.Screen<BagUIManager>(game, EnumUIType.theBagUI);
		// The props tab, already shown, clicked while the chest's pop-up waits: its goods still show.
		Answer("UseItem", () => Play.Click(PropCell(bagUI, Chest).button_Use));
		Play.Click(bagUI.checkbox_PropList);
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		BagModule bag = ModuleManager.Instance.GetModule<BagModule>();
		Assert.Equal(new[] { 0, 0, 1 }, new[] { bag.GetPropsDataItemNum(Chest), bag.GetPropsDataItemNum(ChestKey), bag.GetPropsDataItemNum(StaminaPill) });
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new[] { 0, 0, 1 }, new[] { Held(player, Chest), Held(player, ChestKey), Held(player, StaminaPill) });
			Assert.Equal(silver + 1000, player.Silver);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void PetFoodFromTheFeedPanelRaisesThePet()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.Player(game);
		// Pets open at level 35; the first pet at level 1, one food of 150 exp (level 1 takes 100).
		Play.SetLevel(game, player, 35);
		PetHandlers.Pet pet = new PetHandlers.Pet { PetId = 1, TemplateId = 10270001 };
		lock (game.Server.State.Sync)
		{
			player.Pets.Clear();
			player.Pets.Add(pet);
			player.Items[PetFood] = 1;
		}
		Play.EnterMainCity(game, reload: true);
		Play.Click(Play.MainUI().button_Pet);
		PetUI petUI = Play.Screen<PetUI>(game, EnumUIType.thePetUI);
		Play.Click(petUI.button_Feed);
		PetFeedCellUI feed = petUI.Go_PetFeed.GetComponent<PetFeedCellUI>();
		Answer("UseItem", () => Play.Click(feed.grid_Props.transform.GetChild(0)));
		PetItemData fed = ModuleManager.Instance.GetModule<PetModule>().GetPetItemData(1);
		Assert.Equal(new[] { 2, 150 }, new[] { fed.PetLevel, fed.PetExp });
		Assert.Equal("50/200", feed.lable_Exp.text);
		Assert.Equal(0, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(PetFood));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new[] { 2, 150, 0 }, new[] { pet.Level, pet.Exp, Held(player, PetFood) });
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	private static BagPropsCellUI PropCell(BagUIManager bagUI, int pid)
	{
		return bagUI.propstableView.GetComponentsInChildren<BagPropsCellUI>().Single(c => c.lable_Name.text.EndsWith("_" + pid, StringComparison.Ordinal));
	}

	private static int Held(GameState.Player player, int pid)
	{
		int held;
		player.Items.TryGetValue(pid, out held);
		return held;
	}

	private void Answer(string request, System.Action action)
	{
		using (Heard heard = Heard.Listen(request))
		{
			action();
			Assert.True(game.RunUntil(() => heard.Count > 0, 600), "no answer to " + request);
		}
	}
}
