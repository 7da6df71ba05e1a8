/// <summary>
/// Hero draw result scene: BuyHeroControll in the scene shows the drawn heroes and opens
/// BuyHeroSuccessUI, so the scene itself adds nothing to BaseScene.
/// </summary>
public class BuyHeroScene : BaseScene
{
}
