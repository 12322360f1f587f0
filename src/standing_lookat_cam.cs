using UnityEngine;

/// <summary>
/// Turns this object to face target every frame; target must be assigned.
/// </summary>
public class standing_lookat_cam : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Throws every frame if target is unset.
        transform.LookAt(target.transform);
    }
}
