/*
 * Floating tip label; ShowFinished takes the finished UITweener and destroys the tip's own
 * GameObject.
 */
using UnityEngine;

public class MessageTips : MonoBehaviour 
{
    public UILabel label_Text;

	void Start () 
    {
	}

    public void SetText(string text) 
    {
        label_Text.text = text;
    }

    public void ShowFinished(UITweener tween)
    {
        DestroyObject(gameObject);
    }
}
