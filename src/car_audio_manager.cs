/*
 * Plays a start-up sound and then a running sound. Start disables every AudioSource except the
 * first. start_car enables source 1, and once its clip length has elapsed, Update swaps to source
 * 2. At least three AudioSources are needed.
 */
using UnityEngine;

public class car_audio_manager : MonoBehaviour
{
    AudioSource[] audio_sources;
    bool car_begin;
    float time;
    void Start()
    {
        audio_sources = gameObject.GetComponents<AudioSource>();

        for(int i = 1; i < audio_sources.Length; i++)
        {
            audio_sources[i].enabled = false;
        }
    }

    void Update()
    {
        if(car_begin)
        {
            time += Time.deltaTime;
            if(time > audio_sources[1].clip.length )
            {
                car_begin = false;
                audio_sources[1].enabled = false;
                audio_sources[2].enabled = true;
            }
        }
    }

    public void start_car()
    {
        audio_sources[1].enabled = true; //beginning car sound
        car_begin = true;
        time = 0;
    }
}
