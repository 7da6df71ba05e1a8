/*
 * Builds the two selectable hero models for character creation and keeps the chosen one in front.
 * Awake publishes the static Instance and then creates both models. Each model gets a
 * CreateMajorControll, mouse spin and a click collider, and the effect anchors that
 * CreateMajorControll reads are collected here. On "CreateMajorType" the selected model moves to
 * the origin and the other to x = 2, and Start applies the male layout once before any
 * notification arrives.
 */
using UnityEngine;

public class CreateMajorInit : MonoBehaviour
{
    public GameObject objHeroParent;
    private GameObject objMale;
	private GameObject objFemale;

    public GameObject objMaleEffectPoint;
    public GameObject objFemaleEffectLeftHandPoint;
    public GameObject objFemaleEffectRightHandPoint;
    public GameObject objFemaleEffectPropsPoint;

    public GameObject objBackGround;
    
    private EnumHeroType currType = EnumHeroType.heroMale;

    public static CreateMajorInit Instance = null;

    void Awake()
    {
        // Set first so that CreateMajorControll instances can reach the anchor fields through it.
        Instance = this;
        CreateHero();

        MessageController.Instance.AddNotification("CreateMajorType", ResponseCreateMajorData);
    }

    void Start()
    {
        // A null notification stands for the default male layout.
        ResponseCreateMajorData(null);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("CreateMajorType", ResponseCreateMajorData);
    }

    private void CreateHero()
    {
        HeroPrototype heroProto = PrototypeManager.Instance.GetPrototype<HeroPrototype>(1042101);
        objMale = Utilities.CreateSceneModel(heroProto.PrefabPath, Vector3.zero, new Vector3(0, 180, 0));
		CreateMajorControll controll = objMale.AddComponent<CreateMajorControll>();
		controll.SetCreateMajorData(EnumHeroType.heroMale);
		objMale.AddComponent<SpinWithMouse>();
		
		// The collider is what lets the model receive the click that CreateMajorControll.OnClick
		// handles.
		BoxCollider col = objMale.AddComponent<BoxCollider>();
		col.size = new Vector3(1, 1, 1);

        Utilities.SetModelsInLayer(objMale, 9);
        objMale.transform.parent = objHeroParent.transform;
        objMale.transform.localPosition = Vector3.zero;
        // The male effect anchors to the model root itself.
        objMaleEffectPoint = objMale;

        heroProto = PrototypeManager.Instance.GetPrototype<HeroPrototype>(1042201);
        objFemale = Utilities.CreateSceneModel(heroProto.PrefabPath, Vector3.zero, new Vector3(0, 180, 0));
		CreateMajorControll controll1 = objFemale.AddComponent<CreateMajorControll>();
		controll1.SetCreateMajorData(EnumHeroType.heroFemale);
		objFemale.AddComponent<SpinWithMouse>();
		
		BoxCollider col1 = objFemale.AddComponent<BoxCollider>();
		col1.size = new Vector3(1, 1, 1);

        Utilities.SetModelsInLayer(objFemale, 9);

        objFemale.transform.parent = objHeroParent.transform;
        objFemale.transform.localPosition = Vector3.zero;

        // The female prefab must carry a BaseRenderComponent, whose hand and props points become
        // the effect anchors.
        BaseRenderComponent baseRendComp = objFemale.GetComponent<BaseRenderComponent>();
        objFemaleEffectLeftHandPoint = baseRendComp.leftHandPoint;
        objFemaleEffectRightHandPoint = baseRendComp.rightHandPoint;
        objFemaleEffectPropsPoint = baseRendComp.propsPoint;
        // Starts offset at x = 2, the same place ResponseCreateMajorData uses for the hero that is
        // not selected.
        objFemale.transform.localPosition = new Vector3(2, 0, 0);
    }

	private void ResponseCreateMajorData(Notification notify)
	{
        EnumHeroType type = EnumHeroType.heroMale;
        if (notify!=null)
        {
            type = (EnumHeroType)(int)notify.Content;
        }
	    // Any type other than the two handled leaves both positions as they are.
	    switch (type)
	    {
            case EnumHeroType.heroMale:
                objMale.transform.localPosition = Vector3.zero;
                objFemale.transform.localPosition = new Vector3(2, 0, 0);
                break;
            case EnumHeroType.heroFemale:
                objFemale.transform.localPosition = Vector3.zero;
                objMale.transform.localPosition = new Vector3(2, 0, 0);
                break;
	    }
	}
}
