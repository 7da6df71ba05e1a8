/// <summary>
/// Wraps an elite dungeon id. The constructor looks up its elite prototype, the act prototype named
/// by OpenAct, and PVEModule. CheckEliteIsActive sets isActive to true only when the module has
/// data for that act, its level is met and its pass type isn't NoPassLevel. Call it again to
/// refresh the flag after progress.
/// </summary>
public class PVEEliteItemData
{
	private PVEModule pveModule;

	public PVEEliteItemData(int templateID)
	{
		TemplateID = templateID;

		dungeonElitePrototype = PrototypeManager.Instance.GetPrototype<DungeonElitePrototype> (TemplateID);
		dungeonActPrototype = PrototypeManager.Instance.GetPrototype<DungeonActPrototype> (dungeonElitePrototype.OpenAct);
		pveModule = ModuleManager.Instance.GetModule<PVEModule> ();
		// This must come last, since the check uses pveModule and dungeonActPrototype set above.
		CheckEliteIsActive ();
	}

	public DungeonElitePrototype dungeonElitePrototype;
	public DungeonActPrototype dungeonActPrototype;

	public bool isActive = true;

	public int TemplateID{ get; private set; }

	public void CheckEliteIsActive()
	{
		PVEBigItemData itemData = pveModule.GetPVEBigItemData (dungeonActPrototype.PrototypeId);

		if (itemData == null || !itemData.isMeetLevel || itemData.CheckPassLevelType () == EnumPVEBigLevelPassType.NoPassLevel) {
			isActive = false;
		} else {
			isActive = true;
		}
	}

	public static PVEEliteItemData GetPVEEliteItemData(int id)
	{
		PVEEliteItemData item = new PVEEliteItemData(id);
		return item;
	}

	public override string ToString ()
	{
		return string.Format ("[PVEEliteItemData: TemplateID={0},isActive={1}]", TemplateID,isActive);
	}
}
