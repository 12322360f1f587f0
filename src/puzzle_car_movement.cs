/*
 * Runs a timed start countdown and then drives a car. For time_to_start seconds, Update tints the
 * first child image of digits red, yellow, then green, one third each, while filling it. It then
 * hides digits and sets start_car. From then on the Horizontal axis accumulates angle_keyboard,
 * and FixedUpdate slerps the car's yaw toward it while setting forward velocity to speed. A mouse
 * drag around steering_wheel yields angle_y, which rotates only the wheel graphic. check_road
 * reports false when the ground under the car's front is tagged "block".
 */
using UnityEngine;
using UnityEngine.UI;

public class puzzle_car_movement : MonoBehaviour
{
    public float speed = 10, slerp_value = 0.5f, turn_speed = 45;
    public Transform steering_wheel;
    public GameObject digits;
    public float time_to_start;
    float angle_y;
    public float radius;
    bool out_of_range;
    float angle;
    int prev_index = -1;
    bool start_car;
    float time;
    int index_of_digit;
    float fill_speed;
    float fill_value;

    float angle_keyboard;
    // Start is called before the first frame update
    void Start()
    {
        // Adds 0.333 of fill per third of the countdown. For example, time_to_start 3 gives 0.333
        // per second, so the fill nears 1 by the end.
        fill_speed = 0.333f / (time_to_start / 3f);
        angle_y = this.transform.localEulerAngles.y;
        angle = angle_y;
    }

    // Update is called once per frame
    void Update()
    {
        if (!start_car)
        {

            if (time < time_to_start)
            {
                digits.SetActive(true);
                time += Time.deltaTime;
                if (time < time_to_start / 3f)
                {
                    index_of_digit = 0;
                    // prev_index starts at -1, so the fill resets only on the first frame. Later
                    // phases keep adding to the same value.
                    if (prev_index != index_of_digit)
                    {
                        fill_value = 0;
                        prev_index = index_of_digit;
                    }
                    digits.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.red;
                    fill_value += fill_speed * Time.deltaTime;


                }
                if (time > time_to_start / 3f && time < 2f * time_to_start / 3f)
                {
                    index_of_digit = 1;
                    if (prev_index != index_of_digit)
                    {
                        prev_index = index_of_digit;
                    }
                    digits.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.yellow;
                    fill_value += fill_speed * Time.deltaTime;

                }
                if (time > 2f * time_to_start / 3f && time < time_to_start)
                {
                    index_of_digit = 2;
                    if (prev_index != index_of_digit)
                    {
                        prev_index = index_of_digit;
                    }
                    digits.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.green;
                    fill_value += fill_speed * Time.deltaTime;

                }
                digits.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = fill_value;

            }
            else
            {

                digits.SetActive(false);
                start_car = true;


            }
        }
        else
        {
            angle_keyboard += Input.GetAxis("Horizontal") * Time.deltaTime * turn_speed;
            if (Input.GetMouseButton(0))
            {
                // Only presses inside a ring count: nearer to the wheel than radius but beyond 20%
                // of it.
                if ((Input.mousePosition - steering_wheel.position).magnitude < radius)
                {
                    if ((Input.mousePosition - steering_wheel.position).magnitude > radius * 0.2f)
                    {
                        // Atan2 gives -180 to 180 degrees, mapped here to 0 to 360. For example,
                        // -30 becomes 330.
                        angle_y = Mathf.Atan2(Input.mousePosition.y - steering_wheel.transform.position.y, Input.mousePosition.x - steering_wheel.transform.position.x) * Mathf.Rad2Deg;
                        if (angle_y < 0)
                        {
                            angle_y = 360 - -angle_y;

                        }

                        // Leaving the upper sector (45 to 135) freezes the angle where it left.
                        // Only coming back inside 60 to 120 releases it, which gives some
                        // hysteresis.
                        if (angle_y > 135 || angle_y < 45)
                        {
                            if (!out_of_range)
                            {
                                angle = angle_y;
                                out_of_range = true;
                            }
                        }
                        if (angle_y < 120 && angle_y > 60)
                        {
                            out_of_range = false;

                        }
                        if (out_of_range)
                        {
                            angle_y = angle;
                        }
                        // Re-bases the angle so straight up is 0 and right is positive. For
                        // example, a drag at 60° gives 30, and the wheel turns to z -30.
                        angle_y = 90 - angle_y;



                    }
                }
            }
            else
            {
                // Releasing the mouse recenters the wheel target.
                out_of_range = false;
                angle_y = 0;
            }
            if (!check_road())
            {
                Debug.Log("die");
            }

            // Moves 5% of the way toward the target rotation each frame, so the wheel graphic lags
            // behind input.
            steering_wheel.transform.rotation = Quaternion.Slerp(steering_wheel.transform.rotation, Quaternion.Euler(0, 0, -angle_y), 0.05f);


        }
      
    }
    private void FixedUpdate()
    {
        if(start_car)
        {
            // Steers from angle_keyboard only, keeping the current x and z tilt.
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(new Vector3(this.transform.localEulerAngles.x, angle_keyboard, this.transform.localEulerAngles.z)), slerp_value);
            // Sets velocity directly every physics step, so the car keeps a constant speed along
            // its facing.
            GetComponent<Rigidbody>().velocity = this.transform.forward * speed;
        }
    }
    bool check_road()
    {
        // Casts down from half the car's z scale ahead of its pivot. If nothing is hit, or the
        // first hit isn't tagged "block", the car counts as alive.
        Ray ray = new Ray(this.transform.position + this.transform.forward * this.transform.localScale.z / 2, Vector3.down);
        RaycastHit hit;
        bool alive = true;
        if (Physics.Raycast(ray, out hit))
        {

            if (hit.transform.tag == "block")
            {
                alive = false;
            }
        }
        return alive;

    }
}
