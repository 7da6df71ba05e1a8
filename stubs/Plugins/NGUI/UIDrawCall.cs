// Stand-in for NGUI's UIDrawCall: here only its Clipping kinds, which UIPanel.clipping takes.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
	}
}
