/*
 * A floating damage number drawn on the active battle UI. Enter picks the UI by scene type, clones
 * myPanel under its main panel and builds one digit sprite per decimal digit. It then places the
 * panel over the followed object, runs four scale tweens and schedules its own destruction after
 * two seconds. Zero or negative numbers also get a brief white flash through two chained Invoke
 * calls. OnDestroy removes the cloned panel, which lives under the UI rather than under this
 * object, and cancels pending invokes.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectNumber : MonoBehaviour
{
    /// <summary>
    /// Template cloned by Enter; its UISprite child becomes the first digit.
    /// </summary>
    public UIPanel myPanel;
    public GameObject m_rFollowOBj = null;
    public int ShowNum = 0;
    GameObject NguiLabel;
    GameObject NguiPanel;
    /// <summary>
    /// Sprite name prefix: Num_ for zero or negative numbers, Num_02_ for positive ones.
    /// </summary>
    string colorStr;
    public bool isRandPosition = false;
    public bool isProjection = true;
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
            if (ShowNum <= 0)
            {
                colorStr = "Num_";
            }
            else
            {
                colorStr = "Num_02_";
            }
            // The sign is dropped here; only the prefix carries it.
            string tempNum = Mathf.Abs(ShowNum).ToString();
            if (tempNum == null)
                return;

            int numLen = tempNum.Length;

            NguiPanel = NGUITools.AddChild(tempTrans.gameObject, myPanel.gameObject);
            UISprite NguiSprite = NguiPanel.GetComponentInChildren<UISprite>();
            if (NguiSprite == null)
                return;

            AtlasManager.SetSpriteName(NguiSprite, colorStr + tempNum.Substring(0, 1));
            // Shifts the first digit left by a quarter of its x scale per extra digit so the row
            // is centered. With scale.x 40 and three digits it moves 20 left, and the clones sit
            // 20 and 40 to its right, spanning -20 to +20 around the original spot.
            NguiSprite.transform.localPosition = new Vector3(NguiSprite.transform.localPosition.x - NguiSprite.transform.localScale.x * 0.5f * 0.5f * (numLen - 1), NguiSprite.transform.localPosition.y, NguiSprite.transform.localPosition.z);

            if (numLen > 1)
            {
                for (int i = 1; i < numLen; i++)
                {
                    // Each clone copies the first digit sprite and is renamed to the digit at
                    // position i.
                    GameObject tempObj = NGUITools.AddChild(NguiPanel.gameObject, NguiSprite.gameObject);
                    tempObj.transform.localPosition = new Vector3(NguiSprite.transform.localPosition.x + NguiSprite.transform.localScale.x * 0.5f * i, NguiSprite.transform.localPosition.y, NguiSprite.transform.localPosition.z);
                    tempObj.transform.localScale = NguiSprite.transform.localScale;
                    AtlasManager.SetSpriteName(tempObj.GetComponent<UISprite>(), colorStr + tempNum.Substring(i, 1));
                }
            }


            // The anchor is the collider's bounds center when there is a collider, otherwise the
            // transform position.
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
                // Projects through the main camera to screen space, zeroes depth, then maps back
                // through the UI camera, so the number sits over the object in UI world space.
                AfterProjectionPostion = Camera.main.WorldToScreenPoint(worldPosition);
                AfterProjectionPostion.z = 0;
                AfterProjectionPostion = UICamera.currentCamera.ScreenToWorldPoint(AfterProjectionPostion);
            }
            else
            {
                AfterProjectionPostion.z = 0;
            }
            // Raised 0.1 world units, then jittered up to 20 local units each way when
            // isRandPosition is set, then shifted by offset.
            AfterProjectionPostion.y += 0.1f;
            NguiPanel.gameObject.transform.position = AfterProjectionPostion;


            if (isRandPosition)
            {
                float value1 = Random.Range(-20f, 20f);
                float value2 = Random.Range(-20f, 20f);
                NguiPanel.gameObject.transform.localPosition += new Vector3(value1, value2, 0);
            }

            NguiPanel.gameObject.transform.localPosition += offset;

            //0.25之后为需要显示的值添加白色高光
            if (ShowNum <= 0)
                Invoke("ChangeNumToWhite", 0.25f);

            //第0秒
            TweenScale OutBack1 = NguiPanel.AddComponent<TweenScale>();
            // Four TweenScale components run on the same panel, staggered by delay. The panel
            // shrinks from 2.5 to 1 over 0.2 s and swells slightly at 0.2 s. From 0.8 s it narrows
            // while stretching tall, reaching zero width by 1.0 s.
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

            // This carrier is destroyed after 2 s, and OnDestroy then removes the panel 0.3 s
            // later.
            GameObject.Destroy(this.gameObject, 2f);
        }
    }

    private void ChangeNumToWhite()
    {
        if (NguiPanel == null)
            return;

        UISprite[] sprList = NguiPanel.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprList.Length; i++)
        {
            if (sprList[i].gameObject.activeSelf)
            {
                string tempName = sprList[i].spriteName;
                // Turns Num_5 into Num_03_5. The method is only scheduled for the Num_ prefix, so
                // index 4 lands right after it. Inactive sprites keep their names.
                sprList[i].spriteName = tempName.Insert(4, "03_");
            }
        }

        // The names are restored 0.035 s later, so the white version shows only briefly.
        Invoke("ChangeNumToRead", 0.035f);
    }

    private void ChangeNumToRead()
    {
        if (NguiPanel == null)
            return;

        UISprite[] sprList = NguiPanel.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprList.Length; i++)
        {
            if (sprList[i].gameObject.activeSelf)
            {
                string tempName = sprList[i].spriteName;
                // Removes the three characters inserted above, turning Num_03_5 back into Num_5.
                sprList[i].spriteName = tempName.Remove(4, 3);
            }
        }
    }

    void OnDestroy()
    {
        if (NguiPanel == null)
            return;

        Destroy(NguiPanel.gameObject, 0.3f);

        // Clears any pending flash calls.
        CancelInvoke();

    }
}
