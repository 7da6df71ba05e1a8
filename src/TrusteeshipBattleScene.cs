/*
 * Runs a multi-round PVE battle in which hero sprites persist from round to round while monsters
 * are rebuilt from pveData for each round index. Heroes that die move from heroDataList to
 * deadHeroList and return through ReliveHero; between rounds, heroes can be dragged and swapped
 * between slots. Each hero is described by three parallel records that must stay in step, all
 * indexed by camp and positionIndex: its SpriteSelfData, its SpriteBattleData in
 * spritePropertyDataList and its FightSprite in showBattleSpriteList. BeginRound rebuilds sprites
 * and battle data; BeginBattle then drops dead heroes' battle data, precalculates, applies body
 * skills and talents, sends the start message and announces NextRound.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrusteeshipBattleScene : BattleScene
{
	/// <summary>
	/// Self data of heroes taken out of heroDataList when they died; these heroes are still rebuilt
	/// as battle data each later round, then released in BeginBattle unless they were relived
	/// first.
	/// </summary>
	private List<SpriteSelfData> deadHeroList = new List<SpriteSelfData>();
	
	protected override void OnLoad()
    {
        base.OnLoad();
    }
	
	protected override void LoadSceneData()
	{
		sceneData = new BattleSceneData();
		sceneData.scene = this;
		sceneData.Load();
	}
	
	
	public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }
	
	protected override void OnRelease()
    {
        base.OnRelease();
    }
	
	protected override void OpenUI()
    {
        UIManager.Instance.OpenUI(EnumUIType.theBattleTrusteeshipUI);
    }
	
	/// <summary>
	/// Empty override, so the base trusteeship behaviour does not run in this scene.
	/// </summary>
	public override void Trusteeship()
	{
	}
	
	/// <summary>
	/// Announces the round, then starts every non-null sprite in every camp.
	/// </summary>
	public override void SceneMoveComplate()
	{
		DoNotify(EnumSceneNotifyType.RoundBegin, roundIndex);
		for (int i = 0; i < showBattleSpriteList.Length; i++)
		{
			for (int j = 0; j < showBattleSpriteList[i].Length; j++)
			{
                if (showBattleSpriteList[i][j] != null)
                {
                    showBattleSpriteList[i][j].BeginBattle();
                }
			}
		}
	}
	
	/// <summary>
	/// Only marks the message as back; the base handling is not called.
	/// </summary>
	protected override void BattleMessageBack(Notification notify)
	{
		isBattleMessageBack = true;
	}
	
	protected override void DoMoveScene()
	{
		this.isMoveScene = true;

		sceneRender.MoveScene();
	}
	
	/// <summary>
	/// RemoveDeadHero runs before PreCalculate, so by then every dead hero's slot in
	/// spritePropertyDataList is null.
	/// </summary>
	public void BeginBattle()
	{
		nextAction = true;
		
		RemoveDeadHero();
		PreCalculate();
		
		string str = battleDataManager.ToString();
		GameDebug.LogWarning(str);
		
		InitFightSpriteData();
		
		SendDungeonStartMessage();
		
		DoNotify(EnumSceneNotifyType.NextRound, roundIndex);
	}
	
	/// <summary>
	/// Body skills are created once on round 0 and kept per camp in bodySkillList; later rounds
	/// hand the stored skill to the major sprite, which for monsters is a newly built sprite. If a
	/// camp has several major sprites, the last one's skill is the one stored.
	/// </summary>
	private void InitFightSpriteData()
	{
		if (roundIndex == 0)
		{
			for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
			{
				FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i];
				if (sprite != null && sprite.isMajor)
				{
					sprite.AddBodySkill();
					bodySkillList[(int)EnumCampType.EnumHeroCamp] = sprite.bodySkill;
				}
			}
			
			for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp].Length; i++)
			{
				FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp][i];
				if (sprite != null && sprite.isMajor)
				{
					sprite.AddBodySkill();
					bodySkillList[(int)EnumCampType.EnumMonsterCamp] = sprite.bodySkill;
				}
			}
		}
		else
		{
			for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
			{
				FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i];
				if (sprite != null && sprite.isMajor)
				{
					sprite.SetBodySkill(bodySkillList[(int)EnumCampType.EnumHeroCamp]);
				}
			}
			
			for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp].Length; i++)
			{
				FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp][i];
				if (sprite != null && sprite.isMajor)
				{
					sprite.SetBodySkill(bodySkillList[(int)EnumCampType.EnumMonsterCamp]);
				}
			}
		}
		
		// Talents run every round for every present sprite in both camps, dead or alive.
		for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
		{
			FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i];
			if (sprite != null)
			{
				sprite.DoTalentInBattle();
			}
		}
		
		for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp].Length; i++)
		{
			FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp][i];
			if (sprite != null)
			{
				sprite.DoTalentInBattle();
			}
		}
	}
	
	/// <summary>
	/// Battle data is reset before the sprites are rebuilt; precalculation is left to BeginBattle.
	/// </summary>
	protected override void BeginRound()
	{
		isRoundEnd = false;
		roundIndex ++;
		isVictory = false;

		
		battleDataManager.InitBattleData();
		currentActionSprite = null;
		CreateFightSprite();
		CreateSpriteBattleData();
	}
	
	/// <summary>
	/// Toggles the CharacterController of every hero in a slot, dead or not, so each hero object is
	/// expected to carry one.
	/// </summary>
	public void EnableController(bool isEnable)
	{
		for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
		{
			FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i];
			if (sprite != null)
			{
				CharacterController controller = sprite.gameObject.GetComponent<CharacterController>();
				controller.enabled = isEnable;
			}
		}
	}
	
	/// <summary>
	/// Round 0 builds everything: six slots per camp, this round's monsters, then the heroes, each
	/// placed at its camp and positionIndex. Later rounds keep the hero sprites, only calling
	/// Recovery on them, and replace every monster.
	/// </summary>
	protected override void CreateFightSprite()
	{
		if (roundIndex == 0)
		{
			sceneRender.InitPositionGroup();
			
			for (var i = 0; i < showBattleSpriteList.Length; i++)
			{
				// Six slots per camp, so every positionIndex must lie in the range 0 to 5.
				showBattleSpriteList[i] = new FightSprite[6];
			}
			
			BattleSceneData data = sceneData as BattleSceneData;
			List<SpriteSelfData> dataList = data.pveData[roundIndex].monsterDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteSelfData selfData = dataList[i];
				// The position is looked up from the freshly initialised position group and stored
				// on the self data before the sprite is built.
				selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
				
				FightSprite sprite = new FightSprite();
				sprite.selfData = selfData;
				AddSprite(sprite);
				
				showBattleSpriteList[(int)dataList[i].camp][dataList[i].positionIndex] = sprite;
			}
			
			dataList = data.heroDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteSelfData selfData = dataList[i];
				selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
				
				FightSprite sprite = new FightSprite();
				sprite.selfData = selfData;
				AddSprite(sprite);
				
				showBattleSpriteList[(int)dataList[i].camp][dataList[i].positionIndex] = sprite;
				// Only heroes get SpriteDrag, which EnableDrag later looks up and toggles.
				sprite.gameObject.AddComponent<SpriteDrag>();
				DoNotify(EnumSceneNotifyType.AddReliveEffect, sprite);
			}
			
			// The renderer shares this same array, so slot changes made later by SwitchMember are
			// visible to it.
			sceneRender.sprites = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp];
		}
		else
		{
			BattleSceneData data = sceneData as BattleSceneData;
			List<SpriteSelfData> dataList = data.heroDataList;
			
			for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
			{
				if (showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i] != null)
				{
					showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i].Recovery();
				}
				
			}
			
			sceneRender.InitPositionGroup();
			
			for (var i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp].Length; i++)
			{
				// Every monster slot is cleared, including empty ones, before this round's
				// monsters are created.
				RemoveSprite(showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp][i]);
				showBattleSpriteList[(int)EnumCampType.EnumMonsterCamp][i] = null;
			}
			
			dataList = data.pveData[roundIndex].monsterDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteSelfData selfData = dataList[i];
				selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
				
				FightSprite sprite = new FightSprite();
				sprite.selfData = selfData;
				AddSprite(sprite);
				
				showBattleSpriteList[(int)dataList[i].camp][dataList[i].positionIndex] = sprite;
			}
		}
	}
	
	/// <summary>
	/// Both branches build a fresh six-slot table per camp and a new two-entry index array, then
	/// load monsters before heroes. Each Load receives the table while it is still being filled, so
	/// when a hero loads the monster entries already exist, but not the reverse. Round 0 also runs
	/// the SceneChangeComplete trigger first.
	/// </summary>
	protected override void CreateSpriteBattleData()
	{
		if (roundIndex == 0)
		{
			for (int i = 0; i < spritePropertyDataList.Length; i++)
			{
				spritePropertyDataList[i] = new SpriteBattleData[6];
			}
			
			RunBattleDataTrigger(EnumSceneNotifyType.SceneChangeComplete);
			
			currentActionSpriteIndexs = new int[2];
			
			BattleSceneData data = sceneData as BattleSceneData;
			
			List<SpriteSelfData> dataList = data.pveData[roundIndex].monsterDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteBattleData spriteData = new SpriteBattleData();
				spriteData.PropertyChanged += new SpriteBattleDataPropertyChangedHandler(HandleSpriteBattleDataPropertyChanged);
				spriteData.Load(dataList[i], spritePropertyDataList);
				spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = spriteData;
			}
			
			dataList = data.heroDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteBattleData spriteData = new SpriteBattleData();
				spriteData.PropertyChanged += new SpriteBattleDataPropertyChangedHandler(HandleSpriteBattleDataPropertyChanged);
				spriteData.Load(dataList[i], spritePropertyDataList);
				spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = spriteData;
			}
		}
		else
		{
			for (int i = 0; i < spritePropertyDataList.Length; i++)
			{
				spritePropertyDataList[i] = new SpriteBattleData[6];
			}
			
			currentActionSpriteIndexs = new int[2];
			
			BattleSceneData data = sceneData as BattleSceneData;
			
			List<SpriteSelfData> dataList = data.pveData[roundIndex].monsterDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteBattleData spriteData = new SpriteBattleData();
				spriteData.PropertyChanged += new SpriteBattleDataPropertyChangedHandler(HandleSpriteBattleDataPropertyChanged);
				spriteData.Load(dataList[i], spritePropertyDataList);
				spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = spriteData;
			}
			
			dataList = data.heroDataList;
			
			for (int i = 0; i < dataList.Count; i++)
			{
				SpriteBattleData spriteData = new SpriteBattleData();
				spriteData.PropertyChanged += new SpriteBattleDataPropertyChangedHandler(HandleSpriteBattleDataPropertyChanged);
				spriteData.Load(dataList[i], spritePropertyDataList);
				spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = spriteData;
			}
			
			// Dead heroes get fresh battle data too; RemoveDeadHero releases it again in
			// BeginBattle unless ReliveHero moved them back first.
			for (int i = 0; i < deadHeroList.Count; i++)
			{
				SpriteBattleData spriteData = new SpriteBattleData();
				spriteData.PropertyChanged += new SpriteBattleDataPropertyChangedHandler(HandleSpriteBattleDataPropertyChanged);
				spriteData.Load(deadHeroList[i], spritePropertyDataList);
				spritePropertyDataList[(int)deadHeroList[i].camp][deadHeroList[i].positionIndex] = spriteData;
			}
		}
	}
	
	/// <summary>
	/// Releases and clears each dead hero's battle data; slots that are already null are skipped.
	/// </summary>
	private void RemoveDeadHero()
	{
		for (int i = 0; i < deadHeroList.Count; i++)
		{
			if (spritePropertyDataList[(int)deadHeroList[i].camp][deadHeroList[i].positionIndex] != null)
			{
				spritePropertyDataList[(int)deadHeroList[i].camp][deadHeroList[i].positionIndex].Release();
				spritePropertyDataList[(int)deadHeroList[i].camp][deadHeroList[i].positionIndex] = null;
			}
		}
	}
	
	/// <summary>
	/// Swaps two occupied hero slots. Self data is looked up in heroDataList first and then in
	/// deadHeroList, and its spriteID and positionIndex are exchanged in place. The battle data and
	/// FightSprite objects themselves move: swapping slots 1 and 4 leaves the former slot-1 object
	/// in slot 4, with positionIndex 4 and the ID the slot-4 object had, and the reverse. Both
	/// positions need a self data entry, battle data and a sprite.
	/// </summary>
	public void SwitchMember(FightSprite sprite, FightSprite tosprite)
	{
		int index = sprite.PositionIndex;
		int toIndex = tosprite.PositionIndex;
		int tempId;
		int tempPositionIndex;
		
		SpriteSelfData spriteSelfData = null;
		SpriteSelfData toSpriteSelfData = null;
		
		BattleSceneData data = sceneData as BattleSceneData;

		List<SpriteSelfData> dataList = data.heroDataList;
		
		bool isFind1 = false;
		
		bool isFind2 = false;

		for (int i = 0; i < dataList.Count; i++)
		{
			// The loop does not break, so if two entries share a position, the last one wins.
			if (dataList[i].camp == EnumCampType.EnumHeroCamp && dataList[i].positionIndex == sprite.PositionIndex)
			{
				isFind1 = true;
				spriteSelfData = dataList[i];
			}
			
			if (dataList[i].camp == EnumCampType.EnumHeroCamp && dataList[i].positionIndex == tosprite.PositionIndex)
			{
				isFind2 = true;
				toSpriteSelfData = dataList[i];
			}
		}
		
		if (!isFind1)
		{
			// The dead list is searched by position only, with no camp check.
			for (int i = 0; i < deadHeroList.Count; i++)
			{
				if (deadHeroList[i].positionIndex == sprite.PositionIndex)
				{
					spriteSelfData = deadHeroList[i];
					break;
				}
			}
		}
		
		if (!isFind2)
		{
			for (int i = 0; i < deadHeroList.Count; i++)
			{
				if (deadHeroList[i].positionIndex == tosprite.PositionIndex)
				{
					toSpriteSelfData = deadHeroList[i];
					break;
				}
			}
		}
		
		tempId = spriteSelfData.spriteID;
		tempPositionIndex = spriteSelfData.positionIndex;
		
		spriteSelfData.spriteID = toSpriteSelfData.spriteID;
		spriteSelfData.positionIndex = toSpriteSelfData.positionIndex;
		
		toSpriteSelfData.spriteID = tempId;
		toSpriteSelfData.positionIndex = tempPositionIndex;
		
		SpriteBattleData spriteBattleData = spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index];
		tempId = spriteBattleData.spriteID;
		tempPositionIndex = spriteBattleData.positionIndex;
		
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index].spriteID = spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toIndex].spriteID;
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index].positionIndex = spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toIndex].positionIndex;
		
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toIndex].spriteID = tempId;
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toIndex].positionIndex = tempPositionIndex;
		
		// The objects are then exchanged, so each one sits at the slot matching its new
		// positionIndex.
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index] = spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toIndex];
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toIndex] = spriteBattleData;
		
		FightSprite Fsprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index];
		tempId = Fsprite.ID;
		tempPositionIndex = Fsprite.PositionIndex;
		
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index].ID = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toIndex].ID;
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index].PositionIndex = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toIndex].PositionIndex;
		
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toIndex].ID = tempId;
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toIndex].PositionIndex = tempPositionIndex;
		
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index] = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toIndex];
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toIndex] = Fsprite;
	}
	
	/// <summary>
	/// Moves a hero to another slot, setting positionIndex to the target and spriteID to the target
	/// plus one, so moving to slot 2 gives ID 3. The old slot is cleared and the target
	/// overwritten, so the target is expected to be empty; anything already there drops out of both
	/// arrays.
	/// </summary>
	public void SwitchMember(FightSprite sprite, int toPositionIndex)
	{
		int index = sprite.PositionIndex;
		
		BattleSceneData data = sceneData as BattleSceneData;

		List<SpriteSelfData> dataList = data.heroDataList;
		
		bool isFind = false;

		for (int i = 0; i < dataList.Count; i++)
		{
			if (dataList[i].camp == EnumCampType.EnumHeroCamp && dataList[i].positionIndex == sprite.PositionIndex)
			{
				dataList[i].positionIndex = toPositionIndex;
				dataList[i].spriteID = toPositionIndex + 1;
				isFind = true;
				break;
			}
		}
		
		if (!isFind)
		{
			for (int i = 0; i < deadHeroList.Count; i++)
			{
				if (deadHeroList[i].positionIndex == sprite.PositionIndex)
				{
					deadHeroList[i].positionIndex = toPositionIndex;
					deadHeroList[i].spriteID = toPositionIndex + 1;
					break;
				}
			}
		}
		
		// The battle data is captured before its slot is cleared; when the target equals the
		// current slot, the final assignment puts it back.
		SpriteBattleData spriteBattleData = spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index];
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index].spriteID = toPositionIndex + 1;
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index].positionIndex = toPositionIndex;
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][index] = null;
		spritePropertyDataList[(int)EnumCampType.EnumHeroCamp][toPositionIndex] = spriteBattleData;
		
		FightSprite Fsprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index];
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index].ID = toPositionIndex + 1;
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index].PositionIndex = toPositionIndex;
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][index] = null;
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][toPositionIndex] = Fsprite;
	}
	
	/// <summary>
	/// Only hero-camp deaths are tracked: the first self data at the same position moves from
	/// heroDataList to deadHeroList, and monsters are ignored.
	/// </summary>
	protected override void RemoveSpriteInHeroDataList(SpriteBattleData sprite)
	{
		BattleSceneData data = sceneData as BattleSceneData;
		List<SpriteSelfData> dataList = data.heroDataList;
		
		if (sprite.camp == EnumCampType.EnumHeroCamp)
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				if (dataList[i].positionIndex == sprite.positionIndex)
				{
					deadHeroList.Add(dataList[i]);
					dataList.RemoveAt(i);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the matching self data back to heroDataList, then revives the sprite in that slot. The
	/// sprite calls run even if no dead entry matched, so the slot must hold a sprite.
	/// </summary>
	public void ReliveHero(int positionIndex)
	{
		BattleSceneData data = sceneData as BattleSceneData;
		List<SpriteSelfData> dataList = data.heroDataList;
		
		for (int i = 0; i < deadHeroList.Count; i++)
		{
			if (deadHeroList[i].positionIndex == positionIndex)
			{
				dataList.Add(deadHeroList[i]);
				deadHeroList.RemoveAt(i);
				break;
			}
		}
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][positionIndex].Relive();
		showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][positionIndex].HideReliveEffect();
	}
	
	/// <summary>
	/// Only living heroes are toggled; dead ones keep whatever drag state they had.
	/// </summary>
	public void EnableDrag(bool isEnable)
	{
		for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
		{
			if (showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i] != null &&
				!showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i].IsDead())
			{
				SpriteDrag drag = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i].gameObject.GetComponent<SpriteDrag>();
				drag.enabled = isEnable;
			}
		}
	}
	
	/// <summary>
	/// Dead heroes are shown at 0.4 alpha, with their death animation played once and the relive
	/// effect visible.
	/// </summary>
	public void ShowDeadHero()
	{
		for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
		{
			FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i];
			if (sprite != null && sprite.IsDead())
			{
				SpriteReleaseEffect effect = sprite.gameObject.GetComponent<SpriteReleaseEffect>();
				effect.ChangeAlphaDirect(0.4f);
				
				sprite.animationControl.PlayAnimation("Death", 0.1f, 0.1f, WrapMode.Once, false);
				
				sprite.ShowReliveEffect();
			}
		}
	}
	
	/// <summary>
	/// Undoes ShowDeadHero for dead heroes: they become fully transparent and the relive effect is
	/// hidden.
	/// </summary>
	public void HideDeadHero()
	{
		for (int i = 0; i < showBattleSpriteList[(int)EnumCampType.EnumHeroCamp].Length; i++)
		{
			FightSprite sprite = showBattleSpriteList[(int)EnumCampType.EnumHeroCamp][i];
			if (sprite != null && sprite.IsDead())
			{
				SpriteReleaseEffect effect = sprite.gameObject.GetComponent<SpriteReleaseEffect>();
				effect.ChangeAlphaDirect(0);
				
				sprite.HideReliveEffect();
			}
		}
	}
}
