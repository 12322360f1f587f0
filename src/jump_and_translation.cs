/*
 * Moves the object forward at forward_speed while bouncing along half sine waves. The height is
 * set outright to sin(angley) times height_of_jump, so each hop runs from y 0 up to height_of_jump
 * and back, whatever the starting height.
 */
using UnityEngine;

public class jump_and_translation : MonoBehaviour
{
    public float forward_speed = 0.05f;
    public float dis_to_cover = 0.1f;
    public float total_span = 1f;
    public float height_of_jump = 0.2f;
    float vertical_frequency;
    float horizontal_frequency;
    Vector3 initial_pos = Vector3.zero;
    float angley,anglex;
    // Start is called before the first frame update
    void Start()
    {
        // e.g. 0.1 units at 0.05 per second takes 2 s, so angley grows 90 degrees per second and
        // each hop covers dis_to_cover.
        float time = dis_to_cover / forward_speed;
        vertical_frequency = 180f / time;

        float no_of_hops = total_span / dis_to_cover;
        horizontal_frequency = vertical_frequency / no_of_hops;

        initial_pos = transform.position;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        angley += Time.deltaTime * vertical_frequency;
        // Restarting at 180 degrees begins the next hop from the ground.
        if (angley >= 180)
        {
            angley = 0;
        }
        anglex += Time.deltaTime * horizontal_frequency;
        transform.position += transform.forward * Time.deltaTime * forward_speed;
        transform.position = new Vector3(transform.position.x,Mathf.Sin(angley * Mathf.Deg2Rad) * height_of_jump, transform.position.z  );
    }
}
