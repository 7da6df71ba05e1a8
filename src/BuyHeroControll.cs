/*
 * Stages the hero reveal after a draw: it reads the draw type from the shop module, shows either
 * the single or the multi display root, and spawns each drawn hero with its effects on a display
 * anchor. Start finds or opens BuyHeroSuccessUI and then runs CreateBuyHeroToParent, which picks
 * the hero and anchor and starts a timed chain: LoadBuyHeroResourcesToParent, then CreateHero 0.3
 * s later, then CreateComplete 0.1 s after that. For buyHeroHighMore, CreateComplete advances
 * showIndex and restarts the chain for each hero; otherwise, or once the list is used up, it asks
 * the UI to show the buy buttons. The static Instance lets the UI read currHeroPrototype while the
 * chain runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyHeroControll : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; BuyHeroSuccessUI reads currHeroPrototype and the
    /// display roots through it, so a controller must exist whenever those UI paths run.
    /// </summary>
    public static BuyHeroControll Instance = null;

    private ShopModule shopModule;
    private OfficialEventsModule officialEventsModule;

    public GameObject objSingle;
    public GameObject objMore;
    public GameObject[] heroMoreObj;
    public GameObject heroSingleObj;
    /// <summary>
    /// Anchors for the multi draw, indexed by showIndex; it needs at least as many entries as
    /// shopModule.showBuyHeroList, since CreateComplete reads one per hero.
    /// </summary>
    public GameObject[] heroMoreObjParent;
    public GameObject heroSingleObjparent;

    /// <summary>
    /// Spawned heroes and their quality effects, destroyed one by one in OnDestroy.
    /// </summary>
    private List<GameObject> addHeroList;
    /// <summary>
    /// Position in the multi draw list; also passed to SetHeroName to pick the matching name cell.
    /// </summary>
    private int showIndex = 0;

    private BuyHeroSuccessUI buyHeroSuccessUI;

    [HideInInspector]
    public HeroPrototype currHeroPrototype;

    private GameObject currParent;
    void Awake()
    {
        Instance = this;
        shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        addHeroList = new List<GameObject>();
        // Hides the root this draw type does not use; the multi root stays only for
        // buyHeroHighMore, and types not listed leave both roots as they are.
        switch (shopModule.currBuyHeroType)
        {
            case EnumBuyHeroType.buyHeroLow:
            case EnumBuyHeroType.buyHeroMiddle:
            case EnumBuyHeroType.buyHeroHighOnce:
			case EnumBuyHeroType.buyHeroFirstMiddle:
			case EnumBuyHeroType.buyHeroFirstHigh:
				objMore.SetActive(false);
                break;
            case EnumBuyHeroType.buyHeroHighMore:
                objSingle.SetActive(false);
                break;
            case EnumBuyHeroType.timeLimitDrawHeroFree:
                objMore.SetActive(false);
                break;
            case EnumBuyHeroType.timeLimitDrawHeroBuy:
                objMore.SetActive(false);
                break;
            default:
                break;
        }
    }
	void Start()
    {
	    buyHeroSuccessUI = UIManager.Instance.GetUI<BuyHeroSuccessUI>(EnumUIType.theBuyHeroSuccessUI);
        // The result UI may not be open yet; opening it and fetching again sets buyHeroSuccessUI
        // before CreateBuyHeroToParent calls into it.
        if (buyHeroSuccessUI == null)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBuyHeroSuccessUI);
            buyHeroSuccessUI = UIManager.Instance.GetUI<BuyHeroSuccessUI>(EnumUIType.theBuyHeroSuccessUI);
        }
        CreateBuyHeroToParent();
	}
    void OnDestroy()
    {
        // Stops any pending CreateHero or CreateComplete so neither runs after the objects below
        // are gone.
        CancelInvoke();
        foreach (GameObject gameObject in addHeroList)
        {
            Destroy(gameObject);
        }
        addHeroList.Clear();
        // Returns everything in the "buyHero" pool, then removes the buyHeroPoolManager child
        // under the Game object if one exists.
        ObjectPoolManager.Instance.DespawnAll("buyHero");
        var trans = Game.Instance.gameObject.transform.FindChild("buyHeroPoolManager");
        if (trans!=null)
        {
            DestroyImmediate(trans.gameObject);
        }
    }
    /// <summary>
    /// 创建英雄
    /// </summary>
    public void CreateBuyHeroToParent()
    {
        // Resetting here lets a repeated call start again from the first hero and anchor, with the
        // result panels and names cleared.
        showIndex = 0;
        buyHeroSuccessUI.HideAllGameObject();
        if (shopModule.currBuyHeroType == EnumBuyHeroType.buyHeroHighMore)
        {
            objSingle.SetActive(false);
            objMore.gameObject.SetActive(true);
            currHeroPrototype = shopModule.showBuyHeroList[showIndex];
            currParent = heroMoreObjParent[showIndex];
            LoadBuyHeroResourcesToParent();
        }
        else if (shopModule.currBuyHeroType == EnumBuyHeroType.timeLimitDrawHeroFree)
        {
            objSingle.SetActive(true);
            objMore.gameObject.SetActive(false);

            // Both time-limited types take only the first entry of the events module's list and
            // use the single anchor.
            currHeroPrototype = officialEventsModule.showTimeListDrawHeroList[0];
            currParent = heroSingleObjparent;
            LoadBuyHeroResourcesToParent();
        }
        else if (shopModule.currBuyHeroType == EnumBuyHeroType.timeLimitDrawHeroBuy)
        {
            objSingle.SetActive(true);
            objMore.gameObject.SetActive(false);

            currHeroPrototype = officialEventsModule.showTimeListDrawHeroList[0];
            currParent = heroSingleObjparent;
            LoadBuyHeroResourcesToParent();
        }
        else
        {
            objSingle.SetActive(true);
            objMore.gameObject.SetActive(false);
         
            // Every other type shows the first hero of the shop list on the single anchor.
            currHeroPrototype = shopModule.showBuyHeroList[0];
            currParent = heroSingleObjparent;
            LoadBuyHeroResourcesToParent();
        }
    }
    private void LoadBuyHeroResourcesToParent()
    {

        // The first create effect is parented to the anchor with a zero local position, so it
        // follows the anchor; CreateHero runs 0.3 s later on the same currParent and
        // currHeroPrototype, which must not change in between.
        var effect = EffectManager.Instance.PlaySingleEffect(shopModule.heroEffectPath + shopModule.heroCreateEffect[0], Vector3.zero, Vector3.zero, new EffectSelfData(), 2000);
        effect.transform.parent = currParent.transform;
        effect.transform.localPosition = Vector3.zero;
        Invoke("CreateHero", 0.3f);
        AudioManager.Instance.PlayGameAudio(1031205);
    }
    private void CreateHero()
    {
        // The second effect, the hero and its quality effect go into the "buyHero" pool and are
        // placed at the anchor's world position rather than parented to it.
        var effect = EffectManager.Instance.PlaySingleEffect("buyHero", shopModule.heroEffectPath + shopModule.heroCreateEffect[1], Vector3.zero, Vector3.zero, new EffectSelfData(), 2000);
        effect.transform.position = currParent.transform.position;
        
        // Spawned turned 180° around Y; a SpinWithMouse component is added on every spawn.
        GameObject buyheroGameObject = ObjectPoolManager.Instance.Spawn("buyHero", currHeroPrototype.PrefabPath, Vector3.zero, Quaternion.Euler(new Vector3(0, 180, 0)));
        buyheroGameObject.transform.position = currParent.transform.position;
        buyheroGameObject.AddComponent<SpinWithMouse>();
        var characterController = buyheroGameObject.GetComponent<CharacterController>();
        characterController.radius = 0.5f;
        addHeroList.Add(buyheroGameObject);

        // The quality effect is chosen by indexing heroQualityEffect with the hero's Quality, so
        // that list must cover every quality value; it sits 0.2 units above the anchor.
        var heroQualityEffect = EffectManager.Instance.PlaySingleEffect("buyHero", shopModule.heroEffectPath + shopModule.heroQualityEffect[currHeroPrototype.Quality], Vector3.zero, Vector3.zero, new EffectSelfData(), -1);
        heroQualityEffect.transform.position = currParent.transform.position + new Vector3(0, 0.2f, 0);
        addHeroList.Add(heroQualityEffect);

        // The UI reads currHeroPrototype through Instance, so this call must come after
        // currHeroPrototype is set for this hero.
        buyHeroSuccessUI.SetHeroName(shopModule.currBuyHeroType, showIndex);
        // CreateComplete follows 0.1 s later, so heroes in a multi draw appear about 0.4 s apart.
        Invoke("CreateComplete", 0.1f);
    }
    private void CreateComplete()
    {
        // Example: with 10 heroes in showBuyHeroList, showIndex steps 1 to 9 through the first
        // branch, each loading the next hero; at 10 the else branch shows the buttons.
        if (shopModule.currBuyHeroType == EnumBuyHeroType.buyHeroHighMore)
        {
            showIndex++;
            if (showIndex < shopModule.showBuyHeroList.Count)
            {
                currHeroPrototype = shopModule.showBuyHeroList[showIndex];
                currParent = heroMoreObjParent[showIndex];
                LoadBuyHeroResourcesToParent();
            }
            else
            {
                buyHeroSuccessUI.ShowBuyTypeButton();
                // Clears any pending calls of the chain so no further hero is created once the
                // buttons appear.
                CancelInvoke("CreateComplete");
                CancelInvoke("CreateHero");
                // The festival result UI opens only when the festival module exists, ValentineGold
                // is above zero and the current festival type is qingrenjie or yurenjie.
                var m_OfficialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
                if (m_OfficialFestivalModule != null)
                {
                    if (m_OfficialFestivalModule.ValentineGold > 0)
                    {
                        if (m_OfficialFestivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.qingrenjie || m_OfficialFestivalModule.GetCurrFestivalType() == EnumOfficialFestivalType.yurenjie)
                        {
                            UIManager.Instance.OpenMutexUI(false, EnumUIType.theOfficialFestivalTenTimesLotteryOverUI);
                        }
                    }
                }
            }
        }
        else
        {
            // Single draws finish after one hero.
            buyHeroSuccessUI.ShowBuyTypeButton();
            CancelInvoke("CreateComplete");
            CancelInvoke("CreateHero");
        }
    }

}
