/*
 * Builds a BattleSceneData from a stage XML file loaded from under Data/Config/StageConfig. Each
 * child element of the root "scene" element becomes one round, added to the scene in document
 * order. Inside a round, every "gameObjects" child becomes a MonsterSelfData entry in that round's
 * monster list. A MonsterSelfData attribute that is absent keeps the type's default value. After
 * the rounds are added, the scene's "triggerID" attribute is copied into sceneData.triggerIDs.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class GameTableParser : MonoBehaviour
{
    static void SaveCustomXml(string name)
    {
    }

    /**
     * 根据使用的XML关卡文件，创建BattleSceneData
     */
    public static void BuildSceneInfoByXML(string xmlName, BattleSceneData sceneData)
    {
        BaseScene curScene = Game.Instance.CurrentScene;
        string path = "Data/Config/StageConfig/" + xmlName;
        XmlDocument xmlDoc = Utilities.LoadXml(path);
        XmlElement xmlScene = xmlDoc.SelectSingleNode("scene") as XmlElement;
        XmlNodeList xmlNodeList = xmlScene.ChildNodes;
        if (xmlNodeList == null) return;

        // The foreach casts each child node to XmlElement, so a comment or text node directly
        // under "scene" throws InvalidCastException.
        foreach (XmlElement xe in xmlNodeList)
        {
            BattleSingleRoundData roundData = new BattleSingleRoundData();
            Vector3 roundOffset = Vector3.zero;

            //判断出脚底光效的相对偏移
            if (xe.Attributes["offsetPosition"] != null)
            {
                string temp = xe.Attributes["offsetPosition"].Value;
                // The value is parsed only when it contains a comma, as x,y,z: "1.5,0,-2" gives
                // (1.5, 0, -2). A value with only two parts throws when vec[2] is indexed.
                if (temp.Contains(","))
                {
                    string[] vec = temp.Split(',');
                    roundOffset.x = float.Parse(vec[0], CultureInfo.InvariantCulture);
                    roundOffset.y = float.Parse(vec[1], CultureInfo.InvariantCulture);
                    roundOffset.z = float.Parse(vec[2], CultureInfo.InvariantCulture);
                }
            }

            // Only children named "gameObjects" produce monster data; any other element is
            // skipped. Non-element children fail the XmlElement cast here as well.
            foreach (XmlElement e2 in xe.ChildNodes)
            {
                //生成怪物配置
                if (e2.Name == "gameObjects")
                {
                    MonsterSelfData tmpData = new MonsterSelfData();


                    if (e2.Attributes["rotation"] != null)
                    {
                        string temp = e2.Attributes["rotation"].Value;
                        if (temp.Contains(","))
                        {
                            string[] vec = temp.Split(',');


                            // float.Parse uses the invariant culture, so a decimal point in the XML
                            // parses the same whatever the device culture.
                            tmpData.rotation = new Vector3(float.Parse(vec[0], CultureInfo.InvariantCulture), float.Parse(vec[1], CultureInfo.InvariantCulture), float.Parse(vec[2], CultureInfo.InvariantCulture));
                        }
                    }

                    if (e2.Attributes["spritePrototypeID"] != null)
                    {
                        tmpData.SpritePrototypeID = int.Parse(e2.Attributes["spritePrototypeID"].Value);
                    }

                    if (e2.Attributes["clamp"] != null)
                    {
                        // The attribute is named "clamp" but is stored in camp as an integer cast
                        // to EnumCampType, with no range check.
                        tmpData.camp = (EnumCampType)(int.Parse(e2.Attributes["clamp"].Value));
                    }

                    if (e2.Attributes["positionIndex"] != null)
                    {
                        tmpData.positionIndex = int.Parse(e2.Attributes["positionIndex"].Value);
                    }

                    // spriteID is positionIndex plus 7, so positionIndex 2 gives 9. It uses
                    // whatever positionIndex holds, including the default when the attribute is
                    // absent.
                    tmpData.spriteID = tmpData.positionIndex + 1 + 6;
                    tmpData.data = null;
                    roundData.monsterDataList.Add(tmpData);
                }
            }
            // A round is added even when it has no "gameObjects" children.
            sceneData.AddPVESingleRoundData(roundData);
        }

        // The string "0" is kept when the scene element has no triggerID attribute.
        string triggerIDStr = "0";
        if (xmlScene.Attributes["triggerID"] != null)
        {
            triggerIDStr = xmlScene.Attributes["triggerID"].Value.ToString();
        }
        sceneData.triggerIDs = triggerIDStr;
    }
}
