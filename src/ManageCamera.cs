using UnityEngine;

/// <summary>
/// 管理相机的脚本类，主要是调用CameraManager这个姜太公在编辑器中垂钓。
/// </summary>
public class ManageCamera : MonoBehaviour {
   

	// Use this for initialization
	void Awake () {
	  //直接分配主相机
	    CameraManager.Instance.AddMainCamera(camera);
	}

}
