/*
 * Drives the object around a circle at constant speed by turning it steadily and setting its
 * velocity along its forward axis every physics step.
 */
using UnityEngine;

public class car_on_different_paths : MonoBehaviour
{
    public float speed = 1f;
    public float radius = 1f;
    float rot_speed;
    void Start()
    {
        // A quarter circumference over speed gives the time for 90 degrees. Example: radius 1,
        // speed 1 gives 1.571 s, so rot_speed is about 57.3 degrees per second.
        float c = 2 * Mathf.PI * radius / 4f;
        float total_time = c / speed;
        rot_speed = 90f / total_time;
    }

    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        transform.RotateAround(transform.position, Vector3.up, rot_speed * Time.deltaTime);
        GetComponent<Rigidbody>().velocity = transform.forward * speed;
    }
}
