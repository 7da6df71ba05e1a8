/*
 * Handles clicks on the tower and turns a click into a battle. If the tower is unlocked, attempts
 * remain and no sweep is running, the hero model plays its attack animation. Update counts that
 * time down, and when it runs out plays a sound and an effect, then starts a coroutine that begins
 * the battle half a second later. If no attempts remain, it offers to buy more, within the
 * entity's buy limit. TowerUI sets heroObj and reads isClick to block its own buttons while the
 * battle is starting.
 */
using System.Collections;
using UnityEngine;

public class TowerUIControl : MonoBehaviour {
    [HideInInspector]
    public GameObject heroObj;

    private TowerModule towerModule;
    private VipModule vipModule;

    [HideInInspector]
    public bool isClick = false;

    /// <summary>
    /// Seconds left before the start effect plays. A value of -1, or any value at or below 0, means
    /// no countdown is running.
    /// </summary>
    private float time = -1;

    /// <summary>
    /// The module references are fetched on every click, so they are ready before Update or the
    /// coroutine uses them.
    /// </summary>
    private void OnClick()
    {
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        // The guide system is told about the click first, whichever branch follows.
        Notification notify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_TowerFight);
        notify.Send(false);
        if (towerModule.towerEntity.Islock == false)
        {
            if (towerModule.towerEntity.HeartNum > 0)
            {
                if (towerModule.towerEntity.Isclear == true)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20110));
                }
                else
                {
                    if (heroObj != null)
                    {
                        heroObj.animation.Play("Atk");
                        // The wait is the length of the attack clip plus 0.2 s. For example, a 1.0
                        // s clip gives 1.2 s, so with the 0.5 s delay in ComplatePlayEffect the
                        // battle begins about 1.7 s after the click.
                        time = heroObj.animation["Atk"].length + 0.2f;
                        isClick = true;
                        TowerUI tower = UIManager.Instance.GetUI<TowerUI>(EnumUIType.theTowerUI);
                        // The blocking button on TowerUI is shown so that other controls cannot be
                        // clicked while the battle is starting.
                        tower.button_cannotClick.gameObject.SetActive(true);
                    }
                }
            }
            //挑战次数为0
            else
            {
                if (towerModule.towerEntity.HeartBuyNum >= towerModule.towerEntity.MaxHeartBuyNum)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30057));
                }
                else
                {
                    // The price is looked up for the next purchase, number HeartBuyNum + 1.
                    int pirce = vipModule.GetVIPPrice(103970, towerModule.towerEntity.HeartBuyNum + 1);
                    string text = string.Format(LanguageManager.Instance.GetText(30162), pirce);
                    UIManager.Instance.OpenDoubleMessageBox(text, Confire, null);
                }
            }
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20103));
        }
    }

    private void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;

            // The countdown ends on the frame it crosses zero. After that, time stays at or below
            // 0, so the sound, the effect and the coroutine each start once per click.
            if (time <= 0)
            {
                //最终时音效
                AudioManager.Instance.PlayGameAudio(1031377);
                //特效播放
                UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PvPFightStart, null);

                StartCoroutine(ComplatePlayEffect());
            }
        }
    }

    IEnumerator ComplatePlayEffect()
    {
        yield return new WaitForSeconds(0.5f);
        towerModule.BeginBattle();
    }

    private void Confire(ButtonScript obj, object args, object param1, object param2)
    {
        towerModule.BuyHeartNum();
    }
}
