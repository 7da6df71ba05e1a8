/*
 * Keeps the sound and music switches. It loads them from PlayerPrefs in OnLoad, applies them to
 * AudioManager, and saves each change back. The update hooks required by IUpdate do nothing.
 */
using UnityEngine;

/// <summary>
/// 系统菜单模块
/// </summary>
public class SystemMenuModule : BaseObject, IUpdate
{
    public bool isSoundOpen;
    public bool isMusicOpen;

    //设置公告开关
    public bool isGongGaoNotOpen;

    public SystemMenuModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        GetSystemData();

        base.OnLoad();

    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }


    /// <summary>
    /// 每帧更新
    /// </summary>
    public void OnUpdate(float ElapsedSeconds)
    {

    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {

    }

    public void OnLateUpdate(float ElapsedSeconds)
    {

    }

    /// <summary>
    /// 优先级
    /// </summary>
    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    /// <summary>
    /// 获取存储在本地的系统设置数据
    /// </summary>
    private void GetSystemData()
    {
        isSoundOpen = true;
        isMusicOpen = true;
        // This flag is set true on each load and is not read from or written to PlayerPrefs here.
        isGongGaoNotOpen = true;

        if (PlayerPrefs.HasKey(PlayerPrefsKeyManager.Instance.SaveSoundKey))
        {
            // A missing key keeps the default true; a stored 1 means on and any other value means
            // off.
            isSoundOpen = (PlayerPrefs.GetInt(PlayerPrefsKeyManager.Instance.SaveSoundKey) == 1);
        }

        // The flag is passed to the audio setter as it is, right after it is read.
        AudioManager.Instance.SetMuteEffectAudio(isSoundOpen);

        if (PlayerPrefs.HasKey(PlayerPrefsKeyManager.Instance.SaveMusicKey))
        {
            isMusicOpen = (PlayerPrefs.GetInt(PlayerPrefsKeyManager.Instance.SaveMusicKey) == 1);
        }

        AudioManager.Instance.SetMuteBackgroundAudio(isMusicOpen);
    }

    /// <summary>
    /// 保存音效选择到本地
    /// </summary>
    /// <param name="sound"></param>
    public void SaveSoundData(bool sound)
    {
        isSoundOpen = sound;
        // Stored as 1 or 0, matching how GetSystemData reads it back. PlayerPrefs.Save below
        // writes it out at once.
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveSoundKey, sound ? 1 : 0);

        AudioManager.Instance.SetMuteEffectAudio(isSoundOpen);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// 保存音乐选择到本地
    /// </summary>
    /// <param name="music"></param>
    public void SaveMusicData(bool music)
    {
        isMusicOpen = music;
        // Same 1 or 0 encoding as the sound flag, under the music key.
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveMusicKey, music ? 1 : 0);

        AudioManager.Instance.SetMuteBackgroundAudio(isMusicOpen);
        
        PlayerPrefs.Save();
    }
}
