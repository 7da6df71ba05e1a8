/*
 * Detail view for one owned pet, opened with its PetItemData as the first UI parameter. OnLoad
 * loads the skill and talent cell prefabs, wires the buttons and hides PetUI's pet list, which
 * closing shows again. OnLoadData reads the pet stored by SetUI, fills in the name, level and
 * icon, and starts showInfo. showInfo builds the normal skill cells, the special skill and the
 * talent list, sizing each section's background and collider. It then waits one fixed update
 * before laying out the outer table.
 */
using UnityEngine;
using System.Collections;

public class PetMessageUI : BaseUI
{
    public UILabel LblName;
    public UILabel LblLevel;
    public UIButton BtnClose;
    public UIButton BtnOk;
    public UIButton BtnJinegnyulan;
    public UISprite SpPet;

    public GameObject GoNormalSkill;
    public GameObject GoSpeicialSkill;
    public GameObject GoTalent;

    public UITable Table;

    
    private PetItemData petData;
    private GameObject objSkillCell;
    private GameObject objTalentCell;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePetMessage;
    }
    protected override void OnLoad()
    {
        objSkillCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuJiNengCell_Mid") as GameObject;
        objTalentCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/PetTalentCell") as GameObject;

        UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
        UIManager.SetButtonEventHandler(BtnOk.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
        UIManager.SetButtonEventHandler(BtnJinegnyulan.gameObject, EnumButtonEvent.OnClick, BtnJinengyuolan_Click);

        setPetListActive(false);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null)
        {
            // Only the first parameter is read, and the cast requires it to be a PetItemData.
            petData = (PetItemData)uiParams[0];
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        LblLevel.text = petData.PetLevel.ToString();
        LblName.text = Utilities.GetQualityColorStr(petData.PetProData.Quality) + petData.PetProData.Name + "[-]";
        AtlasManager.SetSpriteName(SpPet, petData.PetProData.FullIcon);

        StartCoroutine(showInfo());

        base.OnLoadData();
    }

    private void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
    {
        setPetListActive(true);
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void BtnJinengyuolan_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePetSkillpreviewUI, petData);
    }

    private void setPetListActive(bool isActive)
    {
        PetUI petUI = UIManager.Instance.GetUI<PetUI>(EnumUIType.thePetUI);
        if (petUI != null)
        {
            petUI.SetPetListActive(isActive);
        }
    }

    IEnumerator showInfo()
    {
        showNormalSkill();
        // A SpecialSkillID of 0 hides the special section, and an empty talent dictionary hides
        // the talent section.
        if (petData.SpecialSkillID == 0)
        {
            GoSpeicialSkill.SetActive(false);
        }
        else
        {
            showSpecialSkill();
        }
        if (petData.PetProData.PetTalentDic.Count == 0)
        {
            GoTalent.SetActive(false);
        }
        else
        {
            showTalent();
        }

        // Waits one fixed update so that the outer table repositions after the sections resized or
        // hidden above have settled.
        yield return new WaitForFixedUpdate();
        Table.Reposition();
    }

    private void showNormalSkill()
    {
        UITable table = GoNormalSkill.transform.Find("Table").GetComponent<UITable>();

        int childIndex = 0;
        for (int i = 0; i < petData.PetSkill.Count; i++)
        {
            if (petData.PetSkill[i].SkillID != 0)
            {
                // Slots with SkillID 0 get no cell. Cells are built non-clickable, so tapping them
                // opens nothing.
                GameObject go = NGUITools.AddChild(table.gameObject, objSkillCell);
                PetSkillCell psc = go.GetComponent<PetSkillCell>();
                psc.SetSkillItemData(petData.PetSkill[i], false);
                childIndex++;
            }
        }

        if (childIndex == 0)
        {
            GoNormalSkill.SetActive(false);
        }
        else
        {
            
            UISprite spbg = GoNormalSkill.transform.Find("BG").GetComponent<UISprite>();
            
            Vector3 bgscale = spbg.transform.localScale;
            // The background grows by 70 for every four entries in PetSkill, counting all entries
            // rather than only the cells built. For example, 8 entries give sub 140, a background
            // height of 240, a collider height of 140 and a collider center moved down by 20. Four
            // cells or fewer keep the height at 100 and leave the collider as it is.
            if (childIndex > 4)
            {
                int sub = (petData.PetSkill.Count / 4) * 70;
                
                bgscale.y = 100 + sub;
                
                Vector3 boxCenter = GoNormalSkill.GetComponent<BoxCollider>().center;
                Vector3 boxsize = GoNormalSkill.GetComponent<BoxCollider>().size;
                boxsize.y = sub;
                boxCenter.y -= (sub - 100) / 2;
                GoNormalSkill.GetComponent<BoxCollider>().center = boxCenter;
                GoNormalSkill.GetComponent<BoxCollider>().size = boxsize;
            }
            else
            {
                bgscale.y = 100f;
            }
            spbg.transform.localScale = bgscale;

            table.Reposition();
        }

    }
	private void showSpecialSkill()
    {
        UISprite sp = GoSpeicialSkill.transform.Find("SpriteIcon").GetComponent<UISprite>();
        UILabel i = GoSpeicialSkill.transform.Find("LabelTitle").GetComponent<UILabel>();
        UILabel i1 = GoSpeicialSkill.transform.Find("LabelContent").GetComponent<UILabel>();

        // Looks the special skill up by id and writes its icon, name and description into the
        // section's named children.
        PetSpecialSkillPrototype sp1 = PrototypeManager.Instance.GetPrototype<PetSpecialSkillPrototype>(petData.SpecialSkillID);

        AtlasManager.SetSpriteName(sp, sp1.Icon);
        i.text = sp1.Name;
        i1.text = sp1.Desc;
    }
    private void showTalent()
    {
        UITable table = GoTalent.transform.Find("Table").GetComponent<UITable>();

        // Each entry maps a talent prototype id to the rank it needs. Talents needing more than
        // the pet's rank use the first color tag and get an extra line from text 1000827 formatted
        // with that rank; reached talents use the second tag.
        foreach (var item in petData.PetProData.PetTalentDic)
        {
            int rank = item.Value;
            PetTalentPrototype tp = PrototypeManager.Instance.GetPrototype<PetTalentPrototype>(item.Key);
            GameObject go = NGUITools.AddChild(table.gameObject, objTalentCell);

            string color = string.Empty;
            if (petData.Rank < rank)
            {
                color = "[999999]";
            }
            else
            {
                color = "[649600]";
            }
            string name = color + tp.Name;
            if (petData.Rank < rank)
            {
                name += "\r\n(" + string.Format(LanguageManager.Instance.GetText(1000827), rank) + ")";
            }

            go.transform.Find("LabelName").GetComponent<UILabel>().text = name + "[-]";
            go.transform.Find("LabelContent").GetComponent<UILabel>().text = color + tp.Desc + "[-]";
        }

        // Repositioned before measuring, so the bounds below reflect the arranged cells.
        table.Reposition();

        UISprite spbg = GoTalent.transform.Find("BG").GetComponent<UISprite>();

        Vector3 bgscale = spbg.transform.localScale;
        // One talent keeps a fixed height of 50. More talents use the table bounds plus 25: a
        // 95-high table gives 120, and the collider takes that size with its center moved down by
        // (120 - 50) / 2 = 35.
        if (petData.PetProData.PetTalentDic.Count == 1)
        {
            bgscale.y = 50;
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(table.transform);
            Vector3 t = b.size;
            t.x = spbg.transform.localScale.x;
            t.y = t.y + 25;
            bgscale = t;

            GoTalent.GetComponent<BoxCollider>().size = t;
            Vector3 boxsize = GoTalent.GetComponent<BoxCollider>().center;
            boxsize.y -= (t.y - 50) / 2;
            GoTalent.GetComponent<BoxCollider>().center = boxsize;

        }

        spbg.transform.localScale = bgscale;
    }

}
