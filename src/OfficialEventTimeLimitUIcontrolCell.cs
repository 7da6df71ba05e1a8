/*
 * Lets a drag on this cell page its parent container one step left or right, and lets a plain
 * click open the hero info screen. setSource stores the hero prototype, the current page index
 * (1-based) and the page count. OnDrag moves the parent along with the finger and records the drag
 * direction. When the press is released, OnPress snaps the parent to the page slot and broadcasts
 * the new index. The isOnDrag flag lets a click that ends a drag do nothing.
 */
using UnityEngine;

public class OfficialEventTimeLimitUIControlCell : MonoBehaviour
{
    int index;
    int count;
    HeroPrototype source;

    bool isRight;
    bool isLeft;

    /// <summary>
    /// 拖动事件
    /// </summary>
    bool isOnDrag;

    Transform parentTransform;

    void Awake()
    {
        // The cell moves its parent, not itself, so every drag shifts the whole container the cell
        // sits in.
        parentTransform = transform.parent;
    }
      
    public void setSource(int heroId, int index, int count)
    {
        source = PrototypeManager.Instance.GetPrototype<HeroPrototype>(heroId);
       
        this.index = index;
        this.count = count;
    }

    void OnClick()
    {
        // A drag sets this flag, so the first click after a drag is swallowed once and only resets
        // the flag.
        if (isOnDrag == true)
        {
            isOnDrag = false;
            return;
        }

        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI, EnumOfficialEventsType.timeLimit);

        HeroInfoUI ui = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
        ui.SetHeroInfoUIData(HeroItemData.GetHeroItemData(source.PrototypeId), EnumUIType.theOfficialEventsUI, EnumHeroUIListType.heroList, 0);
    }

    void OnDrag(Vector2 delta)
    {
      
        // Horizontal movements of 1 unit or less, after scaling, neither move the parent nor set
        // any flag, so small jitter does not count as a drag.
        Vector2 deltaMove = delta * Game.Instance.dragDeltaOff;
        if (deltaMove.x > 1.0f)
        {
            isRight = true;
            isLeft = false;
            isOnDrag = true;
            // 往右滑动
            float moveX = parentTransform.localPosition.x + deltaMove.x;
            parentTransform.localPosition = new Vector3(moveX, parentTransform.localPosition.y, parentTransform.localPosition.z);

        }
        else if(deltaMove.x<-1.0f)
        {
            isRight = false;
            isLeft = true;
            isOnDrag = true;
            // 往左滑动
            float moveX = parentTransform.localPosition.x + deltaMove.x;
            parentTransform.localPosition = new Vector3(moveX, parentTransform.localPosition.y, parentTransform.localPosition.z);
             

        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed == true)
        {
            return;
        }

        // A left drag advances one page, up to count, and a right drag steps back one page, down
        // to 1. Example: index 2, count 3, a left drag gives index 3 and a target x of -300 * (3 -
        // 1) = -600.
        if (index < count && isLeft == true)
        {
            index++;
        }
        if (index > 1 && isRight == true)
        {
            index--;
        }

        Vector3 to = new Vector3(-300 * (index - 1), parentTransform.localPosition.y, parentTransform.localPosition.z);
        // Clearing both direction flags means a later press with no drag snaps back to the same
        // page.
        isLeft = false;
        isRight = false;

          
        iTween.MoveTo(parentTransform.gameObject,
            iTween.Hash("position", to, "islocal", true, "delay", 0f, "time", 0.5f));

        MessageController.Instance.SendNotification("ui_fresh_time_limit_name", this, index, false);
    }
}
