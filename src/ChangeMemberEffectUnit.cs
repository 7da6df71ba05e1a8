/*
 * Reads replacement lists for the own side and the enemy side from two attributes, each into four
 * parallel lists: position index, hero ID and two flags. On execute it hands all eight lists to
 * BattleScene.ChangeSprites, then runs the base execute.
 */
using System.Collections.Generic;

public class ChangeMemberEffectUnit : EffectUnit
{
	List<int> selfPositionIndexs = new List<int>();
	List<int> selfHeroIDs = new List<int>();
	List<int> selfEliteFlags = new List<int>();
	List<int> selfFoceFlags = new List<int>();
	List<int> enemyPositionIndexs = new List<int>();
	List<int> enemyHeroIDs = new List<int>();
	List<int> enemyEliteFlags = new List<int>();
	List<int> enemyFoceFlags = new List<int>();
	
	public ChangeMemberEffectUnit()
	{
		
	}
	
	public override void Init( System.Xml.XmlNode data )
	{
		if(data.Attributes["selfChangeList"] != null)
		{
			// Entries are separated by ';' and fields by ',', as
			// "position,heroID[,elite[,force]]". For example, "2,1001;3,1002,1,1" gives positions
			// [2,3], heroIDs [1001,1002], elite flags [0,1] and force flags [0,1]. Omitted
			// trailing fields become 0, so entries of two to four fields keep the four lists the
			// same length.
			string strList = data.Attributes["selfChangeList"].Value;
			List<string> listSelf = Utilities.SplitString(strList,';');
			for(int i=0;i<listSelf.Count;++i)
			{
				List<string> changeList = Utilities.SplitString(listSelf[i],',');
		
				selfPositionIndexs.Add(int.Parse(changeList[0]));
				selfHeroIDs.Add(int.Parse(changeList[1]));
				if(changeList.Count == 2)
				{
					selfEliteFlags.Add(0);
					selfFoceFlags.Add(0);
				}
				else if(changeList.Count == 3)
				{
					selfEliteFlags.Add(int.Parse(changeList[2]));
					selfFoceFlags.Add(0);
				}
				else if(changeList.Count == 4)
				{
					selfEliteFlags.Add(int.Parse(changeList[2]));
					selfFoceFlags.Add(int.Parse(changeList[3]));
				}
			}
		}
		
		if(data.Attributes["enemyChangeList"] != null)
		{
			// Same format and defaults as the own-side list above.
			string strList = data.Attributes["enemyChangeList"].Value;
			List<string> listEnemy = Utilities.SplitString(strList,';');
			for(int i=0;i<listEnemy.Count;++i)
			{
				List<string> changeList = Utilities.SplitString(listEnemy[i],',');
		
				enemyPositionIndexs.Add(int.Parse(changeList[0]));
				enemyHeroIDs.Add(int.Parse(changeList[1]));
				if(changeList.Count == 2)
				{
					enemyEliteFlags.Add(0);
					enemyFoceFlags.Add(0);
				}
				else if(changeList.Count == 3)
				{
					enemyEliteFlags.Add(int.Parse(changeList[2]));
					enemyFoceFlags.Add(0);
				}
				else if(changeList.Count == 4)
				{
					enemyEliteFlags.Add(int.Parse(changeList[2]));
					enemyFoceFlags.Add(int.Parse(changeList[3]));
				}
			}
		}
		
		// Unlike the other units, the base Init runs after this unit's own parsing.
		base.Init(data);
	}
	
	public override void OnUpdate( float ElapsedSeconds )
	{
		
		base.OnUpdate(ElapsedSeconds);
	}
	
	public EnumUpdateOrder Order
	{
		get
		{
			//第一个驱动
			return EnumUpdateOrder.First;
		}
	}
	
	override protected void OnCancel()
	{
		
		base.OnCancel();
	}
	
	override protected void OnExecute()
	{
		// The unit must run inside a BattleScene; the as-cast yields null otherwise.
		BattleScene battleScene = (scene as BattleScene);
		
		battleScene.ChangeSprites(selfPositionIndexs,selfHeroIDs,selfEliteFlags,selfFoceFlags,
		enemyPositionIndexs,enemyHeroIDs,enemyEliteFlags,enemyFoceFlags);
		
		base.OnExecute();
	}
}
