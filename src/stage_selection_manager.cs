/*
 * Drives the stage-selection screen. It loads the save file, or creates it with defaults, then
 * shows the stage group for one of three difficulties with a lock or 0 to 3 stars per stage. It
 * moves the camera to the chosen stage and loads scene 1 when an unlocked stage is confirmed. The
 * difficulty buttons, stage arrows and confirm button do nothing while any of the race_locked,
 * r_u_sure, no_net or rate_us panels is active. The choice reaches other scenes through
 * static_class fields, and every write of the save is followed by reading the file back into l_d.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class stage_selection_manager : MonoBehaviour
{
    /// <summary>
    /// One stage group per difficulty, indexed 0 easy, 1 medium, 2 hard as in static_class, and
    /// only the selected group is active. Each child is a stage marker whose z position the camera
    /// moves to.
    /// </summary>
    public GameObject[] stages;

    /// <summary>
    /// Save data whose stage arrays are indexed [difficulty, stage], with the stage dimension sized
    /// by static_class.no_of_stages_for_each_difficulty.
    /// </summary>
    private save_game l_d;

    /// <summary>
    /// Button backgrounds in the same order as stages; only the selected difficulty's Image is
    /// enabled.
    /// </summary>
    public GameObject[]back_ground_button_image;
    public int no_of_races_for_each_difficulty=8;
    /// <summary>
    /// Current difficulty, 0 to 2, used as the first index into stages and into the save arrays.
    /// </summary>
    int dificulty;
    /// <summary>
    /// Stage index within the current difficulty; it sets the camera target, is checked against
    /// unlocked_stages on confirm and is written to static_class.selected_scene.
    /// </summary>
    int index;

    /// <summary>
    /// Found by name in the active stage group; child i of each container belongs to stage i.
    /// </summary>
    GameObject locked_images;
    GameObject star_images;

    Vector3 cam_initial;

    /// <summary>
    /// All AudioSources on sound_obj; element 5 is played for each accepted button press.
    /// </summary>
    AudioSource[] sounds;
    GameObject loading_bar;

    public string google_play_link;
    /// <summary>
    /// While any of these panels is active, the selection buttons do nothing; no_net appears
    /// without a connection, r_u_sure confirms the rating, rate_us is the prompt.
    /// </summary>
    public GameObject no_net;
    public GameObject rate_us;
    public GameObject r_u_sure;

    /// <summary>
    /// Shown when a locked stage is confirmed, and while active it blocks the guarded buttons.
    /// </summary>
    GameObject race_locked;
    // Start is called before the first frame update
    void Start()
    {

        locked_images = GameObject.Find("locked_images");
        star_images = GameObject.Find("star_images");

        race_locked = GameObject.Find("race_locked");

        // The camera's x and y stay at these start values; only z follows the selected stage.
        cam_initial = Camera.main.transform.position;

        sounds = GameObject.Find("sound_obj").GetComponents<AudioSource>();
        // Together with the decrement below, index ends up equal to selected_scene for any
        // selected_scene of 0 or more; for example 3 becomes 4, then 3 again. At -1 or below the
        // +1 stays, so -1 gives 0.
        index = static_class.selected_scene + 1;

        Debug.Log(static_class.selected_difficulty+"selected_dificulty");
        dificulty = static_class.selected_difficulty;

        if (index > 0)
        {
            index--;
        }

        // The save file sits inside persistentDataPath. Every save and load here must build the
        // path the same way or they will not meet.
        l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");

        // A loaded save is used as it is; the else branch builds first-run defaults.
        if (l_d != null)
        {

        }
        else
        {
            Debug.Log(static_class.selected_difficulty + "selected_difficulty");
            // First-run defaults: car 0 unlocked and owned, car 7 unlocked but not owned, car 0
            // selected, 100 coins, and only easy stage 0 unlocked, with no stars anywhere.
            // load_game writes the same values.
            l_d = new save_game();
            l_d.unlocked_stages = new bool[3, static_class.no_of_stages_for_each_difficulty];
            l_d.stars_taken = new int[3, static_class.no_of_stages_for_each_difficulty];
            l_d.unlocked_cars = new bool[8];
            l_d.purchased_cars = new bool[8];

            for (int i=1; i<8;i++)
            {
                l_d.unlocked_cars[i] = false;
                l_d.purchased_cars[i] = false;
            }
            l_d.unlocked_cars[0] = true;
            l_d.purchased_cars[0] = true;
            l_d.unlocked_cars[7] = true;//special car
            l_d.car_selected = 0;
            l_d.coins = 100;
            // Visits every [difficulty, stage] cell, stage outer and difficulty inner; the stage
            // bound is the same value used to size the arrays above.
            for (int i = 0; i < static_class.no_of_stages_for_each_difficulty; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    l_d.unlocked_stages[j, i] = false;
                    l_d.stars_taken[j, i] = 0;
                }
            }

            l_d.unlocked_stages[0, 0] = true;

            // Reading back right after writing leaves l_d holding whatever the file now contains.
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        }
        // Hidden before the difficulty calls below, because each of them returns without doing
        // anything while race_locked is active.
        if(race_locked!=null)
        {
            race_locked.SetActive(false);
        }

        // These calls also pick the visible stage group, so rate_us is opened only after them.
        if (dificulty == 0)
        {
            Debug.Log("easy");
            easy();
        }

        if (dificulty == 1)
        {
            medium();
        }

        if (dificulty == 2)
        {
            hard();
        }

        // The prompt shows only while the save is unrated and played_with_out_rating has reached
        // rate_after_n_turns; with that set to 3, a count of 3 or more opens it.
        if (l_d!=null)
        {
            if(!l_d.rated)
            {
                if(l_d.played_with_out_rating>=static_class.rate_after_n_turns)
                {
                    rate_us.SetActive(true);
                }
            }
        }

        if (l_d != null)
        {
            // The coin label is optional; GameObject.Find returns null when coin_t is missing or
            // inactive, and then the text is left alone.
            if (GameObject.Find("coin_t") != null)
            {
                GameObject.Find("coin_t").GetComponent<Text>().text = l_d.coins.ToString();
            }
        }
        else
        {
            // Reached only when l_d is still null after the load-or-create above. This branch
            // writes different values from the first-run block: every stage of all three
            // difficulties unlocked, car 7 left locked and 100000 coins.
            sounds[5].PlayOneShot(sounds[5].clip);
            l_d = new save_game();
            l_d.unlocked_stages = new bool[3, static_class.no_of_stages_for_each_difficulty];
            l_d.stars_taken = new int[3, static_class.no_of_stages_for_each_difficulty];
            l_d.unlocked_cars = new bool[8];
            l_d.purchased_cars = new bool[8];

            for (int i = 1; i < 8; i++)
            {
                l_d.unlocked_cars[i] = false;
                l_d.purchased_cars[i] = false;
            }
            l_d.unlocked_cars[0] = true;
            l_d.purchased_cars[0] = true;
            l_d.unlocked_cars[1] = false;
            l_d.car_selected = 0;
            l_d.coins = 100000;
            for (int i = 0; i < static_class.no_of_stages_for_each_difficulty; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    l_d.unlocked_stages[j, i] = true;
                    l_d.stars_taken[j, i] = 0;
                }
            }

            l_d.unlocked_stages[0, 0] = true;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");

        }
        // Found while still active, since GameObject.Find skips inactive objects, then hidden;
        // back_to_garage shows it again.
        loading_bar = GameObject.Find("loading_bar");
        if (loading_bar != null)
        {
            loading_bar.SetActive(false);
        }
        // The same icon pass as in easy, medium and hard, run for the stored difficulty with the
        // containers that the difficulty call found again.
        if (l_d != null && locked_images != null)
        {



            for (int i = 0; i < locked_images.transform.childCount; i++)
            {
                // Reading unlocked_stages[dificulty, i] needs locked_images to have no more
                // children than the save's stage dimension, which is 9.
                if (l_d.unlocked_stages[dificulty, i])
                {
                    locked_images.transform.GetChild(i).gameObject.SetActive(false);
                    star_images.transform.GetChild(i).gameObject.SetActive(true);
                    // Child j of a stage's star group is a slot whose first child is the filled
                    // star. A count of 3 fills every slot, 2 fills the first two, 1 fills the
                    // first, and any other value clears them all.
                    if (l_d.stars_taken[dificulty, i] == 3)
                    {
                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                        {
                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    else if (l_d.stars_taken[dificulty, i] == 2)
                    {
                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else if (l_d.stars_taken[dificulty, i] == 1)
                    {
                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                        {
                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // A locked stage shows its lock and hides its whole star group.
                    locked_images.transform.GetChild(i).gameObject.SetActive(true);
                    star_images.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    void unlock_stages()
    {
        if (dificulty == 0)
        {
            for (int i = 0; i < no_of_races_for_each_difficulty; i++)
            {
            }
        }
        else if (dificulty == 1)
        {
            if (l_d.stars_taken[0, no_of_races_for_each_difficulty] >= 1)
            {
            }
        }
        else if (dificulty == 3)
        {

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Vector3.Slerp with t 0.1 closes part of the remaining gap each frame, so the camera
        // eases toward the stage instead of jumping, and the speed depends on frame rate. The
        // guard skips frames where index is past the group's children.
        if (index < stages[dificulty].transform.childCount)
        {
            Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, new Vector3(cam_initial.x, cam_initial.y, stages[dificulty].transform.GetChild(index).transform.position.z), 0.1f);
        }
        else
        {

        }

    }

    /// <summary>
    /// Switches to hard: shows only stages[2], highlights its button, records the choice in
    /// static_class and refreshes the lock and star icons. easy and medium follow the same steps
    /// for 0 and 1.
    /// </summary>
    public void hard()
    {
        // All four checks must pass, so any open panel among race_locked, r_u_sure, no_net and
        // rate_us makes the button do nothing.
        if(!race_locked.activeInHierarchy)
        {
            if(!r_u_sure.activeInHierarchy)
            {
                if(!no_net.activeInHierarchy)
                {
                    if(!rate_us.activeInHierarchy)
                    {
                        dificulty = 2;

                        // Cleared and found again after the groups are toggled. GameObject.Find
                        // returns only active objects, so this picks up the locked_images and
                        // star_images of the group now shown.
                        locked_images = null;

                        static_class.selected_difficulty = dificulty;
                        sounds[5].PlayOneShot(sounds[5].clip);
                        // Exactly one group is left active, and the GameObject.Find calls below
                        // rely on the other two being inactive.
                        for (int i = 0; i < 3; i++)
                        {
                            if (i == dificulty)
                            {
                                stages[i].SetActive(true);
                                back_ground_button_image[i].GetComponent<Image>().enabled = true;
                            }
                            else
                            {
                                stages[i].SetActive(false);
                                back_ground_button_image[i].GetComponent<Image>().enabled = false;
                            }
                        }

                        locked_images = GameObject.Find("locked_images");
                        star_images = GameObject.Find("star_images");
                        if (l_d != null && locked_images != null)
                        {




                            for (int i = 0; i < locked_images.transform.childCount; i++)
                            {
                                if (l_d.unlocked_stages[dificulty, i])
                                {
                                    locked_images.transform.GetChild(i).gameObject.SetActive(false);
                                    star_images.transform.GetChild(i).gameObject.SetActive(true);
                                    // The 2-star and 1-star cases also clear the slots above the
                                    // count, so each star group needs at least three slots.
                                    if (l_d.stars_taken[dificulty, i] == 3)
                                    {
                                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                                        {
                                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(true);
                                        }
                                    }
                                    else if (l_d.stars_taken[dificulty, i] == 2)
                                    {
                                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                    else if (l_d.stars_taken[dificulty, i] == 1)
                                    {
                                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                                        star_images.transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                    else
                                    {
                                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                                        {
                                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(false);
                                        }
                                    }
                                }
                                else
                                {
                                    locked_images.transform.GetChild(i).gameObject.SetActive(true);
                                    star_images.transform.GetChild(i).gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same flow as hard, for difficulty 1.
    /// </summary>
    public void medium()
    {
        if(!race_locked.activeInHierarchy)
        {
            if(!r_u_sure.activeInHierarchy)
            {
                if(!no_net.activeInHierarchy)
                {
                    if(!rate_us.activeInHierarchy)
                    {
                        Debug.Log("in_medium");
                        dificulty = 1;

                        locked_images = null;

                        sounds[5].PlayOneShot(sounds[5].clip);

                        static_class.selected_difficulty = dificulty;
                        for (int i = 0; i < 3; i++)
                        {
                            if (i == dificulty)
                            {
                                stages[i].SetActive(true);
                                back_ground_button_image[i].GetComponent<Image>().enabled = true;
                            }
                            else
                            {
                                stages[i].SetActive(false);
                                back_ground_button_image[i].GetComponent<Image>().enabled = false;
                            }
                        }

                        locked_images = GameObject.Find("locked_images");
                        star_images = GameObject.Find("star_images");
                        if (l_d != null && locked_images != null)
                        {




                            for (int i = 0; i < locked_images.transform.childCount; i++)
                            {
                                if (l_d.unlocked_stages[dificulty, i])
                                {
                                    locked_images.transform.GetChild(i).gameObject.SetActive(false);
                                    star_images.transform.GetChild(i).gameObject.SetActive(true);
                                    if (l_d.stars_taken[dificulty, i] == 3)
                                    {
                                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                                        {
                                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(true);
                                        }
                                    }
                                    else if (l_d.stars_taken[dificulty, i] == 2)
                                    {
                                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                    else if (l_d.stars_taken[dificulty, i] == 1)
                                    {
                                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                                        star_images.transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                    else
                                    {
                                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                                        {
                                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(false);
                                        }
                                    }
                                }
                                else
                                {
                                    locked_images.transform.GetChild(i).gameObject.SetActive(true);
                                    star_images.transform.GetChild(i).gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same flow as hard, for difficulty 0; it also logs each unlocked stage's star count.
    /// </summary>
    public void easy()//easy
    {

        if(!race_locked.activeInHierarchy)
        {
            if(!r_u_sure.activeInHierarchy)
            {
                if(!no_net.activeInHierarchy)
                {
                    if(!rate_us.activeInHierarchy)
                    {
                        dificulty = 0;

                        locked_images = null;

                        sounds[5].PlayOneShot(sounds[5].clip);

                        static_class.selected_difficulty = dificulty;
                        for (int i = 0; i < 3; i++)
                        {
                            if (i == dificulty)
                            {
                                stages[i].SetActive(true);
                                back_ground_button_image[i].GetComponent<Image>().enabled = true;
                            }
                            else
                            {
                                stages[i].SetActive(false);
                                back_ground_button_image[i].GetComponent<Image>().enabled = false;
                            }
                        }

                        locked_images = GameObject.Find("locked_images");
                        star_images = GameObject.Find("star_images");
                        if (l_d != null && locked_images != null)
                        {




                            for (int i = 0; i < locked_images.transform.childCount; i++)
                            {
                                if (l_d.unlocked_stages[dificulty, i])
                                {
                                    locked_images.transform.GetChild(i).gameObject.SetActive(false);
                                    star_images.transform.GetChild(i).gameObject.SetActive(true);
                                    Debug.Log(l_d.stars_taken[dificulty, i].ToString()+" "+i);
                                    if (l_d.stars_taken[dificulty, i] == 3)
                                    {
                                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                                        {
                                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(true);
                                        }
                                    }
                                    else if (l_d.stars_taken[dificulty, i] == 2)
                                    {
                                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                    else if (l_d.stars_taken[dificulty, i] == 1)
                                    {
                                        star_images.transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                                        star_images.transform.GetChild(i).transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
                                        star_images.transform.GetChild(i).transform.GetChild(2).transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                    else
                                    {
                                        for (int j = 0; j < star_images.transform.GetChild(i).childCount; j++)
                                        {
                                            star_images.transform.GetChild(i).transform.GetChild(j).transform.GetChild(0).gameObject.SetActive(false);
                                        }
                                    }
                                }
                                else
                                {
                                    locked_images.transform.GetChild(i).gameObject.SetActive(true);
                                    star_images.transform.GetChild(i).gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }


    }



    /// <summary>
    /// Moves to the next stage of the current difficulty and publishes it in static_class; Update
    /// then moves the camera there.
    /// </summary>
    public void next_stage()
    {
        if(!race_locked.activeInHierarchy)
        {
            if(!r_u_sure.activeInHierarchy)
            {
                if(!no_net.activeInHierarchy)
                {
                    if(!rate_us.activeInHierarchy)
                    {
                        sounds[5].PlayOneShot(sounds[5].clip);
                        // index stops at childCount - 2, so the group's last child is never
                        // reached; with 10 children, index climbs to 8 and stays there.
                        if (index < (stages[dificulty].transform.childCount - 2))
                        {
                            index++;
                        }

                        // Both statics are rewritten even when index is already at the limit and
                        // did not change.
                        static_class.selected_scene = index;
                        static_class.selected_difficulty = dificulty;

                        if (l_d != null)
                        {
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// Steps back one stage and publishes the new index; unlike the other guarded methods, it first
    /// checks that race_locked exists.
    /// </summary>
    public void prev_stage()
    {

        if(race_locked!=null)
        {
            if(!race_locked.activeInHierarchy)
            {
                if(!r_u_sure.activeInHierarchy)
                {
                    if(!no_net.activeInHierarchy)
                    {
                        if(!rate_us.activeInHierarchy)
                        {
                            sounds[5].PlayOneShot(sounds[5].clip);
                            // Stops at 0, which is the first stage.
                            if (index > 0)
                            {
                                index--;
                            }

                            static_class.selected_scene = index;
                            static_class.selected_difficulty = dificulty;

                            if (l_d != null)
                            {
                            }


                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// Confirms the shown stage. It works out which race follows it, then loads scene 1 if the
    /// stage is unlocked, or shows race_locked otherwise.
    /// </summary>
    public void car_selection_scene()
    {
        if(!race_locked.activeInHierarchy)
        {
            if(!r_u_sure.activeInHierarchy)
            {
                if(!no_net.activeInHierarchy)
                {
                    if(!rate_us.activeInHierarchy)
                    {
                        static_class.selected_difficulty = dificulty;
                        Debug.Log(static_class.selected_difficulty + "selected_dificulty");
                        if (l_d != null)
                        {

                            // The next race is the following stage. Past stage 8 it wraps to stage
                            // 0 of the next difficulty, and past hard back to easy. For example,
                            // selected_scene 8 at difficulty 1 gives next_race_index 0 and
                            // next_dificulty 2, while at difficulty 2 it gives 0 and 0.
                            static_class.next_race_index = static_class.selected_scene + 1;
                            if (static_class.next_race_index > 8)
                            {
                                static_class.next_race_index = 0;
                                static_class.next_dificulty = static_class.selected_difficulty + 1;
                                if (static_class.next_dificulty > 2)
                                {
                                    static_class.next_dificulty = 0;
                                }
                            }
                            else
                            {
                                static_class.next_dificulty = static_class.selected_difficulty;
                            }
                            // Uses this object's index and dificulty, which the arrow and
                            // difficulty buttons keep equal to the static selection.
                            if (l_d.unlocked_stages[dificulty, index])
                            {

                                // Started by name, so renaming back_to_garage breaks this call at
                                // run time without a compile error.
                                StartCoroutine("back_to_garage");
                                sounds[5].PlayOneShot(sounds[5].clip);
                            }
                            else
                            {
                                if (race_locked != null)
                                {
                                    // Once shown, race_locked blocks every guarded button until
                                    // something hides it again.
                                    race_locked.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }


    }


    public void inc_sentivity()
    {
        static_class.steering_sensetivity += 0.1f;
    }

    public void dec_sentivity()
    {
        static_class.steering_sensetivity -= 0.1f;
        // The clamp keeps the value within 0 to 10 after the step; 0.05 goes to -0.05 and then to
        // 0.
        static_class.steering_sensetivity = Mathf.Clamp(static_class.steering_sensetivity, 0, 10);
    }

    /// <summary>
    /// Loads build index 1 asynchronously and shows the loading overlay, with one random picture
    /// and a progress slider, until the load completes.
    /// </summary>
    public IEnumerator back_to_garage()
    {
        if(!race_locked.activeInHierarchy)
        {
            if(!r_u_sure.activeInHierarchy)
            {
                if(!no_net.activeInHierarchy)
                {
                    if(!rate_us.activeInHierarchy)
                    {
                        // The load starts before the overlay is set up, and the returned operation
                        // is polled in the loop below.
                        AsyncOperation operation = SceneManager.LoadSceneAsync(1);

                        if (loading_bar != null)
                        {
                            loading_bar.SetActive(true);
                            GameObject loading_images = loading_bar.transform.Find("loading_images").gameObject;

                            // With int arguments, Random.Range excludes the upper bound, so this
                            // picks one of the existing children.
                            int loading_image_index = Random.Range(0, loading_images.transform.childCount);

                            loading_images.transform.GetChild(loading_image_index).gameObject.SetActive(true);
                        }

                        while (!operation.isDone)
                        {
                            if (loading_bar != null)
                            {

                                // AsyncOperation.progress stops at 0.9 once loading is done, and
                                // the rest covers activation, so dividing by 0.9 lets the slider
                                // reach 1.
                                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
                            }

                            // Runs while this scene is still the active one, so prev_scene holds
                            // the selection scene's build index when the next scene starts.
                            static_class.prev_scene = SceneManager.GetActiveScene().buildIndex;

                            // Yields one frame between checks so the screen keeps updating during
                            // the load.
                            yield return null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Overwrites the save with the same first-run defaults Start writes when no save exists,
    /// discarding coins, cars and stage progress.
    /// </summary>
    public void load_game()
    {
        l_d = new save_game();
        l_d.unlocked_stages = new bool[3, static_class.no_of_stages_for_each_difficulty];
        l_d.stars_taken = new int[3, static_class.no_of_stages_for_each_difficulty];
        l_d.unlocked_cars = new bool[8];
        l_d.purchased_cars = new bool[8];
        for (int i = 1; i < 8; i++)
        {
            l_d.unlocked_cars[i] = false;
            l_d.purchased_cars[i] = false;
        }
        l_d.unlocked_cars[0] = true;
        l_d.purchased_cars[0] = true;
        l_d.unlocked_cars[7] = true;//special car
        l_d.car_selected = 0;
        l_d.coins = 100;
        for (int i = 0; i < static_class.no_of_stages_for_each_difficulty; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                l_d.unlocked_stages[j, i] = false;
                l_d.stars_taken[j, i] = 0;
            }
        }

        l_d.unlocked_stages[0, 0] = true;
        Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
        l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
    }

    /// <summary>
    /// First rating step: without a connection it shows no_net, otherwise it asks for confirmation
    /// through r_u_sure. In both cases the rating counter is reset and saved, so Start won't prompt
    /// again until played_with_out_rating climbs back to rate_after_n_turns.
    /// </summary>
    public void rate_five_stars_1()
    {

        if(Application.internetReachability==NetworkReachability.NotReachable)
        {
            no_net.SetActive(true);
        }
        else
        {
            r_u_sure.SetActive(true);
        }
        reset_rate_count();
    }

    /// <summary>
    /// Zeroes the count of plays since the last prompt and saves it; does nothing when no save is
    /// loaded.
    /// </summary>
    void  reset_rate_count()
    {
        if (l_d != null)
        {
            l_d.played_with_out_rating = 0;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        }
    }

    /// <summary>
    /// Confirmed rating: opens the store page, marks the save as rated so Start stops showing the
    /// prompt, and closes both rating panels.
    /// </summary>
    public void rate_five_stars_2()
    {
        if(Application.internetReachability==NetworkReachability.NotReachable)
        {
            no_net.SetActive(true);
        }
        else
        {
            open_play_store();
            l_d.rated = true;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
            r_u_sure.SetActive(false);
            rate_us.SetActive(false);
        }
    }

    public void open_play_store()
    {
        // Builds the store link from the package name, not from google_play_link.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// Declining only resets the counter; it doesn't close the rate_us or r_u_sure panels.
    /// </summary>
    public void no()
    {
        reset_rate_count();
    }
}
