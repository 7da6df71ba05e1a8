/*
 * Shows a health bar, anger segments and a name over a fight sprite. Init caches the sprite's HP,
 * max-HP and anger property items, which the update methods read, so Init must run first. The HP
 * foreground jumps to the new ratio while the middle fill eases toward it through OnUpdate;
 * Release drops the cached references and hides the bar.
 */
using UnityEngine;



public class HpBar :MonoBehaviour
{

    private FightSprite sprite;
    private GameObject slider;
    private CharacterController controller;
    public UISprite hpForeground;
    public UISprite hpMiddle;
    public UISprite[] angerForeground;
    public UISprite  angerMiddle;
    public UILabel label_Name;
    PropertyItem hpItme;
    PropertyItem hpMaxItme;
    PropertyItem angerItme;
    public UISprite[] outBlock;

    bool isChange;
    float to;
    float from;
    float time;

    /// <summary>
    /// UpdateAngerSlider at the end recomputes the anger segments from the sprite's current anger,
    /// replacing the half fill set on the first one.
    /// </summary>
    public void Init(FightSprite  sprite)
    {
        this.sprite = sprite;
        this.controller = sprite.gameObject.GetComponent<CharacterController>();

        UIFollow uiFollow = GetComponent<UIFollow>();
        uiFollow.Target = this.sprite.gameObject;
        uiFollow.Init();

        hpForeground.fillAmount=1;
        hpMiddle.fillAmount = 1;
        for (int i=0;i< angerForeground.Length;i++)
        {
            angerForeground[i].fillAmount = 0;
        }
        angerForeground[0].fillAmount = 0.5f;
        angerMiddle.fillAmount = 0;

        hpItme = sprite.GetProperty(EnumSpriteProperties.HP);
        hpMaxItme = sprite.GetProperty(EnumSpriteProperties.HPMax);
        angerItme = sprite.GetProperty(EnumSpriteProperties.AngerValue);


        PropertyItem item=sprite.GetProperty(EnumSpriteProperties.Quality);
        
        if (sprite.isMajor)
        {
            PropertyItem campItem = sprite.GetProperty(EnumSpriteProperties.Camp);
            BattleScene battleScene=Game.Instance.CurrentScene as BattleScene;
            // Major sprites take their name from the battle scene by camp, so this cast needs the
            // current scene to be a BattleScene.
            label_Name.text = Utilities.GetQualityColorStr( (int)item.Content) + battleScene.GetMajorName( (EnumCampType)(int)campItem.Content );
        }
        else
        {
            PropertyItem nameItem = sprite.GetProperty(EnumSpriteProperties.Name);
            label_Name.text = Utilities.GetQualityColorStr((int)item.Content) + (string)nameItem.Content;

        }
          to = 1;

        PropertyItem artistItem = sprite.GetProperty(EnumSpriteProperties.Boss);
              // The Boss property value picks which outline block to show, so it must be a valid
              // index into outBlock.
              outBlock[(int)artistItem.Content].gameObject.SetActive(true);

        UpdateAngerSlider();
    }

    public void OnUpdate(float ElapsedSeconds)
    {
        if (hpMiddle != null)
        {
            if (isChange)
            {
                // Doubling the elapsed time finishes the ease in half a second; Lerp clamps time
                // at 1, so the fill lands exactly on the target.
                time += 2 * ElapsedSeconds;

                hpMiddle.fillAmount = Mathf.Lerp(from, to, time);

                if (Mathf.Approximately( to, hpMiddle.fillAmount))
                {
                    isChange = false;
                }
            }
        }
    }

    public void UpdateHPSlider()
    {
        if (hpForeground != null && hpMiddle != null)
        {
            if ((float)hpItme.Content <= 0)
            {
                from = hpMiddle.fillAmount;
                to= 0;
                isChange = true;
                time = 0;
                hpForeground.fillAmount=0;
            }
            else
            {
                // Starting from the middle bar's current fill lets a new hit restart the ease
                // without a jump; for example, 150 HP over a max of 100 gives 1.5, which is
                // clamped to 1 below.
                from = hpMiddle.fillAmount;
                to =((float)hpItme.Content / ((float)hpMaxItme.Content));
                isChange = true;
                time = 0;
                if (to > 1)
                {
                    to = 1 ;
                }

                hpForeground.fillAmount = to;
            }
        }
    }

    public void UpdateAngerSlider()
    {
        // Anger is drawn in segments of 4 points, capped at 12; for example, 7 anger gives segment
        // index 1, so segment 0 is full and segment 1 shows 3/4.
        int temp=((int)angerItme.Content);
        if (temp > 12)
        {
            temp = 12;
        }
        int anger = temp / 4;
        // When the anger fills every segment, only the last one is set full before returning.
        if (anger >= angerForeground.Length)
        {
            angerForeground[angerForeground.Length - 1].fillAmount = 1;
            return;
        }

        if (angerForeground[anger] != null)
        {
            if (temp<=0)
            {
                for (int i = 0; i < angerForeground.Length; i++)
                {
                    angerForeground[i].fillAmount = 0;
                }
            }
            else
            {
                for (int i = anger; i < angerForeground.Length; i++)
                {
                    angerForeground[i].fillAmount = 0;
                }

                for (int i = 0; i < anger; i++)
                {
                    angerForeground[i].fillAmount = 1;
                }


                angerForeground[anger].fillAmount = (temp%4) / 4.0f;
            }
        }
    }

    public void HideSlider()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowSlider()
    {
        this.gameObject.SetActive(true);
    }

    public void ShowName()
    {
        label_Name.gameObject.SetActive(true);
    }

    public void HideName()
    {
        label_Name.gameObject.SetActive(false);
    }

    public void ResetSlider()
    {
        this.gameObject.SetActive(true);

		hpForeground.fillAmount=1;
		angerMiddle.fillAmount = 1;
		for (int i=0;i< angerForeground.Length;i++)
		{
			angerForeground[i].fillAmount = 0;
		}
        angerForeground[0].fillAmount = 0.5f;

        UpdateAngerSlider();
    }

    public void Release()
    {

        // After this the cached property items are null, so the update methods must not be called
        // until Init runs again.
        sprite = null;
        this.gameObject.SetActive(false);
        controller = null;

        hpItme = null;
        hpMaxItme = null;
        angerItme =null;
    }

    public void ToBodySkillState()
    {
    }

    public void ToNormalState()
    {
    }



}
