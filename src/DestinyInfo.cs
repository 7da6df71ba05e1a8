/*
 * Serializable group of a destiny entry's name label, sprite and head button.
 */
using System;
using UnityEngine;

[Serializable]
public class DestinyInfo
{
    public UILabel lable_Name;
    public UISprite sprite_Destiny;
    public UIButton button_Head;
}
