/*
 * Plays a short clash animation before a snatch fight. SetUI stores the enemy character id, and
 * ShowSnatchEffect reads it during OnLoadData. Sprites may be swapped and mirrored there, final
 * positions are captured, and OnUpdate is flagged to begin the motion. Three chained tweens move
 * the sprites in from the First positions, back out to Mid, and in again to Final. The frame
 * animation then plays once, and when it finishes the snatch module fights and the UI closes.
 */
using UnityEngine;

public class SnatchEffectUI : BaseUI
{
    public UIPanel panle_NanNv;
    public UISprite sprite_Left;
    public UISprite sprite_Right;

    private HeroModule heroModule;
    private SnatchModule snatchModule;

    private int enemyCharactorID = 0;
    private bool isComplate = false;

    public PlayFrameAnimation playFrameAnimation;

    /// <summary>
    /// ShowSnatchEffect replaces both Final values with the sprites' positions at load, so these
    /// defaults are overwritten before the tweens read them.
    /// </summary>
    public Vector3 manPos_Final = new Vector3(-50f, 0f, 0f);
    public Vector3 womenPos_Final = new Vector3(50f, 0f, 0f);
    public Vector3 manPos_Mid = new Vector3(-75f, 0f, 0f);
    public Vector3 womenPos_Mid = new Vector3(75f, 0f, 0f);
    public Vector3 manPos_First = new Vector3(-200f, 0f, 0f);
    public Vector3 womenPos_First = new Vector3(200f, 0f, 0f);

    public float man_OnceCollisionTime = 0.35f;
    public float women_OnceCollisionTime = 0.35f;

    public float man_SecondCollisionTime = 0.15f;
    public float women_SecondCollisionTime = 0.15f;

    public float man_ThirdCollisionTime = 0.05f;
    public float women_ThirdCollisionTime = 0.05f;

    

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theSnatchEffectUI;
    }

    protected override void OnLoadData()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        ShowSnatchEffect();
        base.OnLoadData();
    }

    private void ShowSnatchEffect()
    {
        Utilities.SetObjIsActive(playFrameAnimation.gameObject, false);
        string leftSprite = sprite_Left.spriteName;
        string rightSprite = sprite_Right.spriteName;
        HeroItemData heroItemData = heroModule.GetMajorHeroItemData();
        // When the major hero is not character 10431, the left sprite takes the right sprite's
        // image and is turned 180 degrees on Y to face the other way. The same swap applies to the
        // right sprite when the enemy is 10431.
        if (heroItemData != null && heroItemData.heroPrototype.CharactorID != 10431)
        {
            AtlasManager.SetSpriteName(sprite_Left, rightSprite);
            sprite_Left.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }
        if (enemyCharactorID == 10431)
        {
            AtlasManager.SetSpriteName(sprite_Right, leftSprite);
            sprite_Right.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }

        // The positions are captured before OnUpdate moves the sprites to the First positions, so
        // the tweens end where the sprites were laid out.
        manPos_Final = sprite_Left.transform.localPosition;
        womenPos_Final = sprite_Right.transform.localPosition;
        // This flag hands off to OnUpdate, which starts the first tween once and then clears it.
        isComplate = true;
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (isComplate)
        {
            sprite_Left.transform.localPosition = manPos_First;
            sprite_Right.transform.localPosition = womenPos_First;
            Utilities.SetObjIsActive(sprite_Left.gameObject, true);
            Utilities.SetObjIsActive(sprite_Right.gameObject, true);
            TweenPosition twLeft = TweenPosition.Begin(sprite_Left.gameObject, man_OnceCollisionTime, manPos_Final);
            TweenPosition twRight = TweenPosition.Begin(sprite_Right.gameObject, women_OnceCollisionTime, womenPos_Final);
            // Only the left tween chains onward; both sides use 0.35 seconds by default, so they
            // finish together.
            twLeft.onFinished = collisionEffect_Man;          
            isComplate = false;
        }
        base.OnUpdate(deltaTime);
    }

    void collisionEffect_Man(UITweener tweener)
    {
        TweenPosition twLeft = TweenPosition.Begin(sprite_Left.gameObject, man_SecondCollisionTime, manPos_Mid);
        TweenPosition twRight = TweenPosition.Begin(sprite_Right.gameObject, women_SecondCollisionTime, womenPos_Mid);
        twLeft.onFinished = collisionEffectOne_Man;
    }

    void collisionEffectOne_Man(UITweener tweener)
    {
        TweenPosition twLeft = TweenPosition.Begin(sprite_Left.gameObject, man_ThirdCollisionTime, manPos_Final);
        TweenPosition twRight = TweenPosition.Begin(sprite_Right.gameObject, women_ThirdCollisionTime, womenPos_Final);
        // The third step chains on the right tween instead, so changing only the right durations
        // changes when the frame animation starts.
        twRight.onFinished = OnFinished;
    }

    private void OnFinished(UITweener tweener)
    {
        Utilities.SetObjIsActive(playFrameAnimation.gameObject, true);
        // With looping off the frame animation ends, and its onfinished callback starts the fight.
        playFrameAnimation.isLoop = false;
        playFrameAnimation.onfinished = OnComplate;
    }

    private void OnComplate()
    {
        snatchModule.FastFight();
        // The fight is requested before this UI closes.
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    protected override void SetUI(params object[] uiParams)
    {
        if(uiParams != null && uiParams.Length > 0)
        {
            // The first parameter must be a boxed int; with no parameters the id stays 0 and no
            // right-side swap happens.
            enemyCharactorID = (int)uiParams[0];
        }
        base.SetUI(uiParams);
    }
}
