using UnityEngine;

public class UVAnimation : MonoBehaviour {
	
	//velocities for movement
   public float xSpeed;
   public float ySpeed;
 
   //offset applied to uv's
   private Vector2 offset = Vector2.zero;
		
	void Start(){
		// Starts from the material's current offset, so the scroll carries on from the authored
		// value instead of jumping to zero.
		if (renderer != null && renderer.material != null) {
				offset = renderer.material.GetTextureOffset("_MainTex");
			}
	}
	void Update () {
		//accumulate displacement over time
	    offset.x += Time.deltaTime * xSpeed;
		//once the offset reaches 1, reset it to 0
		if (offset.x >= 1.0f) {
			offset.x = 0.0f;
			}
		offset.y += Time.deltaTime * ySpeed;
		if (offset.y >= 1.0f) {
			offset.y = 0.0f;
		}
		//apply the offset to the material
		if (renderer != null && renderer.material != null) {
			renderer.material.SetTextureOffset("_MainTex", offset);
		}
	}
}
