/*
 * Shows the goods gained from a melt or rebirth as a row of goods cells and marks which of the two
 * it was. SetUI takes the goods list and an optional rebirth flag, OnLoadData rebuilds the row and
 * shows one of the two sign sprites, and the OK button closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeltSuccessUI : BaseUI
{
    public UIButton button_Ok;
    public UIPanel panel_GoodList;
    public UISprite sprite_MeltSign;
    public UISprite sprite_RebirthSign;

    private GameObject objGoodsCell;

    /// <summary>
    /// Set from the first UI argument, which must be a List&lt;GoodsBean&gt;; ShowGoodsList
    /// iterates it directly.
    /// </summary>
    public List<GoodsBean> listGoods;

    private bool isRebirth;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theMeltSuccessUI;
    }

    protected override void OnLoad()
    {
        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Ok.gameObject,
            EnumButtonEvent.OnClick, ButtonOnClick_Ok, null, null);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null)
        {
            return;
        }

        if (uiParams.Length == 0)
        {
            return;
        }

        listGoods = (List<GoodsBean>)uiParams[0];

        // The rebirth flag is optional; when only one argument is given, isRebirth keeps its
        // previous value, which is false on first use.
        if (uiParams.Length > 1)
        {
            isRebirth = (bool)uiParams[1];
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        ShowGoodsList();

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void ShowGoodsList()
    {
        // Old cells are removed first so reopening the window does not stack a second row on top
        // of the first.
        ClearGoodsListItem();

        // Cells run left to right from X -90 in steps of 50, giving -90, -40, 10, 60 and so on,
        // all at Y -15 and Z -1.
        float X = -90f;
        foreach (GoodsBean goods in listGoods)
        {
            GameObject goodsCell = NGUITools.AddChild(panel_GoodList.gameObject, objGoodsCell);
            GoodsCell goodsBase = goodsCell.GetComponent<GoodsCell>();
            goodsBase.SetGoodsCellData(goods.basePrototype.PrototypeId, goods.basePrototype.BackIcon1
                , goods.basePrototype.Icon, string.Empty + goods.Num,
                Utilities.GetQualityColorStr(goods.basePrototype.Quality) + goods.basePrototype.Name,
                EnumGoodsCellNumPos.Right, false, false, -1, true);
            goodsCell.transform.localPosition = new Vector3(X, -15f, -1f);
            X += 50f;
        }

        // isRebirth decides which sign is shown; the other sign is hidden, so only one is active.
        if (isRebirth)
        {
            sprite_MeltSign.gameObject.SetActive(false);
            sprite_RebirthSign.gameObject.SetActive(true);
        }
        else
        {
            sprite_RebirthSign.gameObject.SetActive(false);
            sprite_MeltSign.gameObject.SetActive(true);
        }
    }

    private void ClearGoodsListItem()
    {
        GoodsCell[] arr = panel_GoodList.GetComponentsInChildren<GoodsCell>();
        for (int i = 0; i < arr.Length; i++)
        {
            DestroyImmediate(arr[i].gameObject);
        }
    }

    private void ButtonOnClick_Ok(ButtonScript obj, object args, object param1, object param2)
    {
        // Closes only this window through the mutex UI call.
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theMeltSuccessUI});
    }
}
