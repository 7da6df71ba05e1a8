/// <summary>
/// 武将属性的来源系统：ItemData 按系统分别记录每项属性，HeroItemData 再把各系统合成总属性
/// </summary>
public enum PropertiesRelationSystem
{
	/// <summary>
	/// The numbers follow declaration order, so inserting a member shifts every later value.
	/// </summary>
	bases,          //基础（等级、资质）
	equip,          //装备
	treasure,       //法宝
	talent,         //天赋
	destiny,        //天命
	pet,            //宠物
	friendship,     //好感度（仙缘）
	greatSoldire,   //神将
}
