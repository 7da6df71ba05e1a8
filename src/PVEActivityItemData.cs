/*
 * Holds one activity dungeon's counts. GetPVEActivityItemData reads pid, attackNum, maxPayNum and
 * payNum through ToString and int.Parse, so a missing key or a non-integer value throws. The
 * constructor keeps the ActiveDungeonPrototype for the pid.
 */
using System.Collections.Generic;

public class PVEActivityItemData
{
	public PVEActivityItemData(int templateID,int attackNum,int maxPayNum,int payNum)
	{
		TemplateID = templateID;
		AttackNum = attackNum;
		MaxPayNum = maxPayNum;
		PayNum = payNum;

		// The prototype is looked up once, here in the constructor.
		activeDungeonPrototype = PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype> (TemplateID);
	}

	public ActiveDungeonPrototype activeDungeonPrototype;

	public int TemplateID{ get; private set; }
	public int AttackNum{ get; private set; }
	public int MaxPayNum{ get; private set; }
	public int PayNum{ get; private set; }

	public static PVEActivityItemData GetPVEActivityItemData(Dictionary<string,object> dicData)
	{
		int templateID = int.Parse (dicData["pid"].ToString ());
		int attackNum = int.Parse (dicData["attackNum"].ToString ());
		int maxPayNum = int.Parse (dicData["maxPayNum"].ToString ());
		int payNum = int.Parse (dicData["payNum"].ToString ());

		PVEActivityItemData item = new PVEActivityItemData(templateID,attackNum,maxPayNum,payNum);
		return item;
	}

	public override string ToString ()
	{
		return string.Format ("[PVEActivityItemData: TemplateID={0}, AttackNum={1}, MaxPayNum={2}, PayNum={3}]", TemplateID, AttackNum, MaxPayNum, PayNum);
	}

}
