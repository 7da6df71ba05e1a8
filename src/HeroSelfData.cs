/// <summary>
/// Hero-side sprite data that forwards every stat to its ItemData except Attack. Attack multiplies
/// the item's attack by 1 + attackBouns, so a bonus of 0.2 turns 100 attack into 120.
/// </summary>
public class HeroSelfData : SpriteSelfData
{
    public override float Attack()
    {
        return this.data.Attack() * (1f + this.attackBouns);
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
