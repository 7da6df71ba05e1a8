/*
 * Drives the performance of one hero model on the character creation screen. CreateMajorInit
 * builds each instance and gives it a hero type. The model plays a one-shot "Performance" clip
 * with particle effects and a voice clip when its collider is clicked, or when a "CreateMajorType"
 * notification names its own type. Effects attach to anchor objects exposed by
 * CreateMajorInit.Instance, and the sound is picked by the static CreateMajorUI.currSelectSex.
 * Update falls back to the "Idle" clip whenever neither clip is playing.
 */
using UnityEngine;

public class CreateMajorControll : MonoBehaviour
{
    private Animation animation;

    private GameObject effMaleEffect;
    private GameObject effFemaleEffectLeft;
    private GameObject effFemaleEffectRight;
    private GameObject effFemaleEffect;

    private string heroEffectPath = "Temp/Effect/";
    private string heroMaleEffect = "Nanzhujue_performance";
    private string heroFemaleEffect = "nv_zhujue_performance_hand";
    private string heroFemaleEffectProps = "nvzhujue_performance_prop";
    /// <summary>
    /// Indexed by CreateMajorUI.currSelectSex, so it holds one entry for each of the values 0 and
    /// 1.
    /// </summary>
    private int[] soundId = new[] { 103197, 103198 };

    /// <summary>
    /// Stays male until SetCreateMajorData is called; CreateMajorInit calls it right after
    /// AddComponent.
    /// </summary>
    private EnumHeroType currType = EnumHeroType.heroMale;

    public void SetCreateMajorData(EnumHeroType type)
    {
        currType = type;
    }

    void Awake()
    {
        animation = gameObject.GetComponent<Animation>();

        // Paired with the removal in OnDestroy so that a destroyed component is not called back.
        MessageController.Instance.AddNotification("CreateMajorType", ResponsePlayMajorAnimation);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("CreateMajorType", ResponsePlayMajorAnimation);
    }

    void Update()
    {
        // Once the Performance clip, which plays once, has ended, this puts the model back into
        // Idle on the next frame.
        if (!animation.IsPlaying("Performance") && !animation.IsPlaying("Idle"))
        {
            animation.Play("Idle");
        }
    }

    /// <summary>
    /// Receives the click for the BoxCollider that CreateMajorInit adds to the model.
    /// </summary>
    void OnClick()
    {
        switch (currType)
        {
            case EnumHeroType.heroMale:
                PlayMaleAnimation();
                break;
            case EnumHeroType.heroFemale:
                PlayFeMaleAnimation();
                break;
        }
    }

    void OnDoubleClick()
    {
        
    }

    private void ResponsePlayMajorAnimation(Notification notify)
    {
        // The content is a boxed value cast through int. Every instance receives the broadcast,
        // but only the one whose type matches plays, so a selection animates just the chosen hero.
        EnumHeroType type = (EnumHeroType)(int)notify.Content;
        if (currType == type)
        {
            switch (currType)
            {
                case EnumHeroType.heroMale:
                    PlayMaleAnimation();
                    break;
                case EnumHeroType.heroFemale:
                    PlayFeMaleAnimation();
                    break;
            }
        }
    }

    private void PlayMaleAnimation()
    {
        // Effect instances from the previous performance are destroyed before new ones are
        // spawned, so repeated clicks do not pile up effects.
        animation.Stop();
        if (effMaleEffect != null)
        {
            Destroy(effMaleEffect);
        }

        animation.Play("Performance");
        animation.wrapMode = WrapMode.Once;

        effMaleEffect = EffectManager.Instance.PlaySingleEffect(heroEffectPath + heroMaleEffect,
            Vector3.zero, new Vector3(0, 180, 0), new EffectSelfData(), -1f);
        Utilities.SetModelsInLayer(effMaleEffect, 9);
        // Parenting to the anchor and zeroing the local position make the effect follow that point
        // of the model.
        effMaleEffect.transform.parent = CreateMajorInit.Instance.objMaleEffectPoint.transform;
        effMaleEffect.transform.localPosition = Vector3.zero;

        AudioManager.Instance.PlayGameAudio(soundId[CreateMajorUI.currSelectSex]);
    }

    private void PlayFeMaleAnimation()
    {
        animation.Stop();
        if (effFemaleEffectLeft != null)
        {
            Destroy(effFemaleEffectLeft);
        }
        if (effFemaleEffectRight != null)
        {
            Destroy(effFemaleEffectRight);
        }
        if (effFemaleEffect != null)
        {
            Destroy(effFemaleEffect);
        }

        animation.Play("Performance");
        animation.wrapMode = WrapMode.Once;
        
        // The same hand effect prefab is spawned twice, once for each hand anchor; the props
        // effect follows it.
        effFemaleEffectLeft = EffectManager.Instance.PlaySingleEffect(heroEffectPath + heroFemaleEffect,
            Vector3.zero, Vector3.zero, new EffectSelfData(), -1f);
        Utilities.SetModelsInLayer(effFemaleEffectLeft, 9);
        effFemaleEffectLeft.transform.parent = CreateMajorInit.Instance.objFemaleEffectLeftHandPoint.transform;
        effFemaleEffectLeft.transform.localPosition = Vector3.zero;

        effFemaleEffectRight = EffectManager.Instance.PlaySingleEffect(heroEffectPath + heroFemaleEffect,
            Vector3.zero, Vector3.zero, new EffectSelfData(), -1f);
        Utilities.SetModelsInLayer(effFemaleEffectRight, 9);
        effFemaleEffectRight.transform.parent = CreateMajorInit.Instance.objFemaleEffectRightHandPoint.transform;
        effFemaleEffectRight.transform.localPosition = Vector3.zero;

        effFemaleEffect = EffectManager.Instance.PlaySingleEffect(heroEffectPath + heroFemaleEffectProps,
            Vector3.zero, Vector3.zero, new EffectSelfData(), -1f);
        Utilities.SetModelsInLayer(effFemaleEffect, 9);
        effFemaleEffect.transform.parent = CreateMajorInit.Instance.objFemaleEffectPropsPoint.transform;
        effFemaleEffect.transform.localPosition = Vector3.zero;

        AudioManager.Instance.PlayGameAudio(soundId[CreateMajorUI.currSelectSex]);
    }
}
