/*
 * Plays a pop scale tween on targetObj when isTweenScal is set. The tween runs from StartScal to
 * EndScal over 0.3 seconds. Unity calls OnEnable before Start on first activation, so the flag
 * makes OnEnable skip that first time and lets Start play it. After that, every re-enable replays
 * the tween.
 */
using UnityEngine;

public class UIScalEffect : MonoBehaviour 
{
	public bool isTweenScal = false;
	private bool isFirstActive = false;

    public GameObject targetObj = null;
	// Use this for initialization

    void Start()
	{
		if(!isFirstActive)
		{
            if (targetObj!=null&&isTweenScal)
            {
                targetObj.transform.localScale = UIEffectGlobal.StartScal;
                iTween.ScaleTo(targetObj.gameObject, iTween.Hash("scale", UIEffectGlobal.EndScal, "islocal", true, "delay", 0.05f, "time", 0.3f));
            }
			isFirstActive = true;
		}
	}

	void OnEnable()
	{
        if (isFirstActive && targetObj != null && isTweenScal)
        {
            targetObj.transform.localScale = UIEffectGlobal.StartScal;
            iTween.ScaleTo(targetObj.gameObject, iTween.Hash("scale", UIEffectGlobal.EndScal, "islocal", true, "delay", 0.05f, "time", 0.3f));
        }
	}
}
