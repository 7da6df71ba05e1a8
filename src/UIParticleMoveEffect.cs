/*
 * On completion, instead of ending in place, the effect flies to targetPos in world space. The
 * move takes 0.6 seconds after a 0.1-second delay. The object is then destroyed immediately, and
 * the stored completion callback runs.
 */
using UnityEngine;

public class UIParticleMoveEffect : UIEffectAI 
{
    private bool isMove = false;

    public Vector3 targetPos = Vector3.zero;

	public override void Complate ()
	{
        iTween.CompleteMethod moveIntoCompleted = new iTween.CompleteMethod(MoveIntoComplete);

        iTween.MoveTo(gameObject, iTween.Hash("position",targetPos, "islocal", false, "delay", 0.1f, "time", 0.6f, "oncomplete",moveIntoCompleted));
	}

    private void MoveIntoComplete()
    {
        // The object is destroyed before the callback runs, so the callback should not rely on
        // this object.
        GameObject.DestroyImmediate(gameObject);
        if (effectSelfData.CompleteFuction != null)
        {
            effectSelfData.CompleteFuction();
        }
    } 
}
