/*
 * Scripts a scene made of objects indexed in sceneRender.otherGameObject, with object 1 as the
 * camera. OnLoad attaches an AnimationControl to object 2, then branches on
 * wuxingshanModule.IsRescue(). If true, it sets the camera clip's time to its end before playing
 * it, hides objects 4 and 7, opens theOfficialWelfareResuceMonkeyUI and starts the swing of object
 * 2; if false, it registers a trigger that runs CameraMove. Later steps chain through
 * RegisterTrigger: AfterClickButton leads to Zhengtuo, then HideWukong, then ShowCard, each
 * registering the next.
 */
using System;
using UnityEngine;

public class WuXingShanScene : BaseScene
{
	private WuxingshanModule wuxingshanModule;

	public WuXingShanScene()
	{
			
	}

	protected override void OnLoad()
	{
		wuxingshanModule = ModuleManager.Instance.GetModule<WuxingshanModule>();
		AddProperty(0, false);
		// ShowCard plays through this control, so it is created before either branch runs.
		cardAnimationControl = sceneRender.otherGameObject [2].AddComponent<AnimationControl>();
		if (wuxingshanModule.IsRescue ())
		{
			GameObject shanCalmera = sceneRender.otherGameObject[1];
			cameraAnimationControl = shanCalmera.AddComponent<AnimationControl>();

			shanCalmera.transform.LookAt(sceneRender.otherGameObject[0].transform);
			shanCalmera.animation["cameramove"].time = shanCalmera.animation["cameramove"].length;
			cameraAnimationControl.Play("cameramove");
            sceneRender.otherGameObject[4].SetActive(false);
            sceneRender.otherGameObject[7].SetActive(false);
			// No completion handler is attached in this branch, so the UI opens at once instead of
			// after the camera clip.
			UIManager.Instance.OpenUICloseOthers(EnumUIType.theOfficialWelfareResuceMonkeyUI, new object[0]);
			ShowCardAfterRescue();
		}
		else
		{
			// CameraMove runs when this trigger fires and performs the camera move that the rescue
			// branch skips.
			RegisterTrigger ("101371001", new EventUnit (CameraMove));
		}
		sceneRender.otherGameObject [5].animation.Play ("zhengza");
		base.OnLoad();
	}

	private void CameraMove(object obj, EventArgs ea)
	{
		GameObject shanCalmera = sceneRender.otherGameObject[1];
		cameraAnimationControl = shanCalmera.AddComponent<AnimationControl>();
		// Subscribed before Play so the first timed completion reaches the handler, which removes
		// itself so the UI opens only once.
		cameraAnimationControl.AnimationOnceComplete += new EventHandler<AnimationEventArgs>(HandleCameraAnimationOnceComplete);
		shanCalmera.transform.LookAt(sceneRender.otherGameObject[0].transform);
		cameraAnimationControl.Play("cameramove");
		sceneRender.otherGameObject [5].animation.Play ("zhengza");
	}

	void HandleCameraAnimationOnceComplete (object sender, AnimationEventArgs e)
	{
		UIManager.Instance.OpenUICloseOthers(EnumUIType.theOfficialWelfareResuceMonkeyUI, new object[0]);
		// A new delegate built from the same instance method compares equal, so this removes the
		// earlier subscription.
		cameraAnimationControl.AnimationOnceComplete -= new EventHandler<AnimationEventArgs>(HandleCameraAnimationOnceComplete);
	}

	protected override void OnRelease()
	{
		base.OnRelease();
	}

	protected override void OnSceneNotify(EnumSceneNotifyType type, object content)
	{
		base.OnSceneNotify(type, content);
	}

	protected override void DoNotifyEnd(EnumSceneNotifyType type, object content)
	{
		base.DoNotifyEnd(type, content);
	}

	protected override void OnPlayBackgroundAudio() 
	{
		AudioManager.Instance.PlayGameAudio(103199);
	}

	public override void OnUpdate(float ElapsedSeconds)
	{
		if (sceneRender != null)
		{
			// Keeps object 1 aimed at object 0 every frame, while its clip or the iTween shakes
			// move it.
			sceneRender.otherGameObject [1].transform.LookAt (sceneRender.otherGameObject [0].transform);
		}
		base.OnUpdate(ElapsedSeconds);
	}

	public void HideEffect()
	{
		sceneRender.otherGameObject [4].SetActive (false);
		iTween.ShakePosition(sceneRender.otherGameObject [1],iTween.Hash("amount", new Vector3(0, 0, 0.1f), 
		                                                                 "time", 1.0f,
		                                                                 "delay",0.5f));
		sceneRender.otherGameObject [7].SetActive (true);
	}

	public void AfterClickButton()
	{
		// Stop clears the current clip, PlayNow starts zhengtuo immediately, and CompleteOthers
		// queues idle to follow when it ends.
		sceneRender.otherGameObject[5].animation.Stop();
		sceneRender.otherGameObject[5].animation.PlayQueued("zhengtuo",QueueMode.PlayNow);
		sceneRender.otherGameObject[5].animation.PlayQueued("idle",QueueMode.CompleteOthers);
		// HideWukong registers this same trigger id again to reach ShowCard.
		RegisterTrigger("101371002",new EventUnit(Zhengtuo));
	}

	public void Zhengtuo(object obj, EventArgs ea)
	{
		iTween.ShakePosition(sceneRender.otherGameObject[1],new Vector3(0,0,0.2f),1.0f);
		sceneRender.otherGameObject [3].animation.Play ("frac");
		RegisterTrigger("101371003",new EventUnit(HideWukong));
	}

	public void HideWukong(object obj, EventArgs ea)
	{
		sceneRender.otherGameObject [6].SetActive (true);
		sceneRender.otherGameObject[5].SetActive(false);
		RegisterTrigger("101371002",new EventUnit(ShowCard));
	}

	public void ShowCard(object obj, EventArgs ea)
	{
		cardAnimationControl.Play ("paianimation");
		iTween.ShakePosition(sceneRender.otherGameObject[1],
		                     iTween.Hash("amount", new Vector3(0, 0, 0.05f), 
		                                 "time", 0.5f,
		                                 "delay",0.8f));
	}

	public void ShowCardEffect()
	{
		sceneRender.otherGameObject [8].SetActive (true);
		sceneRender.otherGameObject [9].SetActive (true);
	}

	public void ShowCardAfterRescue()
	{
		// Starts at -10 degrees about y; RotateAdd of +10 with ping-pong looping then swings the
		// object between -10 and 0 every 0.5 s.
		sceneRender.otherGameObject[2].transform.localScale = new Vector3(0.1f,0.1f,0f);
		sceneRender.otherGameObject[2].transform.rotation = Quaternion.Euler(new Vector3(0, -10.0f, 0));
		sceneRender.otherGameObject [8].SetActive (true);
		iTween.RotateAdd(sceneRender.otherGameObject[2].gameObject,
		                 iTween.Hash("amount", new Vector3(0, 10, 0f),
		                             "time", 0.5f,"looptype",iTween.LoopType.pingPong,string.Empty,iTween.EaseType.linear));

	}

	public void HideCardAfterRescue()
	{
		// Reverses ShowCardAfterRescue: shrinks the object, resets its rotation, hides object 8
		// and stops the iTween swing.
		sceneRender.otherGameObject[2].transform.localScale = new Vector3(0.01f,0,0f);
		sceneRender.otherGameObject[2].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		sceneRender.otherGameObject [8].SetActive (false);
		iTween.Stop(sceneRender.otherGameObject[2].gameObject);
	}

	public AnimationControl cardAnimationControl;
	AnimationControl cameraAnimationControl;
}
