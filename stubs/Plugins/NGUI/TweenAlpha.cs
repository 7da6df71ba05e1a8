// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's first widget (itself or a child);
// on a panel's object, of every widget under the panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float alpha = Mathf.Lerp(from, to, factor);
		if (GetComponent<UIPanel>() != null)
		{
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = alpha;
			}
			return;
		}
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null)
		{
			widget.alpha = alpha;
		}
	}
}
