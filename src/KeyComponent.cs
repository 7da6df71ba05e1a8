/*
 * Sets the sibling label's text from LanguageManager using keyId while playing.
 */
using UnityEngine;

public class KeyComponent : MonoBehaviour {

	public int keyId;

	void Awake()
	{
		if (Application.isPlaying)
		{
			var label = GetComponent<UILabel>();
			label.text = LanguageManager.Instance.GetText(keyId);
		}
	}
	

}
