/*
 * Reads one tower stage entry from XML: scene prefab, enemy ID list, background, maximum wave
 * count, music ID and race icon. Each is left at its default when its attribute is absent, and the
 * node is then passed to the base loader.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class HideTowerPrototype : BasePrototype
{
    /// <summary>
    /// Created along with the object and appended to in OnLoadData, one int per enemyID part, in
    /// the order they appear in the attribute.
    /// </summary>
    public List<int> enemyIDs = new List<int>();

    /// <summary>
    /// 场景名称
    /// </summary>
    public string ScenePrefab { get; private set; }
    /// <summary>
    /// 背景图片
    /// </summary>
    public string BackgroundID { get; private set; }
    /// <summary>
    /// 最大波数
    /// </summary>
    public int MaxStage { get; private set; }
    /// <summary>
    /// 背景音乐
    /// </summary>
    public int SoundID { get; private set; }

    public string raceIcon { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["prefab"] != null)
        {
            ScenePrefab = data.Attributes["prefab"].Value;
        }
        if (data.Attributes["enemyID"] != null)
        {
            List<string> ids = Utilities.SplitString(data.Attributes["enemyID"].Value, ',');
            for (int i = 0; i < ids.Count; i++)
            {
                enemyIDs.Add(int.Parse(ids[i]));
            }
        }
        if (data.Attributes["backgroundID"] != null)
        {
            BackgroundID = data.Attributes["backgroundID"].Value;
        }
        if (data.Attributes["maxStage"] != null)
        {
            MaxStage = int.Parse(data.Attributes["maxStage"].Value);
        }
        if (data.Attributes["soundID"] != null)
        {
            SoundID = int.Parse(data.Attributes["soundID"].Value);
        }
        if (data.Attributes["raceIcon"] != null)
        {
            raceIcon = data.Attributes["raceIcon"].Value;
        }

        base.OnLoadData(data);
    }
}
