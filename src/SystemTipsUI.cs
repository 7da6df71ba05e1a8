/*
 * Scrolls one line of text right to left across a clipped panel. Each text is ChatModule's
 * information message when there is one, else the next of twelve fixed language ids, looping.
 * FixedUpdate moves the label by speed each step; after it has travelled the clip width plus the
 * label width, the next text loads and the label restarts at half the clip width.
 */
using UnityEngine;

public class SystemTipsUI : MonoBehaviour
{
    public UILabel label_Text;
    public UIPanel panel_Clip;

    private float speed = 1f;

    private float clipWidth;
    private float labelWidth;

    private float startX;
    private float distanceX;

    private ChatModule chatModule;

    private int[] tipsContentId = new int[] { 1000711, 1000712, 1000713, 1000714, 1000715, 1000716, 1000717, 1000718, 1000719, 1000720, 1000721, 1000722 };
    private int textIndex;

    void Start()
    {
        clipWidth = panel_Clip.clipRange.z;

        chatModule = ModuleManager.Instance.GetModule<ChatModule>();

        SetLabelData();
    }

    void SetLabelData()
    {
        string text = string.Empty;
        ChatMessageData chatdata = chatModule.getInformationMessage();
        if (chatdata != null)
        {
            text = chatdata.body.ToString();
        }
        else
        {
            text = LanguageManager.Instance.GetText(tipsContentId[textIndex]);
            textIndex++;
            if(textIndex >= tipsContentId.Length)
            {
                textIndex = 0;
            }
        }

        int length = text.Length;
        // Width is estimated as character count times the label's x scale; 20 characters at scale
        // 24 give 480.
        labelWidth = length * label_Text.transform.localScale.x;
        label_Text.lineWidth = (int)(labelWidth);

        startX = clipWidth / 2;
        distanceX = 0;

        // An empty text leaves the previous text on the label.
        if (text.Length > 0)
        {
            label_Text.text = text;
        }
    }

    void FixedUpdate()
    {
        startX = startX - speed;
        distanceX = distanceX + speed;

        // With a clip width of 600 and a label width of 480, the next text loads after 1080 steps
        // at speed 1.
        if (distanceX >= clipWidth + labelWidth)
        {
            SetLabelData();
        }

        label_Text.transform.localPosition = new Vector3(startX, 0, 0);
    }
}
