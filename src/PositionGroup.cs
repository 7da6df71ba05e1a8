/*
 * Scene component that holds the camera anchor and six stand points for each side. GetPosition
 * returns a stand point's world position raised 0.01 on Y, reading the self array for the hero
 * camp and the enemy array for any other camp.
 */
using UnityEngine;

public class PositionGroup : MonoBehaviour
{
    public GameObject cameraPoint;

    public GameObject[] selfPosition = new GameObject[6];

    public GameObject[] enemyPosition = new GameObject[6];

    public Vector3 GetPosition(EnumCampType camp, int positionIndex)
    {
        if (camp == EnumCampType.EnumHeroCamp)
        {
            return this.selfPosition[positionIndex].transform.position + new Vector3(0f, 0.01f, 0f);
        }
        return this.enemyPosition[positionIndex].transform.position + new Vector3(0f, 0.01f, 0f);
    }


    public Vector3 GetCameraPosition()
    {
        return this.cameraPoint.transform.position;
    }


    public Vector3 GetCameraRotation()
    {
        return this.cameraPoint.transform.rotation.eulerAngles;
    }
}
