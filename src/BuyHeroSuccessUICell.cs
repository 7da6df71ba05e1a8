/*
 * Animates one name cell of the draw result: a name label and a row of star sprites, one per point
 * of quality. Awake records the original positions of the stars and their container so that Show
 * can restore them before every reuse, after removing leftover iTween components and deleting
 * earlier particle effects. Multi draws show their stars at once, while single draws reveal them
 * one by one through StartScalEffect, each step chained on a particle effect's completion
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyHeroSuccessUICell : MonoBehaviour
{
    public UILabel label_Name;
    public UISprite[] sprite_Star;

    private Vector3 srcPos = Vector3.zero;
    private Vector3 srcScalPos = Vector3.one;
    private int scalIndex = 0;
    private int curStarNum = 0;
    private List<Vector3> vetStarPosList = new List<Vector3>();

    private List<int> effectList;
    private bool isRelease = false;
    void Awake()
    {
        effectList = new List<int>();
        // The container is the first star's parent, and its position is reset in SetStarNum before
        // the offset is applied.
        srcPos = sprite_Star[0].transform.parent.localPosition;
        srcScalPos = sprite_Star[0].transform.localScale;
        Vector3 srcPosEx = Vector3.zero;
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            // Each star's start position is stored by index; Show puts the stars back here after
            // destroying their iTween components.
            srcPosEx = sprite_Star[i].transform.localPosition;
            Vector3 pos = new Vector3(srcPosEx.x, srcPosEx.y, srcPosEx.z);
            vetStarPosList.Add(pos);
        }
    }
    public void SetRelease(bool release)
    {
        isRelease = release;
    }
    public void Show(EnumBuyHeroType buyheroType, string name, int star)
    {
        label_Name.text = name;

        //-重新播放特效：销毁部分动画再赋值方式
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            iTween[] iTweenAny = sprite_Star[i].transform.GetComponents<iTween>();
            for (int j = 0; j < iTweenAny.Length; j++)
            {
                DestroyImmediate(iTweenAny[j]);
            }
        }
       
        //-重新播放特效：重新初始化的方式
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            sprite_Star[i].transform.localPosition = vetStarPosList[i];
        }
        for (int i = 0; i < effectList.Count; i++)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectList[i]);
        }
        effectList.Clear();
        SetStarNum(buyheroType, star);
    }

    private void SetStarNum(EnumBuyHeroType buyheroType,int starNum)
    {
        scalIndex = 0;
        curStarNum = starNum;

        Transform trans = sprite_Star[0].transform.parent;
        trans.localPosition = srcPos;

        for (int i = 0; i < sprite_Star.Length; i++)
        {
            sprite_Star[i].gameObject.SetActive(false);
            if (i < starNum)
            {
                if (buyheroType == EnumBuyHeroType.buyHeroHighMore)
                {
                    sprite_Star[i].gameObject.SetActive(true);
                    sprite_Star[i].enabled = true;
                }
            }
        }

        if (sprite_Star.Length > 0)
        {
            // Shifts the container by half of (star scale x minus 2.5) for each unused star.
            // Example: 5 stars, starNum 3, scale 1 gives 2×0.5×1 − 2×0.5×2.5 = −1.5.
            float xOff = (sprite_Star.Length - starNum) * 0.5f * sprite_Star[0].transform.localScale.x - (sprite_Star.Length - starNum) * 0.5f * 2.5f;
            float xPosNeedAdd = 0;
            Vector3 posEx = new Vector3(trans.localPosition.x, trans.localPosition.y, trans.localPosition.z);
            xPosNeedAdd = trans.localPosition.x + xOff;
            posEx.x = xPosNeedAdd ;
            trans.localPosition = posEx;
        }

        if (buyheroType != EnumBuyHeroType.buyHeroHighMore)
        {
            StartScalEffect();
        }
    }

    /// <summary>
    /// Each call first enables the sprite of the star whose particle just ended, then activates the
    /// next star with its sprite off and plays a particle on it that calls back here. Example for 2
    /// stars: calls run with scalIndex 0, 1 and 2, and the third only enables star 1 and stops.
    /// isRelease ends the chain.
    /// </summary>
    private void StartScalEffect()
    {
        if (isRelease)
        {
            return;
        }
        if (scalIndex != 0 && scalIndex <= curStarNum)
        {
            sprite_Star[scalIndex - 1].enabled = true;
        }
        if (scalIndex < curStarNum)
        {
            sprite_Star[scalIndex].gameObject.SetActive(true);
            sprite_Star[scalIndex].enabled = false;
            iTween.CompleteMethod completeMethod = StartScalEffect;
            effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_BuyHeroStars, sprite_Star[scalIndex].transform,StartScalEffect));
            AudioManager.Instance.PlayGameAudio(1031206);

            scalIndex++;
        }
    }

   
}
