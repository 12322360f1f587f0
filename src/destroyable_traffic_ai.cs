/*
 * Steers a NavMeshAgent toward a point 20 units behind another traffic car, and can record a trail
 * of its own poses. Both begin once the level manager's destruction_race_ui_manager is not paused,
 * and start_car is never cleared afterward.
 */
using UnityEngine;
using UnityEngine.AI;

public class destroyable_traffic_ai : MonoBehaviour
{
   
    private Vector3 prev_position=Vector3.zero;
    private Vector3 present_position=Vector3.zero;
    
   
    public GameObject car;
    public GameObject traffic_car_to_follow;

    public bool record_pos;
    public Transform[] ts;
    public GameObject dummy_cube;
    public bool crossed_length;
    GameObject car_c;
    GameObject level_manager;
    private bool start_car;
    private float time;
    private int index;
    public int index_pos;
    public float dis_to_record = 2;
    void Start()
    {
        // Any array set in the inspector is replaced by 100 empty slots.
        ts = new Transform[100];
        level_manager = GameObject.Find("level_manager");

    }

    void Update()
    {
        if (start_car && record_pos)
        {
            present_position = transform.position;
            // A point is stored only after moving more than dis_to_record, 2 units by default,
            // since the last one.
            if ((present_position - prev_position).magnitude > dis_to_record)
            {
               prev_position = present_position;
               // Slots 0 to 98 fill. At 99 the index wraps to 0 without writing, so slot 99 stays
               // empty and old points are overwritten.
               if(index_pos < ts.Length-1)
               {
                   // Each slot keeps its own point, set to where the car is at that moment.
                   if (ts[index_pos] == null)
                   {
                       ts[index_pos] = new GameObject("recorded_position").transform;
                   }
                   ts[index_pos].position = transform.position;
                   ts[index_pos].rotation = transform.rotation;
                   index_pos += 1;
               }

               else 
               {
                   crossed_length = true;
                   index_pos = 0;
               }
            }
        }

        if (!level_manager.GetComponent<destruction_race_ui_manager>().paused)
        {
            start_car = true;
        }
    }



    void FixedUpdate()
    {
       if (start_car == true)
        {
            // With a fixed step above 0.01 s, this fires on every step after the first, because
            // the timer resets to 0 before adding deltaTime.
            if(time > 0.01f)
            {
                time = 0;
                // The offset is along world z, whatever way the followed car faces.
                GetComponent<NavMeshAgent>().SetDestination(traffic_car_to_follow.transform.position- Vector3.forward*20);
            }
            time += Time.deltaTime;
            
        }
        
    }
}
