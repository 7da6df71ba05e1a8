using UnityEngine;

///角色位置挂点
public enum SpriteMountPoint
{
    Node = 0,   //节点
    Body = 1,   //身体
    Root = 2,   //Pose骨骼
    /// <summary>
    /// Alias of Root, so both resolve to the component's own GameObject.
    /// </summary>
    Model = Root,
    /// <summary>
    /// Effect mount names: chest and head are the chest and head points, the sole (foot) is the
    /// model's own GameObject, as FightSprite.GetMountPoint resolves them.
    /// </summary>
    Chest = Body,
    Head = Node,
    Sole = Root,
    Foot = Sole,
}

public class BaseRenderComponent : MonoBehaviour 
{
    public Renderer render;
    public Animation spriteAnimation;
	public GameObject chestPoint;
	public GameObject headPoint;
	public GameObject leftHandPoint;
	public GameObject rightHandPoint;
    public GameObject mouthPoint;
	public GameObject propsPoint;
	public bool hasHpBar = false;
	public GameObject cameraPoint;
	public GameObject[] effectMountPoint = null;
    
    public bool hasShadow = true;
    public Vector2 shadowSize = new Vector2(1.0f, 1.0f);
    public int prototypeID = -1;
    public int ID = -1;
    public Vector3 skillEffectUIOffset = Vector3.zero;

    /// <summary>
    /// Node maps to the head point and Body to the chest; any other value yields null, and
    /// unassigned points also return null.
    /// </summary>
    public GameObject GetMountPoint(SpriteMountPoint spriteMountPoint)
    {
        switch (spriteMountPoint)
        {
            case SpriteMountPoint.Body:
                return chestPoint;
            case SpriteMountPoint.Root:
                return gameObject;
            case SpriteMountPoint.Node:
                return headPoint;
            default:
                return null;
        }
    }
}
