/*
 * Runs three kinds of object, chosen by the object's tag: a "chaser" car that the player wears
 * down by hitting it, a "traffic_ai" car that rewards close passes, and a "finish_line" trigger.
 * For the chaser, Update caps its speed, feeds the z gap to calculate_dis, and runs a win or lose
 * countdown whose end sets flags on the shared destruction_race_ui_manager. OnCollisionEnter
 * counts player hits against life; the last hit switches to a wreck camera and flings the body,
 * and then Update's began branch tears the chaser down and asks the manager for a new runner.
 * Traffic cars report near misses through OnTriggerEnter and the add_coins coroutine, and a
 * physical collision cancels the coin award. Update does nothing while the manager, found on
 * "level_manager" in Start, reports paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class near_miss_check : MonoBehaviour
{
    public Text t;
    public Canvas c;
    public Text target_text;
    private GameObject near_ob, prev_near_ob;
    public bool near_miss_checking;
    public GameObject ai_car;
    GameObject player;
    /// <summary>
    /// Set by the first player contact with the chaser. After that, each further contact resets
    /// time_to_align instead.
    /// </summary>
    bool added_rb;
    public GameObject s;
    GameObject cam;
    GameObject player_cam;
    /// <summary>
    /// Seconds since the chaser was wrecked (began). Past 1 s the wreck particles show, and past 3
    /// s the object is torn down.
    /// </summary>
    float time;
    /// <summary>
    /// True from the hit that reaches life until teardown. While true, Update runs the wreck
    /// sequence every frame.
    /// </summary>
    bool began;
    /// <summary>
    /// Together with time_counting, this makes a cooldown of just over 2 s after a counted hit.
    /// Player collisions during the cooldown cost no life.
    /// </summary>
    float time_collided;
    /// <summary>
    /// Has two uses. On the chaser, contacts reset it and Update wraps it every 0.1 s. On a traffic
    /// car, it times the 1.5 s near-miss lockout started by start_coin_count.
    /// </summary>
    float time_to_align;
    bool time_counting;
    float player_velocity;
    float z;
    /// <summary>
    /// True when an object tagged "runner_indicator" exists at Start. In that mode the chaser
    /// ignores player contact, so it can't be hit down.
    /// </summary>
    bool progress_indicator;
    BoxCollider[] colliders;
    destruction_race_ui_manager destruction_race_manager;
    public GameObject[] life_bar;
    GameObject evora_b;
    bool start_coin_count;
    /// <summary>
    /// Measures the 1.5 s cooldown after ins_traffic, during which a destroyable car can't trigger
    /// ins_traffic again.
    /// </summary>
    float time_can_destroy;
    GameObject distance_t;
    /// <summary>
    /// Counts the hits taken so far. It also picks which life_bar icon to hide next.
    /// </summary>
    int hits;
    bool began_count_for_loosing_dis;
    bool began_count_for_wining_dis;
    float time_loosing_dis;
    float time_wining_dis;
    GameObject time_dis;
    /// <summary>
    /// Cleared when the player enters this traffic car's trigger and set by a real collision.
    /// add_coins reads it 0.3 s later.
    /// </summary>
    bool collided_with_car;
    /// <summary>
    /// Whole seconds elapsed on the running countdown, shared by the losing and winning timers. The
    /// label shows 10 minus this value.
    /// </summary>
    int loosing_dis_seconds;
    /// <summary>
    /// Upper limit on the chaser's Rigidbody speed, enforced every unpaused frame.
    /// </summary>
    public float max_speed = 30;

    /// <summary>
    /// Traffic cars whose BoxCollider was turned off by the wreck-sequence raycasts. The same car
    /// can appear more than once, and all are re-enabled at teardown.
    /// </summary>
    List<GameObject> box_col = new List<GameObject>();
    /// <summary>
    /// Number of counted hits that wrecks the chaser.
    /// </summary>
    public int life = 3;
    public float initial_height_of_sprite = 2;
    /// <summary>
    /// Cleared after ins_traffic runs and restored by Update 1.5 s later.
    /// </summary>
    bool can_destroy = true;
    /// <summary>
    /// Looks up scene objects by name and tag. Only a chaser, or a traffic car whose
    /// traffic_straight_ai is destroyable, gets its camera and indicator references.
    /// </summary>
    void Start()
    {
        player = GameObject.Find("player");
        if (gameObject.tag == "chaser")
        {
            player = GameObject.Find("player");
            player_cam = GameObject.Find("Main Camera");
            s = gameObject.transform.Find("indicator").gameObject;
            cam = gameObject.transform.Find("camera").gameObject;
            colliders = gameObject.transform.GetComponents<BoxCollider>();
            if (GameObject.FindGameObjectWithTag("runner_indicator") != null)
            {
                progress_indicator = true;
                if (life_bar.Length > 0)
                {
                    // In progress-indicator mode, hides the panel two levels above the first life
                    // icon, since hits aren't counted then.
                    life_bar[0].transform.parent.transform.parent.gameObject.SetActive(false);
                }
            }
        }
        else if (gameObject.tag == "traffic_ai")
        {
            if (gameObject.GetComponent<traffic_straight_ai>().destroyable)
            {
                player = GameObject.Find("player");
                player_cam = GameObject.Find("Main Camera");
                // For destroyable traffic, the indicator sits under the last child rather than
                // directly under this object.
                s = gameObject.transform.GetChild(gameObject.transform.childCount - 1).gameObject.transform.Find("indicator").gameObject;
            }
        }
        if (GameObject.Find("level_manager") != null)
        {
            if (GameObject.Find("level_manager").GetComponent<destruction_race_ui_manager>() != null)
            {
                destruction_race_manager = GameObject.Find("level_manager").GetComponent<destruction_race_ui_manager>();
            }
        }
        // Resets the on-screen distance readout to 0. If no "distance_t" object exists, the chaser
        // skips calculate_dis every frame.
        distance_t = GameObject.Find("distance_t");
        if (distance_t != null)
        {
            distance_t.GetComponent<Text>().text = "0";
        }
        time_dis = GameObject.Find("time_dis");
        if (time_dis != null)
        {
            time_dis.SetActive(false);
        }
        

    }

    // Update is called once per frame
    void Update()
    {
        // The manager is read without a null check, so every object using this script needs a
        // "level_manager" with destruction_race_ui_manager.
        if (!destruction_race_manager.paused)
        {
            if (gameObject.tag == "chaser")
            {
                if (distance_t != null)
                {
                    calculate_dis();
                }


                if (!began)
                {
                    if (added_rb)
                    {
                        // While not wrecked and after the first contact, this timer wraps back to
                        // 0 every 0.1 s.
                        time_to_align += Time.deltaTime;
                        if (time_to_align > 0.1f)
                        {
                            time_to_align = 0;
                        }
                    }
                }
                // Rescales an overspeed velocity while keeping its direction. For example, 45
                // units/s with max_speed 30 becomes 30 units/s the same way.
                if (gameObject.GetComponent<Rigidbody>().velocity.magnitude > max_speed)
                {
                    gameObject.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity.normalized * max_speed;
                }

                if (began)
                {
                   
                    // Pins the wrecked chaser at world point (0, 0, 1000) every frame of the wreck
                    // sequence.
                    gameObject.transform.position = Vector3.forward * 1000;
                    if (cam != null)
                    {
                        // After 3 s, hands the view back to the player camera and restores the
                        // traffic colliders turned off below. It then asks the manager for a new
                        // runner and destroys the whole root hierarchy. Destroy takes effect after
                        // this frame, so the rest of this Update still runs once more.
                        if (time > 3)
                        {

                            cam.SetActive(false);
                            player_cam.SetActive(true);
                            for (int i = 0; i < box_col.Count; i++)
                            {
                                
                                if (box_col[i].gameObject != null)
                                {
                                    box_col[i].GetComponent<BoxCollider>().enabled = true;
                                }

                            }
                            destruction_race_manager.ins_runner();
                            gameObject.GetComponent<scaling_sprite>().enabled = false;
                            Destroy(gameObject.transform.root.gameObject);
                            began = false;
                        }
                        // After 1 s, turns on the "particle" child of the detached evora_box, if
                        // both exist.
                        if (time > 1)
                        {

                            GameObject p = null;
                            if (evora_b != null)
                            {
                               
                                p = evora_b.transform.Find("particle").gameObject;

                            }
                            if (p != null)
                            {
                                p.SetActive(true);
                            }

                        }
                        // For the first 3 s, keeps the wreck camera over the player's x and z at
                        // its own height.
                        if (time < 3)
                        {
                            cam.transform.position = new Vector3(player.transform.position.x, cam.transform.position.y, player.transform.position.z);
                            cam.SetActive(true);
                        }
                        time += Time.deltaTime;
                    }
                    // Holds the player level while the wreck camera plays.
                    player.transform.rotation = Quaternion.identity;
                    
                    // Casts three rays starting 5.55 units ahead of the player: one centered and
                    // two offset 3 units to each side, all along its forward. Any traffic_ai car
                    // hit has its BoxCollider turned off and is remembered in box_col until
                    // teardown.
                    Ray ray_front = new Ray(player.transform.position + Vector3.forward*5.55f, player.transform.forward);
                    Ray ray_right_front = new Ray(player.transform.position + Vector3.forward * 5.55f + Vector3.right *3, player.transform.forward);
                    Ray ray_left_front = new Ray(player.transform.position + Vector3.forward * 5.55f - Vector3.right * 3, player.transform.forward);
                    RaycastHit hit;
                    if (Physics.Raycast(ray_front, out hit))
                    {
                        if(hit.transform.tag == "traffic_ai")
                        {
                            box_col.Add(hit.transform.gameObject);
                            hit.transform.gameObject.GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                    if (Physics.Raycast(ray_right_front, out hit))
                    {
                        if (hit.transform.tag == "traffic_ai")
                        {
                            box_col.Add(hit.transform.gameObject);
                            hit.transform.gameObject.GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                    if (Physics.Raycast(ray_left_front, out hit))
                    {
                        if (hit.transform.tag == "traffic_ai")
                        {
                            Debug.Log("found");
                            box_col.Add(hit.transform.gameObject);
                            hit.transform.gameObject.GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                }
            }
           
            // The check runs before the increment, so the cooldown ends on the first frame after
            // time_collided passes 2.
            if (time_counting)
            {
                if (time_collided > 2)
                {
                    time_counting = false;
                    time_collided = 0;
                }
                time_collided += Time.deltaTime;

            }
            // Near-miss lockout on a traffic car. It lasts until the shared time_to_align timer
            // passes 1.5 s.
            if (start_coin_count)
            {
                time_to_align += Time.deltaTime;
                if (time_to_align > 1.5f)
                {
                    start_coin_count = false;
                    time_to_align = 0;
                }
            }
            if (!can_destroy)
            {
                time_can_destroy += Time.deltaTime;
                if (time_can_destroy > 1.5f)
                {
                    can_destroy = true;
                    time_can_destroy = 0;
                }
            }
            // Losing countdown, started by calculate_dis when the chaser gets too far ahead. For
            // example, time_loosing_dis 3.4 gives seconds 3, and the label shows "7". When the
            // timer passes time_loose_for_dis, the game pauses, the chaser stops, time_passed is
            // set, and the label hides.
            if (began_count_for_loosing_dis)
            {
                time_loosing_dis += Time.deltaTime;
                // Advances the whole-second count only when the integer part has moved on by at
                // least one. For example, a count of 2 with the timer at 3.1 becomes 3.
                if ((int)time_loosing_dis - loosing_dis_seconds >= 1)
                {
                    loosing_dis_seconds = (int)time_loosing_dis;
                }
                destruction_race_manager.time_dis.transform.GetChild(0).GetComponent<Text>().text = (10 - loosing_dis_seconds).ToString();
                if (time_loosing_dis > destruction_race_manager.time_loose_for_dis)
                {
                    destruction_race_manager.paused = true;
                    time_loosing_dis = 0;
                    gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    destruction_race_manager.time_passed = true;
                    began_count_for_loosing_dis = false;
                    loosing_dis_seconds = 0;
                    destruction_race_manager.time_dis.SetActive(false);

                }


            }
            else if (began_count_for_wining_dis)
            {
                // Winning countdown, started when the player leads by more than the threshold. It
                // reuses loosing_dis_seconds for the label, and its expiry pauses the game and
                // sets won.
                time_wining_dis += Time.deltaTime;
                if ((int)time_wining_dis - loosing_dis_seconds >= 1)
                {
                    loosing_dis_seconds = (int)time_wining_dis;
                }
                if (time_wining_dis > destruction_race_manager.time_loose_for_dis)
                {
                    destruction_race_manager.paused = true;
                    began_count_for_wining_dis = false;
                    destruction_race_manager.won = true;


                }
                destruction_race_manager.time_dis.transform.GetChild(0).GetComponent<Text>().text = (10 - loosing_dis_seconds).ToString();


            }
            else
            {
                // With neither countdown running, the shown seconds go back to zero.
                loosing_dis_seconds = 0;
            }
        }
    }
    /// <summary>
    /// Works from the signed gap, chaser z minus player z, truncated toward zero. If it exceeds
    /// dis_after_countdown_start, the losing countdown runs. If it is below the negative threshold,
    /// the winning one runs. Otherwise both timers reset and the label hides. For example, with a
    /// threshold of 50, chaser z 120 and player z 60 give a gap of 60, so losing. Staying in one
    /// zone keeps that timer running, and each frame there zeroes the other timer.
    /// </summary>
    void calculate_dis()
    {
        distance_t.GetComponent<Text>().text = ((int)(this.transform.position.z - player.transform.position.z)).ToString();

        if ((int)(this.transform.position.z - player.transform.position.z) < -destruction_race_manager.dis_after_countdown_start)
        {
            began_count_for_loosing_dis = false;
            began_count_for_wining_dis = true;
            time_loosing_dis = 0;
            destruction_race_manager.time_dis.SetActive(true);
            destruction_race_manager.play_tick_sound();
        }
        else if ((int)(this.transform.position.z - player.transform.position.z) > destruction_race_manager.dis_after_countdown_start)
        {
            began_count_for_wining_dis = false;
            began_count_for_loosing_dis = true;
            time_wining_dis = 0;
            destruction_race_manager.time_dis.SetActive(true);
            destruction_race_manager.play_tick_sound();


        }
        else
        {
            destruction_race_manager.stop_tick_sound();
            time_loosing_dis = 0;
            time_wining_dis = 0;
            destruction_race_manager.time_dis.SetActive(false);
            loosing_dis_seconds = 0;
        }
    }


    /// <summary>
    /// A chaser records the player's speed on first trigger contact. A finish line ends the race: a
    /// win when the player's root enters it, or time_passed plus stop_game when a "runner" root
    /// enters it. A traffic car that isn't locked out counts a near miss, schedules add_coins, and
    /// may ask the manager to respawn it.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (gameObject.tag == "chaser")
        {
            if (!progress_indicator)
            {

                if (col.gameObject.tag == "player")
                {
                    if (!added_rb)
                    {
                        player_velocity = player.GetComponent<Rigidbody>().velocity.magnitude;
                        added_rb = true;
                    }
                    else
                    {
                        time_to_align = 0;
                    }
                }
            }
        }
        else if (gameObject.tag == "finish_line")
        {
            if (col.gameObject.transform.root != null)
            {
                if (col.gameObject.transform.root.tag == "player")
                {
                    destruction_race_manager.race_won();
                }
                else if (col.gameObject.transform.root.tag == "runner")
                {
                    destruction_race_manager.time_passed = true;
                    destruction_race_manager.stop_game();
                }
            }
        }
        else if (gameObject.tag == "traffic_ai")
        {
            if (col.transform.root.tag == "player")
            {
                if (!start_coin_count)
                {
                    collided_with_car = false;
                    if (player != null)
                    {
                        destruction_race_manager.inc_nearmiss();

                        // Starts the coroutine by its string name, so renaming add_coins would
                        // silently break this call.
                        StartCoroutine("add_coins");


                        start_coin_count = true;
                    }
                    // Only destroyable cars respawn, at most once per 1.5 s cooldown.
                    if (gameObject.GetComponent<traffic_straight_ai>().destroyable)
                    {
                       
                        if (can_destroy)
                        {
                            Debug.Log("ins_traffic");
                            ins_traffic();
                            can_destroy = false;
                        }
                    }
                }
            }
            
        }
        
    }
    /// <summary>
    /// Waits 0.3 s, then awards coins only if the player didn't physically hit this car in that
    /// time. The player's z velocity must also beat the car's speed by at least 3. For example, 25
    /// against 20 gives 5, so coins are awarded; 22 against 20 gives 2, so none are.
    /// </summary>
    IEnumerator add_coins()
    {
        yield return new WaitForSeconds(0.3f);
        if(!collided_with_car)
        {
            if (player.transform.GetComponent<Rigidbody>().velocity.z - GetComponent<traffic_straight_ai>().speed >= 3)
            {
                destruction_race_manager.add_coins();

            }
        }
    }
    /// <summary>
    /// Applies the same contact bookkeeping as OnTriggerEnter, keeping time_to_align at 0 for as
    /// long as the chaser touches the player.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        if (gameObject.tag == "chaser")
        {
            if (!progress_indicator)
            {

                if (col.gameObject.tag == "player")
                {
                    if (!added_rb)
                    {
                        added_rb = true;
                    }
                    else
                    {
                        time_to_align = 0;
                    }
                }
            }
        }
       
    }
    void OnCollisionEnter(Collision col)
    {
        if (col.transform.root != null)
        {
            // A player hit on a traffic car cancels any pending coin award. A non-destroyable car
            // also costs the player a life through dec_life.
            if (col.transform.root.tag == "player" && gameObject.tag == "traffic_ai")
            {
                collided_with_car = true;
                if (!gameObject.GetComponent<traffic_straight_ai>().destroyable)
                {
                    if (destruction_race_manager != null)
                    {
                        destruction_race_manager.dec_life(gameObject);

                    }
                }
            }
        }
        if (gameObject.tag == "chaser")
        {
            if (!progress_indicator)
            {

                if (col.gameObject.tag == "player")
                {
                    if (!time_counting)
                    {
                        // Hides the icon for this hit. The last two icon slots play the
                        // destruction sound, the rest the normal collision sound. For example,
                        // with 3 icons, hits 0 and 1 play the collision sound and hit 2 plays the
                        // destruction sound.
                        if(life_bar.Length>0 && hits < life_bar.Length)
                        {
                            life_bar[hits].SetActive(false);
                        }
                        if(hits <= life_bar.Length - 2)
                        {
                            destruction_race_manager.play_col_sound();
                        }
                        else
                        {
                            
                            destruction_race_manager.play_destruction_sound();
                        }
                        hits++;
                        time_counting = true;

                        // On the hit that reaches life: counts a destroyed car and detaches the
                        // wreck camera, aiming it at the chaser and turning off the player camera.
                        // Sets began, which starts Update's teardown timer. Detaches "evora_box",
                        // makes it dynamic, and blasts it with explosion force and torque, with
                        // the camera retargeted to follow it.
                        if (hits >= life)
                        {
                            destruction_race_manager.inc_car_destroyed();
                            cam.transform.position = new Vector3(player.transform.position.x, cam.transform.position.y, player.transform.position.z);
                            cam.SetActive(true);
                            cam.transform.SetParent(null);
                            cam.GetComponent<standing_lookat_cam>().target = gameObject;
                            player_cam.SetActive(false);
                            began = true;
                            evora_b = gameObject.transform.Find("evora_box").gameObject;
                            if (evora_b != null)
                            {
                                evora_b.transform.SetParent(null);
                                evora_b.GetComponent<Rigidbody>().isKinematic = false;
                                evora_b.GetComponent<BoxCollider>().enabled = true;
                                evora_b.GetComponent<Rigidbody>().AddExplosionForce(10000, transform.position, 10);
                                evora_b.GetComponent<Rigidbody>().AddTorque(new Vector3(10000, 10000, 10000));
                                cam.GetComponent<standing_lookat_cam>().target = evora_b;
                            }
                        }
                    }
                    // Any player collision, counted or not, marks first contact or resets
                    // time_to_align.
                    if (!added_rb)
                    {
                        added_rb = true;
                    }
                    else
                    {
                        time_to_align = 0;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Passes this car's position, rotation and object to the manager to respawn it.
    /// </summary>
    void ins_traffic()
    {
        destruction_race_manager.ins_traffic(this.transform.position, this.transform.rotation, this.gameObject);
    }
}
