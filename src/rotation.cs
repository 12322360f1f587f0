/*
 * On each left mouse release, casts a ray from the main camera through the cursor and asks the
 * rotated component of the clicked piece to turn a quarter; drive() activates the car.
 */
using UnityEngine;

public class rotation : MonoBehaviour
{
    public GameObject car;

    public GameObject steering;

    public AudioClip rotate_sound;
    AudioSource audioSource;

    public GameObject environment;

    public GameObject life_bar;

    public float scale = 0.8f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(r, out hit))
            {
                if(hit.transform.tag == "block")
                {
                    hit.transform.GetComponent<rotated>().begin_rotation = true;
                }
                if (hit.transform.tag == "road")
                {
                    // A road-tagged hit turns its parent's rotated component, so the whole parent
                    // piece turns rather than the hit collider alone.
                    hit.transform.parent.gameObject.GetComponent<rotated>().begin_rotation = true;
                }
            }
        }
    }
    public void drive()
    {
        car.SetActive(true);
    }
}
