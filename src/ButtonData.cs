using UnityEngine;

/// <summary>
/// Holds only buttonId. Awake and Start are empty.
/// </summary>
public class ButtonData : MonoBehaviour
{
        
    public int buttonId;
    // Use this for initialization
    void Awake () 
    {

    } 

    void Start () 
    {

    }
}
