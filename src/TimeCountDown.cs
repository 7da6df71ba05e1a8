/*
 * Counts down a delay in Update and, when it reaches zero, calls back into the stored BattleScene
 * with the stored id: BeginActionCountDown for type 1 and BeginBattleCountDown for type 2.
 */
using UnityEngine;

public class TimeCountDown:MonoBehaviour
{
	private BattleScene battleScene;
	private int ID;
	/// <summary>
	/// Set to 1 or 2 by whichever begin method was used; a later begin call replaces the pending
	/// countdown.
	/// </summary>
	private int type;
	private bool isBegin;
	private float countDownTime;
	public void beginCountDown(float time ,BattleScene scene,int id){
			this.type = 1;
			ID= id;
			this.battleScene = scene;
			isBegin =true;
			countDownTime = time;
	}
	public void beginBattleCountDown(float time ,BattleScene scene,int id){
			this.type = 2;
			ID = id;
			this.battleScene = scene;
			isBegin =true;
			countDownTime = time;
	}
	public void CountDownBack(){
			isBegin = false;
			battleScene.BeginActionCountDown(null,null,ID);
	}
	public void BeginBattleCountDownBack(){
			isBegin = false;
		battleScene.BeginBattleCountDown(null,null,ID);
	}
	public void Cancel(){
			isBegin = false;
	}
	void Update(){
			if (isBegin){
				countDownTime -= Time.deltaTime;
				if (countDownTime <=0){
						if(type == 1){
						CountDownBack();
							}else if(type == 2){
						BeginBattleCountDownBack();
							}
						isBegin = false;
				}
			}
	}
}
