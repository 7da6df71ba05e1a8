/*
 * Fight button for a tournament opponent. A click plays the "Atk" animation once on the model
 * under PlayerContainer. When that animation completes, the tournament module is asked to start a
 * battle with the opponent stored by InitData. The module's IsLock flag blocks further clicks from
 * the moment the animation starts, and nothing here clears it.
 */
using UnityEngine;

public class TournamentFightCell : MonoBehaviour
{
    public UIButton Btn_Fight;
    public Transform PlayerContainer;
    private TournamentEnemyItem tei;
    AnimationControl ac;
    private TournamentModule tournamentModule;

    // Use this for initialization
    void Start()
    {
        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();
        UIManager.SetButtonEventHandler(Btn_Fight.gameObject, EnumButtonEvent.OnClick, Btn_Fight_Click);
    }

    private void Btn_Fight_Click(ButtonScript obj, object args, object param1, object param2)
    {
        if (!tournamentModule.IsLock)
        {
            tournamentModule.IsLock = true;
            // The model is expected as PlayerContainer's first child; an AnimationControl is added
            // if it has none.
            GameObject go = PlayerContainer.GetChild(0).gameObject;
            ac = go.GetComponent<AnimationControl>();
            if (ac == null)
            {
                ac = go.AddComponent<AnimationControl>();
            }
            ac.PlayAnimation("Atk", 0f, -1f, WrapMode.Once, false);
            ac.AnimationOnceComplete += new System.EventHandler<AnimationEventArgs>(ac_AnimationOnceComplete);
        }
    }

    private void ac_AnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        tournamentModule.BeginBattle(tei);
        // Unsubscribing after one completion makes the handler fire once per click. Removing with
        // a new delegate works because delegates with the same target and method compare equal.
        ac.AnimationOnceComplete -= new System.EventHandler<AnimationEventArgs>(ac_AnimationOnceComplete);
    }

    public void InitData(TournamentEnemyItem item)
    {
        tei = item;
    }
}
