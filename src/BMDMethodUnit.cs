/*
 * Base class for battle-data method units, holding the attacker and the targets given to Init and
 * parsing XML attributes for Load. Subclasses parse their fields in Load, take the sprites in Init
 * and act in OnExecute. The base Load and OnExecute do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BMDMethodUnit  {
   private List<SpriteBattleData> m_UnderAttackSprites;
   private SpriteBattleData m_AttackSprite;
   /// <summary>
   /// Maps an attribute name to the text after a leading '%'. The parsers fill it, and subclasses
   /// can read it.
   /// </summary>
   protected Dictionary<string, string> methodParametersFlagList = new Dictionary<string, string>();


    public List<SpriteBattleData> UnderAttackSprites
    {
        get { return m_UnderAttackSprites; }
        set { m_UnderAttackSprites = value; }
    }

    public SpriteBattleData AttackSprite
    {
        get { return m_AttackSprite; }
        set { m_AttackSprite = value; }
    }

    public virtual void Load(MethodUnitPrototype prototype)
    {
       
    }

    public virtual void Init(SpriteBattleData attackSprite, List<SpriteBattleData> underAttackSprites)
    {
        m_AttackSprite = attackSprite;
        m_UnderAttackSprites = underAttackSprites;
       
    }

    public virtual void OnExecute()
    {

    }

    /// <summary>
    /// A missing attribute gives 0, and a value starting with '%' is recorded in
    /// methodParametersFlagList and also gives 0. For example, ratio="%r" stores ratio→r and
    /// returns 0, while ratio="1.5" returns 1.5.
    /// </summary>
    protected float ParserFloatValue(string keyName, MethodUnitPrototype prototype)
    {
        if (prototype.xmlNode.Attributes[keyName] != null)
        {
            string keyValue = prototype.xmlNode.Attributes[keyName].Value;
            if (keyValue.IndexOf('%') == 0)
            {
                // Dictionary.Add throws if the same key is parsed twice on one instance.
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return 0;
            }
            else
            {
                return float.Parse(prototype.xmlNode.Attributes[keyName].Value);
            }
        }
        return 0;
    }

    /// <summary>
    /// Same rules as the float parser, with null as the result for a missing or '%' attribute.
    /// </summary>
    protected string ParserStringValue(string keyName, MethodUnitPrototype prototype)
    {
        if (prototype.xmlNode.Attributes[keyName] != null)
        {
            string keyValue = prototype.xmlNode.Attributes[keyName].Value;
            if (keyValue.IndexOf('%') == 0)
            {
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return null;
            }
            else
            {
                return prototype.xmlNode.Attributes[keyName].Value;
            }
        }
        return null;
    }


    /// <summary>
    /// Same rules with -1 for a missing or '%' attribute. int.Parse throws on text such as "1.5".
    /// </summary>
    protected int ParserIntValue(string keyName, MethodUnitPrototype prototype)
    {
        if (prototype.xmlNode.Attributes[keyName] != null)
        {
            string keyValue = prototype.xmlNode.Attributes[keyName].Value;
            if (keyValue.IndexOf('%') == 0)
            {
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return -1;
            }
            else
            {
                return int.Parse(prototype.xmlNode.Attributes[keyName].Value);
            }
        }
        return -1;
    }




}
