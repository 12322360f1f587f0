/*
 * Switches the main camera between a saved fixed view and an orbit around this object. In orbit
 * mode, W and S change theta (the angle from +Y), A and D change phi, and the arrow keys change
 * radius. Each frame, the spherical offset is eased toward by 30%. switch_cam flips the mode,
 * swaps two icons and plays a sound through vehicle_switch. On entering orbit it resets the angles
 * and records the current camera pose, so leaving orbit eases back to that pose.
 */
using UnityEngine;

public class cam_rotation : MonoBehaviour
{
    public float forward_speed = 3f;
    public float rotational_speed = 3f;
    public float radius = 5f;
    bool cam_switched;
    public GameObject[] cam_images;

    //spherical coordinates
    public float phi = 0f;
    public float theta;

    //keeping track of initial ones
    float init_phi;
    float init_theta;
    float time;
    Vector3 prev_cam_pos = Vector3.zero;
    Quaternion prev_cam_rot = Quaternion.identity;
    vehicle_switch vs;
    void Start()
    {
        init_phi = phi;
        init_theta = theta;
        prev_cam_pos = Camera.main.transform.position;
        prev_cam_rot = Camera.main.transform.rotation;
        // Requires a "vehicle_selection_manager" object in the scene.
        vs = GameObject.Find("vehicle_selection_manager").GetComponent<vehicle_switch>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey(KeyCode.D)) //d
        {
            phi += Time.deltaTime * rotational_speed;
        }
        
        if(Input.GetKey(KeyCode.A)) //a
        {
            phi -= Time.deltaTime * rotational_speed;
        }
        
        if(Input.GetKey(KeyCode.W)) //w
        {
            theta += Time.deltaTime * rotational_speed;
        }
        
        if(Input.GetKey(KeyCode.S)) //s
        {
            theta -= Time.deltaTime * rotational_speed;
        }
        
        if(Input.GetKey(KeyCode.UpArrow)) //up key
        {
            // radius has no clamp. Below zero, the camera sits on the opposite side of the object.
            radius += Time.deltaTime * forward_speed; 
            //move forward
        }
        
        if(Input.GetKey(KeyCode.DownArrow)) //down key
        {
            radius -= Time.deltaTime * forward_speed; 
            //move backwards
        }

        if (!cam_switched)
        {
            // Moves 30% of the remaining distance per frame, so the return speed depends on frame
            // rate.
            Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, prev_cam_pos, 0.3f);
            Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, prev_cam_rot, 0.3f);
        }
        if (cam_switched)
        {
            // x goes onto world z and z onto world x. Example: theta 90, phi 0, radius 5 gives
            // x=5, y=0, z=0, which puts the camera 5 units along world +z.
            float x = radius * Mathf.Sin(Mathf.Deg2Rad * theta) * Mathf.Cos(Mathf.Deg2Rad * phi);
            float z = radius * Mathf.Sin(Mathf.Deg2Rad * theta) * Mathf.Sin(Mathf.Deg2Rad * phi);
            float y = radius * Mathf.Cos(Mathf.Deg2Rad * theta);
            Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, new Vector3(transform.position.x + z, transform.position.y + y, transform.position.z + x), 0.3f);
            Camera.main.transform.LookAt(transform);
        }
    }
    public void switch_cam()
    {
        Debug.Log("pressed");
        cam_switched = !cam_switched;

        vs.play_button_sound();
        if (!cam_switched)
        {
            if (cam_images.Length > 1)
            {
                cam_images[0].SetActive(false);
                cam_images[1].SetActive(true);
            }
        }
        else
        {
            phi = init_phi;
            theta = init_theta;
            if (cam_images.Length > 1)
            {
                cam_images[0].SetActive(true);
                cam_images[1].SetActive(false);
            }
            prev_cam_pos = Camera.main.transform.position;
            prev_cam_rot = Camera.main.transform.rotation;


        }
    }
}
