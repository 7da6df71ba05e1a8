/*
 * Holds one friend entry built from a decoded key-value map, with a friend type supplied by the
 * caller. The constructors pass the map to setData, which parses required and optional fields from
 * their string forms. Clone copies the values into a new instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class FriendData
    {
        public FriendData() { }
        /// <summary>
        /// Without a friend type argument, Type ends up 0.
        /// </summary>
        public FriendData(Dictionary<string, object> dicData)
        {
            setData(dicData, 0);
        }
        public FriendData(Dictionary<string, object> dicData, int friendType)
        {
            setData(dicData, friendType);
        }
        public int Index
        {
            get;
            set;
        }
        public string PlayerID
        {
            get;
            set;
        }
        public string PlayerName
        {
            get;
            set;
        }
        public int Level
        {
            get;
            set;
        }
        public int FightValue
        {
            get;
            set;
        }
        public int Online
        {
            get;
            set;
        }
        public int Present
        {
            get;
            set;
        }
        public int Type
        {
            get;
            set;
        }
        public long SendTime
        {
            get;
            set;
        }
        public int AttackNum
        {
            get;
            set;
        }
        public int BeAttackNum
        {
            get;
            set;
        }
        public int Sex
        {
            get;
            set;
        }
        /// <summary>
        /// 设置meta 数据
        /// </summary>
        /// <param name="dicData"></param>
        public void setData(Dictionary<string, object> dicData, int friendType)
        {
            // friendID, name, level and fightValue are required: a missing key throws
            // KeyNotFoundException, and a non-numeric level or fightValue throws FormatException
            // from int.Parse.
            PlayerID = dicData["friendID"].ToString();
            PlayerName = dicData["name"].ToString();
            Level = int.Parse(dicData["level"].ToString());
            FightValue = int.Parse(dicData["fightValue"].ToString());

            // Optional fields are written only when their key is present, so on a fresh instance
            // they stay 0, and calling setData again on an existing instance keeps their previous
            // values.
            if (dicData.ContainsKey("online"))
            {
                Online = int.Parse(dicData["online"].ToString());
            }
            if (dicData.ContainsKey("present"))
            {
                Present = int.Parse(dicData["present"].ToString());
            }
            if (dicData.ContainsKey("sendTime"))
            {
                SendTime = long.Parse(dicData["sendTime"].ToString());
            }
            if (dicData.ContainsKey("attackNum"))
            {
                AttackNum = int.Parse(dicData["attackNum"].ToString());
            }
            if (dicData.ContainsKey("beAttackNum"))
            {
                BeAttackNum = int.Parse(dicData["beAttackNum"].ToString());
            }
            // Unlike the other optional fields, Index is reset to -1 when its key is absent, so -1
            // marks an entry with no index in the payload.
            if (dicData.ContainsKey("index"))
            {
                Index = int.Parse(dicData["index"].ToString());
            }
            else
            {
                Index = -1;
            }
            if (dicData.ContainsKey("sex"))
            {
                Sex = int.Parse(dicData["sex"].ToString());
            }
            // Type comes from the argument, not from the map.
            Type = friendType;
        }
        /// <summary>
        /// Builds the copy through the parameterless constructor and an object initializer, so
        /// setData does not run again.
        /// </summary>
        public FriendData Clone()
        {
            return new FriendData()
            {
                Index = Index,
                PlayerID = PlayerID,
                PlayerName = PlayerName,
                Level = Level,
                FightValue = FightValue,
                Online = Online,
                Present = Present,
                Type = Type,
                SendTime=SendTime,
                AttackNum=AttackNum,
                BeAttackNum=BeAttackNum
            };
        }
    }
