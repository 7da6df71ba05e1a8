/*
 * Moves the effect to the mouse each frame and completes it when the left button is released.
 */
using UnityEngine;

public class UIMouseClickEffect : UIEffectAI 
{
	public override void Update ()
	{
        Vector2 pos = Input.mousePosition;
        Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1));
        gameObject.transform.position = worldPos;

        if (Input.GetMouseButtonUp(0))
        {
            base.Complate();
        }
		base.Update ();
	}
}
