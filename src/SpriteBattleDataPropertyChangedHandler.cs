/// <summary>
/// 战斗数据的属性改变。
/// </summary>
public delegate void SpriteBattleDataPropertyChangedHandler(SpriteBattleData sprite, int id, object oldValue, object newValue);
