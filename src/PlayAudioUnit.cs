/*
 * Plays, stops or pauses a game sound, or changes the background volume, once when the step runs.
 * Load reads the action, sound id, volume and fade time from the prototype. Init swaps in the
 * skill's current parameters for any '%' placeholders. OnExecute makes the audio call, then
 * registers so that the base countdown ends the step after its show time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayAudioUnit : MethodUnit {

    private playAudioType targetType;
    private int audioID;
    private float volume;
    private float changeTime;

    public PlayAudioUnit() {

    }

    protected override void OnExecute() {
        switch (targetType) {
            case playAudioType.play:
                var pro1 = PrototypeManager.Instance.GetPrototype<AudioPrototype>(audioID);
                // Audio of any type other than 2 always plays; type 2 plays only while
                // Time.timeScale is below BattleDataManager.accelerateSpeed[2]. For example, with
                // that entry at 2, it plays at scale 1 and is skipped at scale 2.
                if (pro1.Type != 2 || BattleDataManager.accelerateSpeed[2] > Time.timeScale) {
                    AudioManager.Instance.PlayGameAudio(pro1);
                }
                break;
            case playAudioType.stop:
                AudioManager.Instance.StopGameAudio(audioID);
                break;
            case playAudioType.pause:
                AudioManager.Instance.PauseGameAudio(audioID);
                break;
            case playAudioType.setVolume:
                // Only this case uses volume and changeTime; audioID is ignored here.
                AudioManager.Instance.SetBackgroundAudioVolume(volume, changeTime);
                break;
        }
        base.OnExecute();
    }

    protected override void OnCancel() {
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds) {
        base.OnUpdate(ElapsedSeconds);
    }

    public override EnumUpdateOrder Order {
        get { return EnumUpdateOrder.First; }
    }

    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item) {

        // Each check needs a key saved by Load's parsing, so Load must run first; the looked-up
        // string must parse as a number, or Parse throws.
        if (methodParametersFlagList.ContainsKey("targetType")) {
            string attributesStr = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["targetType"]);
            targetType = (playAudioType)int.Parse(attributesStr);
        }

        if (methodParametersFlagList.ContainsKey("audioID")) {
            string attributesStr = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["audioID"]);
            audioID = int.Parse(attributesStr);
        }

        if (methodParametersFlagList.ContainsKey("volume")) {
            string attributesStr = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["volume"]);
            volume = float.Parse(attributesStr);
        }

        if (methodParametersFlagList.ContainsKey("changeTime")) {
            string attributesStr = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["changeTime"]);
            changeTime = float.Parse(attributesStr);
        }

        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype) {
        base.Load(prototype);
        targetType = (playAudioType)ParserIntValue("targetType", prototype);
        audioID = ParserIntValue("audioID", prototype);
        volume = ParserFloatValue("volume", prototype);
        changeTime = ParserFloatValue("changeTime", prototype);
    }

}
