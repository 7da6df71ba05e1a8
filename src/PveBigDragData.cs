/*
 * Remembers a chapter entry and a stage entry, each a template id with a Vector3, with 0 as the id
 * meaning empty. SetBigDragTempData stages a chapter entry. SaveDragData commits the staged
 * chapter entry together with a stage entry, but only when both ids are nonzero. GetPveDragData
 * returns nothing until a commit has happened, and ResetPveDragData clears everything.
 */
using UnityEngine;

public class PveDragData
{
    public int pveTemplateId { get; private set; }
    public Vector3 pveDragPos { get; private set; }

    /// <summary>
    /// Starts empty: id 0 is the value the other class treats as unset.
    /// </summary>
    public PveDragData()
    {
        pveTemplateId = 0;
        pveDragPos = Vector3.zero;
    }
    public void SetPveDragData(int templateId, Vector3 pos)
    {
        this.pveTemplateId = templateId;
        this.pveDragPos = pos;
    }
}
public class PveLevelDragData
{
    private bool isEffective = false;
    private PveDragData bigPvedragTempData;

    private PveDragData bigPvedragData;
    private PveDragData smallPvedragData;

    public PveLevelDragData()
    {
        isEffective = false;
        bigPvedragTempData = new PveDragData();
        bigPvedragData = new PveDragData();
        smallPvedragData = new PveDragData();
    }

    /// <summary>
    /// Clears the committed flag and zeroes all three entries in place, so the same PveDragData
    /// objects stay in use.
    /// </summary>
    public void ResetPveDragData()
    {
        isEffective = false;
        bigPvedragTempData.SetPveDragData(0, Vector3.zero);
        bigPvedragData.SetPveDragData(0, Vector3.zero);
        smallPvedragData.SetPveDragData(0, Vector3.zero);
    }

    /// <summary>
    /// With a zero stage id or nothing staged, nothing changes, and an earlier committed pair stays
    /// valid.
    /// </summary>
    public void SaveDragData(int smalltemplateId, Vector3 smallpos)
    {
        if (smalltemplateId != 0 && bigPvedragTempData != null)
        {
            if (bigPvedragTempData.pveTemplateId != 0)
            {
                this.isEffective = true;
                // Copies the staged values instead of sharing the object, so a later
                // SetBigDragTempData does not alter the committed chapter entry.
                bigPvedragData.SetPveDragData(bigPvedragTempData.pveTemplateId, bigPvedragTempData.pveDragPos);
                smallPvedragData.SetPveDragData(smalltemplateId, smallpos);
            }
        }
    }

    public void SetBigDragTempData(int templateId, Vector3 pos)
    {
        if (bigPvedragTempData != null)
        {
            bigPvedragTempData.SetPveDragData(templateId, pos);
        }
    }

    /// <summary>
    /// The chapter entry ignores templateId. The stage entry is returned only when templateId
    /// equals the committed chapter id; for example, a committed chapter 101 queried with 102
    /// returns null.
    /// </summary>
    public PveDragData GetPveDragData(int pveType, int templateId)
    {
        if (this.isEffective)
        {
            if (bigPvedragData.pveTemplateId != 0 && pveType == ((int)(EnumPVEChapterLevel.bigChapterLevel)))
            {
                return bigPvedragData;
            }
            if (smallPvedragData.pveTemplateId != 0 && pveType == ((int)EnumPVEChapterLevel.smallChapterLevel) && bigPvedragData.pveTemplateId == templateId)
            {
                return smallPvedragData;
            }
        }
        return null;
    }
}
