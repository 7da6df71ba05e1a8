/*
 * A UI-layer effect that moves itself and its children onto the UIEffect layer, applies the
 * configured offset, and sorts its particles by depth before the base Enter runs. On completion it
 * runs the callback, then destroys itself or freezes its particles.
 */
using UnityEngine;

public class UIEffectAI : EffectAI {

	public int depth;

	public UIEffectAI ()
	{
	}

	public override void Enter ()
	{
		Utilities.SetModelsInLayer (gameObject, (int)EnumLayer.UIEffect);
		
		transform.localPosition = effectSelfData.offsetPosition;
		transform.localRotation = Quaternion.Euler(effectSelfData.offsetRotation);
		// 设置ParticleSystem 的renderQueue
		ParticleSystem[] renders = gameObject.GetComponentsInChildren<ParticleSystem> ();
		for (int i = 0; i < renders.Length; i++) {
			// 3000 is Unity's Transparent queue, so depth 5 gives 3005 and higher depths draw
			// later.
			renders[i].renderer.material.renderQueue = 3000+depth;
		}

		base.Enter ();
	}

	public override void Update ()
	{
		
	}

	/// <summary>
	/// The callback runs before destruction. When isEndPause is set, the object is kept and every
	/// child particle system is paused in place.
	/// </summary>
	public override void Complate ()
	{
		if(effectSelfData.CompleteFuction!=null){
			effectSelfData.CompleteFuction();
		}
		if (!effectSelfData.isEndPause){
			Object.Destroy(gameObject,0.01f);
		}else{
			ParticleSystem[] ps = gameObject.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < ps.Length; i++)
			ps[i].Pause(true);
		}
	}

}
