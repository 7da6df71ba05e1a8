/*
 * Shows a damage total as a row of digit sprites. Init calls OnLoad, SetUI and OnStart in that
 * order, so the digit row's resting position is recorded before the damage is parsed and laid out.
 * SetUI reads the number from the first parameter. OnStart splits it into characters, and
 * SetDamage turns on one sprite per digit and shifts the row sideways. When a tween finishes,
 * ShowFinished closes this UI through the UI manager.
 */
using UnityEngine;

/// <summary>
/// 功能描述：总伤害显示UI逻辑类.	
/// </summary>
public class AllDamageUI : BaseUI 
{
	#region 各类引用相关
	public UISprite[] sprite_Num;
	#endregion

	#region 各类变量
	private int damage;
	/// <summary>
	/// Local position of the digits' parent, taken in OnLoad; SetDamage resets to it before
	/// shifting, so repeated calls do not add up their offsets.
	/// </summary>
	private Vector3 damageValueSrcPos = Vector3.zero;
	#endregion
	#region 系统API	
	public override EnumUIType GetUIType()
	{			
		return EnumUIType.theAllDamageUI;
	}
	protected override void SetUI(params object[] uiParams)
	{		
		if(uiParams == null)
		{
			return;
		}		
		if(uiParams.Length == 0)
		{
			return;
		}
		// The value is parsed from ToString, so both 1234 and "1234" give 1234; null or empty
		// params return before this, leaving damage unchanged.
		this.damage = int.Parse(uiParams[0].ToString());
		base.SetUI(uiParams);
	}
	
	protected override void OnLoad()
	{		
		damageValueSrcPos = sprite_Num[0].transform.parent.localPosition;		
		base.OnLoad();
	}
	
	protected override void OnStart()
	{
		char[] damageValueArry = damage.ToString().ToCharArray();
		
		SetDamage(damageValueArry);
	}

	protected override void OnLoadData()
	{				
		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{		
		base.OnRelease();
	}	
	#endregion	
	
	#region 接口
	/// <summary>
	/// 初始化该UI
	/// </summary>
	public void Init(params object[] uiParams)
	{
        OnLoad();      
		SetUI(uiParams);
		OnStart();
	}	

	public void Close()
	{
	}
	#endregion
	
	#region 私有

    void SetDamage(char[] damageValueArry)
    {
        Transform numTtansform = sprite_Num[0].transform.parent;
        numTtansform.localPosition = damageValueSrcPos;

        for (int i = 0; i < sprite_Num.Length; i++)
        {
            sprite_Num[i].gameObject.SetActive(false);

            if (i < damageValueArry.Length)
            {
                sprite_Num[i].gameObject.SetActive(true);
                // Sprite names are "00" plus the digit, so digit 7 selects "007".
                sprite_Num[i].spriteName = "00" + "" + damageValueArry[i].ToString();
            }
        }

        if (sprite_Num.Length > 0)
        {
            // Each unused slot shifts the row half a digit width (24.3) to the right, less 12.
            // With 6 sprites and 4 digits: (6-4)*24.3*0.5-12 = 12.3.
            float moveLength = (sprite_Num.Length - damageValueArry.Length) * 24.3f * 0.5f - 12f;
            Vector3 pos = new Vector3(numTtansform.localPosition.x, numTtansform.localPosition.y, numTtansform.localPosition.z);
            pos.x = numTtansform.localPosition.x + moveLength;
            numTtansform.localPosition = pos;
        }
	}
	#endregion
	
	#region 控件回调
	public void ShowFinished(UITweener tween)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	#endregion
}
