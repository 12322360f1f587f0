using UnityEngine;

/// <summary>
/// Component with no behaviour.
/// </summary>
public class google_mobile_ad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
