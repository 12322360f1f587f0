/*
 * Spins this wheel about its own right axis at a fixed 200 degrees per second while the scene's
 * level manager reports that play is not paused. If there is no "level_manager" object, the wheel
 * never turns.
 */
using UnityEngine;

public class back_tyre_movements : MonoBehaviour
{
    private bool grabbed;
    GameObject player;
    public bool right;
    public float rotational_speed = 3000f;
    public float time_to_speed_up = 4f;
    public float anim_pause_time = 2f;
    public float total_anim_time = 2.666f;
     float acceleration;
    destruction_race_ui_manager level_manager;
    float time;
    void Start()
    {
        if(GameObject.Find("level_manager") != null)
        {
            level_manager = GameObject.Find("level_manager").GetComponent<destruction_race_ui_manager>();
        }
    }

    void FixedUpdate()
    {
        if(level_manager != null)
        {
            if (level_manager.paused == false)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so each step turns the
                // wheel by 200 times that step.
                transform.RotateAround(transform.position, transform.right, 200f * Time.deltaTime);
            }
        }
    }
}
