/*
 * Shows one treasure prototype's name and icon, with a cell for each of its debris pieces placed
 * on a circle around the icon, and can animate those pieces merging into it. SetTreasureDebrisData
 * or SetDebrisPlayEffect stores the prototype, a template cell and the owned-debris dictionary,
 * then rebuilds the ring through ShowTreasureDebris. In effect mode a particle effect plays on
 * each piece. The last piece's effect calls StartMoveEffect, which tweens every piece onto the
 * icon, and the last tween calls MoveIntoComplete, which removes the pieces and plays the final
 * effect with the caller's callback. Every effect handle goes into effectList so OnDestroy can
 * delete it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnatchTreasureDebrisCell : MonoBehaviour
{
    public UILabel lable_TreasureName;
    public UISprite sprite_Treasure;
    /// <summary>
    /// Drag direction flags set by OnDrag and read and reset by OnPress: isLeft moves the selection
    /// forward and isRight moves it back.
    /// </summary>
    private bool isRight = false;
    private bool isLeft = false;
    /// <summary>
    /// Set by a drag so that the OnClick fired on release is swallowed once instead of opening the
    /// info UI.
    /// </summary>
    bool isOnDrag = false;
    GameObject objgoodsCell;
    private float unitsangle;
    private List<GameObject> desBrisList;
    /// <summary>
    /// Ring size; pieces sit at half of this, a radius of 90 local units from this object's origin.
    /// </summary>
    private float diameter = 180;
    private TalismanPrototype talismanpro;
    private Transform parentTransform;
    private Dictionary<int, TreasureDebrisItemData> tempTreasureDebris;
    private bool isPlayEffect = false;
    private List<int> effectList;
    /// <summary>
    /// Set in OnDestroy so a merge sequence finishing afterwards plays its final effect without
    /// running the caller's callback.
    /// </summary>
    private bool isRelease = false;
    private EffectSelfData.CompleteMethod completeCompoundEffect;
    void Awake()
    {
        effectList = new List<int>();
        desBrisList = new List<GameObject>();
    }
    void Start()
    {
        effectList.Clear();
        parentTransform = transform.parent;
        // Starts the idle snatch effect on this cell and keeps its handle for deletion in
        // OnDestroy.
        effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SnatchUI, transform));
    }
    void OnDestroy() 
    {
        for (int i = 0; i < effectList.Count; i++)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectList[i]);
        } 
        isRelease = true;
        effectList.Clear();
        ClearDesBrisList();
    }

    public void SetTreasureDebrisData(GameObject objCell, int treasureTempId, Dictionary<int, TreasureDebrisItemData> debrisList)
    {
        this.objgoodsCell = objCell;
        talismanpro = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(treasureTempId);
        tempTreasureDebris = debrisList;
        ShowTreasureDebris();
    }

    //显示碎片
    void ShowTreasureDebris()
    {
        // Removes the previous ring first, so calling either setter again replaces the pieces
        // rather than stacking new ones on top.
        ClearDesBrisList();
        string iconStr = string.Empty;
        int debrisNum = 0;
        Vector2 vec2Angle = Vector2.zero;
        TreasureDebrisItemData debrisData = null;
        TalismanComposePrototype compoundpro = null;
        lable_TreasureName.text = Utilities.GetQualityColorStr(talismanpro.Quality) + talismanpro.Name;
        AtlasManager.SetSpriteName(sprite_Treasure, talismanpro.Icon);
        for (int i = 0; i < talismanpro.ComposeIDList.Count; i++)//发碎片
        {
            compoundpro = PrototypeManager.Instance.GetPrototype<TalismanComposePrototype>(talismanpro.ComposeIDList[i]);
            if (compoundpro == null)
            {
                GameDebug.LogError("TalismanPrototype 配置的 碎片Id " + talismanpro.ComposeIDList[i] + " --在TalismanComposePrototype中找不到");
                continue;
            }
            // The angle step comes from the first resolved entry's Slots, and every piece is
            // placed with that step. With Slots = 6 the step is 2π/6 ≈ 1.047 rad.
            if (i == 0)
            {
                float units = compoundpro.Slots;
                unitsangle = (2 * Mathf.PI) / units;
            }
            debrisNum = 0;
            if (tempTreasureDebris.ContainsKey(compoundpro.PrototypeId))
            {
                debrisData = tempTreasureDebris[compoundpro.PrototypeId];
                debrisNum = debrisData.DebrisNum;
            }
            // Sine gives x and cosine gives y, so Postion 0 is straight up and positions advance
            // clockwise. Tracing Slots 6 with Postion 1: x = sin(1.047)·90 ≈ 77.9, y =
            // cos(1.047)·90 = 45.
            vec2Angle.x = Mathf.Sin(compoundpro.Postion * unitsangle) * diameter * 0.5f;
            vec2Angle.y = Mathf.Cos(compoundpro.Postion * unitsangle) * diameter * 0.5f;
            GameObject tempcell = NGUITools.AddChild(gameObject, objgoodsCell);
            tempcell.transform.localPosition = new Vector3(vec2Angle.x, vec2Angle.y, 0);
            GoodsCell tempgoods = tempcell.GetComponent<GoodsCell>();
            iconStr = compoundpro.BackIcon1;
            // An unowned piece keeps the template's own background sprite instead of BackIcon1,
            // and its icon is tinted grey. Its count still shows as "0".
            if (debrisNum <= 0)
            {
                iconStr = tempgoods.sprite_BackIcon.spriteName;
                tempgoods.sprite_Icon.color = Color.grey;
            }
            tempgoods.SetGoodsCellData(compoundpro.PrototypeId, iconStr, compoundpro.Icon, "" + debrisNum, string.Empty,
                EnumGoodsCellNumPos.Right, false, false, -1, false);
            desBrisList.Add(tempcell);
        }
    }
    /// <summary>
    /// 播放图章碎合成的特效
    /// </summary>
    /// <param name="treasureTempId">图章ID</param>
    /// <param name="debrisList">碎片</param>
    /// <param name="complete">特效播放完的回调</param>
    public void SetDebrisPlayEffect(GameObject objCell, int treasureTempId, Dictionary<int, TreasureDebrisItemData> debrisList,
        EffectSelfData.CompleteMethod complete)
    {
        this.objgoodsCell = objCell;
        talismanpro = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(treasureTempId);
        tempTreasureDebris = debrisList;
        isPlayEffect = true;
        completeCompoundEffect = complete;
        // Hides the children that exist before the ring is built; the piece cells added next by
        // ShowTreasureDebris stay visible.
        foreach (Transform tran in transform)
        {
            tran.gameObject.SetActive(false);
        }
        // Sets isPlayEffect before building, which makes OnClick, OnDrag and OnPress ignore input
        // for the rest of this cell's life.
        ShowTreasureDebris();//发碎片
        for (int i = 0; i < desBrisList.Count; i++)
        {
            GoodsCell tempgoods = desBrisList[i].GetComponent<GoodsCell>();
            tempgoods.label_NumLeft.gameObject.SetActive(false);
            tempgoods.label_NumRight.gameObject.SetActive(false);
            tempgoods.sprite_BackIcon.depth += 3;
            tempgoods.sprite_Icon.depth += 3;
            // Only the last piece's effect carries a completion callback, so the move phase starts
            // once, when that effect ends.
            if (i == desBrisList.Count - 1)
            {
                EffectSelfData.CompleteMethod moveIntoComplete = new EffectSelfData.CompleteMethod(StartMoveEffect);
                effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SnatchCompoundCell, tempgoods.transform,
                    moveIntoComplete));
            }
            else
            {
                effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SnatchCompoundCell, tempgoods.transform));
            }
        }
    }

    void StartMoveEffect()
    {
        // Every piece targets the treasure icon's local position raised by 5 units and arrives
        // after 0.5 seconds with no delay.
        Vector3 localPos = sprite_Treasure.transform.localPosition;
        for (int i = 0; i < desBrisList.Count; i++)
        {
            // As in SetDebrisPlayEffect, only the last tween reports completion, and all tweens
            // share the same timing.
            if (i == desBrisList.Count - 1)
            {
                iTween.CompleteMethod moveIntoComplete = new iTween.CompleteMethod(MoveIntoComplete);
                iTween.MoveTo(desBrisList[i], iTween.Hash("position", new Vector3(localPos.x, localPos.y + 5, localPos.z), "islocal", true, "delay", 0f, "time",
                    0.5f, "oncomplete", moveIntoComplete));
            }
            else
            {
                iTween.MoveTo(desBrisList[i], iTween.Hash("position", new Vector3(localPos.x, localPos.y + 5, localPos.z), "islocal", true, "delay", 0f, "time", 0.5f));
            }
        }
    }

    void MoveIntoComplete()
    {
        // The merged pieces are destroyed before the final effect plays on this object.
        ClearDesBrisList();
        AudioManager.Instance.PlayGameAudio(1031374);
        if (!isRelease)
        {
            effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SnatchCompound, transform,
                completeCompoundEffect));
        }
        else 
        {
            effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SnatchCompound, transform));
        }
    }

    void ClearDesBrisList() 
    {
        for (int i = 0; i < desBrisList.Count; i++)
        {
            // DestroyImmediate takes the cells away at once, so a rebuild in the same frame never
            // sits beside the old ones.
            DestroyImmediate(desBrisList[i]);
        }
        desBrisList.Clear();
    }
    void OnClick()
    {
        if (isPlayEffect)
            return;
        // After a drag, the first click only clears the flag.
        if (isOnDrag)
        {
            isOnDrag = false;
            return;
        }

        // The info screen differs by whether the prototype has any fetter entries. Either screen
        // receives the prototype and is opened against the snatch UI.
        if (talismanpro.dicFetter.Count > 0)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theTreasureInfoUI, EnumUIType.theSnatchUI,talismanpro);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theNoFetterTreasureInfoUI, EnumUIType.theSnatchUI, talismanpro);
        }
        GameController.Instance.AddUIButtonSequence("1904|" + talismanpro.PrototypeId);
    }

    void OnDrag(Vector2 delta)
    {
        if (isPlayEffect)
            return;
        // Delta is scaled by a global factor. Only a scaled horizontal movement beyond ±1 counts
        // as a drag, and it shifts the parent container by that amount.
        Vector2 curDelta = delta * Game.Instance.dragDeltaOff;
        if (curDelta.x > 1)
        {
            isRight = true;
            isOnDrag = true;
            float localPosX = parentTransform.localPosition.x + curDelta.x;
            parentTransform.localPosition = new Vector3(localPosX, parentTransform.localPosition.y, parentTransform.localPosition.z);
        }
        else if (curDelta.x < -1)
        {
            isLeft = true;
            isOnDrag = true;
            float localPosX = parentTransform.localPosition.x + curDelta.x;
            parentTransform.localPosition = new Vector3(localPosX, parentTransform.localPosition.y, parentTransform.localPosition.z);
        }

    }
    
    private void OnPress(bool isPressed)
    {
        if (isPlayEffect)
            return;
        // Runs on both press and release. A left drag moves the shared index forward, stopping at
        // maxTreasureNum − 1, and a right drag moves it back, stopping at 0. For example, with
        // maxTreasureNum 5 and index 4, a left drag leaves the index at 4.
        if (SnatchUI.curSelectIndex < SnatchUI.maxTreasureNum - 1 && isLeft)
        {
            SnatchUI.curSelectIndex++;
        }
        if (SnatchUI.curSelectIndex > 0 && isRight)
        {
            SnatchUI.curSelectIndex--;
        }
        // Only on release is the move notification sent, with this cell attached.
        if (!isPressed)
        {
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this);
        }

        // Both flags are cleared on every press change, so each drag moves the selection by at
        // most one step.
        isLeft = false;
        isRight = false;

    }
}
