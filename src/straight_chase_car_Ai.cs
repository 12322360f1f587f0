/*
 * Records where the car has been and steers it with a NavMeshAgent while the level_manager's
 * destruction_race_ui_manager reports the race as not paused. When record_pos is on, Update stores
 * a position and rotation each time the car has moved more than dis_to_record since the last one,
 * filling a fixed buffer of transforms in order. FixedUpdate keeps resetting the agent's
 * destination just ahead of the car along world forward.
 */
using UnityEngine;



public class straight_chase_car_Ai : MonoBehaviour
{
    public GameObject car;
    public GameObject dummy_cube;
    GameObject car_c;
    public Transform [] ts;
    public bool record_pos;
    public float dis_to_record = 2f;
    public int index_pos;
    int index;
    Vector3 prev_position;
    Vector3 present_position;
    public bool crossed_length;

    GameObject level_manager;

    bool start_car;

    public bool follow = true;

    // Start is called before the first frame update
    void Start()
    {
        prev_position = Vector3.zero;
        // Slots start empty and are created on first use, then reused after the index wraps.
        ts = new Transform[100];
        level_manager = GameObject.Find("level_manager");
    }

    // Update is called once per frame
    void Update()
    {
        if (start_car)
        {
            if (record_pos)
            {
                present_position = transform.position;

                if ((present_position - prev_position).magnitude > dis_to_record)
                {
                    prev_position = present_position;
                    // Slots 0 to 98 are filled; at 99 the index wraps to 0 and crossed_length
                    // records that the buffer went round.
                    if (index_pos < ts.Length - 1)
                    {
                        // Each slot keeps its own point, set to where the car is at that moment.
                        if (ts[index_pos] == null)
                        {
                            ts[index_pos] = new GameObject("recorded_position").transform;
                        }
                        ts[index_pos].position = transform.position;
                        ts[index_pos].rotation = transform.rotation;
                        index_pos++;
                    }
                    else
                    {
                        crossed_length = true;
                        index_pos = 0;
                    }
                }
            }
        }

        // start_car is set at the end of Update, so recording in this frame uses the previous
        // frame's pause state.
        if(!level_manager.GetComponent<destruction_race_ui_manager>().paused)
        {
            start_car = true;
        }
        else
        {
            start_car = false;
        }
    }
    float time;
    private void FixedUpdate()
    {
        if (start_car)
        {
            if (follow)
            {
                // Resets the destination 10 units ahead once more than 0.01 seconds have built up.
                if (time > 0.01f)
                {
                    time = 0;
                    GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(transform.position + Vector3.forward * 10);
                }
                time += Time.deltaTime;
            }
        }
        else
        {
            
        }
    }

    public void create()
    {
        transform.position = transform.position + Vector3.forward * 200;
    }
}
