using System;
using UnityEngine;

/// <summary>
/// Battle scene whose replay can be cut short: FastEndRound jumps to the end of the current wave
/// by applying the damage each sprite takes over the whole wave, as PreCalculate recorded it.
/// </summary>
public class FastEndBattleScene : BattleScene
{
    /// <summary>
    /// Returns false when no sprite is in the middle of an action. Otherwise the action is broken
    /// off, every living sprite's HP is set to its maximum minus its recorded damage (at least 0),
    /// and pending skill methods and replay timers are dropped. Sprites brought to 0 die and end
    /// the wave the usual way; when no side is wiped out (the turn limit ran out), the battle end
    /// is announced one second later with the current IsVictory, as the replay does on time-out.
    /// </summary>
    public override bool FastEndRound()
    {
        if (currentActionSprite == null || currentActionSprite.currentMethod == null)
        {
            return false;
        }
        currentActionSprite.BreakAction();
        nextAction = false;

        bool campWiped = false;
        for (int campIndex = 0; campIndex < showBattleSpriteList.Length; campIndex++)
        {
            bool campAlive = false;
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[campIndex].Length; positionIndex++)
            {
                FightSprite sprite = showBattleSpriteList[campIndex][positionIndex];
                if (sprite == null || sprite.IsDead())
                {
                    continue;
                }
                PropertyItem hp = sprite.GetProperty(EnumSpriteProperties.HP);
                PropertyItem hpMax = sprite.GetProperty(EnumSpriteProperties.HPMax);
                float damage = battleDataManager.selfBeDamageLists[campIndex][positionIndex];
                if (damage >= (float)hpMax.Content)
                {
                    damage = (float)hpMax.Content;
                }
                else
                {
                    campAlive = true;
                }
                EffectManager.Instance.ShowDamageNumber(Mathf.FloorToInt(damage * -1f), sprite.gameObject, false);
                hp.Content = (float)hpMax.Content - damage;
            }
            if (!campAlive)
            {
                campWiped = true;
            }
        }

        SkillModule module = ModuleManager.Instance.GetModule<SkillModule>();
        module.CancelMethodList();
        isFastEnd = true;
        timeCountDownIDList.Clear();
        for (int i = 0; i < timeCountDownList.Count; i++)
        {
            TimeCountDown timeCountDown = timeCountDownList[i];
            timeCountDown.Cancel();
            UnityEngine.Object.Destroy(timeCountDown.gameObject);
        }
        timeCountDownList.Clear();

        if (!campWiped)
        {
            CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second, 1L, new EventHandler<CountDownTimeEventArgs>(FastBattleEnd), null);
        }
        return true;
    }

    private void FastBattleEnd(object obj, CountDownTimeEventArgs args)
    {
        DoNotify(EnumSceneNotifyType.BattleEnd, IsVictory);
    }
}
