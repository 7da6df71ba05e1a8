/*
 * Static tables of sprite names for UI elements, each array holding its names in a fixed order
 * with a length set by its initializer. Some entries carry a prefix before a vertical bar, such as
 * "TheFuBenUI|BG_02", while others are bare names; nothing here splits them. The arrays are public
 * static and not readonly, so any code can change an entry, and every reader sees the change.
 */
using UnityEngine;

/// <summary>
/// Sprite名字库.
/// </summary>
public class SpriteNamesList
{
	//HeroInfoUI英雄背景框*6
	public static string[] HeroInfoHeadBackIcon=new string[6]{"BG_06","BG_01","BG_02","BG_03","BG_04","BG_05"};
	//HeroInfoUI英雄背景框*6
	public static string[] HeroInfoHeadBackBoxIcon=new string[6]{"kuang_hui","kuang_bai","kuang_lv","kuang_lan","kuang_zi","kuang_jin"};
	//PVERewardUI铜宝箱*3
	public static string[] PVERewardBoxTongButtonIcon=new string[3]{"Box_Tong_00","Box_Tong_01","Box_Tong_02"};
	//PVERewardUI银宝箱*3
	public static string[] PVERewardBoxYinButtonIcon=new string[3]{"Box_Yin_00","Box_Yin_01","Box_Yin_02"};
	//PVERewardUI金宝箱*3
	public static string[] PVERewardBoxJinButtonIcon=new string[3]{"Box_Jin_00","Box_Jin_01","Box_Jin_02"};
	//章节图标_婴儿蓝12章
	public static string[] PVEChapterIcon=new string[12]{"Num_01","Num_02","Num_03","Num_04","Num_05","Num_06","Num_07","Num_08","Num_09","Num_10","Num_11","Num_12"};
	//关卡标记_婴儿蓝3个
	public static string[] PVELevelBossSign=new string[3]{"kuang_xiaoguai","kuang_jingying","kuang_BOSS"};
	//ShopBuyHeroUI英雄头框背景4个
	public static string[] ShopBuyHeroBackgroundIcon=new string[4]{"common_073","common_074","common_075","common_075"};
	//各大图片共用的品质底板
	public static string[] HeroHeadQualityBack=new string[6]{"HeroItem|gray","HeroItem|white","HeroItem|Green","HeroItem|blue","HeroItem|purple","HeroItem|gold"};
	//排行榜英雄排名底板
	public static string[] TopRankingBack = new string[4]{"TheFuBenUI|paiming_01","TheFuBenUI|paiming_02","TheFuBenUI|paiming_03","TheFuBenUI|paiming_04"};
	//排行榜排名数字
	public static string[] TopRankingNum = new string[3]{"TheFuBenUI|001","TheFuBenUI|002","TheFuBenUI|003"};

	/// <summary>
	/// 系统开关 左边字体图标和右边开关(数量两个)
	/// </summary>
	public static string[] SystemSwitch = new string[2]{"BT_07_01","Button|BT_07"};

	/// <summary>
	/// 关卡背景图
	/// </summary>
	public static string[] PveBackground=new string[3]{"TheFuBenUI|BG_02","TheFuBenUI|BG_02_JingYing","TheFuBenUI|BG_02_Boss"};

	/// <summary>
	/// Three names, all under the BattleUI prefix, the same count as PveBackground and
	/// PVELevelBossSign.
	/// </summary>
	public static string[] PveType=new string[3]{"BattleUI|label_005","BattleUI|label_006","BattleUI|label_007"};

	/// <summary>
	/// The two names use different prefixes, Button and Item_01, so the entries of one array do not
	/// share a prefix.
	/// </summary>
	public static string[] PveButtonType=new string[2]{"Button|BT_Y","Item_01|BT_01"};


	/// <summary>
	/// 首次登陆礼包
	/// </summary>
	public static string[] LoginGiftSign=new string[3]{"Button|lebel_466","Button|libao_03","Button|libao_02"};

	/// <summary>
	/// 等级礼包
	/// </summary>
	public static string[] LevelGiftSign=new string[2]{"Button|lebel_467","Button|libao_03"};
}
