/*
 * Drives a timed progress bar while a scene change is pending, then loads the target scene
 * asynchronously. Start shows a random tip plus a random picture with text, and begins counting.
 * Each Update adds 5 to the step, runs a resource collection at 50, and at 100 starts the load
 * coroutine on Game.Instance. Load must set the scene id before the step reaches 100, and
 * LoadCompleted fires with that id once loading is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChangeSceneUI : MonoBehaviour
{
    public event EventHandler<EventArgs> LoadCompleted;

    public UISlider slider_Loading;
    public UISprite sprite_Monkey;
    public UILabel Lbl_Progress; // 进度描述
    public UILabel Lbl_Tips; // 随机文字描述 
    public UILabel Lbl_Content; // 随机人物、游戏说明文本
    public UISprite Sprite_Content; // 随机人物、游戏说明图片，含形象和文字

    private Vector3 monkeyStartPos = Vector3.zero;
    /// <summary>
    /// Total x distance the monkey travels across the full 0 to 100 range.
    /// </summary>
    private float monkeyOffX = 225f; // 猴子走路x直线偏移量

    // 描述句子数组1
    private string[] tipsArray = new string[] { "1000731", "1000732", "1000733", "1000734", "1000735", "1000736", "1000739", "1000740", "1000741" };
    private Dictionary<int, string> personInfoDict;

    private int changeSceneId;

    AsyncOperation oper;
    int loadStep = 0;
    bool isStart = false;

    void Awake()
    {
        // OnDestroy sets this back to true, so the flag stays off only while this loading screen
        // exists.
        Game.Instance.isOpenQuitUI = false;
    }

    // Use this for initialization
    void Start()
    {
        this.isStart = true;
        this.monkeyStartPos = this.sprite_Monkey.transform.localPosition;
        loadTips();
        loadPersonInfo();
    }
    
    void OnDestroy()
    {
        Game.Instance.isOpenQuitUI = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.isStart)
        {
            return;
        }

        // Progress is counted in frames at 5 per Update, so 50 is reached on the 10th frame and
        // 100 on the 20th. The exact test for 50 works because the step only ever takes multiples
        // of 5.
        this.loadStep += 5;
        
        //加入切换场景前资源垃圾回收50%的地方
        if (this.loadStep == 50)
        {
            Game.Instance.ResourcesCollection();
        }
        else if (this.loadStep >= 100)
        {
            // Cleared first so the coroutine is started only once.
            this.isStart = false;

            //7.0新增，切换场景协同
            Game.Instance.StartCoroutine(this.AsyncLoadedNextScene());
        }

        SetLoadingStep(this.loadStep);
    }

    public void Load(int id)
    {
        this.changeSceneId = id;
    }

    IEnumerator AsyncLoadedNextScene()
    {
        var fileName = SceneManager.Instance.GetSceneFileName(this.changeSceneId);

        this.oper = Application.LoadLevelAsync(fileName);
        yield return this.oper;
        
        
        if (this.oper.isDone && this.LoadCompleted != null)
        {
            // The scene id is passed as the sender and the event args are null.
            this.LoadCompleted(this.changeSceneId, null);
        }
    }

    //设置加载进度条
    public void SetLoadingStep(int step)
    {
        this.slider_Loading.sliderValue = step / 100.0f;
        this.Lbl_Progress.text = step.ToString();
        
        var pos = this.sprite_Monkey.transform.localPosition;
        // Example: step 50 moves the monkey 225 / 100 * 50 = 112.5 units to the right of its
        // start.
        this.sprite_Monkey.transform.localPosition = new Vector3(this.monkeyStartPos.x + this.monkeyOffX / 100f * step, pos.y, pos.z);
    }

    // 加载一条随机文本
    private void loadTips()
    {
        System.Random ro = new System.Random();
        int ramNum = ro.Next(0, this.tipsArray.Length);

        this.Lbl_Tips.text = LanguageManager.Instance.GetText(int.Parse(this.tipsArray[ramNum]));
    }

    // 加载人物或游戏说明
    private void loadPersonInfo()
    {
        this.loadDict();
        // Next excludes its upper bound, so the ids run from 1000726 to 1000730, and each one is a
        // key added in loadDict.
        System.Random ro = new System.Random((int)System.DateTime.Now.Ticks & 0xFFFF);
        int ramNum = ro.Next(1000726, 1000731);
        
        this.Lbl_Content.text = LanguageManager.Instance.GetText(ramNum);
        AtlasManager.SetSpriteName(this.Sprite_Content, this.personInfoDict[ramNum]);
    }

    // 加载字典数组模板
    private void loadDict()
    {
        if(this.personInfoDict == null)
        {
            this.personInfoDict = new Dictionary<int, string>();
        }

        // Add throws on a duplicate key, so this method can run only once per instance; Start
        // calls it once.
        this.personInfoDict.Add(1000726, "transport_03");
        this.personInfoDict.Add(1000727, "transport_05");
        this.personInfoDict.Add(1000728, "transport_04");
        this.personInfoDict.Add(1000729, "transport_01");
        this.personInfoDict.Add(1000730, "transport_02");
    }
}
