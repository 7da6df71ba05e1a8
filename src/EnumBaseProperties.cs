/// <summary>
/// Player properties. The currencies are also keys of price and reward tables, so they keep the item
/// ids the code uses for them (100050 exp, 100051 vitality, 100052 energy, 100053 silver, 100054 gold,
/// 100056 prestige, 100058 legion construction); the others have no fixed number.
/// </summary>
public enum EnumBaseProperties
{
    EnumIsInPlot = 0, // scene property 0 tells whether a story is playing
    Vip = 1,
    FightPower = 2,
    GroupID = 3,
    PlayerName = 4,
    MajorLevel = 5,
    WillSoul = 6,
    SoulJade = 7,
    VitatlyMax = 8,
    EnergyMax = 9,
    AttackFriendNum = 10,
    PlayerSex = 11,
    PhotoID = 12,
    MajorExp = 100050, // currency item ids, as reward and price tables key them
    Vitatly = 100051,
    Energy = 100052,
    Silver = 100053,
    Gold = 100054,
    Prestige = 100056,
    LegionDevote = 100058,
}
