/*
 * Each frame, enables the single nearest camera among those within distance of this object and
 * disables every other camera. indexes collects the positions in cams of the in-range cameras;
 * index counts them.
 */
using UnityEngine;

public class cam_switcher_distance_based : MonoBehaviour
{
    public float distance;
    public GameObject[] cams;
    int[] indexes;
    int index = 0;

    void Start()
    {
        // Sized to cams.Length so it can hold every camera at once; cams must keep its length
        // after Start.
        indexes = new int[cams.Length];
    }

    // Update is called once per frame
    void Update()
    {
        index = 0;
        for (int i = 0; i < cams.Length; i++)
        {
            if ((cams[i].transform.position - transform.position).magnitude < distance)
            {
                indexes[index] = i;
                ++index;
               
            }
            else
            {
                cams[i].gameObject.SetActive(false);
            }
        }

        if(index > 1) //too close
        {
            find_minimum_distance();
        }
        else
        {
            // When no camera is in range, index is 0, and the camera stored in indexes[0] from an
            // earlier frame (cams[0] at first) is switched back on.
            cams[indexes[Mathf.Max(index - 1, 0)]].gameObject.SetActive(true);
        }

    }

    void find_minimum_distance()
    {
        int minimum_index = 0;
        for (int i = 0; i < index; i++)
        {
            for (int j = i + 1; j < index; j++)
            {
                if ((cams[indexes[j]].transform.position - transform.position).magnitude < (cams[indexes[minimum_index]].transform.position - transform.position).magnitude)
                {
                    // The camera that was nearest until now is turned off, as the farther ones are.
                    cams[indexes[minimum_index]].SetActive(false);
                    minimum_index = j;
                }
                else
                {
                    cams[indexes[j]].SetActive(false);
                }

            }
        }

        cams[indexes[minimum_index]].gameObject.SetActive(true);
    }
}
