/*
 * Chases a target and keeps looking at lokky. invisible_object is moved onto the target. The
 * camera slerps toward a point offset by cam_x along the target's forward, cam_z along the
 * camera's right and cam_y along invisible_object's up. fixed_or_Update picks whether the move
 * runs in Update or in FixedUpdate. Start also sets the global Time.timeScale and takes the near
 * clip plane from static_class.
 */
using UnityEngine;

public class movie_chaser_cam : MonoBehaviour
{
    public Transform target;
    public GameObject invisible_object;
    public float cam_x;
    public float cam_y;
    public float cam_z;
    public bool fixed_or_Update;
    public float lerp_value = 0.3f;
    public float time_scale = 1f;
    public GameObject lokky;
    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global, so this changes the speed of the whole game, not only this
        // camera.
        Time.timeScale = time_scale;
        GetComponent<Camera>().nearClipPlane = static_class.near_clipping_cam;
    }

    // Update is called once per frame
    void Update()
    {
        if (!fixed_or_Update)
        {
            invisible_object.transform.position = target.position;
            transform.LookAt(lokky.transform);
            // Each step covers lerp_value of the remaining distance, e.g. 0.3 leaves 70 percent,
            // so the lag depends on how often the step runs. Vector3.Slerp blends the positions as
            // directions from the origin and blends their lengths.
            transform.position = Vector3.Slerp(transform.position,(target.forward * cam_x) + invisible_object.transform.position + (transform.right * cam_z) + (invisible_object.transform.up * cam_y),lerp_value);
        }
        // Runs in both modes, so after any Update move the camera still faces lokky.
        transform.LookAt(lokky.transform);
    }
    private void FixedUpdate()
    {
        if (fixed_or_Update)
        {
            invisible_object.transform.position = target.position;
            transform.position = Vector3.Slerp(transform.position, (target.forward * cam_x) + invisible_object.transform.position + (transform.right * cam_z) + (invisible_object.transform.up * cam_y), lerp_value);

        }
    }
}
