/*
 * Base for camera effects: subclasses override the empty virtual hooks, and setting IsFinish to
 * true invokes callBack when one is assigned.
 */
using UnityEngine;

public class BaseCameraEffect {

	public Camera camera ;
	private bool isFinish;
	public CameraEffectFinishHandler callBack ;

	public  bool IsFinish{
		set{isFinish = value;if(isFinish && callBack != null) callBack();}
		get{return isFinish;}
	}


	public virtual void Init() {}
	public virtual void Update( float ElapsedSeconds ){}
	public virtual void Destory (){}


	public void Break(){
		// Sets the field directly rather than through IsFinish, so callBack is not invoked.
		isFinish = true;
	}

}
