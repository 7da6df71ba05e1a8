/*
 * Counts three labels from 0 up to target values over a set time and can slide the experience bar
 * from its current value to a target. PlayEffect starts the animation at once or after a coroutine
 * delay. Either StartPlayAnimation overload sets the targets and puts the state into Start, and
 * Update then advances the lerp each frame. When the fraction reaches 1, Update writes the final
 * values, sets the level label and runs the completion callback once.
 */
using UnityEngine;
using System.Collections;

public class ExpSliderAnimation : MonoBehaviour {


    public UILabel label_Silver;
    public UILabel label_WillSoul;
    public UILabel label_Exp;
    public UILabel label_Level;
    public UISlider slider_Exp;
    private int tarGetSilver = 0;
    private int tarGetWillSoul = 0;
    private int tarGetExp = 0;
    private int tarGetlevel = 0;
    /// <summary>
    /// Never changed here, so timing always follows realtimeSinceStartup and ignores the game time
    /// scale.
    /// </summary>
    private bool useRealTime = true;
    private float curSilverValue = 0f;
    private float tarGetSilverValue = 0f;
    private ExpAnimationState animationState = ExpAnimationState.ExpAnimation_ReadyToGo;
    /// <summary>
    /// Not reset in either StartPlayAnimation overload.
    /// </summary>
    private float runningTime = 0.0F;
    private float percentage = 0.0F;
    private float lastRealTime = 0.0F;
    private float time = 0.0F;
    private iTween.CompleteMethod CompleteFuction = null;

    void Update()
    {
        if (animationState == ExpAnimationState.ExpAnimation_Start)
        {
            if (useRealTime)
            {
                // The frame delta is measured from lastRealTime, which the start methods set. The
                // first frame therefore counts only time since the start.
                runningTime += Time.realtimeSinceStartup - lastRealTime;
            }
            else
            {
                runningTime += Time.deltaTime;
            }

            // For example, time 2 and runningTime 0.5 give a fraction of 0.25, so a silver target
            // of 400 shows 100.
            percentage = runningTime / time;
            lastRealTime = Time.realtimeSinceStartup;
            
            // The fraction is capped at 1 so the labels end exactly on their targets, and the End
            // state stops later frames from doing any work.
            if (percentage >= 1f)
            {
                
                percentage = 1;
                if (label_Level != null)
                {
                    label_Level.text = string.Empty + tarGetlevel; 
                }
                animationState = ExpAnimationState.ExpAnimation_End;             
            }
            label_Silver.text = string.Empty + (int)Mathf.Lerp(0, tarGetSilver, percentage);
            label_WillSoul.text = string.Empty + (int)Mathf.Lerp(0, tarGetWillSoul, percentage);
            label_Exp.text = string.Empty + (int)Mathf.Lerp(0, tarGetExp, percentage);
            if (slider_Exp != null)
            {
                // The bar moves from the value it had when the animation started, not from 0.
                slider_Exp.sliderValue = Mathf.Lerp(curSilverValue, tarGetSilverValue, percentage);
            }
            // The callback runs in the same frame as the final label values, after they are
            // written.
            if(animationState == ExpAnimationState.ExpAnimation_End)
            {
                if (CompleteFuction != null)
                {
                    CompleteFuction();
                }
            }
        }
    }

    IEnumerator WaitDelayTime(int silver, int willsoul, int exp, int level, float sliderValue, float time, float delay)
    {
        yield return new WaitForSeconds(delay);
        StartPlayAnimation(silver, willsoul, exp, level, sliderValue, time, delay);
    }
    IEnumerator WaitDelayTime(int silver, int willsoul, int exp,  float time, float delay)
    {
        yield return new WaitForSeconds(delay); 
        StartPlayAnimation(silver, willsoul, exp, time, delay);
    }
    
    private void StartPlayAnimation(int silver, int willsoul, int exp, int level, float sliderValue, float time, float delay)
    {
        
        tarGetSilver = silver;
        tarGetWillSoul = willsoul;
        tarGetExp = exp;
        tarGetlevel = level;
        this.time = time;
        // A zero or negative duration becomes 0.5 seconds, which keeps the division in Update from
        // producing infinity or NaN.
        if (this.time <= 0f)
        {
            this.time = 0.5f;
        }
        // This reads slider_Exp without a null check, unlike Update.
        curSilverValue = slider_Exp.sliderValue;
        tarGetSilverValue = sliderValue;
        lastRealTime = Time.realtimeSinceStartup;        
        animationState = ExpAnimationState.ExpAnimation_Start;
    }
    /// <summary>
    /// This overload leaves the level and slider targets as they were.
    /// </summary>
    private void StartPlayAnimation(int silver, int willsoul, int exp, float time, float delay)
    {

        tarGetSilver = silver;
        tarGetWillSoul = willsoul;
        tarGetExp = exp;
        this.time = time;
        if (this.time <= 0f)
        {
            this.time = 0.5f;
        }
        lastRealTime = Time.realtimeSinceStartup;
        animationState = ExpAnimationState.ExpAnimation_Start;
    }
    public void PlayEffect(int silver, int willsoul, int exp, int level, float sliderValue, float time, float delay, iTween.CompleteMethod completeFuction)
    {
        // The callback is stored at once, so it is set even while the delay coroutine is still
        // waiting.
        CompleteFuction = completeFuction;
        if (delay > 0)
        {
            StartCoroutine(WaitDelayTime(silver, willsoul, exp, level, sliderValue, time, delay));
        }
        else
        {
            StartPlayAnimation(silver, willsoul, exp, level, sliderValue, time, delay);
        }
    }
    // delay and completeFuction left out: starts at once with no callback.
    public void PlayEffect(int silver, int willsoul, int exp,  float time, float delay = 0f, iTween.CompleteMethod completeFuction = null)
    {
        CompleteFuction = completeFuction;
        // A delay of 0 or less starts in this frame; a positive delay waits on a coroutine that
        // uses scaled time.
        if (delay > 0)
        {
            StartCoroutine(WaitDelayTime(silver, willsoul, exp,  time, delay));
        }
        else
        {
            StartPlayAnimation(silver, willsoul, exp,  time, delay);
        }
    }
}
