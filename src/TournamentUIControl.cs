/*
 * Plays the "Hit" animation on click, counts down its length each frame, then sets isInBattle
 * once.
 */
using UnityEngine;

public class TournamentUIControl : MonoBehaviour 
{
	float time;
	bool isInBattle;
	bool isClick;
	void OnClick()
	{
		isClick=true;
		gameObject.animation.Play("Hit");

		time=gameObject.animation["Hit"].length;
	}
		void Update()
	{
		if(isClick)
		{
			time-=Time.deltaTime;
			if(time<=0&&!isInBattle)
			{
				isInBattle=true;

			}
		}
	}

}
