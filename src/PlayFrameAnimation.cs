/*
 * Plays a sprite frame animation by counting Update calls, switching the sprite to namePrefix plus
 * frameIndex every playSpeed calls. With imageCount 4 and playSpeed 3, frames change on calls 3,
 * 6, 9 and 12, and call 12 wraps to frame 0. Without isLoop it then deactivates the object and
 * calls onfinished.
 */
using UnityEngine;

public class PlayFrameAnimation : MonoBehaviour 
{
	public string namePrefix = string.Empty;
	public UISprite sprite;
	public int imageCount;
	public int playSpeed;
	private int frameIndex = 0;
	private int frameCount = 0;
	public bool isLoop = false;
	private bool isComplete = false;
	
	public delegate void Finished();
	public Finished onfinished = null;
	
	void Update()
	{
		if (isComplete) 
			return;

		++frameCount; 
		
		if (sprite != null && imageCount != 0 && playSpeed != 0 && frameCount % playSpeed == 0)
		{
			++frameIndex;
			if (frameIndex >= imageCount)
			{
				frameIndex = 0;
				if (isLoop == false)
				{
					gameObject.SetActive(false);
					isComplete = true;
					if (onfinished != null)
					{
						onfinished();
					}
				}
			}
			
			AtlasManager.SetSpriteName(sprite, namePrefix + frameIndex);
		}
	}
	/// <summary>
	/// Needed to replay a finished animation, because OnEnable resets the counters but not
	/// isComplete.
	/// </summary>
	public void ResetPlay()
	{
		frameIndex = 0;
		isComplete = false;
		frameCount = 0;
	}	
	void OnDisable()
	{
		frameIndex = 0;
		frameCount = 0;
	}
	void OnEnable()
	{
		frameIndex = 0;
		frameCount = 0;
	}
}
