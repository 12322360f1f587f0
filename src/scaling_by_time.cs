using UnityEngine;

public class scaling_by_time : MonoBehaviour
{
    public float scaling_speed = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Grows on every axis by scaling_speed per second, with no upper limit.
        transform.localScale = transform.localScale + Vector3.one * Time.deltaTime * scaling_speed;
    }
}
