/*
 * Parses the server's world boss replies from JSON-style dictionaries into plain field holders.
 * BossLockData holds the state before the boss opens: a start time, an optional killer name and an
 * optional list of names. BossUnLockData holds the player's fight state; its constructor and
 * GetBossInfo read all nine fields, while Inspire, ChallengeBoss, WorldBossRevive and
 * GetWorldBossShowList each overwrite only the subset their reply carries. WorldBossDamageInfo is
 * one row of the damage ranking. Values are read with ToString and then parsed, so a missing
 * required key throws KeyNotFoundException and non-numeric text throws FormatException.
 */
using System;
using System.Collections.Generic;

//世界Boss解锁信息
public class BossLockData
{
    //未开启时间点
    public long startTime;
    //未击败Boss玩家名称列表
    public List<string> topNameList;
    //击败上次Boss的玩家姓名
    public string killName = string.Empty;

    public BossLockData(Dictionary<string, object> jd)
    {
        // startTime is required; BossModule later subtracts the server time in milliseconds from
        // it to get a countdown.
        startTime = Int64.Parse(jd["startTime"].ToString());

        // killName is optional and keeps its empty-string default when the key is absent.
        if (jd.ContainsKey("killName"))
        {
            killName = jd["killName"].ToString();
        }

        // Always created, so topNameList is empty rather than null when the key is missing.
        topNameList = new List<string>();
        if (jd.ContainsKey("topNameList"))
        {
            // The value must be a List<object>; any other type makes the as cast give null.
            List<object> djd = jd["topNameList"] as List<object>;
            for (int i = 0; i < djd.Count; i++)
            {
                topNameList.Add(djd[i].ToString());
            }
        }
    }

}

//世界Boss未解锁信息
public class BossUnLockData
{
    //攻击次数
    public int attackNum;
    //攻击伤害
    public long damage;
    //鼓舞次数
    public int inspireNum;
    //BossHP剩余量
    public long bossHp;
    //持续结束时间
    public long endTime;
    //复活次数
    public int reviveNum;
    //伤害排行
    public int rank;
    //上次鼓舞时间
    public long lastInspireTime;
    //上次攻打时间
    public long lastAttackTime;

    public BossUnLockData(Dictionary<string, object> jd)
    {
        // All nine keys are required; GetBossInfo repeats the same reads to refresh an existing
        // object in place.
        attackNum = int.Parse(jd["attackNum"].ToString());
        damage = Int64.Parse(jd["damage"].ToString());
        inspireNum = int.Parse(jd["inspireNum"].ToString());
        bossHp = Int64.Parse(jd["bossHp"].ToString());
        endTime = Int64.Parse(jd["endTime"].ToString());
        reviveNum = int.Parse(jd["reviveNum"].ToString());
        rank = int.Parse(jd["rank"].ToString());
        lastInspireTime = Int64.Parse(jd["lastInspireTime"].ToString());
        lastAttackTime = Int64.Parse(jd["lastAttackTime"].ToString());
    }

    //处理getBossInfo的数据
    public void GetBossInfo(Dictionary<string, object> jd)
    {
        attackNum = int.Parse(jd["attackNum"].ToString());
        damage = Int64.Parse(jd["damage"].ToString());
        inspireNum = int.Parse(jd["inspireNum"].ToString());
        bossHp = Int64.Parse(jd["bossHp"].ToString());
        endTime = Int64.Parse(jd["endTime"].ToString());
        reviveNum = int.Parse(jd["reviveNum"].ToString());
        rank = int.Parse(jd["rank"].ToString());
        lastInspireTime = Int64.Parse(jd["lastInspireTime"].ToString());
        lastAttackTime = Int64.Parse(jd["lastAttackTime"].ToString());
    }

    //处理inspire的数据
    public void Inspire(Dictionary<string, object> jd)
    {
        // Only the fields an inspire reply changes are overwritten; attackNum, damage, bossHp and
        // the rest keep their earlier values.
        inspireNum = int.Parse(jd["inspireNum"].ToString());
        lastInspireTime = Int64.Parse(jd["lastInspireTime"].ToString());
        rank = int.Parse(jd["rank"].ToString());
    }

    //处理challengeBoss的数据
    public void ChallengeBoss(Dictionary<string, object> jd)
    {
        // inspireNum, endTime, reviveNum and lastInspireTime are left as they were.
        attackNum = int.Parse(jd["attackNum"].ToString());
        damage = Int64.Parse(jd["damage"].ToString());
        bossHp = Int64.Parse(jd["bossHp"].ToString());
        rank = int.Parse(jd["rank"].ToString());
        lastAttackTime = Int64.Parse(jd["lastAttackTime"].ToString());
    }

    //处理worldBossRevive的数据
    public void WorldBossRevive(Dictionary<string, object> jd)
    {
        reviveNum = int.Parse(jd["reviveNum"].ToString());
        rank = int.Parse(jd["rank"].ToString());
        lastAttackTime = Int64.Parse(jd["lastAttackTime"].ToString());
    }

    //处理getWorldBossShowList的数据
    public void GetWorldBossShowList(Dictionary<string, object> jd)
    {
        bossHp = Int64.Parse(jd["bossHp"].ToString());
        rank = int.Parse(jd["rank"].ToString());
    }
}
//世界BossShow的信息
public class WorldBossDamageInfo
{
    public string name;
    /// <summary>
    /// Parsed as long and capped at Int32.MaxValue to fit the int field.
    /// </summary>
    public int damage;

    public WorldBossDamageInfo(Dictionary<string, object> jd)
    {
        name = jd["name"].ToString();
        // For example, a damage of 3000000000 is stored as 2147483647, while 120000 is kept as is.
        damage = (int)Math.Min(Int64.Parse(jd["damage"].ToString()), int.MaxValue);
    }
}
