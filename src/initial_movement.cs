using UnityEngine;

/// <summary>
/// Eases this UI element toward final_pos every frame.
/// </summary>
public class initial_movement : MonoBehaviour
{
    public RectTransform final_pos;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves 30 percent of the remaining distance each frame, so speed depends on frame rate.
        gameObject.GetComponent<RectTransform>().position = Vector3.Slerp(gameObject.GetComponent<RectTransform>().position, final_pos.position,0.3f);
    }
}
