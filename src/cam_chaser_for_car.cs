/*
 * Each physics step, copies this object's position to invisible_object, aims the main camera at
 * lokky, and eases the camera 10% of the way toward an offset point. That point lies cam_x along
 * the forward axis, cam_z along the right axis and cam_y up.
 */
using UnityEngine;

public class cam_chaser_for_car : MonoBehaviour
{
    public Transform target;
    public GameObject invisible_object;
    public float cam_x;
    public float cam_y;
    public float cam_z;
    public GameObject lokky;
    void Start()
    {
        GetComponent<Camera>().farClipPlane = static_class.far_clipping;
    }
    void FixedUpdate()
    {
        invisible_object.transform.position = transform.position;
        Camera.main.transform.LookAt(lokky.transform);
        Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, transform.forward * cam_x + invisible_object.transform.position + transform.right * cam_z + invisible_object.transform.up * cam_y, 0.1f);
    }
}
