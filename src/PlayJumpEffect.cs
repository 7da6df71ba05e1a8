/*
 * Makes changeTransform pulse. Each Update first grows the scale by bitMax above scalSrcMax until
 * the growth passes cumulativeValue, then shrinks it from scalSrcMin by bitMin until that amount
 * reaches cumulativeValue, and starts over. X is multiplied by the current x/y ratio so the shape
 * keeps its proportions. OnDisable restores the scale saved in Start.
 */
using UnityEngine;

public class PlayJumpEffect : MonoBehaviour 
{
	/// <summary>
	/// 需要缩放的对象
	/// </summary>
	public Transform changeTransform;
	private float scaleMax = 0;
	private float scaleMin = 0;
	public float scalSrcMax = 1;
	public float scalSrcMin = 1.2f;
	public float cumulativeValue = 0.2f;
	public float bitMax = 0.15f;
	public float bitMin = 0.01f;
	private Vector3 srcScalPos = Vector3.one;

	// Use this for initialization
	void Start () 
	{
		if (changeTransform != null)
		{
			srcScalPos = changeTransform.localScale;
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (changeTransform != null)
		{
			float rotion = 1.0f;
			if (changeTransform.localScale.x != 0)
			{
				rotion = changeTransform.localScale.y / changeTransform.localScale.x; 
				rotion = 1.0f / rotion;
			}

			// With the defaults the scale runs 1.15, 1.30, then 1.19, 1.18 and so on down to about
			// 1.0 after some 20 frames, and then repeats.
			if (scaleMax <= cumulativeValue)
			{
				scaleMax += bitMax;
				float newScaleX = scalSrcMax + scaleMax;
				float newScaleY = scalSrcMax + scaleMax;
				changeTransform.localScale = new Vector3(newScaleX*rotion, newScaleY, 1);
			}
			else
			{
				scaleMin += bitMin;
				float newScaleX = scalSrcMin - scaleMin;
				float newScaleY = scalSrcMin - scaleMin;
				changeTransform.localScale = new Vector3(newScaleX*rotion, newScaleY, 1);
				if (scaleMin >= cumulativeValue)
				{
					scaleMax = 0;
					scaleMin = 0;
				}
			}

		}
	}

	void OnDisable()
	{
		if (changeTransform != null)
		{
			changeTransform.localScale = srcScalPos;
		}
	}
}
