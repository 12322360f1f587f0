/*
 * Runs one race scene in Unity. Awake spawns the chosen car, and Start finds the scene's UI
 * objects by name and loads the save file. After that, Update drives the countdown, race clock,
 * speed-band challenge, progress sliders, end-of-race screens and a one-time revive, in the same
 * order every frame. Other components report events through public methods such as dec_life,
 * ins_traffic, inc_car_destroyed and race_won. These set shared flags (paused, crashed, won, lost,
 * time_passed, crossed_the_speed_limits) that the per-frame steps read. start_race must set
 * start_game before the countdown can run, and the countdown's end is what first clears paused.
 * Progress is written to car_game.gd under persistentDataPath, and scene changes run as async
 * loads that drive a loading bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class destruction_race_ui_manager : MonoBehaviour
{
    /// <summary>
    /// When true, a win handled by next_race also marks unlocked_cars[index_of_car_to_unlock] as
    /// unlocked.
    /// </summary>
    public bool car_unlock_race;
   
    /// <summary>
    /// Number of destroyed cars that inc_car_destroyed needs for a win; ins_runner also stops
    /// spawning once this many are destroyed.
    /// </summary>
    public int cars_to_destroy = 4;
    public int index_of_car_to_unlock = 1;
    public bool mobile;
    public float dis_after_countdown_start = 100f;
    public GameObject player_vehicles;
    /// <summary>
    /// Copied to the main camera's far clip plane in Awake; ins_runner spawns runners exactly that
    /// far ahead of the player.
    /// </summary>
    public float camera_far_clipping = 100f;
    public List<GameObject> tyres = new List<GameObject>();
    public bool destroy_traffic_scene = false;
    GameObject speed_knob;
    /// <summary>
    /// Upper and lower bounds of the speed band, compared against the speed knob's slider value
    /// rather than raw speed. With 0.7, the limit is exceeded above 0.7 × 89.62 ≈ 62.7 units of
    /// rigidbody speed.
    /// </summary>
    public float maximum_speed = 0.7f;
    public float minimum_speed = 0.4f;
    public GameObject time_dis;
    public float time_loose_for_dis = 10;
    /// <summary>
    /// Prefab spawned under the canvas each time add_coins runs.
    /// </summary>
    public GameObject going_coins;
    /// <summary>
    /// Seconds after start_game before the speed band is enforced; this also counts during the
    /// countdown, because only start_game is checked.
    /// </summary>
    public float time_after_began_counting_for_dont_collide_challenge = 7;
    /// <summary>
    /// Wreck prefab spawned by ins_traffic and destroyed three seconds later.
    /// </summary>
    public GameObject destroyable_traffic;
    /// <summary>
    /// Index of the highest still-visible life icon, set in Start to the life bar's child count
    /// minus one. A value below zero means the next hit crashes the car.
    /// </summary>
    public int life = 3;
    [SerializeField]
    GameObject car_cam;
    GameObject player;
    GameObject cars_destroyed;
    GameObject life_bar;
    GameObject minutes;
    GameObject seconds;
    GameObject initial_ui;
    GameObject initial_numbers;


    /// <summary>
    /// Remaining race time, counted down by time_counting; a revive after a timeout adds 30 to
    /// seconds_s.
    /// </summary>
    public int minutes_m = 1;
    public int seconds_s = 39;
    /// <summary>
    /// Countdown start value. The race only starts once the value drops below zero, so a value of 3
    /// holds the car for about four seconds.
    /// </summary>
    public int time_to_count = 3;
    /// <summary>
    /// Near misses needed for a win in inc_nearmiss.
    /// </summary>
    public int cars_to_near_miss = 15;
    /// <summary>
    /// Wrecks needed in ins_traffic; also decides win or timeout when the clock reaches zero in
    /// scenes with a traffic counter.
    /// </summary>
    public int traffic_to_destroy = 10;

    GameObject race_completion_indicator;

    /// <summary>
    /// Opponent progress sliders and the opponents found by tag; show_runner_progress pairs them by
    /// array index.
    /// </summary>
    GameObject[] runner_indicators;

    GameObject sound_obj;
    public GameObject runner;
    public GameObject nitro;
    GameObject[] runner_opp;

    /// <summary>
    /// AudioSources on sound_obj, used by position: 0 countdown, 1 destruction, 2 collision, 3
    /// coin, 4 race start, 5 button, 6 tick, 7 timeout/pause, 8 nitro loop, 10 cash register.
    /// </summary>
    public AudioSource[] sounds;
    GameObject total_positions;
    GameObject position_number;
    GameObject loading_bar;
    /// <summary>
    /// Z distance that counts as the full race; progress sliders show z divided by this value.
    /// </summary>
    public float total_distance_race = 2000;
    /// <summary>
    /// Starts true so nothing runs before the countdown ends; stop_game, the ad coroutine and
    /// pause_gameplay set it again.
    /// </summary>
    public bool paused = true;
    GameObject nitro_bar_obj;

    GameObject pause_ui;
    GameObject revive_ui;
    GameObject net;

    GameObject cars_near_missed;
    public GameObject cars_to_detroy;
    Text traffic_destroyed;

    public GameObject final_numbers;
    public GameObject maintain_speed;
    int no_of_cars_destroyed = 0;
    /// <summary>
    /// Together with time, gives a one-second window after an accepted hit during which dec_life
    /// ignores further hits.
    /// </summary>
    bool collided = false;
    float time = 0;
    /// <summary>
    /// Accumulates frame time until more than one second has passed, then the race clock ticks once
    /// and the counter resets to zero.
    /// </summary>
    float time_counter = 0;
    float initial_time_c = 0;
    bool crashed = false;
    public bool time_passed = false;
    public bool lost = false;
    public bool won = false;
    bool shown_final_ui = false;
    bool shown_initial_ui = false;
    /// <summary>
    /// Timer shared by check_ending and show_revive_ui; every switch between their phases resets it
    /// to zero.
    /// </summary>
    float time_end = 0;
    bool start_game = false;
    /// <summary>
    /// True once the countdown has finished. Ads and pausing are only allowed after this.
    /// </summary>
    bool init_time = false;
    /// <summary>
    /// crossed_the_speed_limits is the end state after staying outside the band too long, while
    /// crossed_limits only tells whether the current frame is outside the band.
    /// </summary>
    bool crossed_the_speed_limits = false;
    bool crossed_limits = false;
    /// <summary>
    /// True once the grace period is over and the speed band is being enforced; a revive clears it,
    /// so the grace period starts again.
    /// </summary>
    bool began_counting_for_dont_collide_challenge = false;
    public int traffic_destroyed_t;
    float width_of_road;
    bool pause_game = false;
    /// <summary>
    /// True while the revive screen is waiting for a choice.
    /// </summary>
    bool start_revive_counting;
    /// <summary>
    /// Set by a revive, so a later failure skips the revive screen and goes straight to the final
    /// UI.
    /// </summary>
    bool revived;
    bool got_the_coins;
    int no_of_cars_near_missed;
    /// <summary>
    /// Loaded save data. Most uses check it for null first, in which case coins and progress are
    /// simply not saved.
    /// </summary>
    public save_game l_d;
    GameObject coin_less_t;
    GameObject get_coins;
    GameObject sound_button;
    GameObject speed_t;
    /// <summary>
    /// Seconds the player may stay outside the speed band before the run ends.
    /// </summary>
    public float time_after_destroy_due_to_speed = 4;
    /// <summary>
    /// While true, pause_gameplay ignores presses.
    /// </summary>
    public bool ad_running;
    /// <summary>
    /// Reused for two timers: the grace period before enforcement starts, and the time spent
    /// outside the speed band after that.
    /// </summary>
    float time_counting_after_crossing_limits;

    private void Awake()
    {
        // The prefab holds one child per car; only the child at static_class.selected_car is
        // enabled and then moved to the scene root.
        GameObject g = Instantiate(player_vehicles, player_vehicles.transform.position, player_vehicles.transform.rotation);

        g.transform.GetChild(static_class.selected_car).gameObject.SetActive(true);

        g.transform.GetChild(static_class.selected_car).SetParent(null);

        // Applied here so that ins_runner, which reads farClipPlane, spawns at the configured
        // distance.
        Camera.main.farClipPlane = camera_far_clipping;
    }

    void Start()
    {

        l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");

        Debug.Log(static_class.selected_difficulty + "selected_difficulty");
        Debug.Log(static_class.selected_scene + "selected_scene");
        width_of_road = GameObject.Find("right_wall").transform.position.x;
        // Each scene start counts as one play for both the ad and rating counters. The data is
        // saved and then reloaded, so l_d matches the file.
        if (l_d != null)
        {
            l_d.played_without_ad++;
            l_d.played_with_out_rating++;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        }
        if (final_numbers != null)
        {
            final_numbers.SetActive(false);
        }
        loading_bar = GameObject.Find("loading_bar");
        if (loading_bar != null)
        {
            loading_bar.SetActive(false);
        }
        // traffic_destroyed is only set when both counter labels exist. Otherwise it stays null,
        // and time_counting then treats reaching zero as a plain timeout.
        if (GameObject.Find("traffic_destroyed") != null && GameObject.Find("traffic_to_destroy") != null)
        {

            traffic_destroyed = GameObject.Find("traffic_destroyed").GetComponent<Text>();
        }
        
        nitro_bar_obj = GameObject.Find("nitro_bar");
        if (nitro_bar_obj != null)
        {
            // The fill component is added at runtime, and add_coins uses it to raise the bar.
            nitro_bar_obj.AddComponent<nitro_bar_fill>();
        }
        player = GameObject.Find("player");

        if (GameObject.Find("settings_button") != null)
        {
            GameObject.Find("settings_button").gameObject.SetActive(false);
        }
        race_completion_indicator = GameObject.Find("race_completion_indicator");
        car_cam = GameObject.Find("Main Camera");
        initial_numbers = GameObject.Find("initial_number");
        initial_ui = GameObject.Find("initial_ui");
        cars_destroyed = GameObject.Find("cars_destroyed");
        life_bar = GameObject.Find("life_bar_player");
        minutes = GameObject.Find("minutes");
        seconds = GameObject.Find("seconds");
        total_positions = GameObject.Find("total_positions");
        position_number = GameObject.Find("position_number");
        speed_knob = GameObject.Find("speed_knob");

        maintain_speed = GameObject.Find("maintain_speed");
        pause_ui = GameObject.Find("pause_ui");
        sound_button = GameObject.Find("sound_button");

        revive_ui = GameObject.Find("revive_ui");
        coin_less_t = GameObject.Find("coin_less");
        get_coins = GameObject.Find("get_coins");
        net = GameObject.Find("net");
        cars_near_missed = GameObject.Find("cars_near_missed");
        cars_to_detroy = GameObject.Find("total_cars_to_destroy");
        if (cars_to_detroy != null)
        {
            cars_to_detroy.GetComponent<Text>().text = cars_to_destroy.ToString();
        }
        if (seconds != null && minutes != null)
        {
            // Pads single digits with a leading zero, so 1 minute 39 seconds shows as "01" and
            // "39", and 5 seconds as "05".
            if (seconds_s < 10)
            {
                seconds.GetComponent<Text>().text = "0" + seconds_s;
            }
            else
            {
                seconds.GetComponent<Text>().text = seconds_s.ToString();
            }
            if (minutes_m < 10)
            {
                minutes.GetComponent<Text>().text = "0" + minutes_m;
            }
            else
            {
                minutes.GetComponent<Text>().text = minutes_m.ToString();
            }
        }
        // Shows child 0 of the sound button when sound is on and child 1 when it is off, and mutes
        // by turning the camera's AudioListener off.
        if (sound_button != null)
        {
            if (static_class.sound)
            {
                sound_button.transform.GetChild(0).gameObject.SetActive(true);
                sound_button.transform.GetChild(1).gameObject.SetActive(false);
                car_cam.GetComponent<AudioListener>().enabled = true;
            }
            else
            {
                sound_button.transform.GetChild(1).gameObject.SetActive(true);
                sound_button.transform.GetChild(0).gameObject.SetActive(false);
                car_cam.GetComponent<AudioListener>().enabled = false;
            }
        }

    
        if (pause_ui != null)
        {
            pause_ui.SetActive(false);
        }

        if (revive_ui != null)
        {
            revive_ui.SetActive(false);
        }
        if (maintain_speed != null)
        {
            // The parent holds the BRAKE/SPEED UP hint, which speed_knob_show shows again when
            // needed.
            maintain_speed.transform.parent.gameObject.SetActive(false);
        }
        if (coin_less_t != null)
        {
            coin_less_t.SetActive(false);
            get_coins.SetActive(false);
        }
        if (net != null)
        {
            net.SetActive(false);
           
        }

        
    
       

        // Lives, opponents and sounds are only set up when the countdown label exists.
        if (initial_numbers != null)
        {
            initial_numbers.GetComponent<Text>().text = time_to_count.ToString();

            if (life_bar != null)
            {
                // With four life icons this gives life = 3, the index of the last icon.
                life = life_bar.transform.childCount - 1;
            }

            runner_indicators = GameObject.FindGameObjectsWithTag("runner_indicator");
            runner_opp = GameObject.FindGameObjectsWithTag("chaser");

            if (total_positions != null && runner_opp.Length > 0)
            {

                // The count of positions is the opponents plus the player.
                total_positions.GetComponent<Text>().text = (runner_opp.Length + 1).ToString();
            }
            sound_obj = GameObject.Find("sound_obj");
            sounds = sound_obj.GetComponents<AudioSource>();
        }
    }

   /// <summary>
   /// Shows the network warning when there is no internet. Otherwise it hands call_mode to AdScript
   /// and shows the ad after the delay in ShowAdWhenReady.
   /// </summary>
   void show_rewarded_video(int call_mode)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (!pause_game)
            {

            }
            no_net();
        }
        else
        {

            GetComponent<AdScript>().call_mode = call_mode;
            StartCoroutine(ShowAdWhenReady());
        }

    }


    /// <summary>
    /// Hides the start panel and sets start_game, which lets initial_time_counting begin the
    /// countdown.
    /// </summary>
    public void start_race()
    {
        if (initial_ui != null)
        {
            initial_ui.SetActive(false);
        }
        sounds[5].PlayOneShot(sounds[5].clip);

        start_game = true;
    }

    
    public void show_initial_ui()
    {
        shown_initial_ui = true;
    }

    /// <summary>
    /// Resets the count of plays since the last ad, then saves and reloads so l_d matches the file.
    /// </summary>
    public void played_without_add_reset()
    {
        if (l_d != null)
        {
            l_d.played_without_ad = 0;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        }
    }
    /// <summary>
    /// Reloads the current scene and adds this run's present_coins to the saved coins; the save
    /// happens before the load coroutine yields its first frame.
    /// </summary>
    public void retry_race()
    {
        StartCoroutine("retry");
        if (l_d != null)
        {
            l_d.coins += GetComponent<inc_coins>().present_coins;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
        }
        sounds[5].PlayOneShot(sounds[5].clip);
    }
    /// <summary>
    /// Loads the active scene again by build index and shows one random loading image while it
    /// loads.
    /// </summary>
    public IEnumerator retry()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
        if (loading_bar != null)
        {
            loading_bar.SetActive(true);

            GameObject loading_p = loading_bar.transform.Find("loading_images").gameObject;
            int random_index = Random.Range(0, loading_p.transform.childCount);
            loading_p.transform.GetChild(random_index).gameObject.SetActive(true);
        }
        while (!operation.isDone)
        {
            if (loading_bar != null)
            {
                // Unity's async progress stops at 0.9 until the scene activates, so dividing by
                // 0.9 fills the slider: a progress of 0.45 shows as 0.5.
                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
            }
            yield return null;
        }


    }

    /// <summary>
    /// Banks coins and advances the selected stage to the next one, then loads scene 0. A win also
    /// updates stars and unlocks.
    /// </summary>
    public void next_race()
    {
        StartCoroutine("next");
        if (l_d != null)
        {
            if (won)
            {

                // Stars are written when this run's multiplier is equal to or above the saved
                // value; only then is the next stage unlocked.
                if (l_d.stars_taken[static_class.selected_difficulty, static_class.selected_scene] <= GetComponent<inc_coins>().multiplier)
                {
                    l_d.stars_taken[static_class.selected_difficulty, static_class.selected_scene] = GetComponent<inc_coins>().multiplier;
                    if (l_d.unlocked_stages[static_class.next_dificulty, static_class.next_race_index] == false)
                    {
                        l_d.unlocked_stages[static_class.next_dificulty, static_class.next_race_index] = true;
                        Debug.Log("locked");

                    }
                    else
                    {
                        Debug.Log("unlocked");

                    }
                }
                if (car_unlock_race)
                {
                    l_d.unlocked_cars[index_of_car_to_unlock] = true;
                }
                // The next stage becomes the selection whether or not it was already unlocked.
                static_class.selected_difficulty = static_class.next_dificulty;
                static_class.selected_scene = static_class.next_race_index;

                // A win banks final_coins_total, while a loss banks only present_coins.
                l_d.coins += GetComponent<inc_coins>().final_coins_total;
                Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            }
            else
            {
                static_class.selected_difficulty = static_class.next_dificulty;
                static_class.selected_scene = static_class.next_race_index;
                l_d.coins += GetComponent<inc_coins>().present_coins;
                Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
                l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
            }
        }
        sounds[5].PlayOneShot(sounds[5].clip);
    }
    /// <summary>
    /// Loads scene 0 and drives the loading bar the same way as retry.
    /// </summary>
    public IEnumerator next()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(0);
        if (loading_bar != null)
        {
            loading_bar.SetActive(true);
            GameObject loading_p = loading_bar.transform.Find("loading_images").gameObject;
            int random_index = Random.Range(0, loading_p.transform.childCount);
            loading_p.transform.GetChild(random_index).gameObject.SetActive(true);
        }
        while (!operation.isDone)
        {
            if (loading_bar != null)
            {
                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
            }

            yield return null;
        }


    }
    /// <summary>
    /// Banks present_coins and returns to scene 0.
    /// </summary>
    public void back_to()
    {
        StartCoroutine("back_to_garage");
        if (l_d != null)
        {

            l_d.coins += GetComponent<inc_coins>().present_coins;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
        }
        sounds[5].PlayOneShot(sounds[5].clip);
    }
    public IEnumerator back_to_garage()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(0);
        if (loading_bar != null)
        {
            loading_bar.SetActive(true);
            GameObject loading_p = loading_bar.transform.Find("loading_images").gameObject;
            int random_index = Random.Range(0, loading_p.transform.childCount);
            loading_p.transform.GetChild(random_index).gameObject.SetActive(true);
        }
        while (!operation.isDone)
        {
            if (loading_bar != null)
            {
                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
            }
            // Until the load finishes, the active scene is still this race, so prev_scene records
            // the race's build index.
            static_class.prev_scene = SceneManager.GetActiveScene().buildIndex;

            yield return null;
        }

    }
    void Update()
    {
        // Every step runs each frame in this fixed order. Each step checks its own flags, so
        // paused only stops the steps that test it.
        initial_time_counting();
        check_ending();
        check_collision();
        time_counting();
        show_race_completion();
        show_runner_progress();
        speed_knob_show();
        show_revive_ui();
        garbage_collect();
    }


    void garbage_collect()
    {
        // Forces a full collection on every fifth frame.
        if (Time.frameCount % 5 == 0)
        {
            System.GC.Collect();

        }
    }
    void speed_knob_show()
    {

        if (speed_knob != null)
        {
            // The knob shows rigidbody speed divided by 89.62; the band checks below read this
            // slider value.
            speed_knob.GetComponent<Slider>().value = player.GetComponent<Rigidbody>().velocity.magnitude / 89.62f;
        }

        // The band is only checked during live racing after the grace period, and only until one
        // speed failure has happened.
        if (crossed_the_speed_limits == false && !paused && began_counting_for_dont_collide_challenge)
        {
            if (speed_knob != null)
            {
                if (speed_knob.GetComponent<Slider>().value > maximum_speed ||
                    speed_knob.GetComponent<Slider>().value < minimum_speed)
                {
                    if (maintain_speed != null)
                    {

                        maintain_speed.transform.parent.gameObject.SetActive(true);
                        if (speed_knob.GetComponent<Slider>().value > maximum_speed)
                        {
                            maintain_speed.GetComponent<Text>().text = "BRAKE";
                        }
                        else
                        {
                            maintain_speed.GetComponent<Text>().text = "SPEED UP";
                        }
                    }
                    // Each frame outside the band adds to the timer; returning inside resets it to
                    // zero, so only one unbroken stretch longer than the limit ends the run.
                    crossed_limits = true;

                }
                else
                {
                    if (maintain_speed != null)
                    {
                        maintain_speed.transform.parent.gameObject.SetActive(false);
                    }
                    crossed_limits = false;
                    time_counting_after_crossing_limits = 0;
                }

                if (crossed_limits)
                {
                    time_counting_after_crossing_limits += Time.deltaTime;
                    if (time_counting_after_crossing_limits > time_after_destroy_due_to_speed)
                    {
                        // A speed failure also sets crashed, so check_ending takes the revive
                        // path.
                        paused = true;
                        crashed = true;
                        crossed_the_speed_limits = true;
                        time_counting_after_crossing_limits = 0;

                        stop_game();
                    }
                }
            }
        }

        // Grace period: with the default of 7, enforcement starts once more than 7 seconds have
        // passed since start_game.
        if (start_game && !began_counting_for_dont_collide_challenge)
        {
            if (speed_knob != null)
            {
                time_counting_after_crossing_limits += Time.deltaTime;
                if (time_counting_after_crossing_limits > time_after_began_counting_for_dont_collide_challenge)
                {
                    began_counting_for_dont_collide_challenge = true;
                    time_counting_after_crossing_limits = 0;
                }
            }
        }
    }


    void show_race_completion()
    {


        if (race_completion_indicator != null)
        {
            // A player at z = 500 on a 2000 race shows 0.25.
            race_completion_indicator.GetComponent<Slider>().value = player.transform.position.z / (total_distance_race);
        }
    }

    /// <summary>
    /// Public entry points for other components; they only set the outcome flag and freeze the
    /// scene, and check_ending shows the result later.
    /// </summary>
    public void race_won()
    {
        won = true;

        stop_game();
    }

    public void race_lost()
    {
        lost = true;
        stop_game();
    }
    void show_runner_progress()
    {
        if (runner_opp != null)
        {
            for (int i = 0; i < runner_opp.Length; i++)
            {
            }
            // Indicators are only updated when there is exactly one per opponent.
            if (runner_opp.Length > 0 && (runner_indicators.Length == runner_opp.Length))
            {

                // Starts at last place and gains one place for each opponent behind the player in
                // z: with three opponents and two behind, the player shows 2.
                int position_of_player = runner_opp.Length + 1;
                for (int i = 0; i < runner_opp.Length; i++)
                {
                    runner_indicators[i].GetComponent<Slider>().value = runner_opp[i].transform.position.z / (total_distance_race);
                    if (runner_opp[i].transform.position.z < player.transform.position.z)
                    {

                        position_of_player--;
                    }
                }
                if (total_positions != null && position_number != null)
                {

                    position_number.GetComponent<Text>().text = position_of_player.ToString();
                }


            }
        }
    }
    void initial_time_counting()
    {
        if (init_time == false)
        {


            // Keeps the car kinematic and steps the label down once per second while the countdown
            // runs.
            if (paused && start_game)
            {
                initial_time_c += Time.deltaTime;
                player.GetComponent<Rigidbody>().isKinematic = true;
                if (sounds.Length > 0)
                {

                    sounds[0].enabled = true;
                }
                    initial_numbers.transform.parent.gameObject.GetComponent<initial_ui_movements>().enabled = true;
                    if (time_to_count >= 0)
                    {
                        if (initial_time_c > 1)
                        {
                            time_to_count--;
                            initial_numbers.GetComponent<Text>().text = time_to_count.ToString();
                            initial_time_c = 0;
                        }
                    }
                    else
                    {

                        // Only when time_to_count goes below zero is the car released, the
                        // countdown marked done and paused cleared.
                        initial_numbers.transform.parent.gameObject.SetActive(false);
                        player.GetComponent<Rigidbody>().isKinematic = false;
                        init_time = true;
                        paused = false;
                        sounds[4].PlayOneShot(sounds[4].clip);
                    }
            }
        }
        else
        {
            // After the countdown this runs every frame: it saves the game, and once
            // played_without_ad goes past the threshold it asks for an ad with call mode 3. Asking
            // pauses the game, so no other ad is asked for until it resumes.
            if (l_d != null)
            {
                Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
                if (l_d.played_without_ad > static_class.ad_after_n_turns && !paused)
                {
                    show_rewarded_video(3);
                }
            }
        }
    }



    /// <summary>
    /// Marks the one-time ad as played, then saves and reloads.
    /// </summary>
    public void played_one_time_ad()
    {
        Debug.Log(l_d.one_time_ad + "before");
        l_d.one_time_ad = true;
        Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
        l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        Debug.Log(l_d.one_time_ad + "after");
    }
    void check_ending()
    {
        if (speed_t != null)
        {
            speed_t.GetComponent<Text>().text = player.GetComponent<Rigidbody>().velocity.magnitude.ToString();
        }
        
        // Does nothing until the race has ended in some way.
        if (won || crashed || time_passed || lost || crossed_the_speed_limits)
        {
            // Crash, timeout and speed failures offer a revive once; a win or a loss goes straight
            // to the final UI.
            if (crashed || time_passed || crossed_the_speed_limits)
            {
                if (revived == false)
                {
                    if (start_revive_counting == false)
                    {

                        // After 0.66 s the car is hidden and the revive screen opens. time_end is
                        // zeroed so show_revive_ui's ten-second window starts from zero.
                        if (time_end > 0.66f)
                        {
                            car_cam.GetComponent<standing_lookat_cam>().enabled = false;
                            player.SetActive(false);
                            start_revive_counting = true;
                            if (revive_ui != null)
                            {

                                revive_ui.SetActive(true);
                            }
                            time_end = 0;
                        }
                        time_end += Time.deltaTime;
                    }
                }
                else
                {
                    // After a revive has been used, a second failure shows the final UI after 0.66
                    // s.
                    if (time_end > 0.66f)
                    {
                        if (shown_final_ui == false)
                        {
                            show_final_ui();
                            sounds[6].enabled = false;
                            car_cam.GetComponent<standing_lookat_cam>().enabled = false;

                            player.SetActive(false);
                            shown_final_ui = true;
                        }
                        time_end = 0;
                    }
                    time_end += Time.deltaTime;
                }
            }
            else
            {
                // A win or a loss only shows the final UI when no revive window is open.
                if (start_revive_counting == false)
                {
                    if (time_end > 0.66f)
                    {
                        if (shown_final_ui == false)
                        {
                            show_final_ui();
                            sounds[6].enabled = false;

                            car_cam.GetComponent<standing_lookat_cam>().enabled = false;
                            player.SetActive(false);
                            shown_final_ui = true;
                        }
                        time_end = 0;
                    }
                    time_end += Time.deltaTime;
                }
            }
        }
    }
    /// <summary>
    /// Clears paused so the clock and the speed check resume.
    /// </summary>
    public void skipped()
    {
        paused = false;
    }
    void show_revive_ui()
    {
        // While the revive window is open, this is the only code that advances time_end. After ten
        // seconds without a revive, the final UI is shown.
        if (start_revive_counting)
        {
            time_end += Time.deltaTime;
            if (time_end > 10)
            {
                if (shown_final_ui == false)
                {
                    show_final_ui();
                    revive_ui.SetActive(false);
                    sounds[6].enabled = false;

                    car_cam.GetComponent<standing_lookat_cam>().enabled = false;
                    player.SetActive(false);
                    shown_final_ui = true;
                }
            }
            else
            {
                sounds[6].enabled = false;

                // Counts down whole seconds: time_end = 3.4 shows 7.
                GameObject.Find("revive_ui_count_down").GetComponent<Text>().text = (10 - (int)time_end).ToString();
            }
        }
    }
    /// <summary>
    /// Button path for watching an ad. Unlike show_rewarded_video, it does not set
    /// AdScript.call_mode.
    /// </summary>
    public void watch_video_ad()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            no_net();
        }
        else
        {
            StartCoroutine(ShowAdWhenReady());
        }
    }
    /// <summary>
    /// Setting paused at once stops the clock and keeps initial_time_counting from asking for
    /// another ad while this one waits.
    /// </summary>
    IEnumerator ShowAdWhenReady()
    {

         Debug.Log("ad_show_called");
        paused = true;

        yield return new WaitForSeconds(1.5f);


        GetComponent<AdScript>().ShowRewardedAd();
    }
    /// <summary>
    /// Revives the player after an ad. A crash restores a life, a timeout adds 30 seconds, and
    /// every case resets the car, the cameras and the end flags.
    /// </summary>
    public void watched_complete_ad()
    {
        
            if (crashed)
            {

                // Places the tagged chaser 10 units ahead of the player, unfrozen and facing
                // forward.
                GameObject chaser = GameObject.FindGameObjectWithTag("chaser");
                if (chaser != null)
                {
                    chaser.transform.position = player.transform.position + Vector3.forward * 10;
                    chaser.GetComponent<Rigidbody>().isKinematic = false;
                    chaser.transform.rotation = Quaternion.identity;
                }

                // After a crash life is usually -1, so it rises to 0 and icon 0 shows again. In
                // scenes with a speed hint, life is forced to 0.
                if (life <= 1)
                {
                    life++;
                    if (maintain_speed != null)
                    {
                        life = 0;
                    }

                    if (life_bar != null)
                    {

                        life_bar.transform.GetChild(life).gameObject.SetActive(true);
                    }
                }
            }
            else if (time_passed)
            {
                // At timeout the clock reads 0:00 or less, so this gives the player thirty more
                // seconds.
                seconds_s += 30;

                GameObject chaser = GameObject.FindGameObjectWithTag("chaser");
                if (chaser != null)
                {
                    chaser.transform.position = player.transform.position + Vector3.forward * 10;
                    chaser.GetComponent<Rigidbody>().isKinematic = false;
                    chaser.transform.rotation = Quaternion.identity;
                }
            }
        revive_ui.transform.position = revive_ui.GetComponent<initial_ui_movements>().initial_pos;
        player.SetActive(true);
        if (player.GetComponent<player_nitor_and_speed_limit>().pressed_nitro_button)
        {
            player.GetComponent<player_nitor_and_speed_limit>().pressed_nitro_button = !player.GetComponent<player_nitor_and_speed_limit>().pressed_nitro_button;

        }
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.transform.rotation = Quaternion.identity;
        car_cam.GetComponent<standing_lookat_cam>().enabled = false;
        car_cam.GetComponent<movie_chaser_cam>().enabled = true;

        start_revive_counting = false;
        time_counting_after_crossing_limits = 0;
        // The speed grace period starts again from zero after a revive.
        began_counting_for_dont_collide_challenge = false;
        
            revive_ui.SetActive(false);
        crashed = false;
            time_passed = false;
            lost = false;
            paused = false;
        crossed_the_speed_limits = false;
            // Marks the revive as used, so check_ending skips the revive screen on the next
            // failure.
            revived = true;



            GetComponent<inc_coins>().inc_total_time_of_race(30);
        
    }
   
    /// <summary>
    /// Ends the one-second hit window opened by dec_life.
    /// </summary>
    void check_collision()
    {
        if (collided)
        {
            time += Time.deltaTime;
            if (time > 1)
            {
                collided = false;
                time = 0;
            }
        }
    }
    /// <summary>
    /// Runs the nitro sound and the race clock only during live racing.
    /// </summary>
    void time_counting()
    {
        if (!paused && !time_passed && !crashed && !won)
        {
            if (player.GetComponent<player_nitor_and_speed_limit>().pressed_nitro_button)
            {
                sounds[8].enabled = true;

            }
            else
            {
                sounds[8].enabled = false;

            }
            if (seconds != null && minutes != null)
            {
                time_counter += Time.deltaTime;
                if (time_counter > 1)
                {

                    // At 1:00 the seconds drop to -1, so the minutes roll to 0 and the seconds to
                    // 59. At 0:01 the seconds drop to 0, and the end rule below runs on that same
                    // tick.
                    seconds_s--;
                    // Past a whole minute the minutes roll over and seconds go on from 59.
                    if (seconds_s < 0 && minutes_m > 0)
                    {
                        minutes_m--;
                        seconds_s = 59;
                    }
                    else if (seconds_s <= 0 && minutes_m <= 0 && !crashed && !won && !lost)
                    {
                        // In scenes with a traffic counter, reaching the wreck target by the end
                        // of the time counts as a win.
                        if (traffic_destroyed != null)
                        {
                            if (traffic_destroyed_t >= traffic_to_destroy)
                            {
                                won = true;
                                stop_game();
                            }
                            else
                            {
                                sounds[7].PlayOneShot(sounds[7].clip);
                                time_passed = true;
                            
                                stop_game();
                            }
                        }
                        else
                        {
                            time_passed = true;
                            sounds[7].PlayOneShot(sounds[7].clip);

                            stop_game();
                        }
                    }
                    time_counter = 0;
                }
                if ((seconds != null && minutes != null))
                {
                    if (seconds_s < 10)
                    {
                        seconds.GetComponent<Text>().text = "0" + seconds_s;
                    }
                    else
                    {
                        seconds.GetComponent<Text>().text = seconds_s.ToString();
                    }
                    if (minutes_m < 10)
                    {
                        minutes.GetComponent<Text>().text = "0" + minutes_m;
                    }
                    else
                    {
                        minutes.GetComponent<Text>().text = minutes_m.ToString();
                    }
                }
                // The tick sound plays during the last ten seconds.
                if (seconds_s <= 10 && minutes_m <= 0)
                {
                    sounds[6].enabled = true;
                }
            }
        }
        else
        {
            sounds[8].enabled = false;

        }
    }
    public void play_tick_sound()
    {
        sounds[6].enabled = true;
    }
    public void stop_tick_sound()
    {
        sounds[6].enabled = false;
    }
    public void play_cash_reg_sound()
    {
        sounds[10].PlayOneShot(sounds[10].clip);
    }
    /// <summary>
    /// Shows one result image, checked in this order: timeout, crash, then win. Only a win also
    /// shows the stars and the final numbers.
    /// </summary>
    void show_final_ui()
    {

        if (GameObject.Find("final_ui").gameObject != null)
        {
            GameObject g = GameObject.Find("final_ui").gameObject;
            g.GetComponent<initial_ui_movements>().enabled = true;
            if (time_passed)
            {
                g.transform.Find("time_passed").gameObject.SetActive(true);



            }
            else if (crashed)
            {

                g.transform.Find("crashed_image").gameObject.SetActive(true);
            }
            else if (won)
            {
                g.transform.Find("wining_image").gameObject.SetActive(true);
                GetComponent<inc_coins>().show_stars();
                if (final_numbers != null)
                {
                    final_numbers.SetActive(true);
                   
                }
               
            }
            else if (lost)
            {
            }
            else if (crossed_the_speed_limits)
            {

            }
        }
    }
    /// <summary>
    /// Freezes the race and switches to the overhead camera; the outcome flags are set by the
    /// caller.
    /// </summary>
    public void stop_game()
    {
        
        paused = true;
        car_cam.GetComponent<movie_chaser_cam>().enabled = false;
        car_cam.GetComponent<standing_lookat_cam>().enabled = true;

        if (crashed && player.gameObject.transform.Find("particle").gameObject != null)
        {
            player.gameObject.transform.Find("particle").gameObject.SetActive(true);
        }
        // Places the camera 15 units up, over x = 0, at the player's z.
        car_cam.transform.position = new Vector3(0, 15, player.transform.position.z);
    }


    public void inc_car_destroyed()
    {
        no_of_cars_destroyed++;
        if (cars_destroyed != null)
        {
            cars_destroyed.GetComponent<Text>().text = no_of_cars_destroyed.ToString();
        }
        // A win from destroyed cars only counts if the run has not already failed, and it arrives
        // two seconds later.
        if (no_of_cars_destroyed >= cars_to_destroy && !time_passed && !crashed && !lost)
        {
           StartCoroutine("all_cars_destroyed");
        }
    }
    IEnumerator all_cars_destroyed()
    {
        // After the delay, won is set without checking the failure flags again.
        yield return new WaitForSeconds(2);
       
            won = true;
            stop_game();
       
    }

    /// <summary>
    /// Handles a hit from traffic object g. Each accepted hit hides the icon at index life and then
    /// decrements it. With life = 3, the first three hits hide icons 3, 2 and 1; the fourth hides
    /// icon 0, moves g away, crashes the car and leaves life at -1.
    /// </summary>
    public void dec_life(GameObject g)
    {
        if (!collided)
        {
            
            // At zero the last icon is hidden and the car crashes; below zero it only crashes,
            // unless the run has already ended.
            if (life <= 0)
            {
                if (life < 0)
                {
                    if (!won)
                    {
                        if (!crashed)
                        {
                            if (!lost)
                            {
                                if (!time_passed)
                                {
                                    crashed = true;
                                    if (sounds.Length >= 1)
                                    {
                                        sounds[1].PlayOneShot(sounds[1].clip);
                                    }
                                    stop_game();
                                }
                            }
                        }
                    }
                   
                }
                else
                {
                    life_bar.transform.GetChild(life).gameObject.SetActive(false);
                    g.GetComponent<traffic_straight_ai>().Reposition2();
                    if (!won)
                    {
                        if (!crashed)
                        {
                            if (!lost)
                            {
                                if (!time_passed)
                                {
                                    crashed = true;
                                    if (sounds.Length >= 1)
                                    {
                                        sounds[1].PlayOneShot(sounds[1].clip);
                                    }
                                    stop_game();
                                }
                            }
                        }
                    }
                }
                
            }
            else if (life_bar != null)
            {
                life_bar.transform.GetChild(life).gameObject.SetActive(false);
            }
            if (life < 2)
            {
            }
           
            // The collision sound and the one-second ignore window apply to every hit outside that
            // window.
            sounds[2].PlayOneShot(sounds[2].clip);

            collided = true;
            life--;
        }
    }


    /// <summary>
    /// Costs 10 of this run's coins and adds a life only when life is 1 or less. When coins are
    /// short, the coin-less tip shows for a second.
    /// </summary>
    public void inc_life()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        if (GetComponent<inc_coins>().present_coins >= 10)
        {
            GetComponent<inc_coins>().present_coins -= 10;
            if (life <= 1)
            {
                life++;
                if (life_bar != null)
                {
                    life_bar.transform.GetChild(life).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            StartCoroutine("coin_less");
        }
    }

     /// <summary>
     /// Shows the get-coins tip for one second.
     /// </summary>
     public void inc_coins()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        
            StartCoroutine("get_coin_tip");
        
    }

    public void play_button_sound()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
    }

    IEnumerator get_coin_tip()
    {
        get_coins.SetActive(true);
        yield return new WaitForSeconds(1);
        get_coins.SetActive(false);
    }


    IEnumerator coin_less()
    {
        coin_less_t.SetActive(true);
        yield return new WaitForSeconds(1);
        coin_less_t.SetActive(false);
    }
    public void no_net_()
    {
        no_net();
    }

    public void no_net()
    {
        if (net != null)
        {
            net.SetActive(true);
        }
    }
    /// <summary>
    /// Spawns a coin effect on the canvas, adds 0.02 to the nitro bar and flashes the back lights
    /// for half a second.
    /// </summary>
    public void add_coins()
    {
        GameObject g = Instantiate(going_coins, going_coins.transform.position, going_coins.transform.rotation);
        g.transform.SetParent(GameObject.Find("canvas").transform);

        sounds[3].PlayOneShot(sounds[3].clip);
        if (nitro_bar_obj != null)
        {
            nitro_bar_obj.GetComponent<nitro_bar_fill>().set_value(nitro_bar_obj.GetComponent<nitro_bar_fill>().current_value+ 0.02f);
        }

        StartCoroutine(enable_lights(GameObject.Find("back_lights")));
    }
    IEnumerator enable_lights(GameObject g)
    {
        if (g != null)
        {
            g.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            g.SetActive(false);
        }
    }
    public void play_coin_sound()
    {
        sounds[3].PlayOneShot(sounds[3].clip);
    }

    /// <summary>
    /// Spawns a runner at the far edge of view, at x = 0 and the player's height, until enough cars
    /// are destroyed.
    /// </summary>
    public void ins_runner()
    {
        if (no_of_cars_destroyed < cars_to_destroy)
        {
            Instantiate(runner, new Vector3(0, player.transform.position.y, player.transform.position.z) + Vector3.forward * Camera.main.farClipPlane, runner.transform.rotation);
        }
    }
    /// <summary>
    /// tc is the traffic car that was hit. It is disabled and then re-enabled and repositioned
    /// after a zero-second wait, while a wreck spawns in its place.
    /// </summary>
    public void ins_traffic(Vector3 pos, Quaternion rot,GameObject tc)
    {
        StartCoroutine("enable",tc);
        GameObject g = Instantiate(destroyable_traffic, pos, rot);
        g.GetComponent<Rigidbody>().AddExplosionForce(100, g.transform.position, 1);
        // Spins the wreck with random torque of 1000 to 10000 on each axis.
        g.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(1000, 10000), Random.Range(1000, 10000), Random.Range(1000, 10000)));

        // Enables the wreck child with the same index as the hit car's model.
        g.transform.GetChild(tc.GetComponent<traffic_straight_ai>().index_of_child).gameObject.SetActive(true);
        

        sounds[1].PlayOneShot(sounds[1].clip);
        traffic_destroyed_t++;
        if(traffic_destroyed_t >= traffic_to_destroy)
        {

            // Reaching the target sets won and paused without calling stop_game; check_ending
            // shows the final UI 0.66 s later.
            won = true;
            paused = true;
        }
        traffic_destroyed.text = traffic_destroyed_t.ToString();
        Destroy(g, 3);
    }
    IEnumerator enable(GameObject g)
    {
        g.SetActive(false);
        yield return new WaitForSeconds(0);
        Debug.Log("return");
        g.SetActive(true);
        g.GetComponent<traffic_straight_ai>().Reposition2();
        
    }
    public void play_col_sound()
    {
        sounds[2].PlayOneShot(sounds[2].clip);
    }
    public void play_destruction_sound()
    {
        sounds[1].PlayOneShot(sounds[1].clip);

    }
    /// <summary>
    /// Sets the nitro slider to 100, which the Slider clamps to its maximum.
    /// </summary>
    public void full_nitro()
    {
        GameObject.Find("nitro_bar").GetComponent<Slider>().value = 100;
    }
    public void press_nitro()
    {
        Debug.Log("pressed_nitro");

        if (player != null)
        {
            player.GetComponent<player_nitor_and_speed_limit>().nitro_press();
        }
    }
    public void ins_nitro(Vector3 pos)
    {
        Instantiate(nitro, pos, nitro.transform.rotation);
    }
    /// <summary>
    /// Toggles pause only after the countdown and when no ad is running. Whether pause_ui is
    /// currently active decides the direction of the toggle.
    /// </summary>
    public void pause_gameplay()
    {
        
        Debug.Log("pressed_pause");
        if (init_time == true && !ad_running)
        {

            if (pause_ui.activeInHierarchy)
            {
                pause_game = false;
                paused = false;
            }
            else
            {
                pause_game = true;
                paused = true;
            }
            if (pause_game)
            {

                pause_ui.SetActive(true);

                sounds[0].enabled=false;
                sounds[7].PlayOneShot(sounds[7].clip);

            }
            else
            {
                  // Puts the panel back at its starting position before hiding it.
                  pause_ui.transform.position = pause_ui.GetComponent<initial_ui_movements>().initial_pos;
                pause_ui.SetActive(false);
            }
            if (paused)
            {
                player.GetComponent<Rigidbody>().isKinematic = true;
            }
            else
            {
                player.GetComponent<Rigidbody>().isKinematic = false;
            }
         // Stops the tick either way; time_counting enables it again during the last ten seconds.
         stop_tick_sound();
         sounds[5].PlayOneShot(sounds[5].clip);
        }
    }



    /// <summary>
    /// Counts only when the counter label exists. With a target of 15, misses 1 to 14 update the
    /// label and the 15th ends the race as a win.
    /// </summary>
    public void inc_nearmiss()
    {
        if (cars_near_missed != null)
        {
            no_of_cars_near_missed++;
            Debug.Log("near_miss");
            if(no_of_cars_near_missed < cars_to_near_miss)
            {

                cars_near_missed.GetComponent<Text>().text = no_of_cars_near_missed.ToString();
            }
            else
            {
                won = true;
                stop_game();
            }
        }
    }

    /// <summary>
    /// Flips the static sound flag, which stays set across scene loads, and applies the same icon
    /// and AudioListener rule as Start.
    /// </summary>
    public void sound_on_off()
    {
        static_class.sound = !static_class.sound;

        if (sound_button != null)
        {
            if (static_class.sound)
            {
                sound_button.transform.GetChild(0).gameObject.SetActive(true);
                sound_button.transform.GetChild(1).gameObject.SetActive(false);
                car_cam.GetComponent<AudioListener>().enabled = true;
            }
            else
            {
                sound_button.transform.GetChild(1).gameObject.SetActive(true);
                sound_button.transform.GetChild(0).gameObject.SetActive(false);
                car_cam.GetComponent<AudioListener>().enabled = false;
            }
        }
    }
}
