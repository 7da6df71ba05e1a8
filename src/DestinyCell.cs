/*
 * Shows a destiny slot as lit or unlit by toggling two particle systems. Awake moves both to layer
 * 8 and gives every child particle material render queue 3015. SetDestinyCellInfo then keeps
 * exactly one of the two active.
 */
using UnityEngine;

public class DestinyCell : MonoBehaviour 
{
    public ParticleSystem activateParticle;
    public ParticleSystem quenchParticle;
    void Awake()
    {
        Utilities.SetModelsInLayer(activateParticle.gameObject, 8);
        Utilities.SetModelsInLayer(quenchParticle.gameObject, 8);
        ParticleSystem[] ps = activateParticle.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < ps.Length;i++ )
        {
            ps[i].renderer.material.renderQueue = 3015;
        }
        ps = quenchParticle.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < ps.Length; i++)
        {
            ps[i].renderer.material.renderQueue = 3015;
        }

    }
    /// <summary>
    /// 设置点亮灭
    /// </summary>
    public void SetDestinyCellInfo(bool isEnough)
    {
        activateParticle.gameObject.SetActive(isEnough);
        quenchParticle.gameObject.SetActive(!isEnough);
    }
}
