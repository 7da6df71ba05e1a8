/*
 * Holds the settings of one effect instance: placement offsets, follow options, an end-pause flag
 * and a completion callback, which EffectAI invokes when the effect completes; the copy
 * constructor duplicates every field.
 */
using UnityEngine;

public class EffectSelfData{
	///id
	public int id = -1;
	
	///offset position
	public Vector3 offsetPosition = Vector3.zero;
	
	public Vector3 offsetRotation = Vector3.zero;
	
	public bool isFollow =false;
	
	public bool isFollowRotate = false;

	///跟随对象
	public GameObject followOBj;

	//是否执行结束等待
	public bool isEndPause = false;
	
	public delegate void CompleteMethod();

	public CompleteMethod CompleteFuction;
	public EffectSelfData()
	{
	}

	/// <summary>
	/// References to followOBj and the callback delegate are shared with the source, not cloned.
	/// </summary>
	public EffectSelfData(EffectSelfData selfData)
	{
		this.id = selfData.id;
		this.isFollow = selfData.isFollow;
		this.isFollowRotate = selfData.isFollowRotate;
		this.followOBj = selfData.followOBj;
		this.isEndPause = selfData.isEndPause;
		this.offsetPosition = selfData.offsetPosition;
		this.offsetRotation = selfData.offsetRotation;
		this.CompleteFuction = selfData.CompleteFuction;
	}
}
