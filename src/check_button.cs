/*
 * Turns touch positions into steering for the RVP.BasicInput component on the same object. Each
 * physics step, every touch is tested against every button, and a touch near a button raises the
 * flag for that button's tag. The right and left flags then set or clear BasicInput.value.
 */
using UnityEngine;

public class check_button : MonoBehaviour
{
    public GameObject cubes;
    public RectTransform[] buttons;
    public GameObject[] button_images;
    public GameObject[] button_readings;

    private bool right, left ,accelerate ,brake;
    private float value;
    public float sensitivity=1;
    private float speed=1;

    public float brake_v=1;


    void Start()
    {

    }

    void FixedUpdate()
    {
        // Clearing first means a button counts only while a touch is near it in this step.
        right = false;
        left = false;
        accelerate = false;
        brake = false;

        if (Input.touchCount > 0)
        {
            for (int j = 0; j < Input.touchCount; j++)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    // A touch hits a button within 80 units of the button's x and y, e.g. a touch
                    // at (100,50) against a button at (150,50) is 50 away and counts.
                    if ((new Vector2(buttons[i].transform.position.x, buttons[i].transform.position.y) - new Vector2(Input.GetTouch(j).position.x, Input.GetTouch(j).position.y)).magnitude < 80)
                    {
                        if (buttons[i].transform.tag == "accelerate_b")
                        {
                            accelerate = true;
                        }

                        else if (buttons[i].transform.tag == "brake_b")
                        {
                            brake = true;
                        }

                        if (buttons[i].transform.tag == "right_b")
                        {
                            right = true;
                        }


                        if (buttons[i].transform.tag == "left_b")
                        {
                            left = true;
                        }
                    }
                }

            }
        }

        // Right is tested first, so holding both steers right, and with neither held the value
        // returns to 0.
        if (right == true)
        {
            right_f();
            
        }

        else if (left == true)
        {
            left_f();
        }
        else
        {
            GetComponent<RVP.BasicInput>().value = 0;
        }
    }

    void brake_f()
    {
        GetComponent<RVP.BasicInput>().brake_value = brake_v;
    }

     void accelerate_f()
    {
        GetComponent<RVP.BasicInput>().acceleration_value = speed;
    }

    public void left_f()
    {
        // Sensitivity 1 gives -1.
        GetComponent<RVP.BasicInput>().value =-sensitivity;
    }

    public void right_f()
    {
        GetComponent<RVP.BasicInput>().value = sensitivity;
    }


}
