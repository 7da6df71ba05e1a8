/*
 * Changes Unity's Time.timeScale to a target speed, either at once or gradually over showTime
 * milliseconds. In the gradual case OnExecute sets the start speed and a constant rate, and
 * OnUpdate steps the scale by that rate until it reaches the target. Steps are measured with
 * Time.realtimeSinceStartup, which timeScale does not affect.
 */
using System.Xml;
using UnityEngine;

public class GameSpeedEffectUnit : EffectUnit
{
    private float m_fSpeed;
    private float m_fStartSpeed;
    private bool m_bIsGradual;
    private float changeSpeed;
    private float lastTime;
    private float lastDis;
    public GameSpeedEffectUnit()
    {

    }

    public override void Init(XmlNode data)
	{
        if (data.Attributes["isGradual"] != null)
        {
            int boolTemp = int.Parse(data.Attributes["isGradual"].Value);
            m_bIsGradual = boolTemp == 0 ? false : true;

            // startSpeed is read only when isGradual is present; otherwise it stays 0.
            if (data.Attributes["startSpeed"] != null)
            {
                m_fStartSpeed = float.Parse(data.Attributes["startSpeed"].Value);
            }
        }
        if (data.Attributes["speed"] != null)
        {
            m_fSpeed = float.Parse(data.Attributes["speed"].Value);
        }
        base.Init(data);
    }

    public bool IsGradual
    {
        get { return m_bIsGradual; }
        set { m_bIsGradual = value; }
    }

    public float Speed
    {
        get { return m_fSpeed; }
        set { m_fSpeed = value; }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        if (!m_bIsGradual)
        {
            Finish();
            Destroy();
            return;
        }
        // Time since the previous update, in real seconds.
        float deltaT = Time.realtimeSinceStartup - lastTime;
        if (Time.timeScale + changeSpeed * deltaT <= 0)
        {
            Time.timeScale = m_fSpeed;
            Finish();
            Destroy();
            return;
        }
        Time.timeScale += changeSpeed * deltaT;
        m_nShowTime -= (deltaT * 1000);
        if (m_nShowTime <= 0)
        {
            Time.timeScale = m_fSpeed;
            Finish();
            Destroy();
            return;
        }
        lastTime = Time.realtimeSinceStartup;
        float curDis = m_fSpeed - Time.timeScale;
        // If the remaining gap has grown, the scale has passed the target, so it is set to the
        // target and the unit ends.
        if (Mathf.Abs(curDis) > Mathf.Abs(lastDis))//防止拉扯动作
        {
            Time.timeScale = m_fSpeed;
            Finish();
            Destroy();
            return;
        }
        lastDis = curDis;
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        if (m_bIsGradual)
        {
            lastTime = Time.realtimeSinceStartup;
            Time.timeScale = m_fStartSpeed;
            // Rate per real second; for example a start of 0.2, a target of 1 and showTime 2000
            // give (1 - 0.2) / 2 = 0.4.
            changeSpeed = (m_fSpeed - m_fStartSpeed) / (m_nShowTime / 1000);
            lastDis = m_fSpeed - m_fStartSpeed;
        }
        else
        {
            // The instant path returns before base.OnExecute, so the unit is never registered for
            // updates.
            Time.timeScale = m_fSpeed;
            Finish();
            Destroy();
            return;
        }
        base.OnExecute();
    }
}
