// Stand-in for NGUI's UIButtonSound, which plays a sound when the button is clicked. Only switching it on or off (enabled)
// is used by the game; there is no pointer or audio here, so it has no effect of its own.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
}
