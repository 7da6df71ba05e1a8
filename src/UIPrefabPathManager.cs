/// <summary>
/// 公用界面控件的预设路径
/// </summary>
public class UIPrefabPathManager
{
	/// <summary>
	/// Both paths share the Prefabs/UI/Control folder; the high cell differs only by its _High
	/// suffix.
	/// </summary>
	public const string controlPrefabPath_GoodsCell = "Prefabs/UI/Control/GoodsCell";
	public const string controlPrefabPath_HighGoodsCell = "Prefabs/UI/Control/GoodsCell_High";
}
