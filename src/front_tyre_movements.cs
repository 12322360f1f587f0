/*
 * Steers and spins a front wheel model from the player car. The player comes from refrence_keeper
 * on the main camera. Each frame the yaw follows RearWheelDrive's steer angle around the wheel's
 * starting yaw, while x_angle grows by rotational_speed per second. The right flag reverses the
 * spin so wheels on opposite sides turn the same way.
 */
using UnityEngine;

public class front_tyre_movements : MonoBehaviour
{
    GameObject player;
    float angle_y;
    public bool right;
    float rotational_speed;
    bool grabbed;
    float x_angle;
    // Start is called before the first frame update
    void Start()
    {
        // Stored once so that steering is applied as an offset from the model's own resting yaw.
        angle_y = transform.localEulerAngles.y;
    }

    // Update is called once per frame
    void Update()
    {
        if(player == null)
        {
            player = Camera.main.transform.GetComponent<refrence_keeper>().get_player();
        }
        else
        {
            transform.localEulerAngles = new Vector3(x_angle, -player.GetComponent<RearWheelDrive>().get_steer_angle()+ angle_y, 0);
            if (!grabbed)
            {
                if (player.GetComponent<RearWheelDrive>() != null)
                {
                    // Read only once, so later changes to RearWheelDrive.rotational_speed do not
                    // reach this wheel.
                    rotational_speed = player.GetComponent<RearWheelDrive>().rotational_speed;
                    grabbed = true;
                }
            }
            if (!right)
            {
                x_angle += Time.deltaTime * rotational_speed;
            }
            else
            {
                x_angle -= Time.deltaTime * rotational_speed;
            }
        }
    }
}
