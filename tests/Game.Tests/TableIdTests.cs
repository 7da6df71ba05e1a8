using System;
using Xunit;

/// <summary>
/// Ids that the code ties to table rows (enum values used as ids, fixed ids, fixed table ids) find
/// their rows after GameLoad's steps.
/// </summary>
[Collection("Game")]
public class TableIdTests
{
	private readonly StartedGame game;

	public TableIdTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void EveryUIParticleEnumValueIsAUIEffectRow()
	{
		foreach (UIParticleEnum effect in Enum.GetValues(typeof(UIParticleEnum)))
		{
			Assert.NotNull(PrototypeManager.Instance.GetPrototype<UIEffectPrototype>((int)effect));
		}
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<UIEffectPrototype>(10949));
	}

	[Fact]
	public void EveryFestivalIsAFestivalActiveRow()
	{
		foreach (EnumOfficialFestivalType festival in Enum.GetValues(typeof(EnumOfficialFestivalType)))
		{
			if (festival == EnumOfficialFestivalType.NULL)
			{
				continue;
			}
			Assert.NotNull(PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)festival));
		}
		Assert.Equal(1105003, (int)EnumOfficialFestivalType.yuanxiaojie);
		Assert.Equal(1105006, (int)EnumOfficialFestivalType.ertongjie);
	}

	[Fact]
	public void TablesReadByFixedIdsHaveRows()
	{
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeList<SpringChargePrototype>((int)EnumSystemConfigurePrototypeId.SpringCharge));
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeTable<VIPPrototype>(1071));
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeTable<VIPPackagePrototype>(1073));
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeTable<VIPPricePrototype>(1077));
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeTable<VIPDailyRewardPrototype>(1078));
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeTable<VIPGrowthPrototype>(1079));
		Assert.Equal(0, PrototypeManager.Instance.GetPrototype<VIPPrototype>(10711).level);
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<VIPDailyRewardPrototype>(10781));
		Assert.Contains(100054, PrototypeManager.Instance.GetPrototype<VIPGrowthPrototype>(10791).dicReward.Keys);
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<WarSoulPrototype>(10401));
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<HeroPrototype>(1042101));
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<HeroPrototype>(1042201));
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype>(ActivityManager.BossSmallId));
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype>(ActivityManager.NightMerrySmallId));
		Assert.NotNull(PrototypeManager.Instance.GetPrototype<OnlineTimeRewardPrototype>(10701));
	}
}
