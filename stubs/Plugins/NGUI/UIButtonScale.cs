// Stand-in for NGUI's UIButtonScale, which scales the button while pressed or hovered. Only switching it on or off (enabled)
// is used by the game; there is no pointer or audio here, so it has no effect of its own.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
