/*
 * Defines the effect units a trigger sets up from an XML node in Init and runs in OnExecute, with
 * OnUpdate, OnCancel, Destroy and Finish around that call. Each unit parses its attributes into
 * fields with int.Parse, float.Parse or bool.Parse, which throw on text they cannot read, and
 * OnExecute and OnUpdate read those fields later. Some units do their work at once and call
 * base.OnExecute. Others wait for a MessageController notification or a per-frame state and then
 * call Destroy and Finish themselves. The base class's scene field supplies sprites, scene
 * properties and the battle scene, and the UIManager, AudioManager and CameraManager singletons do
 * the UI, sound and camera work.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Plays or stops one animation, either on the sprite found by spriteID through SetShow and
/// StopShow, or on a named child of that sprite through an AnimationControl component added to the
/// child. Each run picks one configured name at random. When the pick was configured as Once, the
/// completion handler switches the target to a looping Idle and then unsubscribes.
/// </summary>
public class PlayAnimationEffectUnit : EffectUnit
{
    /// <summary>
    /// Stays 0 when the spriteID attribute is absent, and that 0 is still passed to GetSpriteByID.
    /// </summary>
    private int spriteID = 0;
    /// <summary>
    /// Stays null until scene.GetSpriteByID finds the sprite. While it is null, OnUpdate retries
    /// the lookup every frame, and the frame that finds the sprite also starts the animation.
    /// </summary>
    private BaseSprite m_SpecialSprite = null;

    /// <summary>
    /// A null childName means the sprite itself is animated. childObject is set only when both the
    /// sprite and the named child are found.
    /// </summary>
    private string childName;
    private GameObject childObject;

    /// <summary>
    /// The three lists are indexed by the same selectIndex, so speed and end type need at least as
    /// many entries as names. Any end types missing after parsing are filled with Once.
    /// </summary>
    private List<string> animationName = new List<string>();
    private List<float> animationSpeed = new List<float>();
    private List<UnityEngine.WrapMode> mode = new List<UnityEngine.WrapMode>();

    /// <summary>
    /// When true, execution stops the current animation instead of playing one, and no completion
    /// handler is subscribed.
    /// </summary>
    private bool isStopAnimation;
    /// <summary>
    /// Chosen with the int overload of Random.Range, which excludes the upper bound, so three names
    /// give 0, 1 or 2. Both completion handlers read mode at this index.
    /// </summary>
    private int selectIndex = 0;

    public override void Init(XmlNode data)
    {
        base.Init(data);
        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }

        if (data.Attributes["animationName"] != null)
        {
            string name = data.Attributes["animationName"].Value;
            // The number of names sets the range of selectIndex, so every other list must be read
            // against it.
            animationName = Utilities.SplitString(name, ',');
        }

        if (data.Attributes["childName"] != null)
        {
            childName = data.Attributes["childName"].Value;
        }

        if (data.Attributes["animationSpeed"] != null)
        {
            string speed = data.Attributes["animationSpeed"].Value;
            List<string> list = Utilities.SplitString(speed, ',');
            for (int i = 0; i < list.Count; i++)
            {
                // Speeds are divided by 1000 when they are passed on, e.g. 1500 becomes 1.5.
                // Nothing pads this list, so it needs an entry for every name.
                animationSpeed.Add(float.Parse(list[i]));
            }
        }

        if (data.Attributes["animationEndType"] != null)
        {
            string type = data.Attributes["animationEndType"].Value;
            List<string> list = Utilities.SplitString(type, ',');
            for (int i = 0; i < list.Count; i++)
            {
                // 0 loops, 1 plays once, and 2 clamps forever. Any other value adds nothing here.
                int v = int.Parse(list[i]);
                switch (v)
                {
                    case 0://重复执行
                        mode.Add(UnityEngine.WrapMode.Loop);
                        break;
                    case 1:
                        mode.Add(UnityEngine.WrapMode.Once);
                        break;
                    case 2:
                        mode.Add(UnityEngine.WrapMode.ClampForever);
                        break;
                }
            }
        }
        else
        {
            // With no end type attribute one Once entry is added here, and the padding loop below
            // fills in the rest.
            mode.Add(UnityEngine.WrapMode.Once);
        }
        // Pads mode to the number of names, e.g. three names with end type "0" give [Loop, Once,
        // Once].
        while (mode.Count < animationName.Count)
        {
            mode.Add(UnityEngine.WrapMode.Once);
        }


        if (data.Attributes["stopAnimation"] != null)
        {
            // Only the value 1 turns stopping on; any other integer leaves it false.
            isStopAnimation = int.Parse(data.Attributes["stopAnimation"].Value) == 1;
        }

        // First lookup happens at Init. If the sprite is found here, the handler is subscribed now
        // and OnExecute plays the animation; otherwise OnUpdate does both once the sprite appears.
        m_SpecialSprite = scene.GetSpriteByID(spriteID);
        if (m_SpecialSprite != null)
        {
            if (childName != null)
            {
                childObject = m_SpecialSprite.gameObject.transform.FindChild(childName).gameObject;
                // A fresh AnimationControl is added to the child, and OnExecute later fetches it
                // with GetComponent instead of adding another.
                AnimationControl control = childObject.AddComponent<AnimationControl>();
                if (!isStopAnimation)
                {
                    control.AnimationOnceComplete += HandleAnimationOnceComplete;
                }
            }
            else
            {
                if (!isStopAnimation)
                {
                    // Without a child, completion arrives through the sprite's SpriteNotify event,
                    // where HandleSpriteNotify filters it.
                    m_SpecialSprite.SpriteNotify += HandleSpriteNotify;
                }
            }
        }
    }

    /// <summary>
    /// 添加待机动画
    /// </summary>
    private void HandleAnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        // Only acts when a child was found. Only Once animations fall back to Idle; Loop and
        // ClampForever picks are left as they are, though the handler still unsubscribes so it
        // reacts to one completion.
        if (childObject != null)
        {
            // GetComponent fetches the existing component, so the Idle play and the unsubscribe
            // act on the one that raised this event.
            AnimationControl control = childObject.GetComponent<AnimationControl>();

            // Reads mode at the current selectIndex, so the fallback follows whichever name the
            // latest OnExecute or OnUpdate picked.
            if (mode[selectIndex] == UnityEngine.WrapMode.Once)
            {
                // Idle is requested only when CanPlay reports it for this child.
                if (control.CanPlay("Idle"))
                {
                    control.PlayAnimation("Idle", 0.05f, -1.0f, UnityEngine.WrapMode.Loop, false);
                }
            }

            control.AnimationOnceComplete -= HandleAnimationOnceComplete;
        }
    }

    /// <summary>
    /// Ignores every notify type except AnimationComplate. On the first completion it unsubscribes
    /// before anything else, so later completions on this sprite do not reach it.
    /// </summary>
    private void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        if (type == EnumSpriteNotifyType.AnimationComplate)
        {
            m_SpecialSprite.SpriteNotify -= HandleSpriteNotify;
            if (mode[selectIndex] == UnityEngine.WrapMode.Once)
            {
                m_SpecialSprite.SetShow("Idle", -1, UnityEngine.WrapMode.Loop, false);
            }
        }
    }

    /// <summary>
    /// While the sprite is missing, each frame retries the lookup instead of running the base
    /// update. The frame that finds the sprite picks an index, subscribes and plays, or stops, the
    /// same way OnExecute would.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (m_SpecialSprite == null)
        {
            m_SpecialSprite = scene.GetSpriteByID(spriteID);
            if (m_SpecialSprite != null)
            {
                selectIndex = UnityEngine.Random.Range(0, animationName.Count);
                if (childName != null)
                {
                    childObject = m_SpecialSprite.gameObject.transform.FindChild(childName).gameObject;
                    AnimationControl control = childObject.AddComponent<AnimationControl>();

                    if (!isStopAnimation)
                    {
                        control.AnimationOnceComplete += HandleAnimationOnceComplete;
                        // Subscribes before playing, so a completion raised during PlayAnimation
                        // still reaches the handler.
                        control.PlayAnimation(animationName[selectIndex], 0.05f, animationSpeed[selectIndex] / 1000.0f, mode[selectIndex], false/**isNormalize*/);
                    }
                    else
                    {
                        control.StopAnimation();
                    }
                }
                else
                {
                    if (!isStopAnimation)
                    {
                        // Subscribes before SetShow for the same reason as the child path.
                        m_SpecialSprite.SpriteNotify += HandleSpriteNotify;
                        m_SpecialSprite.SetShow(animationName[selectIndex], animationSpeed[selectIndex] / 1000.0f, mode[selectIndex], false/**isNormalize*/);
                    }
                    else
                    {
                        m_SpecialSprite.StopShow();
                    }
                }
            }
        }
        else
        {
            // The base update runs only after the sprite is known.
            base.OnUpdate(ElapsedSeconds);
        }
    }


    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // When the sprite has not been found yet, execution does nothing beyond base.OnExecute.
        // Otherwise a new random index is picked on every execution.
        if (m_SpecialSprite != null)
        {
            selectIndex = UnityEngine.Random.Range(0, animationName.Count);
            // Chooses the child path by whether childObject was set, which happens only when the
            // sprite was found with a childName.
            if (childObject != null)
            {
                if (!isStopAnimation)
                {
                    // Reuses the AnimationControl that was added when the sprite was first found.
                    AnimationControl control = childObject.GetComponent<AnimationControl>();
                    control.PlayAnimation(animationName[selectIndex], 0.05f, animationSpeed[selectIndex] / 1000.0f, mode[selectIndex], false/**isNormalize*/);
                }
                else
                {
                    childObject.GetComponent<AnimationControl>().StopAnimation();
                }
            }
            else
            {
                if (!isStopAnimation)
                {
                    m_SpecialSprite.SetShow(animationName[selectIndex], animationSpeed[selectIndex] / 1000.0f, mode[selectIndex], false/**isNormalize*/);
                }
                else
                {
                    m_SpecialSprite.StopShow();
                }
            }
        }

        base.OnExecute();
    }
}

/// <summary>
/// Sends one configured audio action to AudioManager when executed. It can play, stop or pause a
/// single clip by audioID, set the background volume over changeTime, or play, stop or pause
/// everything. A targetType outside these cases does nothing besides base.OnExecute.
/// </summary>
public class PlayAudioEffectUnit : EffectUnit
{
    /// <summary>
    /// Stays -1 when the audioID attribute is absent, and the single-clip actions still pass it on.
    /// </summary>
    private int audioID = -1;
    private playAudioType targetType;
    private float volume;
    private float changeTime;
    public override void Init(XmlNode data)
    {
        if (data.Attributes["targetType"] != null)
        {
            // The integer is cast to playAudioType without a range check. When the attribute is
            // absent the field keeps the enum's zero value.
            int value = int.Parse(data.Attributes["targetType"].Value);
            this.targetType = (playAudioType)value;
        }
        if (data.Attributes["audioID"] != null)
        {
            this.audioID = int.Parse(data.Attributes["audioID"].Value);
        }
        if (data.Attributes["volume"] != null)
        {
            this.volume = float.Parse(data.Attributes["volume"].Value);
        }
        if (data.Attributes["changeTime"] != null)
        {
            this.changeTime = float.Parse(data.Attributes["changeTime"].Value);
        }

        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        switch (targetType)
        {
            case playAudioType.play:
                AudioManager.Instance.PlayGameAudio(audioID);
                break;
            case playAudioType.stop:
                AudioManager.Instance.StopGameAudio(audioID);
                break;
            case playAudioType.pause:
                AudioManager.Instance.PauseGameAudio(audioID);
                break;
            case playAudioType.setVolume:
                // volume and changeTime stay 0 when their attributes are absent.
                AudioManager.Instance.SetBackgroundAudioVolume(volume, changeTime);
                break;
            case playAudioType.playAll:
                AudioManager.Instance.PlayAll();
                break;
            case playAudioType.stopAll:
                AudioManager.Instance.StopAll();
                break;
            case playAudioType.pauseAll:
                AudioManager.Instance.PauseAll();
                break;
        }
        // Runs after every case, including values that match none of them.
        base.OnExecute();
    }
}

/// <summary>
/// Holds one plot step for the talk UI: its type, dialog and icon positions, speaker sprite,
/// expression and lines of text. The Text property hands out the lines one at a time.
/// </summary>
public class PlotData
{
    public PlotType type;
    //对话框位置
    public TalkCellPosition cellPosition;
    public TalkIconPosition iconPosition;
    //精灵ID
    public int spriteID;
    //说话内容
    public List<string> plotTextList = new List<string>();
    //精灵表情
    public string expressionName;

    /// <summary>
    /// Only moves forward; nothing in this class resets it.
    /// </summary>
    private int textIndex = 0;
    /// <summary>
    /// 配表的ID
    /// </summary>
    public int PrototypeID
    {
        get;
        set;
    }

    /// <summary>
    /// Each read returns the next line and advances, so reading twice skips a line. With two lines,
    /// the third read returns null.
    /// </summary>
    public string Text
    {
        get
        {
            if (textIndex < plotTextList.Count)
            {
                string result = plotTextList[textIndex];
                textIndex++;
                return result;
            }
            return null;
        }
    }
}

/// <summary>
/// Runs one step of a plot sequence chosen by plotType. Start sets the scene's stop-time property
/// to true, opens the talk UI and hides the battle UI. The text types send their PlotData to the
/// talk UI through a refresh_plotText notification. End sets the property back to false, closes the
/// talk UI and shows the battle UI again.
/// </summary>
public class PlotEffectUnit : EffectUnit
{
    private PlotData plotData;
    private PlotType m_PlotType;
    /// <summary>
    /// Passed to the talk UI when the Start step opens it.
    /// </summary>
    private bool canFastEnd;

    public override void Init(XmlNode data)
    {
        if (data.Attributes["plotType"] != null)
        {
            int type = int.Parse(data.Attributes["plotType"].Value);
            // Cast without a check. Only the Text, TextExpression and BlackGroundText types build
            // a PlotData, so Start and End leave plotData null.
            m_PlotType = (PlotType)type;
        }

        if (data.Attributes["canFastEnd"] != null)
        {
            canFastEnd = int.Parse(data.Attributes["canFastEnd"].Value) == 1;
        }

        if (m_PlotType == PlotType.EnumPlotTypeText)
        {
            plotData = new PlotData();
            plotData.type = PlotType.EnumPlotTypeText;
            if (data.Attributes["text"] != null)
            {
                string[] texts = null;

                string text = data.Attributes["text"].Value;
                // A semicolon splits the text into one line per part, and empty parts are kept,
                // e.g. "a;;b" gives three lines with an empty middle one. Without a semicolon, an
                // empty text adds no line.
                if (text.Contains(";"))
                {
                    texts = text.Split(';');
                    for (int i = 0; i < texts.Length; i++)
                    {
                        var str = texts[i];
                        if (str.Contains("#playerName"))
                        {
                            // The placeholder is replaced with the player name read at Init time,
                            // so the stored text keeps that name even if it changes later.
                            string value = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                            str = str.Replace("#playerName", value);
                        }
                        plotData.plotTextList.Add(str);
                    }
                }
                else
                {
                    if (!text.Equals(string.Empty))
                    {
                        if (text.Contains("#playerName"))
                        {
                            string value = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                            text = text.Replace("#playerName", value);
                        }

                        plotData.plotTextList.Add(text);
                    }
                }
            }

            // prototypeID and both positions are read only for the plain Text type.
            if (data.Attributes["prototypeID"] != null)
            {
                int type2 = int.Parse(data.Attributes["prototypeID"].Value);
                plotData.PrototypeID = type2;
            }

            if (data.Attributes["talkCellPosition"] != null)
            {
                int talkCell = int.Parse(data.Attributes["talkCellPosition"].Value);
                plotData.cellPosition = (TalkCellPosition)talkCell;
            }

            if (data.Attributes["talkIconPosition"] != null)
            {
                int talkIcon = int.Parse(data.Attributes["talkIconPosition"].Value);
                plotData.iconPosition = (TalkIconPosition)talkIcon;
            }
        }
        else if (m_PlotType == PlotType.EnumPlotTypeTextExpression)
        {
            plotData = new PlotData();
            plotData.type = PlotType.EnumPlotTypeTextExpression;
            if (data.Attributes["spriteID"] != null)
            {
                plotData.spriteID = int.Parse(data.Attributes["spriteID"].Value);
            }
            if (data.Attributes["expressionName"] != null)
            {
                plotData.expressionName = data.Attributes["expressionName"].Value;
            }


            // Same splitting and name substitution as the Text branch.
            if (data.Attributes["text"] != null)
            {
                string[] texts = null;

                string text = data.Attributes["text"].Value;
                if (text.Contains(";"))
                {
                    texts = text.Split(';');
                    for (int i = 0; i < texts.Length; i++)
                    {
                        var str = texts[i];
                        if (str.Contains("#playerName"))
                        {
                            string value = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                            str = str.Replace("#playerName", value);
                        }
                        plotData.plotTextList.Add(str);
                    }
                }
                else
                {
                    if (!text.Equals(string.Empty))
                    {
                        if (text.Contains("#playerName"))
                        {
                            string value = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                            text = text.Replace("#playerName", value);
                        }

                        plotData.plotTextList.Add(text);
                    }
                }
            }
        }
        else if (m_PlotType == PlotType.EnumPlotTypeBlackGroundText)
        {
            plotData = new PlotData();
            plotData.type = PlotType.EnumPlotTypeBlackGroundText;

            if (data.Attributes["text"] != null)
            {
                string[] texts = null;

                string text = data.Attributes["text"].Value;
                if (text.Contains(";"))
                {
                    texts = text.Split(';');
                    for (int i = 0; i < texts.Length; i++)
                    {
                        var str = texts[i];
                        if (str.Contains("#playerName"))
                        {
                            string value = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                            str = str.Replace("#playerName", value);
                        }
                        plotData.plotTextList.Add(str);
                    }
                }
                else
                {
                    if (!text.Equals(string.Empty))
                    {
                        if (text.Contains("#playerName"))
                        {
                            string value = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                            text = text.Replace("#playerName", value);
                        }
                        plotData.plotTextList.Add(text);
                    }
                }
            }
        }
        // base.Init runs after the type-specific parsing.
        base.Init(data);
    }

    /// <summary>
    /// Empty and never calls base.OnUpdate. Steps advance only through OnExecute and NextPlot.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {

    }


    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        if (m_PlotType == PlotType.EnumPlotTypeStart)
        {
            PropertyItem m_PVEStopLogicProperty = scene.GetProperty((int)EnumSceneProperty.EnumScenePropertyStopTime);
            // The End step sets this same property back to false.
            m_PVEStopLogicProperty.Content = true;

            UIManager.Instance.OpenUI(EnumUIType.theTalkUI,canFastEnd,this.fatherTrigger);
            BaseUI battleUI = null;
            // Trusteeship scenes use their own battle UI type, so the UI to hide depends on the
            // scene class.
            if (scene is TrusteeshipBattleScene)
            {
                battleUI = UIManager.Instance.GetUI<BattleTrusteeshipUI>(EnumUIType.theBattleTrusteeshipUI);
            }
            else
            {
                battleUI = UIManager.Instance.GetUI<BattleUI>(EnumUIType.theBattleUI);
            }

            if (battleUI != null)
            {
                battleUI.gameObject.SetActive(false);
            }
            // The Start step ends itself right after setting up the UI.
            NextPlot();
        }
        else if (m_PlotType == PlotType.EnumPlotTypeText)
        {
            //通知剧情对话界面
            Notification notification = new Notification("refresh_plotText", this, plotData);
            // Text steps call base.OnExecute but never Finish here. NextPlot is public and ends
            // them.
            notification.Send();
        }
        else if (m_PlotType == PlotType.EnumPlotTypeTextExpression)
        {
            Notification notification = new Notification("refresh_plotText", this, plotData);
            notification.Send();
        }
        //结束
        else if (m_PlotType == PlotType.EnumPlotTypeEnd)
        {
            PropertyItem m_PVEStopLogicProperty = scene.GetProperty((int)EnumSceneProperty.EnumScenePropertyStopTime);
            m_PVEStopLogicProperty.Content = false;

            // End destroys and finishes before it restores the UI, and returns so base.OnExecute
            // is never reached on this path.
            Destroy();
            Finish();

            UIManager.Instance.CloseUI(EnumUIType.theTalkUI);

            if (scene is TrusteeshipBattleScene)
            {
                BattleTrusteeshipUI battleUI = UIManager.Instance.GetUI<BattleTrusteeshipUI>(EnumUIType.theBattleTrusteeshipUI);
                if (battleUI != null)
                {
                    battleUI.gameObject.SetActive(true);
                }
            }
            else
            {
                BattleUI battleUI = UIManager.Instance.GetUI<BattleUI>(EnumUIType.theBattleUI);
                if (battleUI != null)
                {
                    battleUI.gameObject.SetActive(true);
                    // Only the regular battle UI gets ShowSpriteName when shown again.
                    battleUI.ShowSpriteName();
                }
            }
            return;
        }
        else if (m_PlotType == PlotType.EnumPlotTypeBlackGroundText)
        {
            Notification notification = new Notification("refresh_plotText", this, plotData);
            notification.Send();
        }
        base.OnExecute();
    }

    //继续剧情
    public void NextPlot()
    {
        // Used by the Start step, and public so code holding the unit can end a text step.
        Destroy();
        Finish();
    }
}

/// <summary>
/// Ends a QTE view. It moves each sprite in the battle scene's QTE list back to the Sprite layer
/// and tag, disables the QTE camera and sets the field of view to 60.
/// </summary>
public class QTEEffectUnit : EffectUnit
{

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // The as cast gives null for a scene that is not a BattleScene, and the loop below then
        // dereferences it, so this unit needs a battle scene.
        BattleScene battleScene = scene as BattleScene;


        for (int i = 0; i < battleScene.QTESpriteList.Count; i++)
        {
            Utilities.SetModelsInLayer(battleScene.QTESpriteList[i].gameObject, LayerMask.NameToLayer("Sprite"));
            battleScene.QTESpriteList[i].gameObject.tag = "Sprite";
        }

        UnityEngine.Camera qteCamera = CameraManager.Instance.GetCamera(CameraType.QTECamera);
        qteCamera.enabled = false;
        //恢复MainCamera镜头
        CameraManager.Instance.SetCameraFieldOfView(60);
        base.OnExecute();
    }
}

/// <summary>
/// Scales the battle scene's QTE scene object toward a target scale at a constant rate per second.
/// It snaps to the target when it is within 0.05 or when a step fails to bring it closer.
/// </summary>
public class QTESceneScaleEffectUnit : EffectUnit
{
    Vector3 scale;
    float speed;

    public override void Init(XmlNode data)
    {
        if (data.Attributes["scale"] != null)
        {
            // Needs three comma-separated numbers x,y,z; fewer parts throw on indexing.
            string[] vec = data.Attributes["scale"].Value.Split(',');

            scale.x =float.Parse(vec[0]);
            scale.y =float.Parse(vec[1]);
            scale.z = float.Parse(vec[2]);

        }

        if (data.Attributes["speed"] != null)
        {
            speed = float.Parse(data.Attributes["speed"].Value);
        }
        base.Init(data);
    }

    GameObject qteScene;
    /// <summary>
    /// Unit direction from the starting scale to the target, set in OnExecute.
    /// </summary>
    Vector3 forward;
    /// <summary>
    /// Distance from the previous frame, used to notice that the scale has passed the target.
    /// </summary>
    float lastDis;

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Moves speed units of length per second along forward. From (1,1,1) to (2,2,2) at speed
        // 1, the distance is about 1.73, so the scale arrives after about 1.73 seconds.
        qteScene.transform.localScale += forward * speed * ElapsedSeconds;

        float dis = Vector3.Distance(qteScene.transform.localScale, scale);
        if (dis < 0.05f)
        {
            qteScene.transform.localScale = scale;
        }

        // A distance that did not shrink means the step overshot, so the scale is set to the
        // target.
        if (dis >= lastDis)
        {
            qteScene.transform.localScale = scale;
        }

        lastDis = dis;

        base.OnUpdate(ElapsedSeconds);
    }


    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // Needs a BattleScene with a sceneRender; OnUpdate dereferences qteScene, so this has to
        // run first.
        BattleScene battleScene = scene as BattleScene;
        qteScene = battleScene.sceneRender.qteSceneObject;

        forward = scale - qteScene.transform.localScale;
        // If the start already equals the target, Normalize leaves a zero vector and OnUpdate does
        // not move the scale.
        forward.Normalize();

        lastDis = Vector3.Distance(qteScene.transform.localScale, scale);

        base.OnExecute();
    }
}

/// <summary>
/// Waits for the gamescene_changecomplete notification and then ends. The subscription is made in
/// the constructor, so the unit listens from creation rather than from execution, and the handler
/// unsubscribes before Destroy and Finish.
/// </summary>
public class SceneChangeCompleteEffectUnit : EffectUnit
{
    public SceneChangeCompleteEffectUnit()
    {
        MessageController.Instance.AddNotification("gamescene_changecomplete", new ControllerHandler(ChangeSceneComplate));
    }

    /// <summary>
    /// 功能引导结束调用
    /// </summary>
    private void FinishEffect()
    {
        // Unsubscribes before ending, passing a new delegate for the same method as the one added
        // in the constructor.
        MessageController.Instance.RemoveNotification("gamescene_changecomplete", new ControllerHandler(ChangeSceneComplate));
        Destroy();
        Finish();
    }

    /// <summary>
    /// 切换场景完成时调用
    /// </summary>
    /// <param name="notify"></param>
    protected void ChangeSceneComplate(Notification notify)
    {
        FinishEffect();
    }
}

/// <summary>
/// Opens the login UI and closes the others when executed. OnUpdate is empty and never calls base.
/// </summary>
public class ShowLoginUIEffectUnit : EffectUnit
{
    public ShowLoginUIEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {

    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // Opens the UI before base.OnExecute runs.
        UIManager.Instance.OpenUICloseOthers(EnumUIType.theLoginUI);
        base.OnExecute();
    }
}

/// <summary>
/// On execution it finds the object named Fp01, places the main camera at a fixed position and
/// rotation with a far clip plane of 60, starts a rotation around Fp01 and fades the camera with
/// iTween. After that, every frame turns the main camera to look at Fp01.
/// </summary>
public class SpecialCameraEffectUnit : EffectUnit
{
    private GameObject AnimationCamera_01;
    private GameObject AnimationCamera_02;
    private GameObject Fp01;
    private bool isBegin;

    public SpecialCameraEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Fp01 is assigned in OnExecute, so this update needs the unit to have executed first.
        // GameObject.Find returns null when no active object has that name.
        CameraManager.Instance.mainCamera.transform.LookAt(Fp01.transform);
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // Looks the object up by name on every execution, and OnUpdate keeps using it.
        Fp01 = GameObject.Find("Fp01");
        CameraManager.Instance.SetToPosition(new Vector3(-19.70f, 11.40f, 18.85f));
        CameraManager.Instance.RotateTo(new Vector3(25.78296f, 71.16f, 359.9774f));
        CameraManager.Instance.mainCamera.farClipPlane = 60;
        CameraManager.Instance.RotateAroundTarget(CameraMoveEffectRotateType.EnumRotateY, Fp01, -10f, 45f, 0, true, null);
        // iTween fades the camera to an amount of 0 over 1 second.
        iTween.CameraFadeTo(0f, 1);
        base.OnExecute();
    }
}

/// <summary>
/// Instantiates a story prefab on execution and polls its Story component each frame. Once
/// story.nextPlot is set, the unit finishes a single time. Once story.isFinish is set, the instance
/// and the unit are destroyed. Cancelling destroys the instance if it exists.
/// </summary>
public class StoryEffectUnit : EffectUnit {

    private Story story;
    private GameObject storyObj;
    /// <summary>
    /// Makes Finish run once, even though story.nextPlot stays true across frames.
    /// </summary>
    private bool isNextPlot = true;

	public StoryEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // story is null until OnExecute, so the update depends on execution having happened first.
        if (story.isFinish)
        {
            // The object is deactivated first because Object.Destroy takes effect only at the end
            // of the frame.
            storyObj.SetActive(false);
            UnityEngine.Object.Destroy(storyObj);
            Destroy();
        }

        if (story.nextPlot && isNextPlot)
        {
            isNextPlot = false;
            Finish();
        }
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        if (storyObj != null)
        {
            storyObj.SetActive(false);
            UnityEngine.Object.Destroy(storyObj);
        }
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // Loads the prefab asset; the next line replaces storyObj with an instantiated copy, so
        // only that copy is destroyed later.
        storyObj = ResourcesManager.Instance.ResourcesLoad("Prefabs/SceneObj/StoryPerfab") as GameObject;
        storyObj = GameObject.Instantiate(storyObj) as GameObject;
        story = storyObj.GetComponent<Story>();
        base.OnExecute();
    }
}

/// <summary>
/// Changes to the PVE module's current small battle level when executed. The scene change is
/// requested before base.OnExecute runs.
/// </summary>
public class ToBattleSceneEffectUnit : EffectUnit
{

    public ToBattleSceneEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {

        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        PVEModule module = ModuleManager.Instance.GetModule<PVEModule>();
        Game.Instance.ChangeScene(module.currBattleSmallLevel);

        base.OnExecute();
    }
}

/// <summary>
/// Waits for a UI condition picked by eventType: a given UI opening, closing or opening as mutex,
/// or a given button response. It finishes when a matching notification arrives. A match counts
/// only once isStart is true or the newbie guide module reports CompleteScene. The listener added
/// in OnExecute for eventType is removed again in Destroy, which FinishEffect calls before Finish.
/// </summary>
public class UIConditionEffectUnit : EffectUnit
{
    /// <summary>
    /// Cast to EffectCondition to choose the listener. eventValue is then compared as an
    /// EnumUIType, or as a ButtonEffecRespond for the button case.
    /// </summary>
    private int eventType;
    private int eventValue;
    private int sceneId;
    private bool isStart;
    private bool isNext;
    private NewbieGuideModule guideModule;

    public UIConditionEffectUnit()
    {
        // The module is fetched, and the scene-change listener added, at construction, before Init
        // has set sceneId.
        guideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        MessageController.Instance.AddNotification("gamescene_changecomplete", new ControllerHandler(ChangeSceneComplate));
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["eventType"] != null)
        {
            eventType = int.Parse(data.Attributes["eventType"].Value);
        }
        if (data.Attributes["eventValue"] != null)
        {
            eventValue = int.Parse(data.Attributes["eventValue"].Value);
        }
        if (data.Attributes["sceneId"] != null)
        {
            sceneId = int.Parse(data.Attributes["sceneId"].Value);
        }
        if (data.Attributes["next"] != null)
        {
            // bool.Parse accepts only true or false in any letter case; a value such as 1 throws.
            isNext = bool.Parse(data.Attributes["next"].Value);
        }
        // A sceneId of 0, which is also the value when the attribute is absent, opens the gate at
        // once instead of waiting for a scene change.
        if (sceneId == 0)
        {
            isStart = true;
        }
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {

    }

    protected override void OnExecute()
    {
        switch ((EffectCondition)eventType)
        {
            case EffectCondition.EffectCondition_OpenUI:
                MessageController.Instance.AddNotification("ui_open", OpenUI);
                break;
            case EffectCondition.EffectCondition_CloseUI:
                MessageController.Instance.AddNotification("ui_close", CloseUI);
                break;
            case EffectCondition.EffectCondition_OpenMutexUI:
                MessageController.Instance.AddNotification("ui_open_mutex", OpenMutexUI);
                break;
            case EffectCondition.EffectCondition_Button:
                MessageController.Instance.AddNotification("ui_Open_Result", Button_RespondResult);
                break;
            default:
                break;
        }

        // For OpenUI, an object for the target UI that already exists at execution meets the
        // condition at once, without the isStart or CompleteScene check.
        if (eventType == (int)EffectCondition.EffectCondition_OpenUI)
        {
            var ui = UIManager.Instance.GetUIObject((EnumUIType)eventValue);
            if (ui != null)
            {
                FinishEffect();
            }
        }
        //如果是功能引导的后一步，给个提示
        if (isNext)
        {
            // Runs whether or not the condition was met above.
            NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            module.SendSaveNextNewbieGuideMsg();
        }
    }

    private void OpenUI(Notification notify)
    {
        if (isStart || guideModule.CompleteScene)
        {
            // Content has to be a List<EnumUIType>; other content is ignored. Any entry equal to
            // eventValue finishes the unit, e.g. a list of two UIs whose second is the target.
            if (notify != null && notify.Content != null && notify.Content is List<EnumUIType>)
            {
                List<EnumUIType> list = (List<EnumUIType>)notify.Content;
                for (int i = 0; i < list.Count; i++)
                {
                    if (eventType == (int)EffectCondition.EffectCondition_OpenUI && list[i] == (EnumUIType)eventValue)
                    {
                        FinishEffect();
                        return;
                    }
                }
            }
        }
    }

    private void OpenMutexUI(Notification notify)
    {
        if (isStart || guideModule.CompleteScene)
        {
            // Same matching as OpenUI, for the mutex open notification.
            if (notify != null && notify.Content != null && notify.Content is List<EnumUIType>)
            {
                List<EnumUIType> list = (List<EnumUIType>)notify.Content;
                for (int i = 0; i < list.Count; i++)
                {
                    if (eventType == (int)EffectCondition.EffectCondition_OpenMutexUI && list[i] == (EnumUIType)eventValue)
                    {
                        FinishEffect();
                        return;
                    }
                }
            }
        }
    }

    private void CloseUI(Notification notify)
    {
        if (isStart || guideModule.CompleteScene)
        {
            // Same matching as OpenUI, for the close notification.
            if (notify != null && notify.Content != null && notify.Content is List<EnumUIType>)
            {
                List<EnumUIType> list = (List<EnumUIType>)notify.Content;
                for (int i = 0; i < list.Count; i++)
                {
                    if (eventType == (int)EffectCondition.EffectCondition_CloseUI && list[i] == (EnumUIType)eventValue)
                    {
                        FinishEffect();
                        return;
                    }
                }
            }
        }
    }

    private void Button_RespondResult(Notification notify)
    {
        if (isStart || guideModule.CompleteScene)
        {
            // Button responses carry a single ButtonEffecRespond value, not a list, which is
            // compared directly with eventValue.
            if (notify != null && notify.Content != null && notify.Content is ButtonEffecRespond)
            {
                ButtonEffecRespond respond = (ButtonEffecRespond)notify.Content;
                if (respond == (ButtonEffecRespond)eventValue)
                {
                    FinishEffect();
                    return;
                }
            }
        }
    }

    public override void Destroy()
    {
        // Removes the same listener that OnExecute added for this eventType, so add and remove
        // stay paired.
        switch ((EffectCondition)eventType)
        {
            case EffectCondition.EffectCondition_OpenUI:
                MessageController.Instance.RemoveNotification("ui_open", OpenUI);
                break;
            case EffectCondition.EffectCondition_CloseUI:
                MessageController.Instance.RemoveNotification("ui_close", CloseUI);
                break;
            case EffectCondition.EffectCondition_OpenMutexUI:
                MessageController.Instance.RemoveNotification("ui_open_mutex", OpenMutexUI);
                break;
            case EffectCondition.EffectCondition_Button:
                MessageController.Instance.RemoveNotification("ui_Open_Result", Button_RespondResult);
                break;
            default:
                break;
        }
        base.Destroy();
    }

    protected void ChangeSceneComplate(Notification notify)
    {
        // Opens the gate only when the finished scene change has this unit's sceneId. Nothing here
        // closes it again.
        if (Game.Instance.ChangeSceneId == sceneId)
        {
            isStart = true;
        }
    }


    /// <summary>
    /// 功能引导结束调用
    /// </summary>
    private void FinishEffect()
    {
        // Destroy runs before Finish, so the UI listener is gone before the unit reports
        // completion.
        Destroy();
        Finish();
    }
}
