/*
 * Makes this vehicle follow a runner car by replaying the runner's waypoint list ts. The runner is
 * either a straight_chase_car_Ai or a destroyable_traffic_ai, read through index_pos and
 * crossed_length. dummy_cube moves to ts[index] each time this vehicle comes within distance of
 * it. If this vehicle falls more than stopping_distance behind, the runner is stopped and moved
 * here, and index copies the runner's index_pos.
 */
using UnityEngine;
using UnityEngine.AI;

public class car_follow_point_maker : MonoBehaviour
{
    private NavMeshPath path;
    public float distance = 20f;
    public float stopping_distance = 50f;
    public GameObject runner;
    public GameObject dummy_cube;
    int index;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Looks up "level_manager" on every frame; the object must exist. Nothing happens while
        // paused.
        if(GameObject.Find("level_manager").GetComponent<destruction_race_ui_manager>().paused == false)
        {
            if ((transform.position - runner.transform.position).magnitude > stopping_distance)
            {
                runner.GetComponent<NavMeshAgent>().isStopped = true;
                runner.transform.position = transform.position;
                if (runner.GetComponent<straight_chase_car_Ai>() != null)
                {
                    index = runner.GetComponent<straight_chase_car_Ai>().index_pos;
                }
                else if (runner.GetComponent<destroyable_traffic_ai>() != null)
                {
                    index = runner.GetComponent<destroyable_traffic_ai>().index_pos;
                }
            }
            else
            {
                runner.GetComponent<NavMeshAgent>().isStopped = false;
            }

            if (runner.GetComponent<straight_chase_car_Ai>() != null)
            {
                if (runner.GetComponent<straight_chase_car_Ai>().ts.Length > 0)
                {
                    // Until the runner wraps, the cube advances only up to the runner's own index,
                    // so it never passes the runner.
                    if (runner.GetComponent<straight_chase_car_Ai>().crossed_length == false)
                    {
                        if (index < runner.GetComponent<straight_chase_car_Ai>().index_pos)
                        {
                            if ((transform.position - dummy_cube.transform.position).magnitude < distance)
                            {
                                dummy_cube.transform.position = runner.GetComponent<straight_chase_car_Ai>().ts[index].position;
                                dummy_cube.transform.rotation = runner.GetComponent<straight_chase_car_Ai>().ts[index].rotation;
                                index++;
                            }
                        }
                    }
                    else
                    {
                        // After the runner wraps, the cube continues to the end of the list and
                        // then restarts. Example with 10 entries: it steps up to ts[8], and when
                        // index reaches 9, both crossed_length and index reset to 0.
                        if (index < runner.GetComponent<straight_chase_car_Ai>().ts.Length - 1)
                        {
                            if ((transform.position - dummy_cube.transform.position).magnitude < distance)
                            {
                                dummy_cube.transform.position = runner.GetComponent<straight_chase_car_Ai>().ts[index].position;
                                dummy_cube.transform.rotation = runner.GetComponent<straight_chase_car_Ai>().ts[index].rotation;
                                index++;
                            }
                        }
                        else
                        {
                            runner.GetComponent<straight_chase_car_Ai>().crossed_length = false;
                            index = 0;
                        }
                    }
                }
                // Only the straight_chase_car_Ai branch assigns the RVP.FollowAI target, and it
                // does so every frame.
                GetComponent<RVP.FollowAI>().target = dummy_cube.transform;
            }

            else if (runner.GetComponent<destroyable_traffic_ai>() != null)
            {
                if (runner.GetComponent<destroyable_traffic_ai>().ts.Length > 0)
                {
                    if (runner.GetComponent<destroyable_traffic_ai>().crossed_length == false)
                    {
                        if (index < runner.GetComponent<destroyable_traffic_ai>().index_pos)
                        {
                            if ((transform.position - dummy_cube.transform.position).magnitude < distance)
                            {
                                dummy_cube.transform.position = runner.GetComponent<destroyable_traffic_ai>().ts[index].position;
                                dummy_cube.transform.rotation = runner.GetComponent<destroyable_traffic_ai>().ts[index].rotation;
                                index++;
                            }
                        }
                    }
                    else
                    {
                        if (index < runner.GetComponent<destroyable_traffic_ai>().ts.Length - 1)
                        {
                            if ((transform.position - dummy_cube.transform.position).magnitude < distance)
                            {
                                dummy_cube.transform.position = runner.GetComponent<destroyable_traffic_ai>().ts[index].position;
                                dummy_cube.transform.rotation = runner.GetComponent<destroyable_traffic_ai>().ts[index].rotation;
                                index++;
                            }
                        }
                        else
                        {
                            runner.GetComponent<destroyable_traffic_ai>().crossed_length = false;
                            index = 0;
                        }
                    }
                }
            }
        }
    }
}
