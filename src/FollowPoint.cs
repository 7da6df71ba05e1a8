/*
 * Keeps this object's position at its parent's position plus an offset, reapplied each frame in
 * Update and immediately whenever either property is set.
 */
using UnityEngine;


public class FollowPoint : MonoBehaviour
{
    GameObject m_Parent;
    Vector3 m_Offset;

    public GameObject parent
    {
       set
        {
            if (value != null)
            {
                // Snaps at once rather than waiting for Update; a null parent leaves the position
                // unchanged.
                transform.position = value.transform.position + offset;
            }

            m_Parent = value;
        }

        get
        {
            return m_Parent ;
        }
    }

    public Vector3 offset
    {
        set
        {
            if (parent != null)
            {
                transform.position = parent.transform.position + value;
            }

            m_Offset = value;
       }

        get
        {
            return m_Offset;
        }
    }


    void Update()
    {
        if (parent != null)
        {
            transform.position = parent.transform.position + offset;
        }
    }
}
