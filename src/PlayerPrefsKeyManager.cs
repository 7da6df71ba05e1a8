using UnityEngine;

/// <summary>
/// PlayerPrefs键管理器.
/// </summary>
public class PlayerPrefsKeyManager
{

	private static PlayerPrefsKeyManager instance=null;
	/// <summary>
	/// Built on first access; after Release the next access builds a fresh one.
	/// </summary>
	public static PlayerPrefsKeyManager Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = new PlayerPrefsKeyManager();
			}
			return instance;
		}
	}
	
	public static void Release()
	{
		instance = null;
	}
	/// <summary>
	/// 名字键
	/// </summary>
	public string SaveNameKey
	{
		get
		{
			// Each string here is the stored PlayerPrefs key. Changing one leaves values saved
			// under the old key unread, and no two properties may share a string.
			return "name";
		}
	}
	/// <summary>
	/// 登录密码键
	/// </summary>
	public string SavePwdKey
	{
		get
		{
			return "pwd";
		}
	}
	/// <summary>
	/// 游客名字键
	/// </summary>
	public string SaveTouristNameKey
	{
		get
		{
			return "touristName";
		}
	}
	/// <summary>
	/// 玩家类型键
	/// </summary>
	public string SaveIdentityKey
	{
		get
		{
			return "identity";
		}
	}

	/// <summary>
	/// 区服Id键
	/// </summary>
	public string SaveServerIdKey
	{
		get
		{
			// Keep this exact string, not the property name, so saved server ids still load.
			return "serverListKey1";
		}
	}

	/// <summary>
	/// 音效键
	/// </summary>
	public string SaveSoundKey
	{
		get
		{
			return "Sound";
		}
	}

	/// <summary>
	/// 游戏背景音乐键
	/// </summary>
	public string SaveMusicKey
	{
		get
		{
			return "Music";
		}
	}

	/// <summary>
	/// 阵营键
	/// </summary>
	public string SaveRaceKey
	{
		get
		{
			return "race";
		}
	}

	/// <summary>
	/// 队列编号键
	/// </summary>
	public string SaveOrderKey
	{
		get
		{
			return "order";
		}
	}
	/// <summary>
	/// 战斗加速键
	/// </summary>
	public string SaveBattleAccelerateSpeed
	{
		get
		{
			return "battleAccelerateSpeed";
		}
	}
	/// <summary>
	/// 战斗是否托管键
	/// </summary>
	public string SaveBattleIsTrusteeship
	{
		get
		{
			return "battleIsTrusteeship";
		}
	}

	/// <summary>
	/// 战斗是否显示名字
	/// </summary>
	public string SaveBattleShowName
	{
		get
		{
			return "battleShowName";
		}
	}
}
