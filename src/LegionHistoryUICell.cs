/*
 * One row of the legion history list. Setting Source fills the head icons, level, time and a
 * coloured description line. GetTipsText builds that line by switching on the entry's Type and
 * reading prototypes named by Content. Colours use NGUI's [rrggbb]...[-] markup, where [-] ends
 * the colour.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LegionHistoryUICell : MonoBehaviour
{
    #region 属性
    public UIButton button_Head;
    public UISprite sprite_Head;
    public UISprite sprite_BackHead;
    public UILabel label_Level;
    public UILabel label_Time;
    public UILabel label_Info;

    private LegionModule legionModule;

    private LegionHistoryItemData source;
    public LegionHistoryItemData Source
    {
        get { return source; }
        set
        {
            source = value;
            Show();
        }
    }
    #endregion

    void Awake()
    {
        // legionModule is taken here, before the parent assigns Source, because Show needs the
        // member and history lookups.
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        // 按钮响应
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, null, null);
    }

    #region 数据操作
    private void Show()
    {
        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.ChatPhotoID);
        // When there is no prototype for ChatPhotoID, both head sprites are hidden rather than
        // left showing an earlier icon.
        if (prototype != null)
        {
            AtlasManager.SetSpriteName(sprite_Head, prototype.Icon);
            AtlasManager.SetSpriteName(sprite_BackHead, prototype.BackIcon1);
        }
        else
        {
            Utilities.SetObjIsActive(sprite_Head.gameObject, false);
            Utilities.SetObjIsActive(sprite_BackHead.gameObject, false);
        }

        // The level comes from the live member list while the player is still a member, and
        // otherwise from the stored history entry with this HistoryID. If neither exists, the
        // label keeps its prefab text.
        if (legionModule.GetLegionMembersList().ContainsKey(Source.PlayerID))
        {
            LegionMembersItemData itemData = legionModule.GetLegionMembersItemData(Source.PlayerID);
            label_Level.text = "" + itemData.Level;
        }
        else
        {
            LegionHistoryItemData itemData = legionModule.GetLegionHistoryItemData(source.HistoryID);
            if (itemData != null)
            {
                label_Level.text = "" + itemData.Level;
            }
        }

        // CreateTime is a string of seconds, parsed as long and formatted by GameTimeManager; a
        // non-numeric value throws.
        label_Time.text = "" + GameTimeManager.Instance.GetTimeSecondDataText(long.Parse(Source.CreateTime));
        label_Info.text = GetTipsText();
    }
	#endregion

    #region 按钮
    private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
    }
    #endregion

    private string GetTipsText()
    {
        
        // The nickname defaults to quality colour 3 and takes the head prototype's quality when
        // one exists.
        string info = Utilities.GetQualityColorStr(3) + Source.NickName + "[-]";
        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.ChatPhotoID);
        if (prototype != null)
        {
            info = Utilities.GetQualityColorStr(prototype.Quality) + Source.NickName + "[-]";
        }
        string tips = string.Empty;
        switch (Source.Type)
        {
            case "visit":
                LegionVisitRewardPrototype visitReward = PrototypeManager.Instance.GetPrototype<LegionVisitRewardPrototype>(int.Parse(Source.Content));
                string visitDes = string.Empty;
                // Every reward pair adds the item name followed by its count in green, with no
                // separator, so two rewards give "NameA[00ff00]5[-]NameB[00ff00]10[-]".
                foreach (KeyValuePair<int, int> kvp in visitReward.dicReward)
                {
                    BasePrototype pro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
                    visitDes += pro.Name;
                    visitDes += "[00ff00]" + kvp.Value + "[-]";
                }
                tips = info + "喝茶获得了" + visitDes;
                break;
            case "build":
                LegionDevotePrototype devoteReward = PrototypeManager.Instance.GetPrototype<LegionDevotePrototype>(int.Parse(Source.Content));

                // The cost shown is the first key of dicDevoteRequire and its count; any further
                // required items are not listed. The text also reads both the LegionDevote entry
                // and entry 100057 of dicDevoteReward, so both must exist.
                List<int> list = new List<int>(devoteReward.dicDevoteRequire.Keys);
                int needPID = list[0];
                int needCount = devoteReward.dicDevoteRequire[needPID];
                BasePrototype needPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(needPID);
                int devote = devoteReward.dicDevoteReward[(int)EnumBaseProperties.LegionDevote];
                int contri = devoteReward.dicDevoteReward[100057];
                tips = info + "消耗[00ff00]" + needCount + "[-]" + needPrototype.Name + "增加了[00ff00]" + devote + "[-]建设度,获得[00ff00]" + contri + "[-]贡献!";
                break;
            case "join":
                tips = info + "加入公会！";
                break;
            case "exit":
                // For exit and kick, the already coloured name is wrapped in a green tag as well;
                // kick inserts Content as the text of the other party.
                tips = "[00ff00]" + info + "[-]退出公会！";
                break;
            case "kick":
                tips = "[00ff00]" + info + "[-]被" + Source.Content + "踢出公会！";
                break;
            case "create":
                tips = info + "创建公会！";
                break;
            case "up":
                tips = info + "升级为副会长！";
                break;
            case "down":
                tips = info + "降级为普通会员！";
                break;
            case "transfer":
                tips = info + "成为会长！";
                break;
        }
        // A Type not matched above returns an empty string.
        return tips;
    }
}
