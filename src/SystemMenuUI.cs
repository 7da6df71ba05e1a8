/*
 * A settings panel that toggles sound and music and opens the notice, code entry and share
 * screens. Each setting is shown as an open and close button pair plus a switch sprite. OnLoad
 * wires the buttons, fetches SystemMenuModule and copies its saved flags into IsSoundOpen and
 * IsMusicOpen, whose setters swap the visible button and sprite. Each toggle click updates the
 * property, copies the value into the module and calls the module's save method.
 */
using UnityEngine;
public class SystemMenuUI : BaseUI
{
    
    public UIButton button_Shared;
    public UIButton button_AlreadyShared;
	
	public UIButton button_SoundOpen;
	public UIButton button_SoundClose;
	
	public UIButton button_MusicOpen;
	public UIButton button_MusicClose;
	
	public UIButton button_GongGao;
	public UIButton button_CDKey;
    
	public UISprite sprite_Sound;
	public UISprite sprite_Music;
    #region Field
	
    private SystemMenuModule systemMenuModule;
   
	
	private bool isSoundOpen=true;
	/// <summary>
	/// The setter shows button_SoundOpen when the value is true and button_SoundClose when it is
	/// false. It calls SetMusicSwitchBack, which updates sprite_Sound, and writes the field last.
	/// </summary>
	public bool IsSoundOpen
	{
		get{return isSoundOpen;}
		set
		{
			button_SoundOpen.gameObject.SetActive(value);
			button_SoundClose.gameObject.SetActive(!value);
			SetMusicSwitchBack(value);
			isSoundOpen = value;
		}
	}
	
	private bool isMusicOpen=true;
	/// <summary>
	/// The setter mirrors IsSoundOpen but calls SetSoundSwitchBack, which updates sprite_Music.
	/// </summary>
	public bool IsMusicOpen
	{		
		get{return isMusicOpen;}
		set
		{
			button_MusicOpen.gameObject.SetActive(value);
			button_MusicClose.gameObject.SetActive(!value);
			
            SetSoundSwitchBack(value);
            
      		isMusicOpen = value;
		}
	}
	
    #endregion

    #region override Method

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theSystemMenuUI;
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
        
    }
    protected override void OnLoad()
    {
		UIManager.SetButtonEventHandler(button_Shared.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Shared);
		UIManager.SetButtonEventHandler(button_SoundOpen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SoundOpen);
		UIManager.SetButtonEventHandler(button_SoundClose.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SoundClose);
		UIManager.SetButtonEventHandler(button_MusicOpen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MusicOpen);
		UIManager.SetButtonEventHandler(button_MusicClose.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MusicClose);
		UIManager.SetButtonEventHandler(button_GongGao.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GongGao);
		UIManager.SetButtonEventHandler(button_CDKey.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_CDKey);

        systemMenuModule = ModuleManager.Instance.GetModule<SystemMenuModule>();
        

		// These go through the properties rather than the fields so that the buttons and sprites
		// match the module's saved state when the panel opens.
		IsSoundOpen=systemMenuModule.isSoundOpen;
		IsMusicOpen=systemMenuModule.isMusicOpen;

		// When GamePlatform reports the iOS App Store platform, the share button is hidden.
		if (GamePlatform.Instance.IsIosAppStore())
		{
			Utilities.SetObjIsActive(button_Shared.gameObject,false);
		}
		
        base.OnLoad();
    }

		void ButtonOnClick_CDKey(ButtonScript obj, object args, object param1, object param2)
		{
				UIManager.Instance.OpenMutexUI(false,EnumUIType.theCDKeyUI);
		}
	
		void ButtonOnClick_GongGao(ButtonScript obj,object args,object param1,object param2)
		{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theGongGaoUI);
		}

    protected override void OnLoadData()
    {

        base.OnLoadData();
    }

    protected override void OnStart()
    {
    }
    protected override void OnRelease()
    {
        base.OnRelease();
    }
    protected override void OnUpdate(float deltaTime)
    {
    }
    #endregion

	/// <summary>
	/// button_SoundClose is the one visible while sound is off, so clicking it turns sound on. The
	/// module flag is set before SaveSoundData receives the new value.
	/// </summary>
	void ButtonOnClick_SoundClose(ButtonScript obj,object args, object param1, object param2)
	{
		IsSoundOpen=true;
		systemMenuModule.isSoundOpen=true;
		systemMenuModule.SaveSoundData(IsSoundOpen);
	}
	
	/// <summary>
	/// Visible only while sound is on; clicking it turns sound off.
	/// </summary>
	void ButtonOnClick_SoundOpen(ButtonScript obj,object args, object param1, object param2)
	{
		IsSoundOpen=false;
		systemMenuModule.isSoundOpen=false;
		systemMenuModule.SaveSoundData(IsSoundOpen);
	}
	
	
	/// <summary>
	/// Same pattern as the sound buttons: the close button turns music on and the open button turns
	/// it off.
	/// </summary>
	void ButtonOnClick_MusicClose(ButtonScript obj,object args, object param1, object param2)
	{
		IsMusicOpen=true;
		systemMenuModule.isMusicOpen=true;
		systemMenuModule.SaveMusicData(IsMusicOpen);
	}
	
	void ButtonOnClick_MusicOpen(ButtonScript obj,object args, object param1, object param2)
	{
		IsMusicOpen=false;
		systemMenuModule.isMusicOpen=false;
		systemMenuModule.SaveMusicData(IsMusicOpen);
	}
	void ButtonOnClick_Shared(ButtonScript obj,object args, object param1, object param2)
	{
        // Sharing only shows a text tip.
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
	}

    /// <summary>
    /// Index 0 of SystemSwitch is used for on and index 1 for off; both switch sprites use the same
    /// pair.
    /// </summary>
    void SetMusicSwitchBack(bool isOpen)
	{
		if (isOpen)
		{
            AtlasManager.SetSpriteName(sprite_Sound, SpriteNamesList.SystemSwitch[0]);
		}
		else
		{
            AtlasManager.SetSpriteName(sprite_Sound, SpriteNamesList.SystemSwitch[1]);
		}
	}
	void SetSoundSwitchBack(bool isOpen)
	{
		if (isOpen)
		{
            AtlasManager.SetSpriteName(sprite_Music, SpriteNamesList.SystemSwitch[0]);
		}
		else
		{
            AtlasManager.SetSpriteName(sprite_Music, SpriteNamesList.SystemSwitch[1]);
		}
	}

}
