/*
 * Runs a timed effect: a positive showTime in Enter schedules Complate, which fires the data's
 * callback, clears and stops any particle system, and despawns the object to the pool.
 */
using UnityEngine;

public class EffectAI : MonoBehaviour
{
	public float showTime = -1f;
	
	public EffectSelfData effectSelfData;
	
	
	public virtual void Enter()
	{
		
		if (showTime > 0)
		{
			// showTime is in milliseconds plus a 100 ms margin, e.g. 500 gives a 0.6 second delay.
			Invoke("ComplateFuction", (showTime + 100f) * 0.001f);
		}
	}
	
	void OnDestroy()
	{
		CancelInvoke ();
	}
	
	public virtual void Update()
	{
	}

	void ComplateFuction()
	{
		Complate ();
	}
	
	public virtual void Complate()
	{
		if (effectSelfData != null && effectSelfData.CompleteFuction != null)
		{
			effectSelfData.CompleteFuction();
		}
		
		if (gameObject != null && gameObject.particleSystem != null)
		{
			gameObject.particleSystem.Clear();
			gameObject.particleSystem.Stop();
		}
		
		ObjectPoolManager.Instance.Despawn(gameObject, 0.01f);
	}
}
