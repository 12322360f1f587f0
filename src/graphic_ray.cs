/*
 * Each frame, raycasts the UI through the GraphicRaycaster on this object and records in pressed
 * whether a tagged control is under the pointer. The first touch is tested if any touch exists.
 * The left mouse button is tested while it is held. pressed is recomputed from false every frame,
 * so it holds only for frames with a hit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class graphic_ray : MonoBehaviour
{
    public float deceleration = 10f;
    public GameObject player;
    float ori_speed;
    float rad;
    bool pressed;
    int dir;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        check_button();
    }
    void check_button()
    {
        // Cleared first so a press never carries over from an earlier frame.
        pressed = false;
        if (Input.touchCount > 0)
        {
            GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
            PointerEventData click_data = new PointerEventData(null);
            click_data.position = Input.GetTouch(0).position;

            List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
            raycaster.Raycast(click_data, results);

            // The scan stops at the first result carrying one of the four tags. Any of them counts
            // as a press for touch input.
            for (int i = 0; i < results.Count; i++)
            {
                if(results[i].gameObject.tag == "up")
                {
                    pressed = true;
                    break;
                }
                if (results[i].gameObject.tag == "down")
                {
                    pressed = true;
                    break;
                }
                if (results[i].gameObject.tag == "left")
                {
                    pressed = true;
                    break;
                }
                if (results[i].gameObject.tag == "right")
                {
                    pressed = true;
                    break;
                }
            }
        }
        // Runs after the touch test and can only set pressed to true, so a touch hit already found
        // stays set.
        if (Input.GetMouseButton(0))
        {
            GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
            PointerEventData click_data = new PointerEventData(null);
            click_data.position = Input.mousePosition;

            List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
            raycaster.Raycast(click_data, results);
           

            for (int i = 0; i < results.Count; i++)
            {
                Debug.Log("hel");
                if(results[i].gameObject.tag == "up")
                {
                    Debug.Log("hel");
                    pressed = true;
                    break;
                }
                if (results[i].gameObject.tag == "down")
                {
                    pressed = true;
                    break;
                }
                // With the mouse, left and right only log and stop the scan without setting
                // pressed; only up and down count as presses.
                if (results[i].gameObject.tag == "left")
                {
                    Debug.Log("left");
                    break;
                }
                if (results[i].gameObject.tag == "right")
                {
                    Debug.Log("right");
                    break;
                }
            }
        }
    }
}
