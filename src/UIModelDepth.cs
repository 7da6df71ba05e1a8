using UnityEngine;

/// <summary>
/// UI使用渲染模型时，使用该脚本调节模型排序
/// </summary>
public class UIModelDepth : MonoBehaviour 
{
    /// <summary>
    /// Render queue becomes 3000 + depth, so models sort among transparent geometry by this value.
    /// </summary>
    public int depth=0;

	// Use this for initialization
	void Start () 
    {
        UnityEngine.SkinnedMeshRenderer[] renders = gameObject.GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>();
        
        for (int i = 0; i < renders.Length; i ++ )
        {
            // Reading .materials creates per-renderer material instances, so shared materials
            // elsewhere are not changed. This runs only once, in Start.
            for (int j = 0; j < renders[i].materials.Length; j ++ )
            {
                renders[i].materials[j].renderQueue = 3000 + depth;
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
