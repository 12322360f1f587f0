using UnityEngine;

public class rotated : MonoBehaviour
{
    float angle_y;
    public bool begin_rotation;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (begin_rotation)
        {
        }
    }
}
