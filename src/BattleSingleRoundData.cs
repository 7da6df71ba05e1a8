/*
 * Holds the monsters of one battle round, filled by the scene data loaders.
 */
using System.Collections.Generic;

public class BattleSingleRoundData
{
    public List<SpriteSelfData> monsterDataList = new List<SpriteSelfData>();
}
