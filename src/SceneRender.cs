/*
 * Drives the battle backdrop. Awake instantiates the scene root and position group prefabs, and
 * InitPositionGroup steps to the next CenterPoint child and places the camera. OnUpdate, called
 * from outside each frame, either marches the sprites to the next point or, when isSceneMove is
 * set, keeps rotating the root and recycles its parts. MoveScene starts a march after
 * moveSceneDelay; when the march ends, moveComplete fires and the sprites snap to their new slots.
 */
using UnityEngine;

public class SceneRender : MonoBehaviour {
    public GameObject sceneRoot;
	public bool isDynamicGenerateScenePart = false;
	public GameObject[] scenePart;
	public Vector3[] partOriginalPosition;
	public Vector3[] partOriginalRotation;
	public Vector3[] scenePartSize;
	public Vector3[] scenePartAngleSize;
	private Vector3 moveDistance;
	private Vector3 rotateAngle;
	public bool isSceneMove = false;
	public float moveSceneDelay = 1f;
	public GameObject positionGroupObj;
	public int centerPointCount;
	private int changeIndex = 0;
	public Vector3 moveSpeed;
	public Vector3 rotateSpeed;
    public SceneRenderMoveComplete moveComplete;
    public GameObject[] otherGameObject;               ///<挂在场景根节点上的其他游戏物体
    //QTE动态镜头
    public GameObject qteSceneObject;
    
	[HideInInspector]
	public PositionGroup positionGroup;
	private bool isMove = false;
	public int currentSceneIndex = 0;
	private Transform centerPoint;
	private Transform lastCenterPoint;
	[HideInInspector]
	public FightSprite[] sprites;
	private float moveTime = 2f;
	private CharacterController[] controllers = new CharacterController[6];

	// Use this for initialization
	public void Awake () {
        //只实例化一份初始的游戏场景
        if (sceneRoot!=null)
        {
            // The prefab field is replaced by its instance, so later code works on the live copy.
            sceneRoot = Object.Instantiate(sceneRoot) as GameObject;

            if (isDynamicGenerateScenePart)
            {
                for (int i = 0; i < scenePart.Length; i++)
                {
                    //过场景实例化
                    scenePart[i] = Object.Instantiate(scenePart[i]) as GameObject;
                    StaticBatchingUtility.Combine(scenePart[i]);
                    scenePart[i].transform.parent = sceneRoot.transform;
                    scenePart[i].transform.localPosition = partOriginalPosition[i];
                    scenePart[i].transform.localRotation = Quaternion.Euler(partOriginalRotation[i]);
                }
            }
            else
            {
                StaticBatchingUtility.Combine(sceneRoot.gameObject);
            }
        }
        //只实例化一份初始的点位打包物体的buyGO
        if (positionGroupObj!=null)
        {
            positionGroupObj = Object.Instantiate(positionGroupObj) as GameObject;
        }

	}
    /// <summary>
    /// 在销毁前的清理
    /// </summary>
    void OnDestroy()
    {
        // Stops a pending OnMoveScene from firing after destruction.
        CancelInvoke();
    }

	public void ChangeComplate(){
	}

	public void InitPositionGroup(){
		lastCenterPoint = centerPoint;
		currentSceneIndex++;
		// currentSceneIndex is incremented first, so the first call looks up "CenterPoint1"; a
		// missing child leaves centerPoint null and the next line throws.
		centerPoint = sceneRoot.transform.FindChild("CenterPoint"+currentSceneIndex);
		positionGroupObj.transform.position = centerPoint.position;
		positionGroup = positionGroupObj.GetComponent<PositionGroup> ();
        CameraManager.Instance.SetCameraOriginal(positionGroup.GetCameraPosition(), positionGroup.GetCameraRotation());
	}

	public void MoveScene(){
		if (!isSceneMove) {
			if(lastCenterPoint!=null){
				float distance = Vector3.Distance(centerPoint.position, lastCenterPoint.position);
				// March time matches the 6 units per second used in OnUpdate, so points 12 units
				// apart give 2 seconds; with no previous point the current moveTime is kept.
				moveTime = distance/6f;
			}			
			Invoke("OnMoveScene",moveSceneDelay);
		}
	}

	private void OnMoveScene(){
		if (!isSceneMove) {
			isMove = true;
			//获取站在第一个位置的怪物
			int firstMonsterIndex = -1;
			for(int i = 0;i<sprites.Length;++i){
				if(sprites[i]!=null){
					// Controllers are cached by sprite index, so sprites may have at most 6
					// entries.
					controllers[i] = sprites[i].gameObject.GetComponent<CharacterController>();
					sprites[i].SetShow("Run",0.8f,WrapMode.Loop,false);
					if(!sprites[i].IsDead()){
						// This is overwritten for each living sprite, so it ends as the highest
						// index of a living sprite; at least one sprite must be alive or the
						// camera line throws.
						firstMonsterIndex = i;
					}
				}
			}
			//根据第一个怪物改变相机跟随
			Camera.main.transform.parent = sprites[firstMonsterIndex].transform;
            AudioManager.Instance.PlayGameAudio(103186);//[策划提出]播放场景移动音效
		}
	}

	public void Release(){
		sprites = null;

		for(int i = 0 ;i < controllers.Length;++i){
			controllers[i] = null;
		}
		controllers = null;

	}

	public void OnUpdate(float ElapsedSeconds){
		if (sceneRoot!=null) {
			if (!isSceneMove) {
				if (isMove) {
					for(int i = 0 ;i < sprites.Length;++i){
						if(sprites[i]!=null){
							controllers[i].Move(sprites[i].transform.forward * 6f * ElapsedSeconds);
						}
					}
					moveTime -= ElapsedSeconds;
					if(moveTime<=0){
                        moveComplete();                       ///<攻击暗雷怪物的事件
                        isMove = false;
						moveTime = 1.5f;
						for(int i = 0 ;i < sprites.Length;++i){
							if(sprites[i]!=null){
								PropertyItem campPro = sprites[i].GetProperty(EnumSpriteProperties.Camp);
								sprites[i].transform.position = positionGroup.GetPosition((EnumCampType)campPro.Content,sprites[i].PositionIndex);
								// The snapped position becomes the sprite's HomePosition property.
								sprites[i].GetProperty(EnumSpriteProperties.HomePosition).Content = sprites[i].gameObject.transform.position;
							}
						}
						Camera.main.transform.parent = null;
						AudioManager.Instance.StopGameAudio(103186);//[策划提出]取消播放场景移动音效
					}
				}
			}else{
				rotateAngle +=  rotateSpeed * ElapsedSeconds;
				sceneRoot.transform.Rotate(rotateSpeed*ElapsedSeconds);

				//瞬移场景位置
				int nextCenterPoint = (currentSceneIndex + 1)%centerPointCount;
				// A part switch happens once the accumulated angle on any axis passes half the sum
				// of the current and next part sizes, so sizes of 30 and 40 on y switch after 35.
				if( rotateAngle.x > (scenePartAngleSize[nextCenterPoint].x + scenePartAngleSize[currentSceneIndex].x)*0.5f ||
				    rotateAngle.z > (scenePartAngleSize[nextCenterPoint].z + scenePartAngleSize[currentSceneIndex].z)*0.5f ||
				    rotateAngle.y > (scenePartAngleSize[nextCenterPoint].y + scenePartAngleSize[currentSceneIndex].y)*0.5f
				    ){
					
					//找到追溯场景块的位置
					Vector3 angle = Vector3.zero;
					for(int i=0;i<scenePartAngleSize.Length;++i){
						angle += scenePartAngleSize[i];
					}
					// The leaving part is turned back by the sum of all part angles, so three
					// parts of 30 each rotate it by -90 about its own axes.
					scenePart[changeIndex].transform.Rotate(angle*-1,Space.Self);
					
					//博弈当前场景块的位置
					changeIndex ++;
					// Both indices wrap modulo centerPointCount, so scenePartAngleSize and
					// scenePart need at least that many entries.
					changeIndex %= centerPointCount;
					
					currentSceneIndex ++;
					currentSceneIndex %= centerPointCount;
					
					rotateAngle.Set(0,0,0);
				}
			}
		}
	}
}
