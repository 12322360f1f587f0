/*
 * Caps the player car's speed and runs its nitro boost. While the level manager is unpaused,
 * Update clamps Rigidbody speed to max_speed. When nitro is toggled on and the slider has charge,
 * Update drains the slider, pushes the car forward, shows boost particles, and eases
 * movie_chaser_cam's cam_x toward 2 below its start. An empty bar switches nitro off, and
 * nitro_press toggles the boost.
 */
using UnityEngine;
using UnityEngine.UI;

public class player_nitor_and_speed_limit : MonoBehaviour
{
    Slider nitro_bar;
    public float max_speed = 40;
    public bool pressed_nitro_button;
    public float nitro_bar_consumption_speed = 0.1f, nitro_force = 1000;
    public float turn_force = 10000;
    GameObject boost_particle;
    GameObject level_manager;
    GameObject cam;
    /// <summary>
    /// cam_x as captured at Start. It is the rest value that camera easing returns to.
    /// </summary>
    float initia_x_dis;
    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.Find("nitro_bar") != null)
        {
            nitro_bar = GameObject.Find("nitro_bar").GetComponent<Slider>();
        }
        boost_particle = gameObject.transform.Find("boost_particles").gameObject;
        if (boost_particle != null)
        {
            boost_particle.SetActive(false);
        }
        level_manager = GameObject.Find("level_manager");
        cam = GameObject.Find("Main Camera");
        if(cam != null)
        {
            initia_x_dis = cam.GetComponent<movie_chaser_cam>().cam_x;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        if (level_manager != null)
        {
            if (!level_manager.GetComponent<destruction_race_ui_manager>().paused)
            {
                if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > max_speed)
                {
                    gameObject.GetComponent<Rigidbody>().velocity = max_speed * gameObject.GetComponent<Rigidbody>().velocity.normalized;
                }
                if (nitro_bar != null)
                {
                    if (pressed_nitro_button)
                    {
                        if (nitro_bar.value > 0)
                        {
                            // Drains per second. At 0.1, using up 1 unit of the slider takes 10 s.
                            nitro_bar.value -= nitro_bar_consumption_speed * Time.deltaTime;
                            boost_particle.SetActive(true);
                            // Scaling by deltaTime keeps the push roughly independent of frame
                            // rate.
                            gameObject.GetComponent<Rigidbody>().AddForce(this.transform.forward * nitro_force * Time.deltaTime);
                            // Each frame closes 30% of the remaining gap. For example, from 5
                            // toward 3 the value goes 5, 4.4, 3.98.
                            cam.GetComponent<movie_chaser_cam>().cam_x = Mathf.Lerp(cam.GetComponent<movie_chaser_cam>().cam_x, initia_x_dis - 2, 0.3f);

                        }
                        else
                        {
                            nitro_bar.value = 0;
                            Debug.Log(nitro_bar.value);
                            boost_particle.SetActive(false);
                            pressed_nitro_button = false;
                        }
                    }
                    else
                    {
                        // When nitro is off, eases the camera back toward its rest offset. This is
                        // skipped if there are no boost particles.
                        if (boost_particle != null)
                        {
                            boost_particle.SetActive(false);
                            cam.GetComponent<movie_chaser_cam>().cam_x = Mathf.Lerp(cam.GetComponent<movie_chaser_cam>().cam_x, initia_x_dis, 0.3f);
                        }

                    }

                }
            }
        }
    }
    public void nitro_press()
    {
        Debug.Log("pressed_player_nitro");
        // Acts as a toggle, so one button both starts and stops the boost. The camera offset snaps
        // to rest either way.
        pressed_nitro_button = !pressed_nitro_button;
        cam.GetComponent<movie_chaser_cam>().cam_x = initia_x_dis;
    }
}
