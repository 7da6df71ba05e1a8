/*
 * Serves as the reusable dialogue cell for TalkUI in two roles. As a plain talk cell, SetTalkID
 * and SetText switch on the icon, name and text of one slot, chosen by TalkIconPosition. As an
 * expression cell, TalkUI sets spriteID and calls SetDelayText, then SetExpressionName anchors the
 * linked expressionCell above that scene sprite and schedules BeginTextShow. BeginTextShow shows
 * the sprite's expression image and scales the bubble in, and TextShowFinished then writes the
 * text. The isExpressionEnd and isTextEnd flags record that progress for TalkUI's Next button, and
 * the per-sprite tables are all indexed by spriteID - 1.
 */
using UnityEngine;

public class TalkUICell : MonoBehaviour 
{
	/// <summary>
	/// Slot arrays indexed by TalkIconPosition cast to int; SetTalkID turns off slots 0 and 1
	/// before switching on the chosen one.
	/// </summary>
	public UILabel[] label_Name ;
	public UILabel[] label_Talk;
	public UISprite[] sprite_Icon;
	public UISprite[] sprite_IconBackGround ;
	public UISprite[] sprite_nameBackGround;

	public GameObject ExpressionPanel;
	public TalkUICell expressionCell;

	public int spriteID;
	/// <summary>
	/// These per-sprite tables each hold twelve entries indexed by spriteID - 1, so spriteID must
	/// be between 1 and 12 wherever they are read.
	/// </summary>
	private string[] talkExpressionNames = new string[]{"Szuo1","zhong2","Syou1","Szuo1","zhong2","Syou1",
		"Azuo","zhong1","Syou","Azuo","zhong1","Syou"};
	private Vector3[] ExpressionCellPositionOffsets = new Vector3[]{new Vector3(35,35,0),new Vector3(35,35,0),new Vector3(-35,35,0),
		new Vector3(35,35,0),new Vector3(35,35,0),new Vector3(-35,35,0),
		new Vector3(35,35,0),new Vector3(35,35,0),new Vector3(-35,35,0),
		new Vector3(35,35,0),new Vector3(35,35,0),new Vector3(-35,35,0) };
	/// <summary>
	/// Label offsets for slot 0: index 0 for spriteID 1 to 6, index 1 for higher IDs.
	/// </summary>
	private Vector3[] ExpressionCellLabelOffsets = new Vector3[]{new Vector3(0,5.7f,0),new Vector3(0,-5.7f,0)};
	private UIWidget.Pivot[] expressionPivot = new UIWidget.Pivot[]{UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomRight,
		UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomRight,
		UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomRight,
		UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomLeft,UIWidget.Pivot.BottomRight};
	private UIWidget.Pivot[] talkExpressionPivot = new UIWidget.Pivot[]{UIWidget.Pivot.BottomLeft,UIWidget.Pivot.Bottom,UIWidget.Pivot.BottomRight,
		UIWidget.Pivot.BottomLeft,UIWidget.Pivot.Bottom,UIWidget.Pivot.BottomRight,
		UIWidget.Pivot.TopLeft,UIWidget.Pivot.Top,UIWidget.Pivot.TopRight,
		UIWidget.Pivot.TopLeft,UIWidget.Pivot.Top,UIWidget.Pivot.TopRight};
	private float[] ExpressionCellScaleOffsets = new float[]{-1,-1,1,-1,-1,1,-1,-1,1,-1,-1,1};
	private string delayText;

	public PlotType type;
	private BaseCameraEffect cameraMove;
	private Vector3[] CameraRotateAngles = new Vector3[]{
		new Vector3(30,359,0),new Vector3(30,0,0),new Vector3(30,1,0),
		new Vector3(31,358,0),new Vector3(31,0,0),new Vector3(29,2,0),
		new Vector3(28,358,0),new Vector3(28,0,0),new Vector3(28,2,0),
		new Vector3(26,358,0),new Vector3(26,0,0),new Vector3(26,2,0)};

	/// <summary>
	/// Read by TalkUI's Next button: isExpressionEnd false means a click stops the expression, and
	/// both true lets a click move on.
	/// </summary>
	public bool isExpressionEnd;
	public bool isTextEnd;
	private float rotateSpeed = 9;
	private float cameraMoveDelay = 0.5f;
	/// <summary>
	/// Seconds before BeginTextShow runs, passed to Invoke.
	/// </summary>
	private float showTextDelay = 0.05f;
    

	private GameObject target;
	private Camera worldCamera;
	private Camera guiCamera;
	private Collider controller;

	public GameObject Target
	{
		set{
			target = value;
			// Cached collider whose bounds top anchors the expression cell.
			controller = target.transform.collider;
		}
		get{
			return target;
		}
	}

	void Start () 
	{

	}
	void OnDestroy()
	{
		// Cancels pending BeginTextShow calls scheduled with Invoke so they do not run after the
		// object is destroyed.
		this.CancelInvoke();
	}

	public void SetText(string text , TalkIconPosition position)
	{
		// Only the label at the position index stays visible.
		for(int i = 0 ; i < label_Talk.Length ; i++)
		{
			label_Talk[i].gameObject.SetActive(false);
		}
		label_Talk[(int)position].gameObject.SetActive(true);
		label_Talk[(int)position].text = text;
	}

    public void SetDelayText(string text)
    {
        this.delayText = text;
    }

    public void SetTalkID(int id, TalkIconPosition position)
    {
        sprite_Icon[0].gameObject.SetActive(false);
        sprite_Icon[1].gameObject.SetActive(false);
        sprite_IconBackGround[0].gameObject.SetActive(false);
        sprite_IconBackGround[1].gameObject.SetActive(false);
		label_Name [0].gameObject.SetActive (false);
		label_Name [1].gameObject.SetActive (false);
		label_Name [(int)position].gameObject.SetActive (true);
		sprite_nameBackGround[0].gameObject.SetActive(false);
		sprite_nameBackGround[1].gameObject.SetActive(false);
		sprite_nameBackGround [(int)position].gameObject.SetActive (true);

        //find prototype of the hero by the prototype id
        HeroPrototype heroPrototype = null;
        // ID -2 stands for the player's major hero: the name comes from the player name property
        // and the icon from that hero's prototype. Other IDs are looked up as hero prototypes.
        if (id == -2)
        {
            HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            HeroItemData heroItemData = heroModule.GetMajorHeroItemData();
            heroPrototype = heroItemData.heroPrototype;
			label_Name[(int)position].text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else
        {
            heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(id);
			label_Name[(int)position].text = heroPrototype.Name;
        }
        sprite_Icon[(int)position].gameObject.SetActive(true);
        //set the icon by heroprototype and show it in the correct cell
        AtlasManager.SetSpriteName(sprite_Icon[(int)position], heroPrototype.Icon);
        sprite_IconBackGround[(int)position].gameObject.SetActive(true);
    }

	public void SetExpressionName(string name)
	{
		// expressionCell is the TalkUICell on ExpressionPanel, which TalkUI sets in OnLoad before
		// this method runs.
		expressionCell = ExpressionPanel.GetComponent<TalkUICell> ();
		expressionCell.gameObject.SetActive (false);

		isExpressionEnd = false;
		isTextEnd = false;

		sprite_Icon[0].gameObject.SetActive (false);
		label_Talk[0].gameObject.SetActive (false);

		worldCamera = Camera.main;
		guiCamera = UICamera.currentCamera;

		BaseSprite sprite =Game.Instance.CurrentScene.GetSpriteByID (spriteID);
		Target = sprite.gameObject;
		// Same world-to-GUI projection as TalkUI, but with this class's smaller offsets; for
		// example, spriteID 3 adds (-35, 35, 0).
		Vector3 pos = new Vector3 (Target.transform.position.x , controller.bounds.extents.y + controller.bounds.center.y , Target.transform.position.z );
		Vector3 temPos = worldCamera.WorldToScreenPoint (pos);
		temPos.z = 0;
		temPos = guiCamera.ScreenToWorldPoint (temPos);
		temPos.z = 0;
		expressionCell.gameObject.transform.position = temPos;
		expressionCell.gameObject.transform.localPosition += ExpressionCellPositionOffsets[spriteID -1];

		// Called directly, so the expression step is marked ended at once and only the delayed
		// text step follows.
		ExpressionShowFinished(null);	

	}
    
    void BeginTextShow()
    {
        label_Talk[0].text = string.Empty;
		expressionCell.gameObject.SetActive (false);
		// With text, the icon shows the sprite's expression image and the label is raised 5.7 for
		// spriteID 1 to 6 or lowered for higher IDs. This cell then scales from zero to one in 0.1
		// s before TextShowFinished writes the text. Without text, the entry ends here and TalkUI
		// advances the plot.
		if(delayText != null && delayText != string.Empty)
		{
			sprite_Icon[0].gameObject.SetActive(true);
			label_Talk[0].gameObject.SetActive (true);
			//获取该角色表情图片
			AtlasManager.SetSpriteName(sprite_Icon[0],talkExpressionNames[spriteID -1]);
			sprite_Icon[0].gameObject.transform.localScale = new Vector3(260,90,0);
			if(spriteID > 6)
			{
				label_Talk[0].gameObject.transform.localPosition = ExpressionCellLabelOffsets[1];
			}
			else
			{
				label_Talk[0].gameObject.transform.localPosition = ExpressionCellLabelOffsets[0];
			}

			TweenScale ts = expressionCell.gameObject.GetComponent<TweenScale> ();
			GameObject.Destroy (ts);
			ts = this.gameObject.AddComponent<TweenScale>();
			ts.from = new Vector3 (0, 0, 0);
			ts.to = Vector3.one;
			ts.duration =0.1f;
			ts.method = UITweener.Method.EaseIn;
			ts.Play (true);
			ts.onFinished += new UITweener.OnFinished (TextShowFinished);
		}
		else
		{
			TextShowFinished(null);
            TalkUI talkUI = UIManager.Instance.GetUI<TalkUI>(EnumUIType.theTalkUI);
            talkUI.Click();
		}
        
    }

	void ExpressionShowFinished(UITweener tween)
	{
		isExpressionEnd = true;
		isTextEnd = false;
		// Invoke looks the method up by name, so renaming BeginTextShow breaks this call and the
		// one in CameraMoveEnd.
		this.Invoke("BeginTextShow",showTextDelay);
	}

	void MoveCamera()
	{
		// Rotates the camera to the per-sprite angle and runs CameraMoveEnd when done; the handle
		// is kept so StopExpressionShow can break the move.
		cameraMove = CameraManager.Instance.MoveRotateTo (this.CameraRotateAngles [spriteID -1], rotateSpeed,0,new CameraEffectFinishHandler(CameraMoveEnd));
	}
     
    void TextShowFinished(UITweener tween)
    {
		// Resets scale, removes the tween, writes delayText and sets both flags, the same end
		// state StopExpressionShow forces.
		this.gameObject.transform.localScale = Vector3.one;
		TweenScale ts = this.gameObject.GetComponent<TweenScale> ();
		if(ts != null)
			GameObject.Destroy (ts);
        label_Talk[0].text = delayText;
		isExpressionEnd = true;
		isTextEnd = true;
    }

	public void StopExpressionShow()
	{
		expressionCell.gameObject.SetActive (false);
		// If a scale tween is found on the expression cell, the show jumps to its finished state:
		// the tween is removed, the text and expression image are shown, and both flags are set.
		TweenScale ts = expressionCell.gameObject.GetComponent<TweenScale> ();
		if(ts !=null)
		{
			sprite_Icon[0].gameObject.SetActive(true);
			label_Talk[0].gameObject.SetActive(true);
			ts.enabled = false;
			GameObject.Destroy (ts);
			isExpressionEnd = true;
			isTextEnd = true;
			this.gameObject.transform.localScale = Vector3.one;
			label_Talk[0].text = delayText;
			AtlasManager.SetSpriteName(sprite_Icon [0], talkExpressionNames [spriteID - 1]);
			sprite_Icon [0].gameObject.transform.localScale = new Vector3 (260,90,0);
		}
		// A running camera move is broken and dropped.
		if(this.cameraMove !=null)
		{
			this.cameraMove.Break ();
			this.cameraMove = null;
		}
		BaseSprite c = Game.Instance.CurrentScene.GetSpriteByID (spriteID);
	}

	void CameraMoveEnd()
	{
		this.Invoke ("BeginTextShow",showTextDelay);
	}


	void Update()
	{
		if(type == PlotType.EnumPlotTypeTextExpression)
		{
			// target is only assigned in SetExpressionName, where the cameras are also set, so
			// this check also keeps unset cameras from being used.
			if(target == null)
				return;
			Vector3 pos = new Vector3 (target.transform.position.x , controller.bounds.extents.y + controller.bounds.center.y , target.transform.position.z );
			Vector3 temPos = worldCamera.WorldToScreenPoint (pos);
			temPos.z = 0;
			temPos = guiCamera.ScreenToWorldPoint (temPos);
			temPos.z = 0;
			expressionCell.gameObject.transform.position = temPos;
			expressionCell.gameObject.transform.localPosition += ExpressionCellPositionOffsets[spriteID -1];
		}
	}
}
