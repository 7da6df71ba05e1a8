/*
 * Draws the star reward boxes of one PVE chapter entry and opens the reward popup when a box is
 * clicked. Assigning Source runs Show, which walks the prototype's dicRewardTypeList in order and
 * picks each box's sprite and animation from the player's ActPoint and the claim flag. Show also
 * stores one PVERewardUIData per box index. Awake must run first, because it creates that
 * dictionary and binds each button to its array index. The click handler then looks up the stored
 * data by that index and passes it to thePVERewardUI.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Snapshot handed to the reward popup. Star is the box's star threshold, and State is 0 when not
/// reached, 1 when reached but not claimed, and 2 when claimed. Each pair in dicRewardGoods becomes
/// one GoodsBean in the popup.
/// </summary>
public class PVERewardUIData
{
    public int Star { get; private set; }

    public int State { get; private set; }

    public Dictionary<int, int> dicRewardGoods = new Dictionary<int, int>();

    public PVERewardUIData(int star,int state,Dictionary<int,int> dicReward)
    {
        Star = star;
        State = state;
        // A null reward dictionary keeps the empty default, so the popup's goods loop draws
        // nothing.
        if (dicReward != null)
        {
            dicRewardGoods = dicReward;
        }
    }

}

public class PVELevelUIRewardCell : MonoBehaviour
{
    public UIButton[] button_Reward;
    public UISprite[] sprite_State;
    public PlayFrameAnimation[] sprite_BoxAnimation;
    public UILabel[] label_RewardStar;
    public UILabel label_StarNum1;
    public UILabel label_StarNum2;

    PVEModule pveModule;
    Dictionary<int, PVERewardUIData> dicPVERewardUIData;
    PVEBigItemData source;

    /// <summary>
    /// Setting Source redraws the boxes and then tags every button with the chapter prototype id,
    /// so the value must carry a dungeonActPrototype.
    /// </summary>
    public PVEBigItemData Source
    {
        set
        {
            source = value;
            Show();
            for (int i = 0; i < button_Reward.Length; i++)
            {
                UIManager.SetButtonEventHandlerSign(Source.dungeonActPrototype.PrototypeId + "", button_Reward[i].gameObject);
            }
        }
        get
        {
            return source;
        }
    }

    void Awake()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        dicPVERewardUIData = new Dictionary<int, PVERewardUIData>();

        // Each button passes its own array index as param1, which ButtonOnClick_Reward uses as the
        // key into dicPVERewardUIData.
        for (int i = 0; i < button_Reward.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Reward[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Reward, i);
        }
    }

    void Show()
    {
        // The fixed bound of three means the button and animation arrays need at least three
        // elements.
        for (int i = 0; i < 3; i++)
        {
            if (i >= Source.dungeonActPrototype.dicRewardTypeList.Count)
            {
                button_Reward[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            sprite_BoxAnimation[i].gameObject.SetActive(false);
        }

        int index = 0;
        dicPVERewardUIData.Clear();
        // Slots fill in dictionary enumeration order. The key picks the sprite set in
        // SetRewardState, and the value is the star threshold, used as the label and as the key
        // into rewardList and dicRewardList. Example: ActPoint 15 against a reward with Point 10
        // and State 0 gives state 1 and starts the box animation. The same reward with State 1
        // gives state 2, and one with Point 20 gives state 0.
        foreach (var item in Source.dungeonActPrototype.dicRewardTypeList)
        {
            label_RewardStar[index].text = "" + item.Value;

            int state = 0;
            var reward = Source.rewardList[item.Value];
            if (Source.ActPoint >= reward.Point)
            {
                if (reward.State == 1)
                {
                    state = 2;
                    SetRewardState(index, item.Key, 2);
                }
                else
                {
                    state = 1;
                    SetRewardState(index, item.Key, 1);
                    sprite_BoxAnimation[index].gameObject.SetActive(true);
                }
            }
            else
            {
                SetRewardState(index, item.Key, 0);
            }
            dicPVERewardUIData.Add(index, new PVERewardUIData(item.Value, state, Source.dungeonActPrototype.dicRewardList[item.Value]));
            index++;
        }


        label_StarNum1.text = "" + Source.ActPoint;
        label_StarNum2.text = "" + Source.dungeonActPrototype.MaxStar;
    }

    void ButtonOnClick_Reward(ButtonScript obj, object args, object param1, object param2)
    {
        // param1 is the boxed index from Awake. The entry exists only after Source has been set
        // and Show has filled the dictionary.
        int index = int.Parse(param1.ToString());
        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVERewardUI, dicPVERewardUIData[index]);

    }

    /// <summary>
    /// type selects one of three sprite-name arrays, and state (0, 1 or 2) indexes into it. Any
    /// other type leaves the sprite unchanged.
    /// </summary>
    void SetRewardState(int index, int type, int state)
    {
        switch (type)
        {
            case 0:
                AtlasManager.SetSpriteName(sprite_State[index], SpriteNamesList.PVERewardBoxTongButtonIcon[state]);
                break;
            case 1:
                AtlasManager.SetSpriteName(sprite_State[index], SpriteNamesList.PVERewardBoxYinButtonIcon[state]);
                break;
            case 2:
                AtlasManager.SetSpriteName(sprite_State[index], SpriteNamesList.PVERewardBoxJinButtonIcon[state]);
                break;
        }
    }


}
