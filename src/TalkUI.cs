/*
 * Displays plot dialogue, one entry at a time, as each entry arrives through the
 * "refresh_plotText" notification. An entry is either plain text in a talk cell placed at one of
 * three heights, or an expression bubble anchored above a scene sprite and handled by a
 * TalkUICell, or background text with the mark sprites shown. The Next button shows the entry's
 * text; once that text is null, it hides every display and calls NextPlot on the PlotEffectUnit
 * that sent the notification, which drives the next entry. An optional fast-end mode, set through
 * SetUI, toggles an Over button that registers a stage trigger once.
 */
using UnityEngine;
using System;

public class TalkUI : BaseUI
{
	public UIButton button_NextText;
    public UIButton button_Over;
	public UILabel label_BlackGroundText;
    public UISprite sprite_BG;

	private GameObject objTalkCell;
	private TalkUICell talkCell;
    private GameObject objTalkExpressionCell;
    private TalkUICell talkExpressionCell;
	private PlotData plotData;
    private PlotEffectUnit effectUnit;
    private StageTrigger stageTrigger;

    public UISprite[] mark;
    /// <summary>
    /// One-shot guard for the Over button: set false after the first handled click so the trigger
    /// is registered only once.
    /// </summary>
    private bool fastEnded = true;

    /// <summary>
    /// Set from the first UI parameter; when true, a click on an empty or finished entry toggles
    /// the Over button.
    /// </summary>
    private bool canFastEnd = false;

	/// <summary>
	/// Y positions for the plain talk cell, indexed by plotData.cellPosition cast to int, so three
	/// positions are available.
	/// </summary>
	private float[] TalkCellPositions = { 195.3232f, 387.6979f, 0 };

	/// <summary>
	/// Twelve offsets added to the expression cell's local position, indexed by spriteID - 1; for
	/// example, spriteID 7 uses (82.5, -95, 0).
	/// </summary>
	private Vector3[] ExpressionCellPositionOffsets = {new Vector3(96.5f,55,0),new Vector3(0,55,0),new Vector3(-102.5f,55,0),
		new Vector3(106.5f,55,0),new Vector3(0,55,0),new Vector3(-112.5f,55,0),
		new Vector3(82.5f,-95,0),new Vector3(0,-95,0),new Vector3(-82.5f,-95,0),
		new Vector3(69.5f,-95,0),new Vector3(0,-95,0),new Vector3(-69.5f,-95,0) };

	private GameObject target;
	private Camera worldCamera;
	private Camera guiCamera;
	private Collider controller;

	public GameObject Target
	{
		// Caches the target's collider; the top of its bounds is where the expression cell is
		// anchored.
		set{
			target = value;
			controller = target.transform.collider;
		}
		get{
			return target;
		}
	}

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTalkUI;
    }
	protected override void OnLoad ()
	{
		worldCamera = Camera.main;
		guiCamera = UICamera.currentCamera;

		objTalkCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTalkUICell") as GameObject;
		objTalkExpressionCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/BiaoQingCell") as GameObject;
		// One talk cell and one expression cell are created here, hidden, and reused for every
		// plot entry.
		GameObject g = NGUITools.AddChild(MainPanel.gameObject,objTalkCell);
		talkCell = g.GetComponent<TalkUICell>();
		talkCell.gameObject.SetActive(false);

		g = NGUITools.AddChild (MainPanel.gameObject ,objTalkExpressionCell);
		talkExpressionCell = g.GetComponent<TalkUICell>();
		talkExpressionCell.gameObject.SetActive(false);
		// ExpressionPanel first holds the loaded prefab and is then replaced by an instance of it
		// under MainPanel; TalkUICell later positions and toggles that instance.
		talkExpressionCell.ExpressionPanel = ResourcesManager.Instance.ResourcesLoad ("Prefabs/UI/Control/BiaoQingCell") as GameObject;
		talkExpressionCell.ExpressionPanel = NGUITools.AddChild (MainPanel.gameObject,talkExpressionCell.ExpressionPanel);

		UIManager.SetButtonEventHandler(button_NextText.gameObject , EnumButtonEvent.OnClick , ButtonOnClick_NextText );
        UIManager.SetButtonEventHandler(button_Over.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Over);
		MessageController.Instance.AddNotification("refresh_plotText",RefreshPlot);
        // The background sprite is hidden in battle scenes and shown everywhere else.
        if (Game.Instance.CurrentScene is BattleScene)
        {
            sprite_BG.gameObject.SetActive(false);
        }
        else
        {
            sprite_BG.gameObject.SetActive(true);
        }
		base.OnLoad ();
	}

	protected override void SetUI (params object[] uiParams)
	{
        // When parameters are given, the first is read as the fast-end flag and the second as the
        // stage trigger, and the Over button starts hidden.
        if (uiParams != null && uiParams.Length > 0)
        {
            this.canFastEnd = (bool)uiParams[0];
            button_Over.gameObject.SetActive(false);
            stageTrigger = (StageTrigger)uiParams[1];
        }
		base.SetUI (uiParams);
	}

	protected override void OnLoadData ()
	{
		base.OnLoadData ();
	}

	protected override void OnRelease ()
	{
		// Removes the handler registered in OnLoad so a released UI no longer receives plot
		// updates.
		MessageController.Instance.RemoveNotification("refresh_plotText",RefreshPlot);
		base.OnRelease();
	}

	//change the talkcell
	public void FreshTalkCell()
	{
		// All three displays are hidden first so only the one matching the plot type ends up
		// visible.
		talkCell.gameObject.SetActive (false);
		talkExpressionCell.gameObject.SetActive (false);
        label_BlackGroundText.gameObject.SetActive(false);
		if(plotData.type == PlotType.EnumPlotTypeText)
		{
			talkCell.gameObject.transform.localPosition = new Vector3(-0.0001285383f,TalkCellPositions[(int)plotData.cellPosition],0);
			talkCell.gameObject.SetActive (true);
			talkCell.SetTalkID (plotData.PrototypeID ,plotData.iconPosition);
			talkCell.SetText(plotData.Text,plotData.iconPosition);
			talkCell.type = PlotType.EnumPlotTypeText;
        }
        else if (plotData.type == PlotType.EnumPlotTypeTextExpression)
        {
            BaseSprite sprite = Game.Instance.CurrentScene.GetSpriteByID(plotData.spriteID);
			Target = sprite.gameObject;
			// Projects the top of the target's collider bounds (center.y + extents.y) to screen
			// space with the main camera, then back into the GUI camera's world space. z is zeroed
			// so the cell stays on the UI plane, and the per-sprite offset is added afterwards.
			Vector3 pos = new Vector3 (Target.transform.position.x , controller.bounds.extents.y + controller.bounds.center.y , Target.transform.position.z );
			Vector3 temPos = worldCamera.WorldToScreenPoint (pos);
			temPos.z = 0;
			temPos = guiCamera.ScreenToWorldPoint (temPos);
			temPos.z = 0;
			talkExpressionCell.gameObject.transform.position = temPos;
			talkExpressionCell.gameObject.transform.localPosition += ExpressionCellPositionOffsets[plotData.spriteID -1];

			talkExpressionCell.spriteID = plotData.spriteID;
			talkExpressionCell.gameObject.SetActive (true);
			talkExpressionCell.SetDelayText(plotData.Text);
			talkExpressionCell.SetExpressionName(plotData.expressionName);
            talkExpressionCell.type = PlotType.EnumPlotTypeTextExpression;
        }
        else if (plotData.type == PlotType.EnumPlotTypeBlackGroundText)
        {
            for (int i = 0; i < mark.Length; i++)
            {
                mark[i].gameObject.SetActive(true);
            }
            label_BlackGroundText.gameObject.SetActive(true);
            label_BlackGroundText.text = plotData.Text;
        }

		return;
	}


	private void RefreshPlot(Notification notify)
	{
		plotData = notify.Content as PlotData;
		// A spriteID of -2 is replaced by the ID of the sprite the battle scene returns for -2, so
		// later lookups indexed by spriteID - 1 use a real ID; this branch needs the current scene
		// to be a BattleScene.
		if (plotData.spriteID == -2) 
		{
			BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
			BaseSprite sprite = battleScene.GetSpriteByID (-2);
			plotData.spriteID = sprite.ID;
		}
		FreshTalkCell ();
		// The sender is kept so button clicks and Click can call NextPlot on it.
		effectUnit = notify.Sender as PlotEffectUnit;
	}


	private void ButtonOnClick_NextText(ButtonScript obj , System.Object args , object param1 , object param2)
	{
		string talkText = string.Empty;


		// Before any plot has arrived, a click only toggles the Over button, and only when fast
		// end is allowed.
		if(plotData == null)
		{
			if(canFastEnd)
			{
                button_Over.gameObject.SetActive(!button_Over.gameObject.activeSelf);
			}
			return;
		}
		talkText = plotData.Text;
        // A null Text marks the end of the current entry: each type then hides its displays and
        // calls NextPlot, and with fast end allowed the Over button is also toggled.
        if (talkText == null && canFastEnd)
        {
            button_Over.gameObject.SetActive(!button_Over.gameObject.activeSelf);
        }
		if(plotData.type == PlotType.EnumPlotTypeText)
		{
			if(talkText != null)
			{
				talkCell.SetText (talkText,plotData.iconPosition);
			}
			else
			{
				talkCell.gameObject.SetActive(false);
				talkExpressionCell.gameObject.SetActive (false);
                label_BlackGroundText.gameObject.SetActive(false);
				effectUnit.NextPlot ();
			}
		}
			
		else if(plotData.type == PlotType.EnumPlotTypeTextExpression)
		{
			// Two-step advance: a click while the expression is still playing only stops it. Once
			// both flags are set, a click shows non-empty text or, if the text is null or empty,
			// advances the plot.
			if(talkExpressionCell.isExpressionEnd == false)
			{
				talkExpressionCell.StopExpressionShow();
				return;
			}
			else
			{
				if(talkExpressionCell.isTextEnd == true)
				{
					if(talkText != null&&talkText != string.Empty)
					{
						talkExpressionCell.SetText(talkText,plotData.iconPosition);
					}
					else
					{
						talkCell.gameObject.SetActive(false);
						talkExpressionCell.gameObject.SetActive (false);
                        label_BlackGroundText.gameObject.SetActive(false);
						effectUnit.NextPlot ();
					}
				}
			}
		}

        else if (plotData.type == PlotType.EnumPlotTypeBlackGroundText)
        {
            if (talkText != null)
            {
                label_BlackGroundText.text = talkText;
            }
            else
            {
                talkCell.gameObject.SetActive(false);
                talkExpressionCell.gameObject.SetActive(false);
                label_BlackGroundText.gameObject.SetActive(false);
                effectUnit.NextPlot();
            }
        }

		return;
	}

	/// <summary>
	/// Same hide-and-advance step as the Next button, exposed so TalkUICell can end an expression
	/// entry that has no text.
	/// </summary>
	public void Click()
	{
		talkCell.gameObject.SetActive(false);
		talkExpressionCell.gameObject.SetActive (false);
        label_BlackGroundText.gameObject.SetActive(false);
		effectUnit.NextPlot ();
	}

    private void ButtonOnClick_Over(ButtonScript obj, System.Object args, object param1, object param2)
    {
        // Acts once, and only when the stage trigger's prototype ID is 10135; it registers trigger
        // 101350 on that trigger's scene and asks the trigger manager to update that scene.
        if (fastEnded && stageTrigger.PrototypeID == 10135)
        {
            fastEnded = false;
            stageTrigger.scene.RegisterTrigger("101350");
            TriggerManager.Instance.UpdateTrigger(0, stageTrigger.scene);
        }
    }

	protected override void OnUpdate (float deltaTime)
	{
		if(plotData == null)
			return;

		// The expression cell is re-anchored every frame so it follows the target as the target or
		// the camera moves.
		if(plotData.type == PlotType.EnumPlotTypeTextExpression)
		{
			if(target ==null)
				return;
			Vector3 pos = new Vector3 (target.transform.position.x , controller.bounds.extents.y + controller.bounds.center.y , target.transform.position.z );
			Vector3 temPos = worldCamera.WorldToScreenPoint (pos);
			temPos.z = 0;
			temPos = guiCamera.ScreenToWorldPoint (temPos);
			temPos.z = 0;
			talkExpressionCell.gameObject.transform.position = temPos;
			talkExpressionCell.gameObject.transform.localPosition += ExpressionCellPositionOffsets[plotData.spriteID -1];
		}
	}
}
