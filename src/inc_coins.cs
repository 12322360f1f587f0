/*
 * Tracks the race's coin counter, race clock and end screen reward. add_coins starts a
 * coin-by-coin count shown in the "coins" Text. Update advances the race time except while
 * destruction_race_ui_manager is paused. show_stars compares elapsed time with the allowed time to
 * pick stars and a multiplier, then starts digits_inc_script counters; one second later
 * final_coin_collect sets the reward total. double_the_coins doubles it.
 * watch_ad_for_doubling_coin starts an ad through AdScript, or shows the no-network message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class inc_coins : MonoBehaviour
{
    Text coins;
    int ins_coins;
    public int present_coins;
    bool began_increment;
    float time;
    public float coin_inc_speed = 4f;
    int coins_text;
    float time_of_race;
    float total_time_of_race;
    GameObject star_images,final_coins,multiplier_t,double_coins,inter_net_check;
    public int multiplier;
    public int final_coins_total;
    GameObject bonus_coins,near_miss_coins;
    public int bonus_coins_for_ending = 300;

    // Start is called before the first frame update
    void Start()
    {
        coins = GameObject.Find("coins").GetComponent<Text>();
        // Allowed race time in seconds, e.g. 2 minutes 30 seconds gives 150.
        // inc_total_time_of_race can extend it.
        total_time_of_race = GetComponent<destruction_race_ui_manager>().minutes_m * 60 + GetComponent<destruction_race_ui_manager>().seconds_s;
        // GameObject.Find returns only active objects, so the reward objects are looked up before
        // wining_image is deactivated.
        if (GameObject.Find("wining_image") != null)
        {
            star_images = GameObject.Find("star_images");
            multiplier_t = GameObject.Find("multiplier");
            final_coins = GameObject.Find("final_coins");
            bonus_coins = GameObject.Find("bonus_coins");
            near_miss_coins = GameObject.Find("near_miss_coins");
            double_coins = GameObject.Find("double_coins");
            inter_net_check = GameObject.Find("inter_net_check");
            GameObject.Find("wining_image").gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (began_increment)
        {
            if(ins_coins >= present_coins)
            {
                began_increment = false;
            }
            time += Time.deltaTime;
            // One coin per 1/coin_inc_speed seconds, e.g. speed 4 shows a new coin every 0.25 s.
            if (time > 1f/coin_inc_speed)
            {
                ins_coins ++;
                time = 0;
            }
        }

        if (!GetComponent<destruction_race_ui_manager>().paused)
        {
            time_of_race += Time.deltaTime;
        }

        coins.text = ins_coins.ToString();
    }
    public void add_coins(int coins_to_add)
    {
        // The display restarts from the old total, e.g. 20 coins plus 5 counts 20 up to 25.
        ins_coins = present_coins;
        present_coins += coins_to_add;
        began_increment = true;
    }
    public int get_time_of_race()
    {
        return (int)time_of_race;
    }
    public void show_stars()
    {
        if (star_images != null)
        {
            star_images.SetActive(true);
            // Ratio of time used to time allowed, e.g. 100 of 150 s is 0.67 and gives 3 stars and
            // 3x; 115 s is 0.77 and gives 2 stars; anything from 0.8 up gives 1. A star is lit by
            // activating the first child of each star image.
            if ((time_of_race / total_time_of_race) < 0.7f)
            {
                for (int i = 0; i<star_images.transform.childCount; i++)
                {
                    star_images.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);
                    multiplier_t.GetComponent<Text>().text = "3x";
                    multiplier = 3;
                }
            }
            else if((time_of_race / total_time_of_race) < 0.8f)
            {
                Debug.Log("2stars");
                // Lights all but the last star. multiplier is assigned inside these loops, so it
                // is set only when the loop runs at least once.
                for (int i = 0; i < star_images.transform.childCount - 1; i++)
                {
                    star_images.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);
                    if (multiplier_t != null)
                    {
                        multiplier_t.GetComponent<Text>().text = "2x";
                        multiplier = 2;
                    }
                }
            }
            else
            {
                Debug.Log("1stars");
                for (int i = 0; i < star_images.transform.childCount - 2; i++)
                {
                    star_images.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);
                    multiplier_t.GetComponent<Text>().text = "1x";
                    multiplier = 1;
                }
            }
            Debug.Log(bonus_coins_for_ending + "bonus_coins_for_ending");
            // Both counters step by 10, since inc is read on each Update after these calls.
            bonus_coins.GetComponent<digits_inc_script>().inc_digit(bonus_coins_for_ending);
            near_miss_coins.GetComponent<digits_inc_script>().inc_digit(present_coins);
            bonus_coins.GetComponent<digits_inc_script>().inc = 10;
            near_miss_coins.GetComponent<digits_inc_script>().inc = 10;
            StartCoroutine(final_coin_collect());
        }
    }
    IEnumerator final_coin_collect()
    {
        yield return new WaitForSeconds(1f);
        Debug.Log(present_coins + "present_coins");
        // e.g. (40 coins + 300 bonus) * 2 = 680, sent to every child counter of final_coins.
        final_coins_total = (present_coins+ bonus_coins_for_ending) * multiplier;
        for (int i = 0; i < final_coins.transform.childCount; i++) {

            final_coins.transform.GetChild(i).GetComponent<digits_inc_script>().inc_digit(final_coins_total);

        }
        // Only the first counter plays the cash register sound when it reaches the total.
        final_coins.transform.GetChild(0).GetComponent<digits_inc_script>().play_cash_reg_sound = true;
    }
    public void double_the_coins()
    {
        // e.g. 680 becomes 1360. The second counter is hidden and the first counts on from the
        // value it already shows.
        final_coins_total = final_coins_total+ final_coins_total;
        Debug.Log(final_coins_total + "final_coins");
        double_coins.SetActive(false);
        final_coins.transform.GetChild(1).gameObject.SetActive(false);
        final_coins.transform.GetChild(0).GetComponent<digits_inc_script>().inc_digit(final_coins_total);
    }
    public void watch_ad_for_doubling_coin()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GetComponent<destruction_race_ui_manager>().play_button_sound();
            GetComponent<destruction_race_ui_manager>().no_net_();
        }
        else
        {
            // call_mode 1 tells AdScript which reward this ad is for, and is set before the ad is
            // started.
            GetComponent<AdScript>().call_mode = 1;
            GetComponent<destruction_race_ui_manager>().watch_video_ad();
        }
    }
    public void inc_total_time_of_race(float val)
    {
        // Raising the allowed time lowers the ratio used by show_stars, making more stars easier
        // to reach.
        total_time_of_race+= val;
    }
    public int get_traffic_destroyed()
    {
        return GetComponent<destruction_race_ui_manager>().traffic_destroyed_t;
    }
}
