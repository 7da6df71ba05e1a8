/*
 * MethodPrototype reads a method node: an optional integer "type", then one MethodUnitPrototype
 * for each child node. Each unit gets its runtime class from the "cls" attribute through
 * Utilities.CreateTypeByName, and a data class name formed as "BMD" plus cls. Child "effectName"
 * and "underAttackParameter" values are also grouped by cls in preLoadLists. A MethodUnitPrototype
 * later creates its runtime objects with Activator, either MethodUnit from m_Cls or BMDMethodUnit
 * from SkillModule's type table, and passes itself to Load.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class MethodUnitPrototype
{
    public int m_nType;
    public int m_nTarget;
    public float m_fShowTime;
    public bool m_bIsWaitingToCompleted;
    public Type m_Cls;

    /// <summary>
    /// The child node this unit was read from, reachable by the created units through Load(this).
    /// </summary>
    public XmlNode xmlNode;

    public string m_DataClsName;

    public MethodUnitPrototype()
    {
        
    }

    /// <summary>
    /// OnLoadData calls Init before reading attributes, so a missing attribute leaves these values:
    /// type -1, show time 0, target 0, no wait.
    /// </summary>
    public void Init()
    {
        m_nType = -1;
        m_fShowTime = 0.0f;
        m_nTarget = 0;
        m_bIsWaitingToCompleted = false;
    }

    public MethodUnit CreateMethodUnit()
    {
        // m_Cls is set only when the node had a "cls" attribute. CreateInstance throws on a null
        // type. If the type is not a MethodUnit, the as cast gives null and mu.Load throws.
        MethodUnit mu = Activator.CreateInstance(m_Cls) as MethodUnit;

        mu.Load(this);

        return mu;
    }

    public BMDMethodUnit CreateBMDMethodUnit()
    {
        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        // The lookup uses the "BMD"-prefixed name, so cls "Foo" looks for "BMDFoo". When that name
        // is not registered, null is returned.
        if (skillModule.BMDMethodUnitTypeList.ContainsKey(m_DataClsName))
        {
            Type type = skillModule.BMDMethodUnitTypeList[m_DataClsName];
            BMDMethodUnit smu = Activator.CreateInstance(type) as BMDMethodUnit;
            smu.Load(this);
            return smu;
        }

        return null;
    }
}

public class MethodPrototype : BasePrototype
{
    public List<MethodUnitPrototype> m_MethodUnitList;
    public int m_nType;

    /// <summary>
    /// Maps a cls name to the effectName and underAttackParameter values of its units, in node
    /// order. A unit without cls files under the empty string. The field initializer runs once per
    /// instance while m_MethodUnitList is recreated on each load, so repeated loads keep adding to
    /// these lists.
    /// </summary>
    public Dictionary<string, List<string>> preLoadLists = new Dictionary<string, List<string>>();

    public MethodPrototype()
    {
        
    }

    protected override void OnLoadData(XmlNode data)
    {
        m_MethodUnitList = new List<MethodUnitPrototype>();

        if (data.Attributes["type"] != null)
        {
            int temp;
            // TryParse yields 0 on text that is not an integer. m_nType is only assigned when the
            // attribute exists.
            int.TryParse(data.Attributes["type"].Value, out temp);
            m_nType = temp;
        }

        // XmlNode.Attributes is null for a comment or text node, so such a child makes the
        // attribute checks below throw.
        foreach (XmlNode xn in data.ChildNodes)
        {
            MethodUnitPrototype mup = new MethodUnitPrototype();
            mup.Init();

            string clsName = string.Empty;
            if (xn.Attributes["cls"] != null)
            {
                clsName = xn.Attributes["cls"].Value;
                mup.m_Cls = Utilities.CreateTypeByName(clsName);
                mup.m_DataClsName = "BMD" + clsName;
            }

            if (xn.Attributes["target"] != null)
            {
                // TryParse writes straight into the field, so text that is not a number sets the
                // target to 0. The default set by Init is also 0.
                int.TryParse(xn.Attributes["target"].Value, out mup.m_nTarget);
            }

            if (xn.Attributes["waitCompleted"] != null)
            {
                int temp = 0;
                int.TryParse(xn.Attributes["waitCompleted"].Value, out temp);
                // Any non-zero integer means wait. Text that is not a number parses to 0 and means
                // no wait.
                mup.m_bIsWaitingToCompleted = (temp != 0) ? true : false;
            }

            if (xn.Attributes["showTime"] != null)
            {
                // Invalid text resets the show time to 0. This overload parses with the current
                // culture, not the invariant one.
                float.TryParse(xn.Attributes["showTime"].Value, out mup.m_fShowTime);
            }

            //预加载类型数据
            if (xn.Attributes["effectName"] != null)
            {
                // effectName and underAttackParameter feed the same per-class list. A node that
                // has both adds two entries, effect first.
                if (preLoadLists.ContainsKey(clsName))
                {
                    preLoadLists[clsName].Add(xn.Attributes["effectName"].Value);
                }
                else
                {
                    List<string> preLoadList = new List<string>();
                    preLoadList.Add(xn.Attributes["effectName"].Value);
                    preLoadLists.Add(clsName, preLoadList);
                }
            }

            if (xn.Attributes["underAttackParameter"] != null)
            {
                if (preLoadLists.ContainsKey(clsName))
                {
                    preLoadLists[clsName].Add(xn.Attributes["underAttackParameter"].Value);
                }
                else
                {
                    List<string> preLoadList = new List<string>();
                    preLoadList.Add(xn.Attributes["underAttackParameter"].Value);
                    preLoadLists.Add(clsName, preLoadList);
                }
            }


            mup.xmlNode = xn;

            m_MethodUnitList.Add(mup);
        }

        base.OnLoadData(data);

    }
}
