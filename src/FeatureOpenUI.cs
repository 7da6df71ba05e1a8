/*
 * Announces a newly opened feature and, when the player confirms, can jump to the scene and screen
 * that belong to it. SetUI unpacks five positional parameters: jump scene id, target screen id,
 * icon name, title and description. The FeatureOpen button acts on the first two values before it
 * closes this screen, and OnLoad sets the guide scene's isOpenGuideUI flag.
 */
using UnityEngine;


public class FeatureOpenUI : BaseUI
{

    public UIButton button_Close;
    public UIButton button_FeatureOpen;

    public UISprite sprite_FeatureHead;

    public UILabel lable_Feature;
    public UILabel lable_FeatureDesc;

    int openUIId;
    int jumpSceneId;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theFeatureOpenUI;
    }

    protected override void OnLoad()
    {
        Game.Instance.GuideScene.isOpenGuideUI = true;
        UIManager.SetButtonEventHandler(button_FeatureOpen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_FeatureOpen);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if(uiParams!=null && uiParams.Length>0)
        {
            // The parameters are read by position and cast directly, so a caller must pass all
            // five in this order with these types. Passing one to four throws.
            jumpSceneId = (int)uiParams[0];
            openUIId = (int)uiParams[1];
            string iconUrl = (string)uiParams[2];
            string featureName = (string)uiParams[3];
            string featureDesc = (string)uiParams[4];
            AtlasManager.SetSpriteName(sprite_FeatureHead, iconUrl);
            lable_Feature.text = featureName;
            lable_FeatureDesc.text = featureDesc;
        }
        base.SetUI(uiParams);
    }

    private void ButtonOnClick_FeatureOpen(ButtonScript obj, object args, object param1, object param2)
    {
        // A scene id of 0 means no jump, and a target that equals this screen's own type is never
        // jumped to.
        if(jumpSceneId!=0 && openUIId!=(int)GetUIType())
        {
            Game.Instance.ChangeSceneDirect(jumpSceneId, (EnumUIType)openUIId);
        }

        // When the jump scene id is 3, the additional mutex screens are also closed before the
        // normal close.
        if(jumpSceneId==3)
        {
            UIManager.Instance.CloseAdditionalMutexUI(this.GetUIType());
        }
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

}
