// Stand-in for NGUI's UIAtlas: the sprite sheet a UISprite draws from. Only its identity matters here.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
