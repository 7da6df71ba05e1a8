/*
 * Walks every value of two enums, casts each to int and checks that the matching prototype table
 * has a row with that id. An enum value added without its row fails here.
 */
using System;
using Xunit;

/// <summary>
/// Enum values that the code uses as table ids find their rows after GameLoad's steps.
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
			// NULL is the only value skipped.
			if (festival == EnumOfficialFestivalType.NULL)
			{
				continue;
			}
			Assert.NotNull(PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>((int)festival));
		}
		// Pinning two values to their ids makes a renumbered enum fail here, even if rows exist
		// for the new ids.
		Assert.Equal(1105003, (int)EnumOfficialFestivalType.yuanxiaojie);
		Assert.Equal(1105006, (int)EnumOfficialFestivalType.ertongjie);
	}
}
