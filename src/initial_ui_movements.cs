using UnityEngine;

/// <summary>
/// Eases this UI element toward final_pos, recording where it started.
/// </summary>
public class initial_ui_movements : MonoBehaviour
{
    public float lerp = 0.3f;
    public Vector3 final_pos;
    public Vector3 initial_pos;

    // Start is called before the first frame update
    void Start()
    {
        initial_pos = GetComponent<RectTransform>().position;
    }

    // Update is called once per frame
    void Update()
    {
        // The lerp share of the remaining distance is covered each frame, so the element slows as
        // it nears final_pos.
        GetComponent<RectTransform>().position = Vector3.Slerp(GetComponent<RectTransform>().position, final_pos, lerp);
    }
}
