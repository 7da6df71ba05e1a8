/*
 * Runs the activity battle against a tree sprite in monster slot 4, capped at 5 turns. OnLoad
 * reads reward table 1052 into threshold and reward lists. OnUpdate shows the damage dealt to the
 * tree and the reward value in lable_Sliver, recomputing only when the damage changes. The start
 * message reports the tree's damage capped at its base HP, and the battle end opens the tree
 * result UI. Fast end is always allowed: it writes each sprite's recorded damage onto its HP,
 * clears pending timers and, if a survivor remains, ends one second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVEActivityTreeScene : FastEndBattleScene
{
    private PVEModule pveModule;

    public TreeBattleCellUI treeBattleCellUI;

    /// <summary>
    /// Looked up again on each update until a sprite is found in monster slot 4.
    /// </summary>
    private FightSprite treeSprite;
    /// <summary>
    /// Starts at 0, so the labels are not written until the damage first becomes non-zero.
    /// </summary>
    private int lastDamage;
    /// <summary>
    /// Thresholds and rewards are each sorted ascending on their own. Index i of one is then paired
    /// with index i of the other by rank, not by table row.
    /// </summary>
    private List<int> damageRanges = new List<int>();
    private List<int> rewardTotals = new List<int>();

    protected override void OnLoad()
    {
        this.pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        this.maxTurnCount = 5;
        Dictionary<int, ActiveTreeRewardPrototype> prototypeTable = PrototypeManager.Instance.GetPrototypeTable<ActiveTreeRewardPrototype>(1052);
        foreach(KeyValuePair<int, ActiveTreeRewardPrototype> data in prototypeTable)
        {
            damageRanges.Add(data.Value.DamageRange);
            rewardTotals.Add(data.Value.RewardTotal);
        }
        damageRanges.Sort();
        rewardTotals.Sort();
        base.OnLoad();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        if (this.treeSprite == null)
        {
            this.treeSprite = this.GetSpriteByPositionIndex(4, EnumCampType.EnumMonsterCamp);
        }
        if (this.treeBattleCellUI != null && this.treeSprite != null)
        {
            PropertyItem property = this.treeSprite.GetProperty(EnumSpriteProperties.HPMax);
            PropertyItem property2 = this.treeSprite.GetProperty(EnumSpriteProperties.HP);
            // Damage is HPMax minus current HP, floored. For example, 1000 max with 763.5 left
            // gives 236.
            int damage = Mathf.FloorToInt((float)property.Content - (float)property2.Content);
            if (this.lastDamage != damage){
                this.treeBattleCellUI.lable_Damage.text = damage.ToString();
                int index = -1;
                // Keeps the last threshold that the damage reaches, which is the highest one
                // because the list is sorted. With thresholds 100, 500 and 1000, a damage of 650
                // ends at index 1.
                for (int i = 0; i < damageRanges.Count; i++)
                {
                    if (damage >= damageRanges[i])
                    {
                        index = i;
                    }
                }
                // Below every threshold, the value is damage / 10 with integer division. Otherwise
                // the paired reward is added, so 650 shows 65 + rewardTotals[1].
                if (index == -1)
                {
                    this.treeBattleCellUI.lable_Sliver.text = (damage / 10).ToString();
                }
                else
                {
                    this.treeBattleCellUI.lable_Sliver.text = (damage / 10 + rewardTotals[index]).ToString();
                }
                lastDamage = damage;
            }
        }
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnPlayBackgroundAudio()
    {
        // A SoundID of 0 means the activity level has no sound of its own, and the base background
        // audio plays instead.
        ActiveDungeonPrototype prototype = PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype>(this.pveModule.CurrBattleActivityLevel);
        if (prototype.SoundID != 0)
        {
            AudioManager.Instance.PlayGameAudio(prototype.SoundID);
        }
        else
        {
            base.OnPlayBackgroundAudio();
        }
    }

    protected override void LoadSceneData()
    {
        this.sceneData = new PVEActivitySceneData();
        this.sceneData.scene = this;
        this.sceneData.Load();
    }

    public override void battleEnd(bool isSuccess)
    {
        // Opens the tree result UI for wins and losses alike, before the base end handling.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverActivityTreeUI, new object[0]);
        base.battleEnd(isSuccess);
    }

    protected override void SendDungeonStartMessage()
    {
        HeroPrototype treePrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(1019289);
        int treeDamage = 0;
        // The damage sent is capped at the tree's BaseHP, taken from hero prototype 1019289 and
        // the damage the tree (the monster camp's position 4) took.
        int monsterCamp = (int)EnumCampType.EnumMonsterCamp;
        if ((int)this.battleDataManager.selfBeDamageLists[monsterCamp][4] > treePrototype.BaseHP)
        {
            treeDamage = (int)treePrototype.BaseHP;
        }
        else
        {
            treeDamage = (int)this.battleDataManager.selfBeDamageLists[monsterCamp][4];
        }
        // The first two arguments are the constants true and 1; only the damage value varies.
        this.pveModule.SendDungeonActivityStartMessage(true, 1, treeDamage);
        base.SendDungeonStartMessage();
    }

    public override bool CanFastEnd()
    {
        return true;
    }

    /// <summary>
    /// Returns false and changes nothing when no sprite is in the middle of a method. Otherwise it
    /// interrupts the action and uses the per-slot damage recorded in battleDataManager to set
    /// final HP without playing out the round.
    /// </summary>
    public override bool FastEndRound()
    {
        if (this.currentActionSprite == null || this.currentActionSprite.currentMethod == null)
        {
            return false;
        }
        this.currentActionSprite.BreakAction();
        this.nextAction = false;
        FightSprite[] firstSprites;
        FightSprite[] secondSprites;
        EnumCampType secondDamageCamp;
        EnumCampType firstDamageCamp;
        // On a victory, list 0 is paired with the monster camp's damage and list 1 with the hero
        // camp's; on a defeat the pairing flips. Damage to the first group is capped at max HP,
        // while the second group takes its recorded damage uncapped.
        if (this.isVictory)
        {
            firstSprites = this.showBattleSpriteList[0];
            secondSprites = this.showBattleSpriteList[1];
            secondDamageCamp = EnumCampType.EnumHeroCamp;
            firstDamageCamp = EnumCampType.EnumMonsterCamp;
        }
        else
        {
            secondSprites = this.showBattleSpriteList[0];
            firstSprites = this.showBattleSpriteList[1];
            secondDamageCamp = EnumCampType.EnumMonsterCamp;
            firstDamageCamp = EnumCampType.EnumHeroCamp;
        }
        bool survivorRemains = false;
        for (int i = 0; i < firstSprites.Length; i++)
        {
            FightSprite fightSprite = firstSprites[i];
            if (fightSprite != null && !fightSprite.IsDead())
            {
                PropertyItem property = fightSprite.GetProperty(EnumSpriteProperties.HP);
                PropertyItem property2 = fightSprite.GetProperty(EnumSpriteProperties.HPMax);
                float damage;
                // Damage at or above max HP sets HP to 0. A smaller amount leaves the sprite alive
                // and sets survivorRemains; for example, max 800 with 300 recorded leaves 500.
                if (this.battleDataManager.selfBeDamageLists[(int)firstDamageCamp][i] >= (float)property2.Content)
                {
                    damage = (float)property2.Content;
                }
                else
                {
                    survivorRemains = true;
                    damage = this.battleDataManager.selfBeDamageLists[(int)firstDamageCamp][i];
                }
                // Damage numbers are shown negated and floored, so 300 shows as -300.
                EffectManager.Instance.ShowDamageNumber(Mathf.FloorToInt(damage * -1f), fightSprite.gameObject, false);
                property.Content = (float)property2.Content - damage;
            }
        }
        for (int j = 0; j < secondSprites.Length; j++)
        {
            FightSprite fightSprite2 = secondSprites[j];
            if (fightSprite2 != null && !fightSprite2.IsDead())
            {
                PropertyItem property3 = fightSprite2.GetProperty(EnumSpriteProperties.HP);
                PropertyItem property4 = fightSprite2.GetProperty(EnumSpriteProperties.HPMax);
                EffectManager.Instance.ShowDamageNumber(Mathf.FloorToInt(this.battleDataManager.selfBeDamageLists[(int)secondDamageCamp][j] * -1f), fightSprite2.gameObject, false);
                property3.Content = (float)property4.Content - this.battleDataManager.selfBeDamageLists[(int)secondDamageCamp][j];
            }
        }
        SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();
        // Pending skill methods are cancelled and every countdown is destroyed, so nothing from
        // the interrupted round runs after HP has been overwritten.
        module.CancelMethodList();
        this.isFastEnd = true;
        this.timeCountDownIDList.Clear();
        for (int k = 0; k < this.timeCountDownList.Count; k++)
        {
            TimeCountDown timeCountDown = this.timeCountDownList[k];
            timeCountDown.Cancel();
            UnityEngine.Object.Destroy(timeCountDown.gameObject);
        }
        this.timeCountDownList.Clear();
        // Only a survivor in the first group schedules the delayed end. If none remains, no end
        // timer is registered here.
        if (survivorRemains)
        {
            CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second, 1L, new EventHandler<CountDownTimeEventArgs>(this.FastBattleEnd), null);
        }
        return true;
    }

    /// <summary>
    /// Countdown callback that ends the battle with whatever IsVictory holds when the timer fires.
    /// </summary>
    private void FastBattleEnd(object obj, CountDownTimeEventArgs args)
    {
        this.battleEnd(this.IsVictory);
    }
}
