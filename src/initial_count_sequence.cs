/*
 * Runs the pre-race countdown. Driving stays disabled while a ring image fills over the length of
 * the audio clip and numbered images appear one per third of time_to_start. At the end the
 * countdown objects are hidden, car audio starts and RearWheelDrive is enabled again. Element 0 is
 * the ring, whose parent is hidden at the end; elements 1 to 3 are the numbers, shown in order.
 */
using UnityEngine;
using UnityEngine.UI;
public class initial_count_sequence : MonoBehaviour
{

    float fill_speed;
    public float time_to_start = 3f;
    public GameObject[] ring_and_numbers;
    int index;
    bool ran;
    float time;
    // Start is called before the first frame update
    void Start()
    {
        ring_and_numbers[0].GetComponent<Image>().fillAmount = 0;
        GetComponent<RearWheelDrive>().enabled = false;
        // The ring fills up in the clip's length, e.g. a 3 s clip adds a third per second.
        fill_speed = 1f / GetComponent<AudioSource>().clip.length;
        for (int i = 1; i< 2; i++)
        {
            ring_and_numbers[i].SetActive(true);
        }
        index = 1;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        ring_and_numbers[0].GetComponent<Image>().fillAmount += Time.deltaTime*fill_speed;
        if (!ran)
        {
            // With time_to_start 3, index moves to 2, then 3, then 4 one second apart. At 4 no
            // number matches and the sequence ends.
            if (time > time_to_start / 3f)
            {
                index++;
                for (int i = 1; i < 4; i++)
                {
                    if (i == index)
                    {
                        ring_and_numbers[i].SetActive(true);
                    }
                    else
                    {
                        ring_and_numbers[i].SetActive(false);
                    }
                }
                if (index > 3)
                {
                    ring_and_numbers[0].transform.parent.transform.gameObject.SetActive(false);
                    ring_and_numbers[1].SetActive(false);
                    ring_and_numbers[2].SetActive(false);
                    ring_and_numbers[3].SetActive(false);
                    // The component turns itself off; ran also keeps the end block from running
                    // twice.
                    GetComponent<initial_count_sequence>().enabled = false;
                    GetComponent<car_audio_manager>().start_car();
                    GetComponent<RearWheelDrive>().enabled = true;
                    ran = true;

                }
                time = 0;
            }
        }
    }
}
