using UnityEngine;

public class Trigger3DUI : MonoBehaviour
{
    public EnumUIType mUiType;
    public int Id;

    // Use this for initialization
    void Start()
    {
        // The main UI controllers raycast only against layer 12, so an object on any other layer
        // cannot be tapped.
        gameObject.layer = 12;
    }
}
