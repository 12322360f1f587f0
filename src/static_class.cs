/*
 * Holds game-wide settings and selection state as static fields, so values such as the chosen
 * difficulty, stage and next race outlive scene loads and can be read from any script. The fields
 * need no instance, and the ones written at run time keep their value until the process ends.
 */
using UnityEngine;

public class static_class : MonoBehaviour
{
    public static bool sound = true;
    public static bool mobile = true;
    public static int selected_difficulty;//0=easy 1=medum  2=hard
    public static int selected_car;
    public static int prev_scene;
    public static int selected_scene;
    public static float near_clipping_cam = 1.5f;
    public static float far_clipping = 200f;
    public static float max_speed_opponent_easy = 30f;
    public static float max_speed_opponent_medium = 80f;
    public static float max_speed_opponent_hard = 110f;
    public static float steering_sensetivity = 0.5f;



    public static int no_of_road_patches = 5;

    public static float dis_between_traffic_easy = 100f;
    public static float dis_between_traffic_medium = 100f;
    public static float dis_between_traffic_hard = 120f;
    public static float speed_traffic_easy = 10f;
    public static float speed_traffic_medium = 15f;
    public static float speed_traffic_hard = 20f;

    /// <summary>
    /// Sizes the second dimension of the save's unlocked_stages and stars_taken arrays; stage
    /// indices run from 0 to 8.
    /// </summary>
    public static int no_of_stages_for_each_difficulty = 9;

    public static bool already_unlocked;

    public static int next_race_index = 1;
    public static int next_dificulty = 1;

    public static int played_without_ad;

    public static int ad_after_n_turns = 5;


    public static float turning_torque=1000;
    public static float max_turning_torque=10000;
    public static float velocity_effect_over_turning=0.05f;

    public static int rate_after_n_turns = 3;
}
