/*
 * Registers this object on the root's traffic_straight_ai as its front or back collider by z; an
 * equal z registers neither.
 */
using UnityEngine;

public class collider_assign : MonoBehaviour
{
    void Awake()
    {
        if(transform.position.z> transform.root.transform.position.z)
        {
            transform.root.GetComponent<traffic_straight_ai>().front_collider = gameObject;
        }

        else if (transform.position.z < transform.root.transform.position.z)
        {
            transform.root.GetComponent<traffic_straight_ai>().back_collider = gameObject;
        }
    }

}
