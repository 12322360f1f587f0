using UnityEngine;

public class rotated : MonoBehaviour
{
    float angle_y;
    public bool begin_rotation;
    // Start is called before the first frame update
    void Start()
    {
        // Starts from the placed yaw, so turns add to it instead of snapping to 0.
        angle_y = transform.localEulerAngles.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (begin_rotation)
        {
            // A quarter turn about the vertical axis per click.
            angle_y += 90;
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, angle_y, transform.localEulerAngles.z);
            // Clearing the flag makes each request produce exactly one 90 degree turn.
            begin_rotation = false;
        }
    }
}
