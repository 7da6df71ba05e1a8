/*
 * Holds one dungeon stage's settings read from an XML node's attributes: display names, unlock
 * level, star cap, rewards, enemy list, drop preview, map position and sound. OnLoadData sets each
 * property only when its attribute exists, so an absent attribute leaves the type's default (0 or
 * null). Numeric text goes through int.Parse, which throws on a malformed value. The two list
 * members are rebuilt on each load, and the base loader runs last, after all the fields here are
 * set.
 */
using System.Collections.Generic;
using System.Xml;

public class DungeonPrototype : BasePrototype
{
    public string IconName
    {
        get;
        private set;
    }

    public string BackgroundName
    {
        get;
        private set;
    }

    public int StageName
    {
        get;
        private set;
    }

    public int Prefab
    {
        get;
        private set;
    }

    public int OpenLevel
    {
        get;
        private set;
    }

    public int MaxStarLevel
    {
        get;
        private set;
    }

    public int NextOpenID
    {
        get;
        private set;
    }

    public int Vitality
    {
        get;
        private set;
    }

    public int ActID
    {
        get;
        private set;
    }

    public int MaxAttackNum
    {
        get;
        private set;
    }

    public int SoulReward
    {
        get;
        private set;
    }

    public int CoinReward
    {
        get;
        private set;
    }

    public List<string> EnemyID
    {
        get;
        private set;
    }

    public List<int> ShowDropList
    {
        get;
        private set;
    }

    public int BackgroundID
    {
        get;
        private set;
    }

    public string StoryID
    {
        get;
        private set;
    }

    public string storyIDNormal
    {
        get;
        private set;
    }

    /// <summary>
    /// A public field rather than a property, so callers can replace or change it; OnLoadData
    /// assigns a new list on each load.
    /// </summary>
    public List<int> LocationXYList;
    public int SoundID
    {
        get;
        private set;
    }
    public int IsBoss
    {
        get;
        private set;
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["iconName"] != null)
        {
            IconName = data.Attributes["iconName"].Value;
        }

        if (data.Attributes["backgroundName"] != null)
        {
            BackgroundName = data.Attributes["backgroundName"].Value;
        }

        // StageName is numeric despite its name, so the attribute text must parse as an int.
        if (data.Attributes["stageName"] != null)
        {
            StageName = int.Parse(data.Attributes["stageName"].Value);
        }

        if (data.Attributes["prefab"] != null)
        {
            Prefab = int.Parse(data.Attributes["prefab"].Value);
        }

        if (data.Attributes["openLevel"] != null)
        {
            OpenLevel = int.Parse(data.Attributes["openLevel"].Value);
        }

        if (data.Attributes["maxStarLevel"] != null)
        {
            MaxStarLevel = int.Parse(data.Attributes["maxStarLevel"].Value);
        }

        if (data.Attributes["nextOpenID"] != null)
        {
            NextOpenID = int.Parse(data.Attributes["nextOpenID"].Value);
        }

        if (data.Attributes["vitality"] != null)
        {
            Vitality = int.Parse(data.Attributes["vitality"].Value);
        }

        if (data.Attributes["actID"] != null)
        {
            ActID = int.Parse(data.Attributes["actID"].Value);
        }

        if (data.Attributes["maxAttackNum"] != null)
        {
            MaxAttackNum = int.Parse(data.Attributes["maxAttackNum"].Value);
        }

        if (data.Attributes["soulReward"] != null)
        {
            SoulReward = int.Parse(data.Attributes["soulReward"].Value);
        }
        if (data.Attributes["coinReward"] != null)
        {
            CoinReward = int.Parse(data.Attributes["coinReward"].Value);
        }
        if (data.Attributes["enemyID"] != null)
        {
            // Enemy ids stay as strings, split on ';' by Utilities.SplitString. Without the
            // attribute, EnemyID keeps its prior value, which is null on a fresh object.
            EnemyID = Utilities.SplitString(data.Attributes["enemyID"].Value, ';');
        }

        // A fresh list is made before reading, so reloading the same object replaces the drop
        // preview instead of appending to it. Every entry must parse as an int.
        ShowDropList = new List<int>();
        List<string> showDrop = GetPrototypeList(data, "showDrop");
        foreach (var item in showDrop)
        {
            ShowDropList.Add(int.Parse(item));
        }

        if (data.Attributes["backgroundID"] != null)
        {
            BackgroundID = int.Parse(data.Attributes["backgroundID"].Value);
        }

        if (data.Attributes["storyID"] != null)
        {
            StoryID = data.Attributes["storyID"].Value;
        }

        if (data.Attributes["storyIDNormal"] != null)
        {
            storyIDNormal = data.Attributes["storyIDNormal"].Value;
        }


        // Coordinates are stored as a flat int list in the order GetPrototypeList returns them.
        // Reloading replaces the list rather than extending it.
        LocationXYList = new List<int>();
        var locationXYString = GetPrototypeList(data, "locationXY");
        foreach (var item in locationXYString)
        {
            LocationXYList.Add(int.Parse(item));
        }

        if (data.Attributes["soundID"] != null)
        {
            SoundID = int.Parse(data.Attributes["soundID"].Value);
        }
        // IsBoss is kept as the raw int, not turned into a bool, so callers compare the number
        // themselves.
        if (data.Attributes["isBoss"] != null)
        {
            IsBoss = int.Parse(data.Attributes["isBoss"].Value);
        }
        base.OnLoadData(data);
    }
}
