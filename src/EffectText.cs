/*
 * Floating text or an icon shown over a battle object. Enter chooses the battle UI by scene type
 * and clones myPanel under its main panel. It fills either the label with textName when isDynamic
 * is set, or the sprite with the atlas sprite named textName. The clone is placed over the
 * followed object, plays four staggered scale tweens, and this object destroys itself after two
 * seconds; OnDestroy removes the clone 0.3 s later.
 */
using UnityEngine;

public class EffectText : MonoBehaviour
{
    public UIPanel myPanel;
    public GameObject m_rFollowOBj = null;
    public string textName;
    GameObject NguiPanel;
    public bool isDynamic = false;
    /// <summary>
    /// Defaults to false here, but EffectManager's short ShowEffectText passes true.
    /// </summary>
    public bool isProjection = false;
    public Vector3 offset = Vector3.zero;

    public void Enter()
    {
        BaseUI _showUI = null;
        //根据当前场景的类
        if (Game.Instance.CurrentScene is TrusteeshipBattleScene)
        {
            _showUI = UIManager.Instance.GetUI<BattleTrusteeshipUI>(EnumUIType.theBattleTrusteeshipUI);
        }
        else if (Game.Instance.CurrentScene is MainScene)
        {
            _showUI = UIManager.Instance.GetUI<BossBattleUI>(EnumUIType.theBossBattleUI);
        }
        else
        {
            _showUI = UIManager.Instance.GetUI<BattleUI>(EnumUIType.theBattleUI);
        }
        if (_showUI != null)
        {
            Transform tempTrans = _showUI.MainPanel.transform;


            NguiPanel = NGUITools.AddChild(tempTrans.gameObject, myPanel.gameObject);


            // isDynamic shows the label with textName and hides the sprite; otherwise the label is
            // hidden and textName is used as a sprite name.
            if (isDynamic)
            {
                UISprite nguiSprite = NguiPanel.GetComponentInChildren<UISprite>();
                nguiSprite.gameObject.SetActive(false);

                UILabel nguiText = NguiPanel.GetComponentInChildren<UILabel>();
                nguiText.text = textName;
            }
            else
            {
                UILabel nguiText = NguiPanel.GetComponentInChildren<UILabel>();
                nguiText.gameObject.SetActive(false);

                UISprite nguiSprite = NguiPanel.GetComponentInChildren<UISprite>();
                // Without a sprite child, Enter returns before positioning, the tweens and the
                // two-second destroy.
                if (nguiSprite == null)
                    return;
                AtlasManager.SetSpriteName(nguiSprite, textName);
            }


            // The anchor is the collider's bounds center if there is one, else the transform
            // position.
            Collider Collider = m_rFollowOBj.collider;
            Vector3 worldPosition = Vector3.zero;
            if (Collider != null)
            {
                float width = Mathf.Abs(Collider.bounds.max.x - Collider.bounds.min.x);
                worldPosition = Collider.bounds.center;
            }
            else
            {
                worldPosition = m_rFollowOBj.transform.position;

            }

            Vector3 AfterProjectionPostion = worldPosition;
            if (isProjection)
            {
                // Main camera to screen space, depth zeroed, then the UI camera back to world
                // space, so the text overlays the object.
                AfterProjectionPostion = Camera.main.WorldToScreenPoint(worldPosition);
                AfterProjectionPostion.z = 0;
                AfterProjectionPostion = UICamera.currentCamera.ScreenToWorldPoint(AfterProjectionPostion);

            }
            else
            {
                AfterProjectionPostion.z = 0;

            }
            // Lifted 0.22 world units, higher than EffectNumber's 0.1, then shifted by offset in
            // local units.
            AfterProjectionPostion.y += 0.22f;
            NguiPanel.gameObject.transform.position = AfterProjectionPostion;

            NguiPanel.gameObject.transform.localPosition += offset;

            //第0秒
            TweenScale OutBack1 = NguiPanel.AddComponent<TweenScale>();
            // Same four-step scale schedule as EffectNumber, with steps starting at 0, 0.2, 0.8
            // and 0.9 s.
            OutBack1.from = new Vector3(2.5f, 2.5f, 2.5f);
            OutBack1.to = new Vector3(1f, 1f, 1f);
            OutBack1.duration = 0.2f;
            OutBack1.method = UITweener.Method.EaseIn;
            OutBack1.Play(true);
            //第0.2秒
            OutBack1 = NguiPanel.AddComponent<TweenScale>();
            OutBack1.from = new Vector3(1f, 1f, 1f);
            OutBack1.to = new Vector3(1.2f, 1.1f, 1.2f);
            OutBack1.delay = 0.2f;
            OutBack1.duration = 0.1f;
            OutBack1.method = UITweener.Method.EaseIn;
            OutBack1.Play(true);
            //第0.8秒
            OutBack1 = NguiPanel.AddComponent<TweenScale>();
            OutBack1.from = new Vector3(1.5f, 1.5f, 1.5f);
            OutBack1.to = new Vector3(0.1f, 1.8f, 0f);
            OutBack1.delay = 0.8f;
            OutBack1.duration = 0.1f;
            OutBack1.method = UITweener.Method.EaseIn;
            OutBack1.Play(true);
            //第0.9秒
            OutBack1 = NguiPanel.AddComponent<TweenScale>();
            OutBack1.from = new Vector3(0.1f, 1.8f, 0f);
            OutBack1.to = new Vector3(0f, 9f, 0);
            OutBack1.delay = 0.9f;
            OutBack1.duration = 0.1f;
            OutBack1.method = UITweener.Method.EaseIn;
            OutBack1.Play(true);

            Destroy(this.gameObject, 2f);
        }
    }

    void OnDestroy()
    {
        if (NguiPanel == null)
            return;

        // The clone is parented under the UI rather than this object, so it has to be destroyed
        // separately.
        Destroy(NguiPanel.gameObject, 0.3f);
    }
}
