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
	private const int SecondPetShard = 10240002;

	private readonly StartedGame game;

	public PetTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ComposeAPetFromItsShardsAndPutItToWork()
	{
		int before = game.Exceptions.Count;
		// 12 shards of the first pet (10 compose it); no pet yet.
		GameState.Player player = EnterWithPets(new Dictionary<int, int> { { FirstPetShard, 12 } });
		PetUI petUI = OpenPetUI();
		PetModule petModule = ModuleManager.Instance.GetModule<PetModule>();

		// The first pet is not owned: feeding it is refused with a tip, nothing is sent.
		int sent = game.Server.RequestCount("UseItem") + game.Server.RequestCount("CompoundPet");
		Click(petUI.button_Feed);
		Assert.Equal("当前宠物未激活", Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("UseItem") + game.Server.RequestCount("CompoundPet"));

		PetInfoItem cell = PetCell(petUI, 0);
		Assert.True(cell.Btn_Unlock.gameObject.activeSelf);
		using (Heard composed = Heard.Listen("CompoundPet"))
		{
			Click(cell.Btn_Unlock);
			Assert.True(game.RunUntil(() => composed.Count > 0, 600));
		}
		PetItemData pet = petModule.PetList.Find(p => p.TemplateId == FirstPet);
		Assert.NotNull(pet);
		Assert.Equal(2, petModule.PetFragmentList.Find(f => f.FragmentTemplateId == FirstPetShard).FragmentNum);
		Assert.Equal("2/5", cell.Lbl_Shard.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(pet.PetItemID, Assert.Single(player.Pets).PetId);
			Assert.Equal(2, player.PetShards[FirstPetShard]);
		}

		// Out to work: the go-out button gives way to the battle mark.
		Assert.True(petUI.button_GoOut.gameObject.activeSelf);
		using (Heard worked = Heard.Listen("petWork"))
		{
			Click(petUI.button_GoOut);
			Assert.True(game.RunUntil(() => worked.Count > 0, 600));
		}
		Assert.True(petModule.GetPetItemData(pet.PetItemID).Worked);
		Assert.True(petUI.Sp_Battle.gameObject.activeSelf);
		Assert.False(petUI.button_GoOut.gameObject.activeSelf);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.Pets[0].Worked);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// The shared player at the pets' level (LevelLimitManager: 35) with the given pets and shards, logged in again.
	/// </summary>
	private GameState.Player EnterWithPets(Dictionary<int, int> shards, params PetHandlers.Pet[] pets)
	{
		GameState.Player player = Play.EnterMainCity(game);
		lock (game.Server.State.Sync)
		{
			player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = 35;
			player.Pets.Clear();
			player.Pets.AddRange(pets);
			player.PetShards.Clear();
			foreach (KeyValuePair<int, int> shard in shards)
				player.PetShards[shard.Key] = shard.Value;
		}
		Reload(player);
		return player;
	}

	/// <summary>
	/// Logs the shared player out and in again, so that the data load shows what the test set up: as
	/// Play.EnterMainCity with reload, but the login scene logs the stored account in by itself (LoginUI), so this
	/// waits for that login's server list instead of sending a second login that races it.
	/// </summary>
	private void Reload(GameState.Player player)
	{
		Game.Instance.Logout(true);
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			Assert.True(game.RunUntil(() => listed.Count > 0, 600), "no server list");
		}
		LoginData.Instance.currSelectServerId = player.ServerId;
		ModuleManager.Instance.GetModule<LoginModule>().SendGetPlayerStatusMessage();
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Game.Instance.CurrentScene.State == EnumObjectState.Ready
			&& Play.MainUI() != null && Play.MainUI().State == EnumObjectState.Ready, 3000), "the main city did not open");
		// MainUI takes clicks once its buttons have slid in (StartMainUIEffect locks the screen until then).
		Assert.True(game.RunUntil(() => !Game.Instance.isLockScreen, 600), "the main city stays locked");
	}

	/// <summary>
	/// Clicks as Play.Click does, once UIManager takes a click again (it drops those within 0.3 s of the last one).
	/// </summary>
	private void Click(Component button)
	{
		float until = UIManager.Instance.openUITimeCount + 0.35f;
		game.RunUntil(() => UIManager.Instance.openUITimeCount >= until, 100);
		Play.Click(button);
	}

	private PetUI OpenPetUI()
	{
		Click(Play.MainUI().button_Pet);
		return Play.Screen<PetUI>(game, EnumUIType.thePetUI);
	}

	private static PetInfoItem PetCell(PetUI petUI, int index)
	{
		return petUI.panel_PetList.transform.GetChild(index).GetComponent<PetInfoItem>();
	}
}
