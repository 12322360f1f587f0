using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Drives the car by overwriting the rigidbody's velocity along its forward axis; the wheel
/// colliders are only used for steering.
/// </summary>
public class RearWheelDrive : MonoBehaviour
{
    public float maxAngle = 30;         // Maximum steering angle of the wheels 
    public float maxTorque = 300;       // Maximum torque applied to the driving wheels
    public float max_rpm = 30;
    public float acceleration = 10;
    WheelCollider[] wheels;             // Store the 4 wheels of the car

    public float rotational_speed;

    public GameObject place_ob;

    public GameObject life_bar;

    public GameObject wheelShape;

    // Use this for initialization
    void Start()
    {
        wheels = GetComponentsInChildren<WheelCollider>();

        // The main camera must carry a refrence_keeper, which is pointed at this car as the
        // player.
        Camera.main.gameObject.transform.GetComponent<refrence_keeper>().player = this.gameObject;

        // Add wheel shape to each wheel collider
        for (int i = 0; i < wheels.Length; ++i)
        {
            var wheel = wheels[i];

            if (wheelShape != null)
            {
                // Create wheel shape and assign it to the wheel collider. Also parent the wheel shape.
                var ws = GameObject.Instantiate(wheelShape);
                ws.transform.parent = wheel.transform;
            }
        }
    }

    public float get_steer_angle()
    {
        return current_steer_angle;
    }

    public void check_ground()
    {

        place_ob.transform.position = transform.position;
        place_ob.transform.rotation = transform.rotation;
        // Three downward rays start at the back edge of place_ob: at its centre line, right corner
        // and left corner. They are offset by half its local scale, so a localScale.z of 4 puts
        // them 2 units behind its centre.
        Ray r = new Ray(place_ob.transform.position + (-place_ob.transform.forward * place_ob.transform.localScale.z / 2), Vector3.down);
        Ray rp = new Ray(place_ob.transform.position + (place_ob.transform.right * place_ob.transform.localScale.x / 2) + (-place_ob.transform.forward * place_ob.transform.localScale.z / 2), Vector3.down);
        Ray rn = new Ray(place_ob.transform.position + (-place_ob.transform.right * place_ob.transform.localScale.x / 2) + (-place_ob.transform.forward * place_ob.transform.localScale.z / 2), Vector3.down);

        RaycastHit hit;
        // A side is checked whenever the ray before it finds no block, so ground under the back
        // does not hide a block under a corner.
        if (Physics.Raycast(r, out hit) && hit.transform.tag == "block")
        {
            GetComponent<life_bar_and_score>().reduce_health();
        }
        else if (Physics.Raycast(rp, out hit) && hit.transform.tag == "block")
        {
            GetComponent<life_bar_and_score>().reduce_health();
        }
        else if (Physics.Raycast(rn, out hit) && hit.transform.tag == "block")
        {
            GetComponent<life_bar_and_score>().reduce_health();
        }
    }

    bool on_ground()
    {
        var col = transform.GetChild(0).gameObject;
        Vector3 back = Vector3.zero;


        // The probe starts at the back face of the first child, half its world z-scale behind the
        // child's centre.
        back = col.transform.position + (-transform.forward * col.transform.lossyScale.z / 2);
        
        Ray rm = new Ray(back, -transform.up);
        indic.transform.position = back + rm.direction * col.transform.lossyScale.y;
        
        
        
        RaycastHit hit;
        // Counts as grounded when anything lies within 1.5 times the child's world height below
        // that point.
        if (Physics.Raycast(rm, out hit, col.transform.lossyScale.y * 1.5f))
        {

            return true;
        }
        return false;
    }
    public GameObject indic;
    // Update is called once per frame
    void Update()
    {
        float angle = maxAngle * Input.GetAxis("Horizontal");

        foreach (WheelCollider wheel in wheels)
        {
            // Only wheels ahead of the car's origin (positive local z) steer, and the input angle
            // is negated. current_steer_angle keeps the last front wheel's value.
            if (wheel.transform.localPosition.z > 0)
            {
                wheel.steerAngle = -angle;
                current_steer_angle = wheel.steerAngle;
            }
        }
    }


    private void FixedUpdate()
    {
        // Speed rises by acceleration per second and is held between 0 and max_rpm. With 10 and
        // 30, it reaches full speed after 3 seconds.
        speed += Time.deltaTime * acceleration;
        speed = Mathf.Clamp(speed, 0, max_rpm);
        if (on_ground())
        {
            // Off the ground the velocity is left to the physics engine, while speed keeps
            // ramping.
            GetComponent<Rigidbody>().velocity = transform.forward * speed;
        }
        else
        {
            Debug.Log("not_on_ground");
        }
    }
    private float speed;
    private float current_steer_angle;
}
