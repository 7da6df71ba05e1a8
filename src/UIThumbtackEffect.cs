/*
 * StartEffect starts a coroutine that yields once and then runs the "thumbtack" drop on targetObj.
 * When isTweenScal is set, it scales targetObj from ThumbtackStartScal to ThumbtackEndScal. It
 * also moves targetObj from local y 400 back to its current position, both over 0.1 seconds. The
 * flag makes this happen only on the first call; later calls do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIThumbtackEffect : MonoBehaviour 
{
	public bool isTweenScal = false;
	private bool isFirstActive = false;
    public GameObject targetObj = null;

    public void StartEffect()
    {
        StartCoroutine(PlayEffect());
    }

    IEnumerator PlayEffect()
    {
        yield return new WaitForSeconds(0f);

        if(!this.isFirstActive)
        {
            if (this.targetObj != null && this.isTweenScal)
            {
                this.targetObj.transform.localScale = UIEffectGlobal.ThumbtackStartScal;
                iTween.ScaleTo(this.targetObj.gameObject, iTween.Hash("scale", UIEffectGlobal.ThumbtackEndScal, "islocal", true, "delay", 0.05f, "time", 0.1f));
                // The current position is saved as the end point before the object is lifted to y
                // 400, so the move lands it where it was.
                Vector3 endPos = this.targetObj.transform.localPosition;
                this.targetObj.transform.localPosition = new Vector3(endPos.x, 400, endPos.z);
                iTween.MoveTo(this.targetObj.gameObject, iTween.Hash("position", endPos, "islocal", true, "delay", 0.05f, "time", 0.1f));
            }
            this.isFirstActive = true;
        }
    }
}
