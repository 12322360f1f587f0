/*
 * Counts a UI Text up from its current value to a target, playing a coin sound on each step, and
 * shows the value padded to two digits. Start reads the first target from the inc_coins and
 * destruction_race_ui_manager components on the "level_manager" object, picked by text_type
 * (coins, race minutes or seconds, or traffic destroyed). inc_coins can call inc_digit later to
 * set a new target. ins_val is never reset, so each new count starts from the value already shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class digits_inc_script : MonoBehaviour
{
    public float digit_inc_speed = 4f;
    int ins_val;
    int value_to_reach;
    public enum type_of_text
    {
        coins,minutes_f,seconds_f,minutes_r,seconds_r,destroyed_f,destroyed_r
    }
    public type_of_text text_type;
    public int inc = 5;
    inc_coins ui_manager;
    destruction_race_ui_manager level_manager;
    public bool began;
    public bool play_cash_reg_sound;
    float time;
    // Start is called before the first frame update
    void Start()
    {
        ui_manager = GameObject.Find("level_manager").GetComponent<inc_coins>();
        level_manager = GameObject.Find("level_manager").GetComponent<destruction_race_ui_manager>();
        if (text_type == type_of_text.coins)
        {
            if (ui_manager != null)
            {
                inc_digit(ui_manager.present_coins);
            }
        }
        else if (text_type == type_of_text.minutes_f)
        {
            int total_s = ui_manager.get_time_of_race();
            // Whole race seconds are split into minutes and seconds, e.g. 135 s gives 2 here and
            // 135 % 60 = 15 in the seconds_f branch.
            int m = (total_s / 60);
            Debug.Log(m);
            inc_digit(m);
        }
        else if (text_type == type_of_text.seconds_f)
        {
            int total_s = ui_manager.get_time_of_race();
            inc_digit(total_s % 60);
        }
        else if (text_type == type_of_text.minutes_r)
        {

        }
        else if (text_type == type_of_text.seconds_r)
        {

        }
        else if (text_type == type_of_text.destroyed_f)
        {
            inc_digit(ui_manager.get_traffic_destroyed());
        }
        else if (text_type == type_of_text.destroyed_r)
        {

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (began)
        {
            if (ins_val < value_to_reach)
            {
                // time only rises here, so it is above zero on any frame with positive deltaTime,
                // and the count then grows by inc once per such frame.
                time += Time.deltaTime;
                if (time > 0f)
                {
                    time = 0f;
                    level_manager.play_coin_sound();
                    ins_val += inc;
                }
            }
        }
        else
        {
            began = false;
        }
        // Steps of inc can overshoot the target; clamping snaps back to it, e.g. inc 10 from 0
        // toward 25 gives 30, then 25. Reaching the target, past it or on it, ends the count.
        if (ins_val > value_to_reach || (began && ins_val == value_to_reach))
        {
            ins_val = value_to_reach;
            began = false;
            // inc_coins sets this flag on the first final_coins digit. began is cleared and
            // ins_val equals the target after the snap, so the sound plays once per reached
            // target.
            if (play_cash_reg_sound)
            {
                level_manager.play_cash_reg_sound();
            }
        }
        // Values under 10 get a leading zero, e.g. 7 is shown as "07".
        if(ins_val < 10)
        {
            GetComponent<Text>().text = "0" + ins_val.ToString();
        }
        else
        {
            GetComponent<Text>().text = ins_val.ToString();
        }
    }
    /// <summary>
    /// Sets only the target and the running flag. A target below the shown value is reached through
    /// the overshoot snap on the next Update.
    /// </summary>
    public void inc_digit(int val)
    {

        value_to_reach = val;
        began = true;
    }
}
