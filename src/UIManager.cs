/*
 * Keeps one registry of open UI panels keyed by EnumUIType. For each type it looks up a prefab
 * path, instantiates the prefab through ResourcesManager, and closes it either directly or through
 * BaseUI.Release and a later state change. Opening pushes pending entries onto a stack that a
 * coroutine on Game.Instance drains, and the coroutine broadcasts the open set as "ui_open" one
 * frame later; closing sends "ui_close" and "ui_close_all". A second list tracks mutex panels on
 * top of that registry, and the modal message box hands that list out when it opens and closes.
 * The message box keeps two pairs of multicast callbacks, so a callback that opens another box
 * leaves only the new box's callbacks armed; static helpers wire ButtonScript handlers, and a time
 * check throttles repeated clicks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lazily created singleton: every member works on the one instance that Instance returns, and all
/// state lives in the fields below.
/// </summary>
public class UIManager
{
    #region 值
    /// <summary>
    /// Live instance per type. An entry is added only after instantiation succeeds in
    /// AyncCallbackOpenUI, and it is removed by CloseUI, CloseAllUI or CloseHandler. A value may be
    /// a destroyed object, which Unity's == reports as null, so readers test for that before use.
    /// </summary>
    private Dictionary<EnumUIType, GameObject> dicAllOpenUI;                //所有打开的界面

    //互斥ui操作相关
    private Stack<UIInfoData> stackOpenUI;                                  //打开队列（这种方式实例化ui能在一帧内完成）
    /// <summary>
    /// 互斥界面
    /// </summary>
    private List<EnumUIType> listMutexUI;                                  //当前已使用的互斥ui
    /// <summary>
    /// Only one box exists at a time, because OpenMessageBox destroys any previous one through
    /// CloseMessageBox before loading a new one.
    /// </summary>
    private GameObject messageBoxObject;                                    //打开的确认框对象
    /// <summary>
    /// Callbacks run by the box's OK button. Handlers are combined with +=, so several can be
    /// chained into one multicast delegate that fires in registration order.
    /// </summary>
    private OnTouchButtonHandler handlerOKButton;                           //确认按钮回调
    private OnTouchButtonHandler handlerCancelButtonFun;                    //取消按钮回调
    /// <summary>
    /// Collects the handlers registered since the last click. A click clears it before invoking
    /// handlerOKButton, so if that callback opens a nested box, this field holds only the nested
    /// box's handler, and RemoveMessageBoxHandler then promotes it.
    /// </summary>
    private OnTouchButtonHandler handlerOKButtonNext;                       //下次的确认按钮回调
    /// <summary>
    /// Same role as handlerOKButtonNext, for the cancel button.
    /// </summary>
    private OnTouchButtonHandler handlerCancelButtonFunNext;                //下次的取消按钮回调

    /// <summary>
    /// At most one tip is kept; opening another destroys the previous one first.
    /// </summary>
    private GameObject messageTipsObject;                                   //消息提示对象
    /// <summary>
    /// Same one-at-a-time rule as messageTipsObject, for the friendship tips panel.
    /// </summary>
    private GameObject friendShipobject;            //好感度提示
    #endregion

    #region 构造
    /// <summary>
    /// Private, so instances come only from Instance.
    /// </summary>
    private UIManager()
    {
        dicAllOpenUI = new Dictionary<EnumUIType, GameObject>();
        // Pending opens. OpenUI pushes and AyncCallbackOpenUI pops, so the entries from one call
        // are instantiated last-in first-out, in reverse of the array order.
        stackOpenUI = new Stack<UIInfoData>();
        // Mutex panels currently claimed. Only the mutex methods and CloseAllUI change this list;
        // CloseUI alone leaves a type listed, and a listed type is not reopened by OpenMutexUI.
        listMutexUI = new List<EnumUIType>();
    }

    private static UIManager instance = null;
    /// <summary>
    /// Created on first access. After Release, the next access builds a fresh manager with empty
    /// collections.
    /// </summary>
    public static UIManager Instance
    {
        get { if (instance == null) instance = new UIManager(); return instance; }
    }

    /// <summary>
    /// Drops only the static reference. Panels still held in the old instance's dictionary are
    /// neither closed nor destroyed here, and the new instance does not know about them.
    /// </summary>
    public static void Release()
    {
        instance = null;
    }
    #endregion

    #region 对外部UI接口
    /// <summary>
    /// Calls ResourcesLoad for each type's path without instantiating anything, and discards the
    /// returned object. Types missing from GetPrefabPathFromType pass string.Empty.
    /// </summary>
    public void PreloadUIPrefabs(params EnumUIType[] uiTypes)
    {

        for (int index = 0; index < uiTypes.Length; index++)
        {
            string prefabPath = GetPrefabPathFromType(uiTypes[index]);
            ResourcesManager.Instance.ResourcesLoad(prefabPath);
        }
    }

    /// <summary>
    /// 互斥界面
    /// </summary>
    /// <param name="uiTypes"></param>
    public void OpenMutexUI(bool isCloseOthers, EnumUIType[] uiTypes)
    {
        // With isCloseOthers, every listed mutex panel is closed first and ui_close_mutex_all is
        // sent. Unlike the single-type overload, this path does not close theGongGaoUI, and each
        // type is opened with null parameters.
        if (isCloseOthers)
        {
            this.CloseMutexUI();        //除互斥ui外只保留当前要打开的非互斥uis
        }
        // Each type sends its own ui_open_mutex notification, so opening three types here produces
        // three notifications, the last carrying all three types.
        for (int index = 0; index < uiTypes.Length; index++)
        {
            this.OpenMutexUI(uiTypes[index], (object[])null);
        }
    }

    /// <summary>
    /// Opens one mutex panel and passes uiObjParams to its BaseUI. A listed theGongGaoUI is closed
    /// and unlisted before the new panel opens, whether or not isCloseOthers is set.
    /// </summary>
    public void OpenMutexUI(bool isCloseOthers, EnumUIType uiType, params object[] uiObjParams)
    {
        if (isCloseOthers)
        {
            this.CloseMutexUI();        //除互斥ui外只保留当前要打开的非互斥uis
        }
        // Removal from listMutexUI is done by hand because CloseUI does not touch that list.
        if (this.listMutexUI.Contains(EnumUIType.theGongGaoUI))
        {
            this.CloseUI(EnumUIType.theGongGaoUI);
            this.listMutexUI.Remove(EnumUIType.theGongGaoUI);
        }
        this.OpenMutexUI(uiType, uiObjParams);
    }

    /// <summary>
    /// Opens the type only when it isn't listed yet, then lists it; ui_open_mutex is sent either
    /// way. Opening goes through the normal OpenUI path, so a type that is already in dicAllOpenUI
    /// gets listed without a new instance.
    /// </summary>
    private void OpenMutexUI(EnumUIType uiType, object[] uiObjParams)
    {
        if (!listMutexUI.Contains(uiType))
        {
            // Unity runs a coroutine's body up to its first yield inside StartCoroutine, so by the
            // time the type is listed the panel has already been created, unless its prefab failed
            // to load. In that case the type is listed anyway.
            this.OpenUI(false, new EnumUIType[] { uiType }, uiObjParams);
            listMutexUI.Add(uiType);
        }

        // The payload is listMutexUI itself rather than a copy, so a listener that keeps the
        // reference sees later changes.
        Notification notify = new Notification("ui_open_mutex", this, listMutexUI);
        notify.Send(false);
    }

    /// <summary>
    /// A call with no arguments binds to this overload rather than the params one, because C#
    /// prefers the non-params candidate. It closes every listed panel and empties the list, and
    /// returns without sending anything when nothing is listed.
    /// </summary>
    public void CloseMutexUI()
    {
        if (listMutexUI.Count == 0)
        {
            return;
        }
        // CloseUI never changes listMutexUI, so indexing forward while closing is stable; the list
        // is cleared only after every entry has been closed.
        for (int i = 0; i < listMutexUI.Count; i++)
        {
            this.CloseUI(listMutexUI[i]);
        }
        listMutexUI.Clear();

        // Sent only when something was listed, since the empty case returned above.
        Notification notifyAll = new Notification("ui_close_mutex_all", this, null);
        notifyAll.Send(false);
    }

    /// <summary>
    /// Keeps the given mutex panels and closes every other listed one. Example: with A, B and C
    /// listed and uiTypes {B}, uiTypesToClose becomes {A, C}. If every listed type is kept, the
    /// params overload still runs with an empty array and sends ui_close_mutex with an empty list.
    /// </summary>
    public void CloseAdditionalMutexUI(params EnumUIType[] uiTypes)
    {
        if (listMutexUI.Count == 0)
        {
            return;
        }
        var uiTypesToClose = new List<EnumUIType>();
        // Copied into a list only to use Contains. A null uiTypes array throws here from the List
        // constructor, but only when some mutex panel is listed.
        var originalTypes = new List<EnumUIType>(uiTypes);
        foreach (var type in listMutexUI)
        {
            if (!originalTypes.Contains(type))
            {
                uiTypesToClose.Add(type);
            }
        }
        // Passing an array binds to the params overload, not the parameterless one, so only the
        // chosen types close.
        this.CloseMutexUI(uiTypesToClose.ToArray());
    }

    /// <summary>
    /// Closes only the given types that are listed. closeList records every requested type, listed
    /// or not, so ui_close_mutex reports the request rather than what actually closed.
    /// </summary>
    public void CloseMutexUI(params EnumUIType[] uiTypes)
    {
        if (listMutexUI.Count == 0)
        {
            return;
        }
        List<EnumUIType> closeList = new List<EnumUIType>();
        for (int i = 0; i < uiTypes.Length; i++)
        {
            EnumUIType type = uiTypes[i];
            if (listMutexUI.Contains(type))
            {
                this.CloseUI(type);
                listMutexUI.Remove(type);
            }
            closeList.Add(type);
        }

        Notification notify = new Notification("ui_close_mutex", this, closeList);
        notify.Send(false);
        // ui_close_mutex_all follows only when this call leaves the list empty. A list that was
        // empty from the start returned earlier without any notification.
        if (listMutexUI.Count == 0)
        {
            Notification notifyAll = new Notification("ui_close_mutex_all", this, null);
            notifyAll.Send(false);
        }
    }

    /// <summary>
    /// 根据类型打开界面
    /// </summary>
    /// <param name="uiType"></param>
    public void OpenUI(EnumUIType[] uiTypes)
    {
        // Passing null as the params argument gives each BaseUI a null parameter array. The
        // single-type overload called with no extra arguments passes an empty array instead.
        this.OpenUI(false, uiTypes, null);
    }

    /// <summary>
    /// 根据类型打开界面
    /// </summary>
    /// <param name="uiType"></param>
    public void OpenUI(EnumUIType uiType, params object[] uiObjParams)
    {
        // Wraps the type in a one-element array. Every type queued by one OpenUI call shares the
        // same uiObjParams array.
        this.OpenUI(false, new EnumUIType[] { uiType }, uiObjParams);
    }

    /// <summary>
    /// 打开某个界面并关闭其他界面，相当于切界面
    /// </summary>
    /// <param name="uiTypes"></param>
    public void OpenUICloseOthers(EnumUIType[] uiTypes)
    {
        // CloseAllUI runs first, so ui_close_all is sent and every mutex claim is dropped before
        // the new panels are queued.
        this.OpenUI(true, uiTypes, null);
    }

    /// <summary>
    /// 打开某个界面并关闭其他界面，相当于切界面
    /// </summary>
    /// <param name="uiTypes"></param>
    public void OpenUICloseOthers(EnumUIType uiType, params object[] uiObjParams)
    {
        // Same switch as the array form, with parameters for the single panel's BaseUI.
        this.OpenUI(true, new EnumUIType[] { uiType }, uiObjParams);
    }

    /// <summary>
    /// Queues each type that isn't already open, resolving its prefab path now, and then starts the
    /// coroutine that instantiates them. The coroutine starts even when every type was skipped, so
    /// a fresh ui_open is still sent next frame.
    /// </summary>
    private void OpenUI(bool isCloseAll, EnumUIType[] uiTypes, params object[] uiObjParams)
    {
        // Closing everything first also clears the particle effects and forgets mutex claims, so
        // this path acts as a full screen switch.
        if (isCloseAll)
        {
            this.CloseAllUI();
        }
        for (int i = 0; i < uiTypes.Length; i++)
        {
            EnumUIType type = uiTypes[i];
            // Skipping types that are already open keeps dicAllOpenUI.Add in the coroutine from
            // meeting a key that is already present.
            if (!dicAllOpenUI.ContainsKey(type))
            {
                // Unknown types carry string.Empty into the queue; the coroutine registers them
                // only if a prefab comes back.
                string path = GetPrefabPathFromType(type);
                stackOpenUI.Push(new UIInfoData(type, path, uiObjParams));
            }
        }

        // 打开队列只有第一个，打开界面，后面的打开协程设定为自动执行
        Game.Instance.StartCoroutine(this.AyncCallbackOpenUI()); //分帧加载，提升性能
    }

    /// <summary>
    /// The whole stack is drained and every panel instantiated before StartCoroutine returns; only
    /// the notification waits a frame. The method returns IEnumerator&lt;int&gt;, which
    /// StartCoroutine accepts as a plain IEnumerator.
    /// </summary>
    IEnumerator<int> AyncCallbackOpenUI()
    {
        UIInfoData info = null;
        UnityEngine.Object prefab = null;
        GameObject uiObject = null;
        if (stackOpenUI != null && stackOpenUI.Count > 0)
        {
            do
            {
                // Popping reverses the order: OpenUI(new[] { A, B }) instantiates B first, then A,
                // which affects creation order and any sibling ordering that follows from it.
                info = stackOpenUI.Pop();
                prefab = ResourcesManager.Instance.ResourcesLoad(info.Path);
                // A null prefab skips the entry entirely. Nothing is registered or counted, so a
                // later OpenUI for that type will try again.
                if (prefab != null)
                {
                    uiObject = GameObject.Instantiate(prefab) as GameObject;
                    BaseUI baseUi = uiObject.GetComponent<BaseUI>();
                    if (baseUi != null)
                    {
                        // Receives the parameters captured when the type was queued. A prefab
                        // without BaseUI opens without them.
                        baseUi.SetUIWhenOpening(info.UIObjParams);
                    }

                    // Add requires the type not to be a key yet, which the ContainsKey check in
                    // OpenUI provides on the normal path.
                    dicAllOpenUI.Add(info.UIType, uiObject);
                    // Counted once per successful instantiation, not once per request.
                    GameController.Instance.AddOpenUICount(info.UIType);    //界面打开时添加简档统计数据计数
                }
            }
            while (stackOpenUI.Count > 0);  //必须循坏到执行为空，不然下面的将永远打不开
        }

        // 延时到下一帧执行后续逻辑
        yield return 0;

        // 抛通知
        List<EnumUIType> openList = new List<EnumUIType>(dicAllOpenUI.Keys);
        // openList is a snapshot of every open type, not only the ones this call opened. It is
        // taken after the one-frame wait, so panels closed in between are left out.
        Notification notify = new Notification("ui_open", this, openList);
        notify.Send(false);
    }



    /// <summary>
    /// 根据类型关闭界面（注意：只做管理使用，具体关闭界面是界面中，发送通知本管理类关闭）
    /// </summary>
    /// <param name="uiType"></param>
    public void CloseUI(EnumUIType uiType)
    {
        // Types that aren't registered return at once, with no notification.
        GameObject uiObject = null;
        if (!dicAllOpenUI.TryGetValue(uiType, out uiObject))
        {
            return;
        }

        // A stored reference whose object was destroyed elsewhere compares equal to null through
        // Unity's operator, so it is only unregistered.
        if (uiObject == null)
        {
            dicAllOpenUI.Remove(uiType);
        }
        else
        {
            BaseUI baseUi = uiObject.GetComponent<BaseUI>();
            if (baseUi != null)
            {
                // Removal is deferred to CloseHandler, which fires when the panel's state becomes
                // Closing. Until then the type stays in dicAllOpenUI, so GetUIObject still returns
                // it.
                baseUi.StateChanged += new StateChangedHandler(this.CloseHandler);
                baseUi.Release();
            }
            else
            {
                // Panels without BaseUI are destroyed and unregistered at once.
                GameObject.Destroy(uiObject);
                dicAllOpenUI.Remove(uiType);
            }

        }
        // ui_close is sent for every type that reached here, including the stale-null and
        // deferred-removal cases.
        List<EnumUIType> closeList = new List<EnumUIType>();
        closeList.Add(uiType);
        Notification notify = new Notification("ui_close", this, closeList);
        notify.Send(false);

        // In the BaseUI case this count still includes the closing panel unless its Closing state
        // was raised inside Release, so whether ui_close_all fires depends on that timing.
        if (dicAllOpenUI.Count == 0)
        {
            Notification notifyAll = new Notification("ui_close_all", this, null);
            notifyAll.Send(false);
        }
    }

    /// <summary>
    /// Closes every registered panel, clears UI particle effects first and forgets all mutex
    /// claims. ui_close_all is sent even when nothing was open.
    /// </summary>
    public void CloseAllUI()
    {
        UIParticleEffectManager.Instance.ClearUIEffect();
        // Iterates over a copy of the keys because entries are removed inside the loop, which
        // would break enumeration of the dictionary itself.
        List<EnumUIType> keyList = new List<EnumUIType>(dicAllOpenUI.Keys);
        foreach (EnumUIType key in keyList)
        {
            GameObject value = dicAllOpenUI[key];
            // Destroyed objects are just dropped; there is nothing left to release.
            if (value == null)
            {
                dicAllOpenUI.Remove(key);
                continue;
            }

            BaseUI baseUi = value.GetComponent<BaseUI>();
            if (baseUi != null)
            {
                // Same deferred path as CloseUI, except that the dictionary is cleared below
                // without waiting for the Closing state.
                baseUi.StateChanged += new StateChangedHandler(this.CloseHandler);
                baseUi.Release();
            }
            else
            {
                GameObject.Destroy(value);
                dicAllOpenUI.Remove(key);
            }
        }
        // Cleared even for BaseUI panels that are still closing. When their CloseHandler runs
        // later, Remove on the missing key does nothing.
        dicAllOpenUI.Clear();
        // Mutex claims are dropped without ui_close_mutex or ui_close_mutex_all notifications;
        // listeners get only ui_close_all.
        listMutexUI.Clear();

        Notification notify = new Notification("ui_close_all", this, null);
        notify.Send(false);
    }

    /// <summary>
    /// Reacts only to the transition into Closing: it unregisters the sender's type and
    /// unsubscribes, so each subscription removes its entry once. Unsubscribing with a new delegate
    /// instance works because delegates compare by target and method.
    /// </summary>
    private void CloseHandler(object sender, EnumObjectState newState, EnumObjectState oldState)
    {
        if (newState == EnumObjectState.Closing)
        {
            BaseUI baseUi = sender as BaseUI;
            // The key comes from the panel's own GetUIType, so it must match the type the panel
            // was opened under or the entry stays behind.
            dicAllOpenUI.Remove(baseUi.GetUIType());
            baseUi.StateChanged -= new StateChangedHandler(this.CloseHandler);
        }
    }

    /// <summary>
    /// 根据类型获取界面UI
    /// </summary>
    /// <param name="uiType"></param>
    /// <returns></returns>
    public GameObject GetUIObject(EnumUIType uiType)
    {
        GameObject uiObject = null;
        // Returns null for unregistered types. A registered but destroyed object is returned as it
        // is and compares equal to null.
        if (dicAllOpenUI.TryGetValue(uiType, out uiObject))
        {
            return uiObject;
        }
        return null;
    }

    /// <summary>
    /// 获取ui
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="uiType"></param>
    /// <returns></returns>
    public T GetUI<T>(EnumUIType uiType) where T : BaseUI
    {
        // The != null test uses Unity's operator, so a destroyed panel yields null rather than a
        // GetComponent call on it.
        GameObject obj = GetUIObject(uiType);
        if (obj != null)
        {
            // Also null when the panel has no component of type T.
            return obj.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// 根据类型获取预设的路径名
    /// </summary>
    /// <param name="uiType"></param>
    /// <returns></returns>
    private string GetPrefabPathFromType(EnumUIType uiType)
    {
        // Maps each type to a prefab path under Prefabs/UI. Types missing from the switch fall to
        // default and get string.Empty.
        string path = string.Empty;
        switch (uiType)
        {
            //载入界面
            case EnumUIType.theConnectUI:
                path = "Prefabs/UI/TheConnectUI";
                break;
            case EnumUIType.theOpenInterfaceWaitUI:
                path = "Prefabs/UI/TheOpenInterfaceWaitUI";
                break;
            case EnumUIType.theUpdateConfigTipUI:
                path = "Prefabs/UI/TheGengXinTishiUI";
                break;

            //登录界面
            case EnumUIType.theLoginUI:
                path = "Prefabs/UI/TheLoginUI";
                break;
            case EnumUIType.theLoginUIInputAccount:
                path = "Prefabs/UI/TheLangingUI";
                break;
            case EnumUIType.theLoginUIRegister:
                path = "Prefabs/UI/TheLanging_ZhuCeUI";
                break;
            case EnumUIType.theLoginUIModifyPwd:
                path = "Prefabs/UI/TheLanging_MiMaUI";
                break;

            //创建角色界面
            case EnumUIType.theCreateMajorUI:
                path = "Prefabs/UI/TheChoseHeroUI";
                break;
            //服务器列表界面
            case EnumUIType.theServerListUI:
                path = "Prefabs/UI/TheFuWuQiUI";
                break;
            //角色信息（改名换头像）界面
            case EnumUIType.thePlayerInfoUI:
                path = "Prefabs/UI/TheJiaoSeXinXiiUI";
                break;
            case EnumUIType.thePlayerModifyNameUI:
                path = "Prefabs/UI/TheXiuGaiNameUI";
                break;

            //主界面
            case EnumUIType.theMainUI:
                path = "Prefabs/UI/TheMainUI";
                break;

            //队伍界面
            case EnumUIType.theTeamUI:
                path = "Prefabs/UI/TheTeamUI";
                break;
            case EnumUIType.theTeamUIBuzhen:
                path = "Prefabs/UI/TheTeamUIBuzhen";
                break;
            //武将界面
            case EnumUIType.theHeroUI:
                // Suffixes such as 1, _01 or _02 are part of the asset name and must match
                // exactly; renaming a prefab means changing its string here.
                path = "Prefabs/UI/TheHeroUI1";
                break;
            case EnumUIType.theHeroAdvanceSuccessUI:
                path = "Prefabs/UI/TheWuJiangJinJieChengGongUI";
                break;
            case EnumUIType.theHeroInfoUI:
                path = "Prefabs/UI/TheWuJiangMessageUI";
                break;
            case EnumUIType.theHeroAdvanceUI:
                path = "Prefabs/UI/TheWuJiangJinJieUI";
                break;
            case EnumUIType.theHeroUpUI:
                path = "Prefabs/UI/TheWuJiangUpUI";
                break;
            case EnumUIType.theHeroChangeUI:
                path = "Prefabs/UI/TheChoseWuJiangUI1";
                break;

            //副本界面
            case EnumUIType.thePVEUI:
                path = "Prefabs/UI/TheFuBenUI";
                break;
            case EnumUIType.thePVELevelUI:
                path = "Prefabs/UI/TheFuBenUI_GuanKa";
                break;
            case EnumUIType.thePVEBeginUI:
                path = "Prefabs/UI/TheFuBenBeginUI";
                break;
            case EnumUIType.thePVEBeginEliteUI:
                path = "Prefabs/UI/TheFuBenBeginJingYingUI";
                break;
            case EnumUIType.thePVEBeginActivityTreeUI:
                path = "Prefabs/UI/TheCaiShenYeUI";
                break;
            case EnumUIType.thePVERewardUI:
                path = "Prefabs/UI/TheFuBenJiangLiUI";
                break;
            case EnumUIType.thePVEBuyCountUI:
                path = "Prefabs/UI/TheFuBenBuyCountUI";
                break;
            case EnumUIType.thePVEContinuousFIghtRewardUI:
                path = "Prefabs/UI/TheFuBenZhanDouJiangLiUI";
                break;
            case EnumUIType.thePVEBuyVitalityUI:
                path = "Prefabs/UI/TheFuBenTiLiGouMaIUI";
                break;
            //战斗界面
            case EnumUIType.theBattleUI:
                path = "Prefabs/UI/TheBattleUI";
                break;
            case EnumUIType.theBattleTrusteeshipUI:
                path = "Prefabs/UI/TheBattleTrusteeshipUI";
                break;
            case EnumUIType.theBattleEffectUI:
                path = "Prefabs/UI/TheBattleTeXiaoUI";
                break;
            case EnumUIType.theBattleOverWinUI:
                path = "Prefabs/UI/TheBattleOverUIWin";
                break;
            case EnumUIType.theBattleOverLoseUI:
                path = "Prefabs/UI/TheBattleOverUILose";
                break;
            case EnumUIType.theBattleOverSpecialRewardUI:
                path = "Prefabs/UI/TheFuBenTianJiangBaoWuUI";
                break;

            case EnumUIType.theBattleOverActivityTreeUI:
                path = "Prefabs/UI/TheCaiShenYeOverUI";
                break;
            case EnumUIType.theTalkUI:
                path = "Prefabs/UI/TheTalkUI";
                break;


            //装备界面
            case EnumUIType.theEquipUI:
                path = "Prefabs/UI/TheEquipUI1";
                break;
            case EnumUIType.theEquipChangeUI:
                path = "Prefabs/UI/TheChoseEquipUI";
                break;
            case EnumUIType.theEquipInfoUI:
                path = "Prefabs/UI/TheEquipMessageUI";
                break;
            case EnumUIType.theEquipInfoSuitUI:
                path = "Prefabs/UI/TheEquipSuitMessageUI";
                break;
            case EnumUIType.theEquipUpUI:
                path = "Prefabs/UI/TheEquipUpUI";
                break;
            case EnumUIType.theEquipRinseUI:
                path = "Prefabs/UI/TheEquipRinseUI";
                break;

            //物品界面
            case EnumUIType.theItemSellUI:
                path = "Prefabs/UI/TheItemSellUI";
                break;
            case EnumUIType.theItemSwallowUI:
                path = "Prefabs/UI/TheItemSwallowUI";
                break;

            //背包界面
            case EnumUIType.theBagUI:
                path = "Prefabs/UI/TheBagUI1";
                break;

            //抽武将界面
            case EnumUIType.theBuyHeroSuccessUI:
                path = "Prefabs/UI/TheChouWuJiangOverUI";
                break;
            case EnumUIType.theBuyHeroViewUI:
                path = "Prefabs/UI/TheChouJiangYuLanUI";
                break;

            //商店界面
            case EnumUIType.theShopUI:
                path = "Prefabs/UI/TheShopUI";
                break;
            case EnumUIType.theShopGiftBagViewUI:
                path = "Prefabs/UI/TheLiBaoYuLanUI";
                break;

            //宝物界面
            case EnumUIType.theTreasureChangeUI:
                path = "Prefabs/UI/TheChoseBaoWuUI";
                break;

            //活动界面
            case EnumUIType.theCampaignUI:
                path = "Prefabs/UI/TheHuoDongUI";
                break;

            //宝物升级
            case EnumUIType.theTreasureStrengthenUI:
                path = "Prefabs/UI/TheBaoWuUpUI";
                break;
            case EnumUIType.theTreasureStrengthenChoseUI:
                path = "Prefabs/UI/TheBaowuStrengThenChoseUI";
                break;

            //比武界面
            case EnumUIType.theTournamentUI:
                path = "Prefabs/UI/TheBiWuUI";
                break;

            //宠物界面
            case EnumUIType.thePetUI:
                path = "Prefabs/UI/TheChongWuUI";
                break;
            case EnumUIType.thePetBagUI:
                path = "Prefabs/UI/TheChongWuBagUI";
                break;
            case EnumUIType.theHeroEquipDropUI:
                path = "Prefabs/UI/TheHeroEquipDropUI";
                break;
            case EnumUIType.thePetChoseUI:
                path = "Prefabs/UI/TheChoseChongWuUI";
                break;
            case EnumUIType.thePetSkillInfoUI:
                path = "Prefabs/UI/TheChongWuMessageUI";
                break;

            //名将界面
            case EnumUIType.theGreatSoldierUI:
                path = "Prefabs/UI/TheMingJiangUI";
                break;
            case EnumUIType.theGreatSoldierCataloguedUI:
                path = "Prefabs/UI/TheMingJiangLuUI";
                break;
            case EnumUIType.theGreatSoldierSuccessUI:
                path = "Prefabs/UI/TheMingJiangChengJiuUI";
                break;

            //天塔界面
            case EnumUIType.theTowerUI:
                path = "Prefabs/UI/TheTongTianTaUI";
                break;
            case EnumUIType.theTowerRewardUI:
                path = "Prefabs/UI/TheTongTianTaJiangLiUI";
                break;
            case EnumUIType.theTowerRankUI:
                path = "Prefabs/UI/TheTongTianTaPaiMingUI";
                break;

            //占星界面
            case EnumUIType.theDivineUI:
                path = "Prefabs/UI/TheZhanXingUI";
                break;

            //炼化界面
            case EnumUIType.theMeltUI:
                path = "Prefabs/UI/TheLianHuaUI";
                break;
            case EnumUIType.theMeltChoseUI:
                path = "Prefabs/UI/TheLianHuaChoseUI";
                break;
            case EnumUIType.theMeltSuccessUI:
                path = "Prefabs/UI/TheLianHuaChengGongUI";
                break;

            //修炼界面
            case EnumUIType.thePracticeUI:
                path = "Prefabs/UI/TheXiuLianUI";
                break;

            // 天命系统
            case EnumUIType.theDestinyUI:
                path = "Prefabs/UI/TheTianMingUI";
                break;

            //战魂界面
            case EnumUIType.theBattleSoulUI:
                path = "Prefabs/UI/TheZhanHunUI";
                break;
            case EnumUIType.theBattleSoulUpgradeUI:
                path = "Prefabs/UI/TheZhanHunUpUI";
                break;
            case EnumUIType.theSnatchUI:
                path = "Prefabs/UI/TheDuoBaoUI";
                break;
            //宝物精铸界面
            case EnumUIType.theTreasureRefiningUI:
                path = "Prefabs/UI/TheBaoWuJinJieUI";
                break;
            //宝物信息界面
            case EnumUIType.theTreasureInfoUI:
                path = "Prefabs/UI/TheBaoWuMessageUI";
                break;
            case EnumUIType.theNoFetterTreasureInfoUI:
                path = "Prefabs/UI/TheBaoWuMessageUI_01";
                break;
            case EnumUIType.thePropInfoUI:
                path = "Prefabs/UI/TheWuPinXinXiUI";
                break;
            //宝物残片夺取界面
            case EnumUIType.theTreasureDebrisSnatchUI:
                path = "Prefabs/UI/TheBaoWuQiangDuoUI";
                break;


            //夺取界面
            case EnumUIType.theTreasureSnatchUI:
                path = "Prefabs/UI/TheQiangDuoUI";
                break;

            //竞技场
            case EnumUIType.theArenaUI:
                path = "Prefabs/UI/TheJingJiChangUI";
                break;

            //幸运排名界面
            case EnumUIType.theLuckyRankingUI:
                path = "Prefabs/UI/TheXingYunPaiMingUI";
                break;

            //聊天界面
            case EnumUIType.theChatUI:
                path = "Prefabs/UI/TheChatUI";
                break;
            case EnumUIType.theChatInfoUI:
                path = "Prefabs/UI/TheChatInfoUI";
                break;


            //公会界面
            case EnumUIType.theLegionUI:
                path = "Prefabs/UI/TheGongHuiUI";
                break;
            case EnumUIType.theLegionHallUI:
                path = "Prefabs/UI/TheGongHuiDaTingUI";
                break;
            //公会拜访界面
            case EnumUIType.theLegionVisitsUI:
                path = "Prefabs/UI/TheGongHuiPinChaTangUI";
                break;
            case EnumUIType.theLegionVisitsRewardsUI:
                path = "Prefabs/UI/TheGongHuiPinChaTang_JiangLiUI";
                break;
            case EnumUIType.theLegionListUI:
                path = "Prefabs/UI/TheGongHuiLieBiaoUI";
                break;
            case EnumUIType.theLegionNoticeUI:
                path = "Prefabs/UI/TheGongHuiXuanYanUI";
                break;
            case EnumUIType.theLegionManagerSetUI:
                path = "Prefabs/UI/TheGongHuiGuanLiUI";
                break;
            case EnumUIType.theLegionVisitsShowRewardUI:
                path = "Prefabs/UI/TheGongHuiPinChaJiangLiUI";
                break;
            //劫取公会
            case EnumUIType.thePlunderInfoWinUI:
                path = "Prefabs/UI/TheHuoDongBattleOverUIWin";
                break;
            case EnumUIType.thePlunderInfoLoseUI:
                path = "Prefabs/UI/TheHuoDongBattleOverUILose";
                break;


            //公会密码界面
            case EnumUIType.theLegionPWDUI:
                path = "Prefabs/UI/TheGongHuiMiMaUI";
                break;
            //公会商城界面
            case EnumUIType.theLegionShopUI:
                path = "Prefabs/UI/TheGongHuiShangChengUI";
                break;
            //公会创建界面
            case EnumUIType.theLegionCreateUI:
                path = "Prefabs/UI/TheGongHuiChuangJianUI";
                break;
            //公会军团长信息界面
            case EnumUIType.theLegionLegatusInfoUI:
                path = "Prefabs/UI/TheGongHuiGeRenXinXiUI";
                break;
            //公会解散
            case EnumUIType.theLegionRemoveUI:
                path = "Prefabs/UI/TheGongHuiJieShanUI";
                break;
            //公会审核列表
            case EnumUIType.theLegionAuditListUI:
                path = "Prefabs/UI/TheGongHuiShenHeUI";
                break;
            //公会动态界面
            case EnumUIType.theLegionHistoryUI:
                path = "Prefabs/UI/TheGongHuiDongTaiUI";
                break;
            //公会管理成员界面
            case EnumUIType.theLegionMembersManagerUI:
                path = "Prefabs/UI/TheGongHuJunWuUI";
                break;
            //公会转让
            case EnumUIType.theLegionTheTransferUI:
                path = "Prefabs/UI/TheGongHuiZhuanRangMiMaUI";
                break;
            //公会审核界面
            case EnumUIType.theLegionAuditSortUI:
                path = "Prefabs/UI/TheGongHuiGuanLiPaiXuUI";
                break;

            //好友界面
            case EnumUIType.theFriendUI:
                path = "Prefabs/UI/TheFriendUI";
                break;

            //交流界面
            case EnumUIType.theFriendJiaoLiuUI:
                path = "Prefabs/UI/TheFriendJiaoLiuUI";
                break;
            case EnumUIType.theFriendJiaoLiuXinXiUI:
                path = "Prefabs/UI/TheFriendJiaoLiu_XinXiUI";
                break;
            case EnumUIType.theFriendJiaoLiuYaoQingUI:
                path = "Prefabs/UI/TheFriendJiaoLiu_YaoQingUI";
                break;
            case EnumUIType.theFriendJiaoLiuTiaoZhanUI:
                path = "Prefabs/UI/TheFriendJiaoLiu_TiaoZhanUI";
                break;
            case EnumUIType.theFriendJiaoLiuLiuYanUI:
                path = "Prefabs/UI/TheFriendJiaoLiu_LiuYanUI";
                break;

            //好友切磋
            case EnumUIType.theFriendTiaoZhanLoseUI:
                path = "Prefabs/UI/TheHaoYouBattleOverUILose";
                break;
            case EnumUIType.theFriendTiaoZhanWinUI:
                path = "Prefabs/UI/TheHaoYouBattleOverUIWin";
                break;
            //邮箱界面
            case EnumUIType.theEmailUI:
                path = "Prefabs/UI/TheEmailUI";
                break;
            //任务界面
            case EnumUIType.theTaskUI:
                path = "Prefabs/UI/TheMeiRiRenWuUI";
                break;
            case EnumUIType.theTaskRewardUI:
                path = "Prefabs/UI/TheMeiRiRenWuJiangLiUI";
                break;
            //成就界面
            case EnumUIType.theAchievementUI:
                path = "Prefabs/UI/TheChengJiuUI";
                break;

            //精彩活动
            case EnumUIType.theOfficialEventsUI:
                path = "Prefabs/UI/TheJingCaiHuoDongUI";
                break;
            //发财旺旺
            case EnumUIType.theOfficialEventsChickenUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_PanTaoUI";
                break;
            //精彩活动-福利
            case EnumUIType.theOfficialEventsWealUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_FuLiUI";
                break;
            //等级礼包
            case EnumUIType.theOfficialWelfareLevelUI:
                path = "Prefabs/UI/TheDengJiLiBaoUI";
                break;
            //每日签到
            case EnumUIType.theOfficialWelfareSignUI:
                path = "Prefabs/UI/TheMeiRiQianDaoUI";
                break;
            //在线礼包
            case EnumUIType.theOfficialWelfareOnLineUI:
                path = "Prefabs/UI/TheZaiXianLiBaoUI";
                break;
            //开服礼包
            case EnumUIType.theOfficialWelfareLoginUI:
                path = "Prefabs/UI/TheKaiFuLiBaoUI";
                break;
            //精彩活动-商店
            case EnumUIType.theOfficialEventsShopUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ShangDianUI";
                break;
            //精彩活动-商人
            case EnumUIType.theOfficialEventsTraderUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ShangRenUI";
                break;
            //精彩活动-探索
            case EnumUIType.theOfficialEventsExploreUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_HuangLingWaBaoUI";
                break;
            //精彩活动-荒陵探宝-乱入
            case EnumUIType.theHuangLingTanBaoUI:
                path = "Prefabs/UI/TheHuangLingTanBaoUI";
                break;

            //精彩活动-月卡
            case EnumUIType.theOfficialEventsMonthCardUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_YueKaUI";
                break;
            //精彩活动-限时武将
            case EnumUIType.theOfficialEventsTimeLimitUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_XianShiWuJiangUI";
                break;
            //精彩活动-充值送礼
            case EnumUIType.theOfficialEventsPayUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ChongZhiSongLiUI";
                break;
            //精彩活动-消费送礼
            case EnumUIType.theOfficialEventsExpenseUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_XiaoFeiSongLiUI";
                break;
            case EnumUIType.theOfficialEventsPayRewardUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ChongZhiChouJiangUI";
                break;
            case EnumUIType.theOfficialEventsCreditsRewardUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_FuLiFanPaiUI";
                break;
            // 翻牌
            case EnumUIType.theFuLiFanPaiUI:
                path = "Prefabs/UI/TheFuLiFanPaiUI";
                break;
            //精彩活动-限时兑换
            case EnumUIType.theOfficialEventsExchangeUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_XianShiDuiHuanUI";
                break;
            case EnumUIType.theOfficialEventsExchangeUICell:
                path = "Prefabs/UI/TheXianShiDuiHuanUICell";
                break;
            //精彩活动-VIP
            case EnumUIType.theOfficialEventsVipRewardUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_VIPUI";
                break;
            //精彩活动-成长
            case EnumUIType.theOfficialEventsVipGrowUpUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ChengZhangUI";
                break;
            //精彩活动-首充
            case EnumUIType.theOfficialEventsFirstChargeUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ShouChongUI";
                break;
            //充值界面
            case EnumUIType.theRechargeUI:
                path = "Prefabs/UI/TheChongZhiUI";
                break;

            //新手指引界面
            case EnumUIType.theNewbieGuideUI:
                path = "Prefabs/UI/TheXinShouJieShaoUI";
                break;
            //功能查看界面
            case EnumUIType.theFeatureOpenUI:
                path = "Prefabs/UI/TheGongNengChaKanUI";
                break;
            //点奖励物品查看界面
            case EnumUIType.theShowItemUI:
                path = "Prefabs/UI/TheJiangLiTiShiUI";
                break;
            //boss
            case EnumUIType.theBossUI:
                path = "Prefabs/UI/TheBOSSUI";
                break;
            case EnumUIType.theBossBattleUI:
                path = "Prefabs/UI/TheBOSSBattleUI";
                break;
            //boss战斗结束界面
            case EnumUIType.theBossRewardUI:
                path = "Prefabs/UI/TheBossBattleJieShuUI";
                break;
            case EnumUIType.theBossAccountUI:
                path = "Prefabs/UI/TheBossJieShuTiShiUI";
                break;

            //批量使用道具选择界面
            case EnumUIType.theSelectNumberUI:
                path = "Prefabs/UI/ThePiLiangShiYongUI";
                break;

            //VIP礼包
            case EnumUIType.theVIPRewardViewUI:
                path = "Prefabs/UI/TheVIPUI";
                break;

            //活动说明
            case EnumUIType.theShuoMingUI:
                path = "Prefabs/UI/TheShuoMingUI";
                break;
            case EnumUIType.theRankingUI:
                path = "Prefabs/UI/ThePaiMingUI";
                break;
            //系统菜单界面
            case EnumUIType.theSystemMenuUI:
                path = "Prefabs/UI/TheXiTongMenuUI";
                break;
            //通天塔秘境开启界面
            case EnumUIType.theTowerHideLayerUI:
                path = "Prefabs/UI/TheTongTianTaShenMiCengUI";
                break;

            //离开游戏界面
            case EnumUIType.theGameQuitUI:
                path = "Prefabs/UI/TheGameQuitUI";
                break;
            //一键查看奖励界面
            case EnumUIType.theChaKanJiangLiUI:
                path = "Prefabs/UI/TheChaKanJiangLiUI";
                break;
            //领奖中心界面
            case EnumUIType.theRewardCenterUI:
                path = "Prefabs/UI/TheLingJiangDaTingUI";
                break;

            ///公告界面
            case EnumUIType.theGongGaoUI:
                path = "Prefabs/UI/TheGongGaoUI";
                break;
            ///批量购买界面
            case EnumUIType.theBatchBuyUI:
                path = "Prefabs/UI/ThePiLiangGouMaiUI";
                break;
            ///星级升星界面
            case EnumUIType.theStarSellUI:
                path = "Prefabs/UI/TheXingJiSellUI";
                break;

            //通天塔战斗结束界面
            case EnumUIType.theTowerBattleOverWinUI:
                path = "Prefabs/UI/TheTowerBattleOverUIWin";
                break;
            case EnumUIType.theTowerBattleOverLoseUI:
                path = "Prefabs/UI/TheTowerBattleOverUILose";
                break;
            //战斗胜利升级界面
            case EnumUIType.theUpgradeUI:
                path = "Prefabs/UI/TheBattleOverLevelUpUI";
                break;

            //pve新关卡开启界面
            case EnumUIType.thePveNewLevelOpenUI:
                path = "Prefabs/UI/TheXinGuanKaKaiQiUI";
                break;
            case EnumUIType.theServiceUI:
                path = "Prefabs/UI/TheKeFuUI";
                break;

            // 礼包兑换界面
            case EnumUIType.theCDKeyUI:
                path = "Prefabs/UI/TheLiBaoDuiHuanUI";
                break;
            case EnumUIType.theAvoidWarUI:
                path = "Prefabs/UI/TheQiangDuoMianZhanUI";
                break;

            //奖励描述界面
            case EnumUIType.theAwardDescUI:
                path = "Prefabs/UI/TheJiangLiMiaoShuUI";
                break;

            //vip礼包商品描述
            case EnumUIType.theVIPGiftDetailsUI:
                path = "Prefabs/UI/TheVIPlibaotishiUI_01";
                break;
            //vip礼包确认界面
            case EnumUIType.theVIPGiftMoneyNotEnough:
                path = "Prefabs/UI/TheVIPlibaotishiUI_02";
                break;
            //宝物抢夺10次
            case EnumUIType.theSnatchTenTimePreviewUI:
                path = "Prefabs/UI/TheBaoWuQiangDuoUI_01";
                break;

            //皮肤设置界面
            case EnumUIType.theSkinSetUI:
                path = "Prefabs/UI/ThePiFuSheZhiUI";
                break;

            //精彩活动-充值福利
            case EnumUIType.theOfficialEventsWelfareRecharge:
                path = "Prefabs/UI/TheJingCaiHuoDong_FuLiChongZhi";
                break;

            //挂机副本
            case EnumUIType.theGuaJiFuBenUI:
                path = "Prefabs/UI/TheGuaJiFuBenUI";
                break;

            //双方队伍界面
            case EnumUIType.theOtherTeamUI:
                path = "Prefabs/UI/TheTeamUI_01";
                break;
            case EnumUIType.theInitBattleTeamUI:
                path = "Prefabs/UI/TheTeamUI_02";
                break;

            //一键强化提示
            case EnumUIType.theAutoStrengthenUI:
                path = "Prefabs/UI/TheEquipUpTiShiUI";
                break;

            //限时抢购界面
            case EnumUIType.theLimitLevelsToBuyUI:
                path = "Prefabs/UI/TheXianShiGouMaiUI";
                break;
            //限时抢购单独使用界面
            case EnumUIType.theLimitLevelsToBuyShowUI:
                path = "Prefabs/UI/TheXianShiGouManShowUI";
                break;

            //关卡伤害
            case EnumUIType.theAllDamageUI:
                path = "Prefabs/UI/TheXinGuanKaShangHaiUI";
                break;

            //VIP礼包界面
            case EnumUIType.theVIPBagRewardView:
                path = "Prefabs/UI/TheVIPLiBaoYuLanUI";
                break;

            // 做新手指引新加
            case EnumUIType.theBatchExchangeUI:
                path = "Prefabs/UI/ThePiLiangDuiHuanUI";
                break;

            // 节日活动
            case EnumUIType.theOfficialFestivalEventsUI:
                path = "Prefabs/UI/TheJieRiHuoDongUI";
                break;
            // 年兽
            case EnumUIType.theOfficialFestivalNianShouUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_NianShouUI";
                break;
            // 粉红礼盒
            case EnumUIType.theOfficialFestivalFenHongLiHeUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_QingRenJieUI";
                break;
            // 钻石礼盒
            case EnumUIType.theOfficialFestivalZuanShigLiHeUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_QingRenJieUI_01";
                break;
            // 十连抽
            case EnumUIType.theOfficialFestivalTenTimesLotteryUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_QingRenJieUI_02";
                break;
            // 节日充值
            case EnumUIType.theOfficialFestivalChongZhiUI:
                path = "Prefabs/UI/TheJieRiHuoDong_ChongZhiSongLiUI";
                break;
            // 元宵节
            case EnumUIType.theOfficialFestivalYuanXiaoUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_YuanXiaoJieUI";
                break;
            // 儿童节
            case EnumUIType.theOfficialFestivalErTongJieUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_ErTongJieUI";
                break;
            // 十连抽结束
            case EnumUIType.theOfficialFestivalTenTimesLotteryOverUI:
                path = "Prefabs/UI/TheQingRenJieHuoDongJieShuUI";
                break;
            // 放鞭炮
            case EnumUIType.theOfficialFestivalFangBianPaoUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_FangBianPaoUI";
                break;
            // 游客修改
            case EnumUIType.theTouristModifyUI:
                path = "Prefabs/UI/TheLanging_YouKeXiuGai";
                break;
            // 游客绑定
            case EnumUIType.theTouristBindingUI:
                path = "Prefabs/UI/TheLanging_YouKeBangDing";
                break;
            // 解救悟空
            case EnumUIType.theOfficialWelfareResuceMonkeyUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_JieJiuWuKongUI";
                break;
            // 等级礼包奖励提示
            case EnumUIType.theLevelGiftTipsUI:
                path = "Prefabs/UI/TheDengJiLiBaoJiangLiTiShiUI";
                break;
            // 限购礼包
            case EnumUIType.theLimitLevelsToBuyVipUI:
                path = "Prefabs/UI/TheXianGouLiBaoUI";
                break;
            case EnumUIType.theLimitLevelsToBuyVipShowUI:
                path = "Prefabs/UI/ThexianGouLiBaoShowUI";
                break;
            // 筋斗云奖励提示
            case EnumUIType.theOfficialWelfareJinDouYunUI:
                path = "Prefabs/UI/TheJinDouYunJiangLiTiShiiUI";
                break;
            // 主线任务
            case EnumUIType.theMainTaskUI:
                path = "Prefabs/UI/TheZhuXianRenWuUI";
                break;
            case EnumUIType.theSnatchEffectUI:
                path = "Prefabs/UI/TheJingJiChangTeXiaoUI";
                break;
            // 鱼人礼盒
            case EnumUIType.theOfficialFestivalYuRenLiHeUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_YuRenJieUI";
                break;
            // 僵尸魔盒
            case EnumUIType.theOfficialFestivalZhengGuMoHeUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_YuRenJieUI_01";
                break;
            // 鱼人Ten Times Lottery
            case EnumUIType.theOfficialFestivalYuRenTenTimesLotteryUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_YuRenJieUI_02";
                break;
            // 吾依点赞
            case EnumUIType.theOfficialFestivalWuYiDianZanUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_DianZanUI";
                break;
            // 劳动节充值
            case EnumUIType.theOfficialFestivalLaoDongJieChongZhiUI:
                path = "Prefabs/UI/TheJieRiHuoDong_LaoDongJieSongLiUI";
                break;
            //比武排行界面
            case EnumUIType.theTournamentRankUI:
                path = "Prefabs/UI/TheBiWuPaiMingUI";
                break;
            //比武奖励界面
            case EnumUIType.theTournamentRewardUI:
                path = "Prefabs/UI/TheBiWuJiangLiUI";
                break;
            //宠物传承界面
            case EnumUIType.thePetInherit:
                path = "Prefabs/UI/TheChongWuChuanChengUI";
                break;
            //宠物技能锁界面
            case EnumUIType.thePetSkillView:
                path = "Prefabs/UI/TheChongWuJiNengSuoUI";
                break;
            //宠物技能说明界面
            case EnumUIType.thePetMessage:
                // Same prefab as thePetSkillInfoUI. The two types are tracked as separate
                // dictionary keys, so both can be open at once as separate instances.
                path = "Prefabs/UI/TheChongWuMessageUI";
                break;
            //精彩活动-限时抢购
            case EnumUIType.theOfficialEventsTimeLimitBuy:
                path = "Prefabs/UI/TheJingCaiHuoDong_XianShiQiangGouiUI";
                break;
            //精彩活动-VIP会员商店
            case EnumUIType.theOfficialEventsVipDiscountShop:
                path = "Prefabs/UI/TheJingCaiHuoDong_VIP_SelfUI";
                break;
            //精彩活动-VIP会员商店不满足条件提示界面
            case EnumUIType.theOfficialEventsVipDiscountShopNotEnoughLevel:
                path = "Prefabs/UI/TheVIP_SelfUI_TiShi";
                break;
            //精彩活动-每日充值送大礼
            case EnumUIType.theOfficialEventsDailyRecharge:
                path = "Prefabs/UI/TheJingCaiHuoDong_MeiRiChongZhiUI";
                break;
            //精彩活动-每日消费送大礼
            case EnumUIType.theOfficialEventsDailyCost:
                path = "Prefabs/UI/TheJingCaiHuoDong_MeiRiXiaoFeiUI";
                break;
            //精彩活动-全民福利
            case EnumUIType.theOfficialEventsAllPeopleGiftUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_QuanMinFuLiUI";
                break;
            //精彩活动-财神礼包
            case EnumUIType.theOfficialEventsMammonUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_CaiShenSongLiUI";
                break;
            //精彩活动-登录奖励
            case EnumUIType.theOfficialEventsLoginUI:
                path = "Prefabs/UI/TheJingCaiHuoDong_DengLuJiangLiUI";
                break;
            //精彩活动-幸运码翻牌
            case EnumUIType.theOfficialEventsLuckReward:
                path = "Prefabs/UI/TheJingCaiHuoDong_XingYunChouJiangUI";
                break;
            //宠物个性列表
            case EnumUIType.thePetSkillpreviewUI:
                path = "Prefabs/UI/ChongWuJiNengUI";
                break;
            // The empty path still flows into ResourcesLoad from OpenUI and PreloadUIPrefabs.
            default:
                path = string.Empty;
                break;
        }

        return path;
    }
    #endregion

    #region 对外界面工具接口
    /// <summary>
    /// 设置预设内button的事件处理
    /// </summary>
    /// <param name="button">预设内的gameobject</param>
    /// <param name="buttonEvent">按钮所要处理的
    ///   EnumButtonEvent.DLG_TOUCH       按钮被触摸时
    ///   EnumButtonEvent.DLG_ONCLICK     按钮被按下时 
    ///   EnumButtonEvent.DLG_DRAGOVER    在触摸中图片移动到按钮范围内时 
    ///   EnumButtonEvent.DLG_DRAGOUT		在触摸中图片移出按钮范围时
    ///   EnumButtonEvent.DLG_RELEASE		依次触发dragout,dragover,release</param>
    /// <param name="handler">绑定的处理函数</param>
    /// <param name="param1">绑定任意参数</param>
    /// <param name="param2">绑定任意参数</param>
    public static void SetButtonEventHandler(GameObject button, EnumButtonEvent buttonEvent, OnTouchButtonHandler handler, object param1 = null, object param2 = null)
    {
        //给对象添加脚本
        ButtonScript script = button.GetComponent<ButtonScript>();
        // Adds ButtonScript on demand; a second call on the same button reuses the existing
        // component.
        if (script == null)
        {
            script = button.AddComponent<ButtonScript>();
        }

        //设置id
        ButtonData dataScript = button.GetComponent<ButtonData>();
        // The id is copied only when a ButtonData component is present; otherwise the ButtonScript
        // keeps whatever id it already had.
        if (dataScript != null)
        {
            script.SetButtonId(dataScript.buttonId);
        }

        //设置脚本中的处理回调
        script.SetButtonScriptHandler(buttonEvent, handler, param1, param2);
    }

    /// <summary>
    /// Sets the sign only on an existing ButtonScript and silently does nothing otherwise, so call
    /// it after SetButtonEventHandler.
    /// </summary>
    public static void SetButtonEventHandlerSign(string sign, GameObject button)
    {
        ButtonScript script = button.GetComponent<ButtonScript>();
        if (script != null)
        {
            script.SetButtonSign(sign);
        }
    }
    #endregion

    #region 对外提示确认框接口
    /// <summary>
    /// 打开确认框，单确认按钮
    /// </summary>
    /// <param name="str"></param>
    public void OpenMessageBox(string str)
    {
        // Box with no callbacks. Clicking just destroys it and resets handler state.
        this.OpenMessageBox(EnumMessageBoxType.singleButton, str, null, null, null);
    }

    /// <summary>
    /// 打开确认框，单确认按钮
    /// </summary>
    /// <param name="str"></param>
    /// <param name="confireHandler"></param>
    public void OpenMessageBox(string str, OnTouchButtonHandler confireHandler)
    {
        this.OpenMessageBox(EnumMessageBoxType.singleButton, str, confireHandler, null, null);
    }

    /// <summary>
    /// 打开确认框，单确认按钮
    /// </summary>
    /// <param name="str"></param>
    /// <param name="confireHandler"></param>
    /// <param name="param1"></param>
    public void OpenMessageBox(string str, OnTouchButtonHandler confireHandler, object param)
    {
        // param reaches both buttons through the private overload, even though only an OK callback
        // is given.
        this.OpenMessageBox(EnumMessageBoxType.singleButton, str, confireHandler, null, param);
    }

    /// <summary>
    /// 打开确认框，双确认按钮
    /// </summary>
    /// <param name="str"></param>
    /// <param name="confireHandler"></param>
    /// <param name="cancleHandler"></param>
    public void OpenMessageBox(string str, OnTouchButtonHandler confireHandler, OnTouchButtonHandler cancleHandler)
    {
        // Registers both callbacks but passes the singleButton layout to MessageBox.SetUI;
        // OpenDoubleMessageBox is the entry that asks for doubleButton.
        this.OpenMessageBox(EnumMessageBoxType.singleButton, str, confireHandler, cancleHandler, null);
    }

    /// <summary>
    /// 打开确认框，双确认按钮
    /// </summary>
    /// <param name="str"></param>
    /// <param name="confireHandler"></param>
    /// <param name="cancleHandler">left out: no cancel callback, as the callers passing null</param>
    public void OpenDoubleMessageBox(string str, OnTouchButtonHandler confireHandler, OnTouchButtonHandler cancleHandler = null)
    {
        // Double-button layout. With the default null cancel handler, the cancel button only
        // closes the box and resets handler state.
        this.OpenMessageBox(EnumMessageBoxType.doubleButton, str, confireHandler, cancleHandler, null);
    }

    /// <summary>
    /// 打开确认框，双确认按钮
    /// </summary>
    /// <param name="str"></param>
    /// <param name="confireHandler"></param>
    /// <param name="cancleHandler"></param>
    /// <param name="param"></param>
    public void OpenDoubleMessageBox(string str, OnTouchButtonHandler confireHandler, OnTouchButtonHandler cancleHandler, object param)
    {
        this.OpenMessageBox(EnumMessageBoxType.doubleButton, str, confireHandler, cancleHandler, param);
    }

    /// <summary>
    /// Each call destroys any box already showing, loads ThePromptUI fresh and points both buttons
    /// at this manager's click handlers, which relay to the caller's callbacks.
    /// </summary>
    private void OpenMessageBox(EnumMessageBoxType type, string str, OnTouchButtonHandler confireHandler, OnTouchButtonHandler cancleHandler, object param)
    {
        // CloseMessageBox sends ui_close_messagebox for the old box before this call sends
        // ui_open_messagebox.
        this.CloseMessageBox();
        messageBoxObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/UI/ThePromptUI");

        // Requires the loaded prefab to carry a MessageBox component.
        MessageBox script = messageBoxObject.GetComponent<MessageBox>();
        script.SetUI(type);
        script.SetText(str);
        // Both buttons get the same param, and the caller's callbacks are never handed to
        // MessageBox directly.
        script.SetOKButtonFun(new OnTouchButtonHandler(this.OnClickOKButton), param);
        script.SetCancelButtonFun(new OnTouchButtonHandler(this.OnClickCancelButton), param);

        // Each handler is added to both the current and the Next delegate. The Next copy is the
        // one that survives when this call happens inside another box's callback.
        if (confireHandler != null)
        {
            handlerOKButton += confireHandler;
            handlerOKButtonNext += confireHandler;
        }
        if (cancleHandler != null)
        {
            handlerCancelButtonFun += cancleHandler;
            handlerCancelButtonFunNext += cancleHandler;
        }

        // 打开消息框，将当前已打开的互斥ui抛出，让自己控制
        Notification notify = new Notification("ui_open_messagebox", this, listMutexUI);
        notify.Send(false);
    }

    /// <summary>
    /// Order matters. Example: box A opened with handler a gives handlerOKButton = a and
    /// handlerOKButtonNext = a. Clicking OK clears Next and runs a. If a opens box B with handler
    /// b, handlerOKButton becomes a+b and Next becomes b. RemoveMessageBoxHandler then sets
    /// handlerOKButton to b, so B's OK runs only b.
    /// </summary>
    private void OnClickOKButton(ButtonScript obj, object args, object param1, object param2)
    {
        // Destroying the box first means a callback that opens a new box finds no old box to
        // close.
        this.CloseMessageBox();
        this.RemoveMessageBoxHandlerNext();      //放前面，表示有层嵌套的时候
        if (handlerOKButton != null)
        {
            handlerOKButton(obj, args, param1, param2);
        }
        // Resets both the OK and cancel state, so a click on either button drops the other
        // button's callbacks as well, unless a nested box registered new ones.
        this.RemoveMessageBoxHandler();
    }

    /// <summary>
    /// Mirrors OnClickOKButton for the cancel button, in the same order.
    /// </summary>
    private void OnClickCancelButton(ButtonScript obj, object args, object param1, object param2)
    {
        this.CloseMessageBox();
        this.RemoveMessageBoxHandlerNext();      //放前面，表示有层嵌套的时候
        if (handlerCancelButtonFun != null)
        {
            handlerCancelButtonFun(obj, args, param1, param2);
        }
        this.RemoveMessageBoxHandler();
    }

    /// <summary>
    /// Does nothing and sends nothing when no box is open. The handler fields are never touched
    /// here.
    /// </summary>
    private void CloseMessageBox()
    {
        if (messageBoxObject == null)
        {
            return;
        }
        GameObject.Destroy(messageBoxObject);
        // Nulling the field lets the next call return early instead of destroying again and
        // resending ui_close_messagebox.
        messageBoxObject = null;

        // 关闭消息框，重新将当前已打开的互斥ui抛出，让界面恢复
        Notification notify = new Notification("ui_close_messagebox", this, listMutexUI);
        notify.Send(false);
    }

    /// <summary>
    /// Runs after a click's callback. If the callback opened a nested box, that box's handlers sit
    /// in the Next fields and become the current ones; otherwise the current field ends up null.
    /// </summary>
    private void RemoveMessageBoxHandler()
    {
        if (handlerOKButton != null)
        {
            if (handlerOKButtonNext != null)
            {
                // Assignment, not +=: the current chain is replaced by the nested box's handlers
                // alone.
                handlerOKButton = handlerOKButtonNext;
            }
            else
            {
                handlerOKButton -= handlerOKButton;
                handlerOKButton = null;
            }
        }

        // Handled apart from the OK side, so a nested box that has only an OK handler still leaves
        // the cancel field cleared.
        if (handlerCancelButtonFun != null)
        {
            if (handlerCancelButtonFunNext != null)
            {
                handlerCancelButtonFun = handlerCancelButtonFunNext;
            }
            else
            {
                handlerCancelButtonFun -= handlerCancelButtonFun;
                handlerCancelButtonFun = null;
            }
        }
    }

    /// <summary>
    /// Clears both Next delegates. It is called before the callback, so the Next fields collect
    /// only registrations made during that callback.
    /// </summary>
    private void RemoveMessageBoxHandlerNext()
    {
        if (handlerOKButtonNext != null)
        {
            handlerOKButtonNext -= handlerOKButtonNext;
            handlerOKButtonNext = null;
        }

        if (handlerCancelButtonFunNext != null)
        {
            handlerCancelButtonFunNext -= handlerCancelButtonFunNext;
            handlerCancelButtonFunNext = null;
        }
    }
    #endregion

    #region 对外提示条接口
    /// <summary>
    /// Keeps one tip: an existing tip is destroyed before a new one is loaded from TheXiaoPromptUI.
    /// A tip already destroyed elsewhere tests as null through Unity's operator and is skipped.
    /// </summary>
    public void OpenMessageTips(string str)
    {
        if (messageTipsObject != null)
        {
            GameObject.DestroyObject(messageTipsObject);
        }

        messageTipsObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/UI/TheXiaoPromptUI");

        // Requires the prefab to carry MessageTips. The field keeps the new instance so the next
        // call can replace it.
        MessageTips script = messageTipsObject.GetComponent<MessageTips>();
        script.SetText(str);
    }

    #region 对外好感度tips
    /// <summary>
    /// Same replace-one pattern as OpenMessageTips, using the XianYuanTiShiUI prefab. Both lists go
    /// to FriendshipTips.SetText unchanged.
    /// </summary>
    public void OpenMessageFriendShipTips(List<FriendshipFlag> activeteFriendship, List<FriendshipFlag> unActivateFriendship)
    {
        if (friendShipobject != null)
        {
            GameObject.DestroyObject(friendShipobject);
        }

        friendShipobject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/UI/XianYuanTiShiUI");

        FriendshipTips script = friendShipobject.GetComponent<FriendshipTips>();
        script.SetText(activeteFriendship, unActivateFriendship);
    }
    #endregion
    #endregion

    #region 对外界面特殊处理接口
    /// <summary>
    /// 打开连接界面
    /// </summary>
    public void OpenConnectingUI()
    {
        // Uses the normal open path, so a second call while the panel is registered queues nothing
        // but still sends ui_open next frame.
        this.OpenUI(EnumUIType.theConnectUI);
    }

    /// <summary>
    /// 关闭连接界面
    /// </summary>
    public void CloseConnectingUI()
    {
        // CloseUI sends nothing if the panel isn't registered.
        this.CloseUI(EnumUIType.theConnectUI);
    }

    /// <summary>
    /// 打开转菊花界面
    /// </summary>
    public void OpenInterfaceWaitUI()
    {
        // Same registry rules as any other panel; only one instance exists while it stays
        // registered.
        this.OpenUI(EnumUIType.theOpenInterfaceWaitUI);
    }

    /// <summary>
    /// 关闭转菊花界面
    /// </summary>
    public void CloseInterfaceWaitUI()
    {
        this.CloseUI(EnumUIType.theOpenInterfaceWaitUI);
    }
    #endregion

    #region 内部变量，用于UI监听控制
    /// <summary>
    /// UIInfo存储一个界面的相关信息，用于缓存打开
    /// </summary>
    private class UIInfoData
    {
        /// <summary>
        /// Captures what is needed to instantiate later: the type becomes the dictionary key, the
        /// path is resolved at queue time, and the parameter array is held by reference and passed
        /// to SetUIWhenOpening.
        /// </summary>
        public UIInfoData(EnumUIType uiType, string path, object[] uiObjParams)
        {
            UIType = uiType;
            Path = path;
            UIObjParams = uiObjParams;
        }

        /// <summary>
        /// Setters are private, so an entry can't change after it is queued.
        /// </summary>
        public EnumUIType UIType { get; private set; }
        public string Path { get; private set; }
        public object[] UIObjParams { get; private set; }
    }
    #endregion

    #region 延时按钮点击控制,防止同一个按钮点击的最小间隔时间内被重复点击
    //记录每次点击时的事件
    public float openUITimeCount;
    //记录上一次点击时的事件
    private float lastopenUITimeCount = 0;

    //在ButtonScript.cs的OnClick()方法中调用的方法
    public bool CheckButtonOnClieck()
    {
        // Nothing in this class writes openUITimeCount; the check only reads it. Only accepted
        // clicks move lastopenUITimeCount. Example: with last at 1.0, a value of 1.2 gives false
        // and last stays 1.0; 1.35 then gives true and last becomes 1.35. Starting from 0, the
        // first click passes once openUITimeCount reaches 0.3.
        if (this.openUITimeCount - this.lastopenUITimeCount >= 0.3f) //小于0.3秒不能响应
        {
            this.lastopenUITimeCount = this.openUITimeCount;
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
}
