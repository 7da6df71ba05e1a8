/*
 * Wraps the Animation component found on the same GameObject, plays its clips by name and
 * remembers the last clip started in showName. Each play method returns quietly when there is no
 * Animation, and logs the object and clip name through GameDebug.LogError when the clip is
 * missing. Otherwise it starts the clip, resets the elapsed-time counter and records the name.
 * Update adds frame time to that counter and raises AnimationOnceComplete when it reaches the
 * clip's length divided by its speed, then counts again, so a looping clip reports every cycle.
 */
using System;
using UnityEngine;
/// <summary>
/// Carries the name of the clip whose playback cycle AnimationControl.Update has just timed out.
/// </summary>
public class AnimationEventArgs : EventArgs
{
    public string m_AnimationName;

    public AnimationEventArgs(string animationName)
    {
        m_AnimationName = animationName;
    }
}

/// <summary>
/// AnimationControl.
/// </summary>
public class AnimationControl : MonoBehaviour
{
    private Animation spriteAnimation;
    private string showName;
    /// <summary>
    /// Seconds counted since the current clip was started or since the last completion event; every
    /// play method resets it to zero.
    /// </summary>
    private float currenTime = 0;

    /// <summary>
    /// Animations the once complete.
    /// </summary>
    public event EventHandler<AnimationEventArgs> AnimationOnceComplete;

    /// <summary>
    /// Gets the show name.
    /// </summary>
    /// <value>The name of the show.</value>
    public string ShowName
    {
        get { return showName; }
    }

    /// <summary>
    /// Gets or sets the animation speed.
    /// </summary>
    /// <value>The animation speed.</value>
    public float AnimationSpeed
    {
        // Reads the speed of the current clip, or 0 when no clip by that name exists; setting it
        // also changes how long Update waits before the next completion event.
        get 
        {
            if (spriteAnimation[ShowName] != null)
            {
                return spriteAnimation[ShowName].speed;

            }
            return 0;
        }
        set 
        {
            if (spriteAnimation[ShowName] != null)
            {
                spriteAnimation[ShowName].speed = value;
            }
        }
    }
    public bool CanPlay(string animationName)
    {
        if (spriteAnimation[animationName] == null)
        {
            return false;
        }
        return true;
    }
    public float GetAnimationLength(string animationName)
    {
        if (spriteAnimation[animationName] != null)
        {
            return spriteAnimation[animationName].length;
        }
        return 0;
    }

    void Awake()
    {
        // Uses the legacy animation shortcut; when the object has no Animation, the play methods
        // and Update do nothing.
        spriteAnimation = gameObject.animation;
    }

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
    void Update()
    {
        if (spriteAnimation == null || spriteAnimation[showName] == null)
        {
            return;
        }
        currenTime += Time.deltaTime;
        // Playback time scales with speed: a 2 s clip at speed 0.5 fires after 4 s, and at speed 2
        // after 1 s.
        if ((spriteAnimation[showName].length ) / spriteAnimation[showName].speed <= currenTime)
        {

            if (AnimationOnceComplete != null)
            {
                AnimationEventArgs e = new AnimationEventArgs(showName);
                AnimationOnceComplete(this, e);
            }
            currenTime = 0;
        }
    }

    /// <summary>
    /// 播放动画.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    public void PlayAnimation(string animationName)
    {
        if (spriteAnimation == null)
            return;

        if (spriteAnimation[animationName] == null)
        {
            GameDebug.LogError(gameObject.name + " " + animationName); 
            return;
        }
		
		// Looping keeps the clip running, so Update raises the completion event once per cycle;
		// Play below leaves the wrap mode as it was.
		spriteAnimation[animationName].wrapMode = WrapMode.Loop;
        spriteAnimation.Play(animationName);
        currenTime = 0;
        showName = animationName;
    }

    public void Play(string animationName)
    {
        if (spriteAnimation == null)
            return;

        if (spriteAnimation[animationName] == null)
        {
            GameDebug.LogError(gameObject.name + " " + animationName); 
            return;
        }
        spriteAnimation.Play(animationName);
        currenTime = 0;
        showName = animationName;
    }
    /// <summary>
    /// Plaies the animation.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    /// <param name="fadeTime">Fade time.</param>
    public void PlayAnimation(string animationName, float fadeTime)
    {
        if (spriteAnimation == null)
            return;

        if (spriteAnimation[animationName] == null)
        {
            GameDebug.LogError(gameObject.name + " " + animationName); 
            return;
        }
        spriteAnimation[animationName].wrapMode = WrapMode.Loop;

        // Blends from whatever is playing into this clip over fadeTime seconds.
        spriteAnimation.CrossFade(animationName, fadeTime);
        currenTime = 0;

        showName = animationName;
    }

    /// <summary>
    /// Plaies the animation.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    /// <param name="fadeTime">Fade time.</param>
    /// <param name="speed">Speed.</param>
    /// <param name="mode">Mode.</param>
    /// <param name="isCross">If set to <c>true</c> is cross.</param>
    public void PlayAnimation(string animationName, float fadeTime, float speed, WrapMode mode, bool isCross)
    {
        // Here speed is a target duration in seconds, not a rate; 0 is treated as 1 second and -1
        // as the clip's own length.
        if (Mathf.Approximately(speed, 0))
        {
            speed = 1.0f;
        }
        if (Mathf.Approximately(speed,-1) && spriteAnimation != null && spriteAnimation[animationName] != null)
        {
            speed = spriteAnimation[animationName].length;
        }
        if (spriteAnimation == null)
            return;

        if (spriteAnimation[animationName] == null)
        {
            GameDebug.LogError(gameObject.name + " " + animationName); 
            return;
        }
        spriteAnimation[animationName].wrapMode = mode;
        // Converts the duration into a rate: a 2 s clip asked to last 4 s gets speed 0.5; with -1
        // the duration equals the length, giving speed 1.
        spriteAnimation[animationName].speed = spriteAnimation[animationName].length / (speed);
        if (isCross)
        {
            spriteAnimation.CrossFade(animationName, fadeTime);
        }
        else
        {
            spriteAnimation.Play(animationName); 
        }
        currenTime = 0;
        showName = animationName;
    }

    /// <summary>
    /// Stops the animation.
    /// </summary>
    public void StopAnimation()
    {
        if (spriteAnimation == null || spriteAnimation[showName] == null)
            return;

        // Stops every clip on the Animation, not only the current one, and only when a current
        // clip is recorded.
        spriteAnimation.Stop();
    }
}
