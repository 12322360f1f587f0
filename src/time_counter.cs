using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Countdown shown as minutes and two-digit seconds; it does not stop at zero.
/// </summary>
public class Time_counter : MonoBehaviour
{
    public Text seconds;
    public Text minutes;
    int seconds_t = 60;
    public int seconds_to_go;
    int minutes_t;
    public int time_to_go = 5;
    float time;
    // Start is called before the first frame update
    void Start()
    {
        minutes_t = time_to_go;
        seconds_t = seconds_to_go;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // Any time over a second is dropped when the counter resets, so each displayed second
        // lasts slightly more than one.
        if (time > 1)
        {
            seconds_t--;
            // Past a whole minute the minutes roll over; for example 5:00 becomes 4:59.
            if (seconds_t < 0)
            {
                seconds_t = 59;
                minutes_t--;
            }
            time = 0;
        }
        minutes.text = minutes_t.ToString();
        if (seconds_t < 10)
        {
            seconds.text = "0" + seconds_t.ToString();
        }
        else
        {
            seconds.text = seconds_t.ToString();
        }
    }

}
