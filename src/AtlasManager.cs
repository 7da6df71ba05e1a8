/*
 * Swaps sprite atlases and label fonts by name. Each atlas or font prefab is loaded from Resources
 * the first time it is asked for, and its component is cached in a static dictionary. A failed
 * load is cached as null too, so it is not tried again and the current atlas or font stays in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图集和字体：按名字给 UISprite 换图片（"图集名|图片名" 时连图集一起换），给 UILabel 换字体。
/// 图集预设在 Resources/Atlas/图集名，字体预设在 Resources/Font/字体名
/// </summary>
public class AtlasManager
{
	public enum EnumFontType
	{
		HeiTi,      //黑体
	}

	private static Dictionary<string, UIAtlas> dicAtlas = new Dictionary<string, UIAtlas>();
	private static Dictionary<EnumFontType, UIFont> dicFont = new Dictionary<EnumFontType, UIFont>();

	/// <summary>
	/// 设置图片名；名字为 "图集名|图片名" 时先换到那个图集
	/// </summary>
	public static void SetSpriteName(UISprite sprite, string spriteName)
	{
		if (sprite == null || spriteName == null)
		{
			return;
		}

		// Splits at the first '|': "Common|btn_ok" gives atlas "Common" and sprite "btn_ok". With
		// no '|', only the sprite name changes, within the current atlas.
		int pos = spriteName.IndexOf('|');
		if (pos >= 0)
		{
			string atlasName = spriteName.Substring(0, pos);
			spriteName = spriteName.Substring(pos + 1);
			// Atlases are compared by object name, so the lookup is skipped when the sprite
			// already uses that atlas.
			if (sprite.atlas == null || sprite.atlas.name != atlasName)
			{
				UIAtlas atlas = GetAtlas(atlasName);
				if (atlas != null)
				{
					sprite.atlas = atlas;
				}
			}
		}
		sprite.spriteName = spriteName;
	}

	public static void SetUILabelFont(UILabel label, EnumFontType fontType)
	{
		if (label == null)
		{
			return;
		}

		UIFont font;
		if (!dicFont.TryGetValue(fontType, out font))
		{
			// The path uses the enum member's name, so HeiTi loads "Font/HeiTi".
			font = LoadComponent<UIFont>("Font/" + fontType);
			dicFont[fontType] = font;
		}
		if (font != null)
		{
			label.font = font;
		}
	}

	private static UIAtlas GetAtlas(string atlasName)
	{
		UIAtlas atlas;
		if (!dicAtlas.TryGetValue(atlasName, out atlas))
		{
			atlas = LoadComponent<UIAtlas>("Atlas/" + atlasName);
			dicAtlas[atlasName] = atlas;
		}
		return atlas;
	}

	private static T LoadComponent<T>(string path) where T : Component
	{
		// Logs an error and returns null when the prefab is missing. Logs a warning and returns
		// null when the prefab lacks the component.
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			GameDebug.LogError("AtlasManager: Failed = " + path);
			return null;
		}
		T component = prefab.GetComponent<T>();
		if (component == null)
		{
			GameDebug.LogWarning("AtlasManager: " + path + " has no " + typeof(T).Name);
		}
		return component;
	}
}
