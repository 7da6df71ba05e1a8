/*
 * Declares SkillReq and Addition. Loading passes the node to PetSkillBase and does nothing more.
 */
using System.Xml;

public class PetTalentPrototype : PetSkillBase
{
    public PetTalentPrototype()
    {
        
    }

    /// <summary>
    /// 技能要求
    /// </summary>
    public int SkillReq { get; private set; }
    /// <summary>
    /// 额外增加的属性（基础甲，基础魔，基础血）
    /// </summary>
    public int Addition { get; private set; }


    /**
	 * Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        base.OnLoadData(data);
    }
}
