using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// Pets (MainUI's pet button, PetUI and the pet screens), battle souls and divination, as the player uses them.
/// </summary>
[Collection("Game")]
public class PetTests
{
	private const int FirstPet = 10270001;
	private const int SecondPet = 10270002;
	private const int FirstPetShard = 10240001;

	private readonly StartedGame game;

	public PetTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ComposeAPetFromItsShardsAndPutItToWork()
	{
		int before = game.Exceptions.Count;
		// 12 shards of the first pet (10 compose it), the second pet at work. Below level 35 the pet button only shows its tip.
		GameState.Player player = EnterWithPets(new Dictionary<int, int> { { FirstPetShard, 12 } }, 34,
			new PetHandlers.Pet { PetId = 1, TemplateId = SecondPet, Worked = true });
		Play.Click(Play.MainUI().button_Pet);
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(30074), 35), Play.Tip());
		Assert.False(game.RunUntil(() => UIManager.Instance.GetUI<PetUI>(EnumUIType.thePetUI) != null, 30));
		Play.SetLevel(game, player, 35);
		Play.EnterMainCity(game, reload: true);
		PetUI petUI = OpenPetUI();
		PetModule petModule = ModuleManager.Instance.GetModule<PetModule>();

		// The first pet is not owned: feeding it is refused with a tip, nothing is sent.
		int sent = game.Server.RequestCount("UseItem") + game.Server.RequestCount("CompoundPet");
		Play.Click(petUI.button_Feed);
		Assert.Equal("当前宠物未激活", Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("UseItem") + game.Server.RequestCount("CompoundPet"));

		// A swipe to the second pet (owned, at work) and back to the first (not owned): the next tap on the second
		// pet's card still opens its details, it is not taken for the end of the swipe.
		Swipe(PetCell(petUI, 1), -1f);
		Assert.True(game.RunUntil(() => petUI.Sp_Battle.gameObject.activeSelf, 600));
		Swipe(PetCell(petUI, 1), 1f);
		Assert.True(game.RunUntil(() => !petUI.Sp_Battle.gameObject.activeSelf, 600));
		Play.Click(PetCell(petUI, 1));
		Play.Click(Play.Screen<PetMessageUI>(game, EnumUIType.thePetMessage).BtnClose);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<PetMessageUI>(EnumUIType.thePetMessage) == null, 600));

		PetInfoItem cell = PetCell(petUI, 0);
		Assert.True(cell.Btn_Unlock.gameObject.activeSelf);
		using (Heard composed = Heard.Listen("CompoundPet"))
		{
			Play.Click(cell.Btn_Unlock);
			Assert.True(game.RunUntil(() => composed.Count > 0, 600));
		}
		PetItemData pet = petModule.PetList.Find(p => p.TemplateId == FirstPet);
		Assert.NotNull(pet);
		Assert.Equal(2, petModule.PetFragmentList.Find(f => f.FragmentTemplateId == FirstPetShard).FragmentNum);
		Assert.Equal("2/5", cell.Lbl_Shard.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(pet.PetItemID, player.Pets.Find(p => p.TemplateId == FirstPet).PetId);
			Assert.Equal(2, player.PetShards[FirstPetShard]);
		}

		// Out to work: the go-out button gives way to the battle mark, the second pet stops working.
		Assert.True(petUI.button_GoOut.gameObject.activeSelf);
		using (Heard worked = Heard.Listen("petWork"))
		{
			Play.Click(petUI.button_GoOut);
			Assert.True(game.RunUntil(() => worked.Count > 0, 600));
		}
		Assert.True(petModule.GetPetItemData(pet.PetItemID).Worked);
		Assert.True(petUI.Sp_Battle.gameObject.activeSelf);
		Assert.False(petUI.button_GoOut.gameObject.activeSelf);
		Assert.False(petModule.GetPetItemData(1).Worked);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.Pets.Find(p => p.PetId == pet.PetItemID).Worked);
			Assert.False(player.Pets.Find(p => p.PetId == 1).Worked);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void RankUpInheritAndTrainAPet()
	{
		int before = game.Exceptions.Count;
		// The first pet at level 3 with the 5 shards of its first rank; the second at level 1.
		GameState.Player player = EnterWithPets(new Dictionary<int, int> { { FirstPetShard, 5 } },
			new PetHandlers.Pet { PetId = 1, TemplateId = FirstPet, Level = 3, Exp = 350 },
			new PetHandlers.Pet { PetId = 2, TemplateId = SecondPet });
		PetUI petUI = OpenPetUI();
		PetModule petModule = ModuleManager.Instance.GetModule<PetModule>();

		// Rank up with the shards.
		PetInfoItem first = PetCell(petUI, 0);
		Assert.True(first.Btn_LevelUp.gameObject.activeSelf);
		using (Heard advanced = Heard.Listen("petAdvanced"))
		{
			Play.Click(first.Btn_LevelUp);
			Assert.True(game.RunUntil(() => advanced.Count > 0, 600));
		}
		Assert.Equal(1, petModule.GetPetItemData(1).Rank);
		Assert.Empty(petModule.PetFragmentList);
		Assert.Equal("0/10", first.Lbl_Shard.text);
		Assert.False(first.Btn_LevelUp.gameObject.activeSelf);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, player.Pets[0].Rank);
			Assert.Empty(player.PetShards);
		}

		// The pet's details (a tap on its card) and the skills it can learn (PetSkillPrototype up to its skill quality).
		Play.Click(first);
		PetMessageUI message = Play.Screen<PetMessageUI>(game, EnumUIType.thePetMessage);
		Assert.Equal("3", message.LblLevel.text);
		Play.Click(message.BtnJinegnyulan);
		PetSkillViewAllUI skills = Play.Screen<PetSkillViewAllUI>(game, EnumUIType.thePetSkillpreviewUI);
		Assert.Equal(2, skills.SkillViewTable.transform.childCount);
		Play.Click(skills.BtnClose);
		Play.Click(message.BtnClose);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<PetMessageUI>(EnumUIType.thePetMessage) == null, 600));

		// Inherit: with no pets chosen it is refused with a tip, nothing is sent.
		Play.Click(petUI.button_Inherit);
		PetInheritUI inherit = Play.Screen<PetInheritUI>(game, EnumUIType.thePetInherit);
		int sent = game.Server.RequestCount("eatPet");
		Play.Click(inherit.BtnInherit);
		Assert.Equal(LanguageManager.Instance.GetText(1000822), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("eatPet"));
		// The second pet takes the level of the first (the left one, higher).
		inherit = ChooseInheritPet(inherit.BtnRightAdd, PetCell(petUI, 1));
		inherit = ChooseInheritPet(inherit.BtnLeftAdd, PetCell(petUI, 0));
		Assert.Equal("LV 3", inherit.LblLeftLevel.text);
		Assert.Equal("LV 1", inherit.LblRightLevel.text);
		using (Heard eaten = Heard.Listen("eatPet"))
		{
			Play.Click(inherit.BtnInherit);
			Assert.True(game.RunUntil(() => eaten.Count > 0, 600));
		}
		Assert.Equal(3, petModule.GetPetItemData(2).PetLevel);
		Assert.Equal(1, petModule.GetPetItemData(1).PetLevel);
		Assert.Equal("LV 3", inherit.LblRightLevel.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(3, player.Pets[1].Level);
			Assert.Equal(350, player.Pets[1].Exp);
			Assert.Equal(1, player.Pets[0].Level);
		}
		Play.Click(inherit.BtnClose);

		// Train the second pet into the first field: PetUIControlCell opens the chooser for its field (nothing
		// in PetUI places that cell, so the test holds one).
		GameObject field = new GameObject("PetField");
		field.AddComponent<PetUIControlCell>().SetControlCellData(false, 0, null);
		Play.Click(field.transform);
		PetChoseUI chose = Play.Screen<PetChoseUI>(game, EnumUIType.thePetChoseUI);
		Assert.Equal(2, chose.grid_PetList.transform.childCount);
		using (Heard trained = Heard.Listen("trainPet"))
		{
			Play.Click(chose.grid_PetList.transform.GetChild(1));
			Assert.True(game.RunUntil(() => trained.Count > 0, 600));
		}
		Play.Screen<PetUI>(game, EnumUIType.thePetUI);
		Assert.Equal(2, Assert.Single(petModule.GetPetBattleList()).PetItemID);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.Pets[1].Trained);
			Assert.Equal(0, player.Pets[1].FieldId);
		}
		UnityEngine.Object.Destroy(field);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void LearnLockAndForgetPetSkillsAndTakeTheSpecialSkillItem()
	{
		int before = game.Exceptions.Count;
		// The gold of the first skill lock (PetLockSkillPrototype: 100).
		lock (game.Server.State.Sync)
			Play.Player(game).Gold = 100;
		// The first pet at work for longer than its special skill's interval (3600 s), with two skill points.
		GameState.Player player = EnterWithPets(new Dictionary<int, int>(), new PetHandlers.Pet
		{
			PetId = 1, TemplateId = FirstPet, SkillPoint = 2, SpecialSkillId = 10320001, Worked = true,
			SpecialSkillTime = GameState.Now() - 3700 * 1000L,
			Skills = { new PetHandlers.PetSkill { Position = 0 }, new PetHandlers.PetSkill { Position = 1 } },
		});
		PetUI petUI = OpenPetUI();
		PetModule petModule = ModuleManager.Instance.GetModule<PetModule>();
		int items;
		lock (game.Server.State.Sync)
		{
			player.Items.TryGetValue(10170001, out items);
		}

		// The special skill's item (PetSpecialSkillPrototype: one 10170001), then a second try too early: a tip, nothing sent.
		Assert.True(petUI.SpecialSkill.gameObject.activeSelf);
		using (Heard taken = Heard.Listen("GetSpecialSkillItem"))
		{
			Play.Click(petUI.SpecialSkill.BtnReward);
			Assert.True(game.RunUntil(() => taken.Count > 0, 600));
		}
		Assert.Equal(items + 1, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(10170001));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(items + 1, player.Items[10170001]);
			Assert.Equal(player.Pets[0].SpecialSkillTime, petModule.GetPetItemData(1).SpecialSkillTime);
		}
		int sent = game.Server.RequestCount("GetSpecialSkillItem");
		Play.Click(petUI.SpecialSkill.BtnReward);
		Assert.Equal(LanguageManager.Instance.GetText(20052), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("GetSpecialSkillItem"));

		// Learn two skills with the two points: the table's first two skills, in the empty slots.
		Play.Click(petUI.button_Comprehend);
		PetComprehendCellUI comprehend = petUI.Go_PetUnderstank.GetComponent<PetComprehendCellUI>();
		Learn(comprehend);
		Learn(comprehend);
		PetItemData pet = petModule.GetPetItemData(1);
		Assert.Equal(new[] { 10290001, 10290002 }, pet.PetSkill.ConvertAll(k => k.SkillID));
		Assert.Equal(0, pet.SkillPoint);
		Assert.Equal("0", comprehend.lable_SkillPoint.text);
		// Skill values as the table gives them at level 1: attack 10+2, hp 50+10; defences 8+1 each.
		Assert.Equal((60 / 5 + 12 + 9 + 9).ToString(), PetCell(petUI, 0).Lbl_FightValue.text);

		// Lock the first skill (its cell opens the skill view).
		Play.Click(comprehend.grid_Skill.transform.GetChild(0));
		PetSkillViewUI view = Play.Screen<PetSkillViewUI>(game, EnumUIType.thePetSkillView);
		Assert.Equal("100", view.LblLockCost.text);
		using (Heard locked = Heard.Listen("lockSkill"))
		{
			Play.Click(view.BtnLock);
			Assert.True(game.RunUntil(() => locked.Count > 0, 600));
		}
		Assert.True(petModule.GetPetItemData(1).PetSkill[0].SkillLock);
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		// A second lock (200) with no gold left: refused, the skill stays unlocked.
		Play.Click(comprehend.grid_Skill.transform.GetChild(1));
		Play.Answered(game, MessageControllerString.notification_message_error, () => Play.Click(Play.Screen<PetSkillViewUI>(game, EnumUIType.thePetSkillView).BtnLock));
		Assert.False(petModule.GetPetItemData(1).PetSkill[1].SkillLock);

		// Forget: the unlocked skill goes, its point comes back; the locked one stays.
		using (Heard reset = Heard.Listen("ResetPetSkill"))
		{
			Play.Click(comprehend.button_Reset);
			Assert.True(game.RunUntil(() => reset.Count > 0, 600));
		}
		pet = petModule.GetPetItemData(1);
		Assert.Equal(new[] { 10290001, 0 }, pet.PetSkill.ConvertAll(k => k.SkillID));
		Assert.Equal(1, pet.SkillPoint);
		Assert.Equal((60 / 5 + 12).ToString(), PetCell(petUI, 0).Lbl_FightValue.text);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.Pets[0].Skills[0].Locked);
			Assert.Equal(0, player.Pets[0].Skills[1].SkillId);
			Assert.Equal(1, player.Pets[0].SkillPoint);
		}

		// The next data load holds the same pet.
		Play.EnterMainCity(game, reload: true);
		pet = ModuleManager.Instance.GetModule<PetModule>().GetPetItemData(1);
		Assert.Equal(new[] { 10290001, 0 }, pet.PetSkill.ConvertAll(k => k.SkillID));
		Assert.True(pet.PetSkill[0].SkillLock);
		Assert.Equal(1, pet.SkillPoint);
		Assert.True(pet.Worked);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void BattleSoulsAndDivinationShowWhatTheirModulesHold()
	{
		int before = game.Exceptions.Count;
		Play.EnterMainCity(game);
		// PracticeUI lists both screens; nothing in the main city opens it, so the test opens it as MainUI opens its screens.
		UIManager.Instance.OpenMutexUI(true, EnumUIType.thePracticeUI);
		PracticeUI practice = Play.Screen<PracticeUI>(game, EnumUIType.thePracticeUI);

		// Battle souls: the module's souls (none worn) in the hunt list; a soul's info, its upgrade screen and back.
		Play.Click(PracticeCell(practice, "星魂").button_OpenUI);
		BattleSoulUI souls = Play.Screen<BattleSoulUI>(game, EnumUIType.theBattleSoulUI);
		BattleSoulModule soulModule = ModuleManager.Instance.GetModule<BattleSoulModule>();
		List<BattleSoulItemData> hunt = soulModule.GetHuntSoulList();
		Assert.NotEmpty(hunt);
		Assert.Equal(hunt.Count, souls.panle_HuntSoulCellList.transform.childCount);
		Play.Click(souls.panle_HuntSoulCellList.transform.GetChild(1).GetComponent<HuntSoulCellUI>().button_head);
		BattleSouleInfo info = GameObject.Find("TheZhanHunXinXiUI(Clone)").GetComponent<BattleSouleInfo>();
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal(hunt[1].BattleSoulProInfo.Name, info.lable_Name.text);
		Assert.True(info.button_BattleSoulUIUpgrade.gameObject.activeSelf);
		Play.Click(info.button_BattleSoulUIUpgrade);
		BattleSoulUpgradeUI upgrade = Play.Screen<BattleSoulUpgradeUI>(game, EnumUIType.theBattleSoulUpgradeUI);
		Assert.Equal(hunt[1].Level.ToString(), upgrade.lable_Level.text);
		Assert.Equal(hunt.Count, upgrade.panel_CellList.transform.childCount);
		Play.Click(upgrade.button_Back);
		souls = Play.Screen<BattleSoulUI>(game, EnumUIType.theBattleSoulUI);
		// The owned tab: every soul with its aptitude.
		Play.Click(souls.checkbox_BattleSoul);
		Assert.True(souls.panle_BattleSoul.gameObject.activeSelf);
		Assert.False(souls.panel_HuntSoul.gameObject.activeSelf);
		Assert.Equal(soulModule.GetBattleSoulList().Count, souls.pable_BattleSoulCellList.transform.childCount);
		BattleSoulBagCell owned = souls.pable_BattleSoulCellList.transform.GetChild(0).GetComponent<BattleSoulBagCell>();
		Assert.Equal(soulModule.GetBattleSoulList()[0].BattleSoulProInfo.Aptitude.ToString(), owned.lable_Grade.text);

		// Divination: its explanation and its reward window open and close.
		UIManager.Instance.OpenMutexUI(true, EnumUIType.thePracticeUI);
		practice = Play.Screen<PracticeUI>(game, EnumUIType.thePracticeUI);
		Play.Click(PracticeCell(practice, "八卦阵").button_OpenUI);
		DivineUI divine = Play.Screen<DivineUI>(game, EnumUIType.theDivineUI);
		Play.Click(divine.button_Explain);
		DivineExplainUI explain = divine.MainPanel.transform.Find("ZhanXingShuoMingCell(Clone)").GetComponent<DivineExplainUI>();
		Assert.True(explain.gameObject.activeSelf);
		Play.Click(explain.button_Close);
		Assert.False(explain.gameObject.activeSelf);
		Play.Click(divine.button_Lookreward);
		DivineRewardUI reward = GameObject.Find("TheZhanXingJiangLiUI(Clone)").GetComponent<DivineRewardUI>();
		Assert.True(reward.gameObject.activeSelf);
		Play.Click(reward.button_Close);
		Assert.False(reward.gameObject.activeSelf);
		Assert.Equal(before, game.Exceptions.Count);
	}

	private static PracticeCell PracticeCell(PracticeUI practice, string name)
	{
		foreach (Transform child in practice.panle_CellList.transform)
		{
			PracticeCell cell = child.GetComponent<PracticeCell>();
			if (cell.label_Name.text == name)
				return cell;
		}
		return null;
	}

	private void Learn(PetComprehendCellUI comprehend)
	{
		using (Heard learned = Heard.Listen("LearnPetSkill"))
		{
			Play.Click(comprehend.button_Learn);
			Assert.True(game.RunUntil(() => learned.Count > 0, 600));
		}
	}

	/// <summary>
	/// A slot's add button of PetInheritUI, then the pet's cell in PetUI's list: the inherit screen opens again with it.
	/// </summary>
	private PetInheritUI ChooseInheritPet(UIButton add, PetInfoItem cell)
	{
		Play.Click(add);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<PetInheritUI>(EnumUIType.thePetInherit) == null, 600));
		Play.Click(cell);
		return Play.Screen<PetInheritUI>(game, EnumUIType.thePetInherit);
	}

	/// <summary>
	/// The shared player at the pets' level (LevelLimitManager: 35) with the given pets and shards, logged in again.
	/// </summary>
	private GameState.Player EnterWithPets(Dictionary<int, int> shards, params PetHandlers.Pet[] pets)
	{
		return EnterWithPets(shards, 35, pets);
	}

	private GameState.Player EnterWithPets(Dictionary<int, int> shards, int level, params PetHandlers.Pet[] pets)
	{
		GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, level);
		lock (game.Server.State.Sync)
		{
			player.Pets.Clear();
			player.Pets.AddRange(pets);
			player.PetShards.Clear();
			foreach (KeyValuePair<int, int> shard in shards)
				player.PetShards[shard.Key] = shard.Value;
		}
		Play.EnterMainCity(game, reload: true);
		return player;
	}

	private PetUI OpenPetUI()
	{
		Play.Click(Play.MainUI().button_Pet);
		return Play.Screen<PetUI>(game, EnumUIType.thePetUI);
	}

	private static PetInfoItem PetCell(PetUI petUI, int index)
	{
		return petUI.panel_PetList.transform.GetChild(index).GetComponent<PetInfoItem>();
	}

	/// <summary>
	/// A finger on the card, moved two units sideways (-1 to the left, to the next pet) and lifted.
	/// </summary>
	private static void Swipe(PetInfoItem cell, float direction)
	{
		cell.gameObject.SendMessage("OnPress", true);
		cell.gameObject.SendMessage("OnDrag", new Vector2(2f * direction / Game.Instance.dragDeltaOff, 0f));
		cell.gameObject.SendMessage("OnPress", false);
	}
}
