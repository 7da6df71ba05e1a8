/*
 * Drags an object across a horizontal plane under the mouse, and fades an object's skinned meshes
 * by swapping in copies of a loaded fade material whose _Alpha is animated. BeginDrag must run
 * before Draging, because it records the start position and the screen offset that each drag step
 * reuses. The fade begins as soon as the component starts and hides the object on reaching zero,
 * and Release puts the saved materials back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class SpriteDrag : MonoBehaviour
{
	public bool bDrag;
	Vector3 oringePosition;
	Vector3 oringeScreenPoint;
	Vector3 oringeInputPosition;
	Vector3 oringeInputScreenPoint;
	Vector3 offset;
	void Start ()
	{
		bDrag = false;
	}

	public void BeginDrag ()
	{
		oringePosition = this.transform.position;
		oringeScreenPoint = Camera.main.WorldToScreenPoint (oringePosition);
		oringeInputScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, oringeScreenPoint.z);
		oringeInputPosition = Camera.main.ScreenToWorldPoint (oringeInputScreenPoint);
		// Screen-space gap between the object and the cursor, so the object keeps the point where
		// it was grabbed instead of jumping under the cursor.
		offset = oringeScreenPoint - oringeInputScreenPoint;
		
	}

	public void Draging ()
	{
		bDrag = true;
		Vector3 nowPlayerScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, oringeScreenPoint.z);
		Vector3 curScreenPoint = nowPlayerScreenPoint + offset;
		Vector3 curPosition = Camera.main.ScreenToWorldPoint (curScreenPoint);
		Vector3 camDirection = curPosition - Camera.main.transform.position;
		camDirection.Normalize ();
		// Finds where the ray from the camera through the cursor meets the plane at the start
		// height: with the camera at y 10, the object at y 0 and a ray direction y of -0.5, t is
		// 20.
		float t = (oringePosition.y - Camera.main.transform.position.y) / camDirection.y;
		float newPosx = Camera.main.transform.position.x + camDirection.x * t;
		float newPosz = Camera.main.transform.position.z + camDirection.z * t;
		this.transform.position = new Vector3 (newPosx, oringePosition.y, newPosz);
	}
	
	public void EndDrag ()
	{
		bDrag = false;
	}
	

}
public class SpriteReleaseEffect : MonoBehaviour
{
	List<Material> materials = new List<Material> ();
	List<Material> lastMaterials = new List<Material> ();
	public float changeSpeed = 1;
	float beginAlpha = 1;
	public float finalAlpha =0;
	bool isChange = false;
	void Start ()
	{
		SkinnedMeshRenderer[] renders = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int i = 0; i < renders.Length; i++) 
		{
			if(renders[i]!=null)
			{
				Material last = renders[i].material;
				lastMaterials.Add(last);
				// Each renderer gets its own fade material instance, carrying over the old
				// texture, so changing _Alpha leaves shared assets alone.
				renders[i].material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Battle/RoleDeadMaterials")) as Material;
				renders[i].material.mainTexture=last.mainTexture;
				materials.Add(renders[i].material);
			}
		}
		// Overrides any inspector value, so the object fades out right after it starts.
		finalAlpha = 0;
		beginAlpha = 1;
		isChange = true;
		
	}


	void Update ()
	{
		if (isChange) {
			if (beginAlpha > finalAlpha) {
				// Moves changeSpeed units per second, so at 1 a fade from 1 to 0 takes one second.
				beginAlpha = beginAlpha - changeSpeed * Time.deltaTime;
				if (beginAlpha <= finalAlpha) {
					if(Mathf.Approximately(finalAlpha,0))
					{
						// A deactivated object gets no Update calls, and ChangeAlpha with a
						// positive target reactivates it.
						this.gameObject.SetActive(false);
					}
					isChange = false;
					beginAlpha = finalAlpha;
					for (int i = 0; i < materials.Count; i++) {
						materials [i].SetFloat ("_Alpha", beginAlpha);
					}
				} else {
					for (int i = 0; i < materials.Count; i++) {
						materials [i].SetFloat ("_Alpha", beginAlpha);
					}
				}			
			} else if (beginAlpha < finalAlpha) {
				beginAlpha = beginAlpha + changeSpeed * Time.deltaTime;
				if (beginAlpha >= finalAlpha) {
					isChange = false;
					beginAlpha = finalAlpha;
					for (int i = 0; i < materials.Count; i++) {
						materials [i].SetFloat ("_Alpha", beginAlpha);
					}
				} else {
					for (int i = 0; i < materials.Count; i++) {
						materials [i].SetFloat ("_Alpha", beginAlpha);
					}
				}				
			} else {
				isChange=false;
			}
		}
	}

	public void ChangeAlpha (float finalAlpha)
	{
		if(finalAlpha<0)
		{
			finalAlpha=0;
		}
		if(finalAlpha>0)
		{
			this.gameObject.SetActive(true);
		}
		this.finalAlpha = finalAlpha;
		isChange = true;
	}
	public void ChangeAlphaDirect(float finalAlpha)
	{
		if(finalAlpha<0)
		{
			finalAlpha=0;
		}
		this.finalAlpha=finalAlpha;
		beginAlpha=finalAlpha;
		if(Mathf.Approximately(finalAlpha,0))
		{
			this.gameObject.SetActive(false);
		}
		if(finalAlpha>0)
		{
			this.gameObject.SetActive(true);
		}
		for(int i=0;i<materials.Count;i++)
		{
			materials[i].SetFloat("_Alpha",finalAlpha);
		}
	}
	/// <summary>
	/// Release the Material Reference is origine materials.
	/// </summary>
	public void Release ()
	{
		for(int i=0;i<materials.Count;i++)
		{
			materials[i].SetFloat("_Alpha",1);
		}
		SkinnedMeshRenderer[] renders = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int i = 0; i < renders.Length; i++)
		{
			if(renders[i]!=null)
			{			
				// The index into lastMaterials relies on the child renderers being the same, and
				// in the same order, as in Start.
				renders[i].material=lastMaterials[i];

			}
		}
	}
		
}
