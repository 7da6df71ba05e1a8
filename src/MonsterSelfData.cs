/// <summary>
/// Monster-side sprite data whose stat methods all forward unchanged to the wrapped ItemData,
/// without the attack bonus HeroSelfData applies.
/// </summary>
public class MonsterSelfData : SpriteSelfData
{
    public override float Attack()
    {
        return this.data.Attack();
    }


    public override float HP()
    {
        return this.data.HP();
    }


    public override float PhysicalDefense()
    {
        return this.data.PhysicalDefense();
    }


    public override float MagicDefense()
    {
        return this.data.MagicDefense();
    }


    public override float Force()
    {
        return this.data.Force();
    }


    public override float Spirit()
    {
        return this.data.Spirit();
    }
}
