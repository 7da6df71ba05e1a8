/*
 * Builds a floating number popup. UIEffectNumModel carries a prototype id, a gain-or-loss flag and
 * a value. InitData clones TextPanel under the given UI's main panel and lays out one digit sprite
 * per character, with a plus or minus sprite before them. It then floats the clone upward and
 * fades it out. The component destroys its own object after 2 seconds, and OnDestroy removes the
 * clone 0.3 seconds after that. If showUI is null, InitData stores the model and does nothing
 * else.
 */
using UnityEngine;

public class UIEffectNumModel
{
    public UIEffectNumModel(int pid, bool isNegative, int num)
    {
        PID = pid;
        IsNegative = isNegative;
        Num = num;

        // The prototype is fetched once, when the model is built, and kept on the model.
        basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);
    }

    public int PID { get; set; }
    public bool IsNegative { get; set; }//buff中buff是否为减益
    public int Num { get; set; }
    public BasePrototype basePrototype { get; set; }
}

public class UIEffectNum : MonoBehaviour
{
    public UIPanel TextPanel;

    private UIEffectNumModel numModel;
    /// <summary>
    /// Each digit sprite name is a prefix followed by one digit character; for example, the gain
    /// prefix with the digit 7 gives "Num_7". The loss prefix is used when IsNegative is set.
    /// </summary>
    private string AddeAtlas = "Num_";
    private string ReducedAtlas = "Num_02_";
    private string PlusAtlas = "JiaHao";
    private string MinusAtlas = "JianHao_Hong";

    private  float scalDltTime = 0.2f;
    private float durationTime = 0.1f;
    private GameObject textObj;

    public void InitData(UIEffectNumModel model, BaseUI showUI)
    {
        numModel = model;

        if (showUI != null)
        {
            // The absolute value is used because the sign is drawn by the separate "Add" sprite;
            // len is the digit count.
            string str = Mathf.Abs(numModel.Num).ToString();
            int len = str.Length;
            string numAtlasName;
            if (numModel.IsNegative)
                numAtlasName = ReducedAtlas;
            else
                numAtlasName = AddeAtlas;

            Transform farther = showUI.MainPanel.transform;
            textObj = NGUITools.AddChild(farther.gameObject, TextPanel.gameObject);

            // Only z is changed here; x and y keep the prefab's local position.
            textObj.transform.localPosition = new Vector3(textObj.transform.localPosition.x, textObj.transform.localPosition.y , -20);

            UISprite addObj = textObj.transform.Find("Add").GetComponent<UISprite>();
            if (numModel.IsNegative)
            {
                AtlasManager.SetSpriteName(addObj, MinusAtlas);
            }
            else
            {
                AtlasManager.SetSpriteName(addObj, PlusAtlas);
            }

            UISprite numObj = textObj.transform.Find("Sprite").GetComponent<UISprite>();

            // Returning here skips the digit layout, the tweens and the scheduled 2-second
            // destroy.
            if (numObj == null)
            {
                return;
            }

            AtlasManager.SetSpriteName(numObj, numAtlasName + str.Substring(0, 1));
            // This centres the row of digits. Each step is half the sprite's x scale, so the first
            // digit moves left by half the total gap. For example, with scale.x 40 and 3 digits,
            // the step is 20 and the shift is 20, so the digits sit at -20, 0 and +20 from the
            // original x.
            numObj.transform.localPosition = new Vector3(numObj.transform.localPosition.x - (numObj.transform.localScale.x) * 0.5f * 0.5f * (len-1), 
                numObj.transform.localPosition.y, numObj.transform.localPosition.z);

            // The sign sprite sits one full sign-sprite width to the left of the first digit.
            addObj.transform.localPosition = new Vector3(numObj.transform.localPosition.x -(addObj.transform.localScale.x), 
                numObj.transform.localPosition.y, numObj.transform.localPosition.z);

            addObj.gameObject.SetActive(true);

            if (len > 1) 
            {
                for (int i = 1; i < len; i++)
                {
                    // Each extra digit is a copy of the first digit sprite, placed i steps to its
                    // right and given the digit's own sprite name.
                    GameObject go = NGUITools.AddChild(textObj, numObj.gameObject);
                    go.transform.localPosition = new Vector3(numObj.transform.localPosition.x + (numObj.transform.localScale.x) * 0.5f * i, numObj.transform.localPosition.y, numObj.transform.localPosition.z);
                    go.transform.localScale = numObj.transform.localScale;
                    AtlasManager.SetSpriteName(go.GetComponent<UISprite>(),numAtlasName + str.Substring(i, 1));
                }
            }

            // The popup rises 30 units over 1 second after a 0.1-second delay. The fade starts at
            // 0.8 seconds and lasts 0.4 seconds, so both finish before the 2-second destroy.
            TweenPosition tweenPos = textObj.AddComponent<TweenPosition>();
            tweenPos.from = new Vector3(textObj.transform.localPosition.x, textObj.transform.localPosition.y, textObj.transform.localPosition.z);
            tweenPos.to = new Vector3(textObj.transform.localPosition.x, textObj.transform.localPosition.y + 30, textObj.transform.localPosition.z);
            tweenPos.delay = 0.1f;
            tweenPos.duration = 1f;
            tweenPos.method = UITweener.Method.Linear;
            tweenPos.Play(true);

            TweenAlpha tweenAlpha = textObj.AddComponent<TweenAlpha>();
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0f;
            tweenAlpha.delay = 0.8f;
            tweenAlpha.duration = 0.4f;
            tweenAlpha.Play(true);
            GameObject.Destroy(gameObject, 2);
        }
    }
    private void OnDestroy()
    {
        // The clone is parented to the UI panel, not to this object, so it must be destroyed
        // separately here.
        GameObject.Destroy(textObj, 0.3f);
    }
}
