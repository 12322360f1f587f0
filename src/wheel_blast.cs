using UnityEngine;

/// <summary>
/// This type has no behaviour, so attaching it adds an empty component.
/// </summary>
public class wheel_blast : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

}
