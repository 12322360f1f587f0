/*
 * Turns queued score amounts into a score that climbs one point per score_unit_inc_time, and
 * tracks the gap to the nearest runner car ahead of the player. The gap is written to
 * distance_text each frame; past maximum_distance_from_opponent a per-second countdown and a
 * pulsing hurry text show, and coming back in range hides them and resets the countdown. inc_score
 * only pushes onto the stack, and Update does all counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class score_increment_acript : MonoBehaviour
{
    // Start is called before the first frame update

    public GameObject[] ai_cars;
    GameObject distance_text;

    GameObject player;

    public Text text_of_far_dis;

    public GameObject hurry_text;
    /// <summary>
    /// Pending amounts; the last pushed is counted first.
    /// </summary>
    Stack<int> stack = new Stack<int>();
    public float score_unit_inc_time = 1;

    public int font_amplitude = 20;

    float time;
    public float time_of_transition = 2;

    int popped_value;

    int score;

    int tmp_score;

    float font_transition_time;

    float font_time;

    int font_size;

    int initial_font_size;

    public float maximum_distance_from_opponent = 150;
    public int time_after_maximum_dis = 5;

    bool began_font_inc;
    bool began_decrement;
    bool first_time = true;

    bool began_count_for_large_distance;

    int time_of_far_text = 5;
    void Start()
    {
        time_of_far_text = time_after_maximum_dis;
        distance_text = GameObject.Find("distance_text").gameObject;
        player = GameObject.Find("player").gameObject;
        // Runner cars are gathered once here, so ones tagged later are not tracked.
        ai_cars = GameObject.FindGameObjectsWithTag("runner");
    }

    // Update is called once per frame
    void Update()
    {
        // Counting goes on while a popped value is not yet fully added, even with the stack empty.
        if (stack.Count > 0 || tmp_score < popped_value)
        {
            // first_time is true only before the first Update, so this pop happens only if a value
            // was pushed before then; otherwise the first tick below pops instead.
            if (first_time)
            {
                popped_value = stack.Pop();
                tmp_score = 0;
                first_time = false;
            }
            time += Time.deltaTime;
            if (time > score_unit_inc_time)
            {

                // Reached only with the stack non-empty, since otherwise tmp_score >= popped_value
                // fails the outer test. Pushing 3 with a 1 s unit: the first tick pops 3, the next
                // three add 1 each, so score grows by 3 over about 4 s.
                if (tmp_score >= popped_value)
                {
                    font_size = 0;
                    font_transition_time = 0;
                    font_time = 0;
                    began_font_inc = true;
                    began_decrement = false;
                    popped_value = stack.Pop();
                    // The time the popped amount takes to count, e.g. 3 × 1 s = 3 s.
                    time_of_transition = popped_value * score_unit_inc_time;
                    tmp_score = 0;
                }
                else
                {
                    score++;
                    tmp_score++;
                }
                time = 0;
            }
        }
        else
        {
            first_time = false;
        }


        if (player != null && ai_cars.Length > 0)
        {
            // Only cars ahead in z count; with none ahead mini stays 10000000, which reads as too
            // far and is shown as the distance.
            float mini = 10000000;
            for (int i = 0; i < ai_cars.Length; i++)
            {
                if ((player.transform.position - ai_cars[i].transform.position).magnitude < mini)
                {
                    if (player.transform.position.z < ai_cars[i].transform.position.z)
                    {
                        mini = (player.transform.position - ai_cars[i].transform.position).magnitude;
                    }
                }
            }

            if (mini > maximum_distance_from_opponent) {

                began_count_for_large_distance = true;
                if (text_of_far_dis != null) {
                    text_of_far_dis.gameObject.SetActive(true);
                }

                if (hurry_text != null)
                {
                    hurry_text.SetActive(true);
                    hurry_text.transform.localScale = new Vector3(1, 1, 1);
                }

            } else {

                if (text_of_far_dis != null)
                {
                    text_of_far_dis.gameObject.SetActive(false);
                    if (hurry_text != null)
                    {
                        hurry_text.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
                if (hurry_text != null)
                {
                    hurry_text.SetActive(false);
                }
                began_count_for_large_distance = false;
                time_of_sec = 0;
                angle_of_hurry_text = 0;
                // Coming back in range restarts the countdown from time_after_maximum_dis and the
                // pulse angle from zero.
                time_of_far_text = time_after_maximum_dis;
            }
            if(distance_text != null)
            {
                distance_text.GetComponent<Text>().text = ((int)mini).ToString();
            }
            
        }

        if (began_count_for_large_distance) {
            time_of_sec += Time.deltaTime;
            angle_of_hurry_text += Time.deltaTime * 200;

            // Each whole second spent far away takes one off the shown countdown.
            if (time_of_sec > 1)
            {
                time_of_sec = 0;
                time_of_far_text--;
            }

            if (time_of_far_text <= 0)
            {
            }

            if(text_of_far_dis != null)
            {
                if (hurry_text != null)
                {
                    // The angle grows 200 degrees per second, so scale swings between 0.5 and 1.5
                    // every 1.8 s; this overrides the scale of 1 set above and only runs when
                    // text_of_far_dis is assigned.
                    hurry_text.transform.localScale = new Vector3(1 + 0.5f * Mathf.Sin(angle_of_hurry_text * Mathf.Deg2Rad), 1 + 0.5f * Mathf.Sin(angle_of_hurry_text * Mathf.Deg2Rad), 1);
                }
                
                text_of_far_dis.text = time_of_far_text.ToString();

            }

        } 

    }

    public void inc_score(int val)
    {
        stack.Push(val);
    }

    float time_of_sec;
    float angle_of_hurry_text;

}
