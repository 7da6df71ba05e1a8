/*
 * Per-hero talent state: prototype, id, activation flag and level, and the battle talents loaded
 * from its config.
 */
using System.Collections.Generic;

public class Talent
{
    public TalentPrototype talentPrototype;
    public int talentID;
    public bool isActivate = false;
    public int activateClassLevel = -1;//当前天赋激活的阶级

    public List<BattleTalent> battleTalentList = new List<BattleTalent>();

    public Talent()
    {

    }
}
