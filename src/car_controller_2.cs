/*
 * Drives the player's car from the keyboard or from on-screen touch buttons, chosen from
 * static_class.mobile. Keyboard mode steers a helper object and eases the car's rotation toward
 * it, while touch mode applies torque that weakens with speed. Both modes then force the velocity
 * along the car's forward axis, keeping its speed, and cap it at max_speed. The public inc/dec
 * methods tune steering and braking within fixed ranges.
 */
using UnityEngine;

public class car_controller_2 : MonoBehaviour
{
    public GameObject rotational_thing;
    public bool moblie;
    bool right;
    bool left;
    bool accelerate;
    bool brake;
    bool shift;
    GameObject back_lights;
    public GameObject buttons;
    public float rotational_speed = 30f;
    public float acceleration = 100f;
    public float max_speed = 100f;
    public float steering_sensitivity_factor = 0.01f;
    public float brake_senstivity = 1000f;

    void Start()
    {
        // Objects named "invisible_obj", "back_lights" and "buttons" must exist; the lookups
        // replace any inspector values.
        rotational_thing = GameObject.Find("invisible_obj");
        moblie = static_class.mobile;
        back_lights = GameObject.Find("back_lights");
        back_lights.SetActive(false);
        buttons = GameObject.Find("buttons");
        // Scaling by mass makes these act like accelerations. Example: mass 1000 and acceleration
        // 100 gives 100000. The inc/dec_brake_force methods scale their step (3000) and their
        // range (0..50000) by the same mass.
        acceleration = GetComponent<Rigidbody>().mass * acceleration;
        brake_senstivity = GetComponent<Rigidbody>().mass * brake_senstivity;
    }


    private void FixedUpdate()
    {
        if(moblie == false)
        {
            if (Input.GetKey(KeyCode.W))
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * acceleration * Time.deltaTime, ForceMode.Force);
            }
            else if (Input.GetKey(KeyCode.S))
            {
                GetComponent<Rigidbody>().AddForce(-transform.forward * brake_senstivity * Time.deltaTime);
            }

            if (Input.GetKey(KeyCode.D))
            {
                // Steering angle per step is speed×factor×dt + rotational_speed×dt. Example: speed
                // 20, factor 0.01, rotational_speed 30, dt 0.02 gives 0.004 + 0.6 = 0.604 degrees.
                rotational_thing.transform.RotateAround(rotational_thing.transform.position, Vector3.up, GetComponent<Rigidbody>().velocity.magnitude * steering_sensitivity_factor * Time.deltaTime + rotational_speed * Time.deltaTime);
            }
            else if (Input.GetKey(KeyCode.A))
            {
                rotational_thing.transform.RotateAround(rotational_thing.transform.position, Vector3.up, -(GetComponent<Rigidbody>().velocity.magnitude * steering_sensitivity_factor * Time.deltaTime + rotational_speed * Time.deltaTime));
            }

            rotational_thing.transform.position = transform.position;
            // The easing fraction is 0.3/(speed×0.01+2): 0.15 at rest and 0.1 at speed 100, so the
            // body follows the helper more loosely as speed rises.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotational_thing.transform.rotation, 0.3f / (GetComponent<Rigidbody>().velocity.magnitude * 0.01f + 2f));
            // Sideways motion is removed. Because magnitude is never negative, a backward velocity
            // becomes forward again, so keyboard mode has no reverse.
            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.magnitude * transform.forward;

            if (GetComponent<Rigidbody>().velocity.magnitude > max_speed)
            {
                GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * max_speed;
            }
        }

        else
        {
            //touch_input
            touch_input();
            if (accelerate)
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * acceleration * Time.deltaTime, ForceMode.Force);
            }
            else if (brake)
            {
                GetComponent<Rigidbody>().AddForce(-transform.forward * brake_senstivity * Time.deltaTime);
            }

            if (right)
            {

                // Torque is divided by speed×velocity_effect_over_turning+1. At rest it is full
                // strength; with an effect of 0.1 at speed 20 it is one third.
                GetComponent<Rigidbody>().AddTorque(Vector3.up * static_class.turning_torque / (GetComponent<Rigidbody>().velocity.magnitude * static_class.velocity_effect_over_turning + 1));
            }

            else if (left)
            {
                GetComponent<Rigidbody>().AddTorque(-Vector3.up * static_class.turning_torque / (GetComponent<Rigidbody>().velocity.magnitude * static_class.velocity_effect_over_turning + 1));

            }

            rotational_thing.transform.position = transform.position;



            
            // Reverse latch: braking below speed 1 sets shift. It stays set until the player
            // accelerates without braking.
            if(GetComponent<Rigidbody>().velocity.magnitude < 1f && brake) //speed is below 1 and player wants to brake
            {
                shift = true;
            }

            else if(!brake && accelerate) //player stops braking and accelerates
            {
                shift = false;
            }

            if (shift)
            {
                // While shift is set, the speed is laid along the backward axis, so the car
                // reverses.
                GetComponent<Rigidbody>().velocity = -(GetComponent<Rigidbody>().velocity.magnitude) * transform.forward;
            }
            else
            {
                GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.magnitude * transform.forward;
            }

            if (GetComponent<Rigidbody>().velocity.magnitude > max_speed)
            {
                GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * max_speed;
            }
        }
    }
    /// <summary>
    /// Clears all input flags each step, then sets one for every touch within 80 pixels of a button
    /// child's x,y position. Accelerate wins over brake in FixedUpdate; the back lights stay on
    /// while braking.
    /// </summary>
    void touch_input()
    {
        right = false;
        left = false;
        accelerate = false;
        brake = false;
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                for (int j = 0; j < buttons.transform.childCount; j++)
                {
                    if ((new Vector2(buttons.transform.GetChild(j).transform.position.x, buttons.transform.GetChild(j).transform.position.y) - new Vector2(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y)).magnitude < 80)
                    {
                        if (buttons.transform.GetChild(j).transform.tag == "accelerate_b")
                        {
                            accelerate = true;
                            back_lights.SetActive(false);
                            
                        }

                        else if(buttons.transform.GetChild(j).transform.tag == "brake_b")
                        {
                            brake = true;
                            back_lights.SetActive(true);
                        }
                        if (buttons.transform.GetChild(j).transform.tag == "right_b")
                        {
                            right = true;
                        }
                        if (buttons.transform.GetChild(j).transform.tag == "left_b")
                        {
                            left = true;
                        }
                    }
                }
            }
        }
        if(!brake && !accelerate)
        {
            back_lights.SetActive(false);
        }
    }
    /// <summary>
    /// Steps by 1 within 0 to 70.
    /// </summary>
    public void inc_turning_speed()
    {
        rotational_speed += 1f;
        rotational_speed = Mathf.Clamp(rotational_speed, 0f, 70f);
    }
    public void dec_turning_speed()
    {
        rotational_speed -= 1f;
        rotational_speed = Mathf.Clamp(rotational_speed, 0f, 70f);
    }
    /// <summary>
    /// Steps by 0.05 within -5 to 5; negative values reduce turning at speed.
    /// </summary>
    public void inc_steer_factor()
    {
        steering_sensitivity_factor += 0.05f;
        steering_sensitivity_factor = Mathf.Clamp(steering_sensitivity_factor, -5f, 5f);
    }
    public void dec_steer_factor()
    {
        steering_sensitivity_factor -= 0.05f;
        steering_sensitivity_factor = Mathf.Clamp(steering_sensitivity_factor, -5f, 5f);
    }
    /// <summary>
    /// Steps are scaled by mass. Example: mass 1000 gives a step of 3,000,000 and a ceiling of
    /// 50,000,000, starting from 1,000,000 set in Start.
    /// </summary>
    public void inc_brake_force()
    {
        brake_senstivity += 3000f * GetComponent<Rigidbody>().mass;
        brake_senstivity = Mathf.Clamp(brake_senstivity, 0f, 50000f * GetComponent<Rigidbody>().mass);
    }
    public void dec_brake_force()
    {
        brake_senstivity -= 3000f * GetComponent<Rigidbody>().mass;
        brake_senstivity = Mathf.Clamp(brake_senstivity, 0f, 50000f * GetComponent<Rigidbody>().mass);
    }
}
