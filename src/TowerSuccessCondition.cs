/// <summary>
/// 诛仙塔通关条件 (TowerPrototype stageTarget "id=condition"): ID is the condition kind 10501 to
/// 10504 that TowerModule describes and checks, condition its value.
/// </summary>
public class TowerSuccessCondition
{
    public int ID;
    public int condition;
}
