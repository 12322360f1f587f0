using UnityEngine;

/// <summary>
/// Makes the scale pulse while the level is not paused.
/// </summary>
public class text_shrinking : MonoBehaviour
{
    destruction_race_ui_manager level_manager;
    float time;
    public float frequency = 3;
    public float amplitude = 1f;

    // Start is called before the first frame update
    void Start()
    {
        level_manager = GameObject.Find ("level_manager").GetComponent<destruction_race_ui_manager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(!level_manager.paused)
        {
            time += Time.deltaTime;

            // The scale runs from 0.25 to 2*amplitude + 0.25. With amplitude 1 that is 0.25 to
            // 2.25, at frequency pulses per second.
            transform.localScale = Vector3.one * amplitude * Mathf.Sin(2*Mathf.PI*frequency*time) + Vector3.one * amplitude+Vector3.one*.25f;

            // Resetting the clock keeps float precision; the pulse jumps at the reset unless
            // frequency*1000 is whole.
            if (time > 1000)
            {
                time = 0;
            }
        }
    }
}
