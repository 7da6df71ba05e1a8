// Stand-in for NGUI's UIButtonOffset, which shifts the button while pressed or hovered. Only switching it on or off (enabled)
// is used by the game; there is no pointer or audio here, so it has no effect of its own.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
}
