using UnityEngine;

/// <summary>
/// Rotates this object by 90 degrees about its forward axis on each click; needs a collider to
/// receive clicks.
/// </summary>
public class image_detect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnMouseDown()
    {
        Debug.Log("pressed");
       transform.RotateAround(transform.position, transform.forward, 90f);
    }
}
