using UnityEngine;

public class rotate_the_road : MonoBehaviour
{

    public float rotation_speed;
    float y;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.D))
        {
            y += rotation_speed * Time.deltaTime;
        }
        else if(Input.GetKey(KeyCode.A))
        {
            y -= rotation_speed * Time.deltaTime;
        }
        // The yaw lives in y, not in the transform, and is rebuilt every frame from it. The x tilt
        // is kept and z is reset to 0.
        transform.rotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, y, 0));
    }
}
