/*
 * Drives the rigidbody around the children of way_points in a loop, switching to the next within
 * 10 units and wrapping to the first after the last. The body turns 10% of the way to the target
 * each frame, while velocity follows looker, which turns only 1%, so the path curves wide.
 */
using UnityEngine;

public class scripted_movement : MonoBehaviour
{
    public GameObject wheels;

    // Start is called before the first frame update

    public GameObject way_points;

    public GameObject look_at_points;

    int index;
    public float speed = 5;

    public GameObject looker;

    public GameObject looker2;

    public GameObject car_dir;
    void Start()
    {
        // Aiming looker at the first waypoint sends the initial velocity there; way_points needs
        // at least one child.
        looker.transform.LookAt(way_points.transform.GetChild(0).transform);
    }

    float distance = 10;

    // Update is called once per frame
    void Update()
    {
        if ((transform.position - way_points.transform.GetChild(index).transform.position).magnitude <= distance)
        {
            index++;
            if (index > way_points.transform.childCount - 1)
            {
                index = 0;
            }
        }

        looker2.transform.LookAt(way_points.transform.GetChild(index).transform);
        car_dir.transform.LookAt(way_points.transform.GetChild(index).transform);
        transform.rotation = Quaternion.Slerp(transform.rotation, car_dir.transform.rotation, 0.1f);

        looker.transform.rotation = Quaternion.Slerp(looker.transform.rotation, looker2.transform.rotation, 0.01f);
    }

    private void FixedUpdate()
    {
        GetComponent<Rigidbody>().velocity = looker.transform.forward * speed;
    }
}
