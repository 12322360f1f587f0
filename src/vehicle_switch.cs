/*
 * Runs the car selection screen. It loads the save into l_d, shows one car from cars at index, and
 * lets the player cycle, buy, select and colour cars and adjust steering settings. Button handlers
 * change index or the save and then set done to false, which makes the next Update rebuild which
 * car, spec panel, price panel and buy, select or boss buttons are visible. Several handlers
 * ignore input while a popup such as car_locked, car_not_purchased, not_enough_money or the colour
 * slider is active. Every save write to car_game.gd under persistentDataPath is followed by
 * reading the file back into l_d, and scene changes run as coroutines that load asynchronously and
 * drive a loading slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class vehicle_switch : MonoBehaviour
{
    /// <summary>
    /// Indexed in step with the children of specs and prices, car_prices, car_material_colors and
    /// the save's unlocked_cars and purchased_cars arrays, so index must be valid for all of them.
    /// </summary>
    public GameObject[] cars;
    public GameObject specs, prices;
    public GameObject[] themes;
    public int[] car_prices;
    public GameObject color_line;
    public Material[] car_material_colors;
    GameObject loading_bar,car_locked,car_not_purchased;
    GameObject settings_p, buy_car,not_enough_money,boss_not_defeated,select_car,color_slider_g;
    public AudioSource[] sounds;
    save_game l_d;
    /// <summary>
    /// Car on show. It starts from the saved car_selected and wraps around in next and prev.
    /// </summary>
    int index;
    /// <summary>
    /// False means Update must redraw the screen. It starts false, so the first Update draws the
    /// initial car.
    /// </summary>
    bool done;
    float time;
    public float time_to_pause_anim = 3.1f;
    public float total_time_of_anim = 5;
    bool halted_anim,began_anim,can_change_car, played_initial_sequence;
    Text coin_t,lock_price_text;
    public Text velocity_t,turn_t;
    /// <summary>
    /// Every car is moved to this y whenever the display is rebuilt.
    /// </summary>
    public float height = 30;
    color_gradient colr;
    bool inc, dec;
    private void Start()
    {
        colr = color_line.GetComponent<color_gradient>();
        // The slider shows turning torque as a fraction of its maximum, while the text shows the
        // raw torque.
        GameObject.Find("turning_senstivity").GetComponent<Slider>().value = static_class.turning_torque/static_class.max_turning_torque ;
        GameObject.Find("velocity_effect").GetComponent<Slider>().value = static_class.velocity_effect_over_turning;
        turn_t.text = static_class.turning_torque.ToString();
        velocity_t.text = static_class.velocity_effect_over_turning.ToString();
        color_slider_g = GameObject.Find("color_slider");
        coin_t = GameObject.Find("coin_t").GetComponent<Text>();
        sounds = GameObject.Find("sound_obj").GetComponents<AudioSource>();
        loading_bar = GameObject.Find("loading_bar");
        car_locked = GameObject.Find("car_locked");
        car_not_purchased = GameObject.Find("car_not_purchased");
        buy_car = GameObject.Find("buy_car");
        not_enough_money = GameObject.Find("not_enough_money");
        settings_p = GameObject.Find("settings_p");
        boss_not_defeated = GameObject.Find("boss_not_defeated");
        // When l_d is null, the saved selection and coin text are left untouched, the ownership
        // buttons are not set, and next, prev, drive and start_race do nothing.
        l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        if(l_d!=null)
        {
            static_class.selected_car = l_d.car_selected;
        }
        select_car = GameObject.Find("select_car");
            if (l_d != null)
            {
                index = l_d.car_selected;
            }

        if (car_locked != null)
        {
            car_locked.SetActive(false);
            car_not_purchased.SetActive(false);
        }
        if(loading_bar!=null)
        {
            loading_bar.SetActive(false);
        }
        if(coin_t!=null && l_d!=null)
        {
            coin_t.text = l_d.coins.ToString();
        }
        // Hides every popup and option panel so the screen opens with only the car view. The
        // car_locked check guards the whole group.
        if (car_locked != null)
        {
            car_locked.SetActive(false);
            car_not_purchased.SetActive(false);
            settings_p.SetActive(false);
            buy_car.SetActive(false);
            not_enough_money.SetActive(false);
            boss_not_defeated.SetActive(false);
            select_car.SetActive(false);
            color_slider_g.SetActive(false);
        }
    }
    private void Update()
    {
        // The display is rebuilt once, then held until a handler clears done again.
        if (done == false)
        {
            done = true;
            for (int i = 0; i < cars.Length; i++)
            {
                // Only the car at index is shown along with its spec panel. Every other car, spec
                // and price child is hidden.
                if (i == index)
                {
                    cars[i].transform.position = new Vector3(cars[i].transform.position.x, height, cars[i].transform.position.z);
                    cars[i].SetActive(true);
                    specs.transform.GetChild(i).gameObject.SetActive(true);
                    if(l_d!=null)
                    {

                        // A locked car shows the boss popup, and neither buy nor select is
                        // offered.
                        if (l_d.unlocked_cars[index] == false)
                        {
                            boss_not_defeated.SetActive(true);
                            buy_car.SetActive(false);
                            select_car.SetActive(false);
                        }

                        else
                        {
                            boss_not_defeated.SetActive(false);
                            // An owned car hides its price and offers select only if it is not
                            // already the saved choice.
                            if (l_d.purchased_cars[index])
                            {
                            Debug.Log("purchased_car");
                                prices.transform.GetChild(i).gameObject.SetActive(false);
                                buy_car.SetActive(false);

                                if (l_d.car_selected != index)
                                {
                                    select_car.SetActive(true);
                                }
                                else
                                {
                                    select_car.SetActive(false);
                                Debug.Log("selected_car");
                                }
                              

                            }
                            else
                            {
                            // Price text comes from car_prices and is written into the child named
                            // locked_price_text.
                            prices.transform.GetChild(i).gameObject.SetActive(true);
                            lock_price_text = prices.transform.GetChild(i).gameObject.transform.Find("locked_price_text").GetComponent<Text>();
                            lock_price_text.text = car_prices[i].ToString();
                                buy_car.SetActive(true);
                                select_car.SetActive(false);
                        }
                        }
                    }
                }
                else
                {
                    cars[i].transform.position = new Vector3(cars[i].transform.position.x, height, cars[i].transform.position.z);
                    cars[i].SetActive(false);
                    specs.transform.GetChild(i).gameObject.SetActive(false);
                    prices.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }


    }
    public void start_race()
    {
        // The empty branch means the button does nothing while any of these popups is open.
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy || color_slider_g.activeInHierarchy)
        {

        }

        else
        {
            if (l_d != null)
            {
                // Only an unlocked and purchased car starts the race. Otherwise the locked popup
                // takes precedence over the not-purchased one.
                if (l_d.unlocked_cars[index] == true && l_d.purchased_cars[index] == true)
                {
                    static_class.selected_car = index;
                    StartCoroutine("race");
                }
                else
                {
                    if (l_d.unlocked_cars[index] == false)
                    {
                        if (car_locked != null)
                        {
                            car_locked.SetActive(true);
                        }
                    }

                    else
                    {
                        if (l_d.purchased_cars[index] == false && car_not_purchased!=null)
                        {
                            car_not_purchased.SetActive(true);
                        }
                        
                    }
                }
            }


        }
    }
    IEnumerator race()
    {
        // Returns to the scene whose build index was stored in static_class.prev_scene.
        AsyncOperation operation = SceneManager.LoadSceneAsync(static_class.prev_scene);
        if(loading_bar!=null)
        loading_bar.SetActive(true);
        while (!operation.isDone)
        {
            if (loading_bar != null)
            {
                // Unity's AsyncOperation.progress stops at 0.9 until activation, so dividing maps
                // loading onto 0..1. For example, 0.45 becomes 0.5.
                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
            }
            yield return null;
        }
    }
    public void next()
    {
        // Element 5 of the sound_obj AudioSources is the button click, so that object needs at
        // least six sources.
        sounds[5].PlayOneShot(sounds[5].clip);
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy || color_slider_g.activeInHierarchy)
        {

        }

        else
        {
            if (l_d != null)
            {
                index++;
                // Wraps forward. With 8 cars, index 7 steps to 8 and becomes 0.
                if (index > (cars.Length - 1))
                {
                    index = 0;
                }
                done = false;
            }

        }
    }
    public void prev()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy || color_slider_g.activeInHierarchy)
        {

        }
        else
        {
            if (l_d != null)
            {
                // Wraps backward. Index 0 steps to -1 and becomes the last car.
                index--;
                if (index < 0)
                {
                    index = cars.Length - 1;
                }
                done = false;
            }

        }
    }
    public void drive()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy || color_slider_g.activeInHierarchy)
        {

        }

        else
        {
            if (l_d != null)
            {
                if (l_d.unlocked_cars[index] == true && l_d.purchased_cars[index] == true)
                {
                    // The car on show is the one driven. Each save is followed by loading the same
                    // file, and l_d is replaced by the loaded object.
                    l_d.car_selected = index;
                    Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
                    l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
                    // Makes the in-memory selection match what was just written, for the next
                    // scene.
                    static_class.selected_car = l_d.car_selected;
                    StartCoroutine("back_to_garage");

                }
                else
                {
                    if (l_d.unlocked_cars[index] == false)
                    {
                        if (car_locked != null)
                        {
                            car_locked.SetActive(true);
                        }
                    }

                    else
                    {
                        if (l_d.purchased_cars[index] == false && car_not_purchased != null)
                        {
                            car_not_purchased.SetActive(true);
                        }

                    }
                }
            }


        }
    }
    public IEnumerator back_to_garage()
    {
        Debug.Log(1 + (static_class.selected_difficulty + 1) * static_class.no_of_stages_for_each_difficulty + static_class.selected_scene + 1);
        // Build index is 1 + difficulty × stages per difficulty + scene + 1. Example: difficulty
        // 1, 5 stages, scene 2 gives 1 + 5 + 2 + 1 = 9.
        AsyncOperation operation = SceneManager.LoadSceneAsync(1 + static_class.selected_difficulty * static_class.no_of_stages_for_each_difficulty + static_class.selected_scene + 1);
        if (loading_bar != null)
        {
            Debug.Log("loading_bar_active");
            loading_bar.SetActive(true);
            GameObject loading_images = loading_bar.transform.Find("loading_images").gameObject;
            // The integer Range excludes its maximum, so one of the loading_images children, 0
            // through childCount−1, is picked and shown.
            int loading_image_index = Random.Range(0, loading_images.transform.childCount);
            loading_images.transform.GetChild(loading_image_index).gameObject.SetActive(true);
            
        }
        while (!operation.isDone)
        {
            if (loading_bar != null)
            {
                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
            }
            // Holds the build index of the scene that is active while loading runs.
            static_class.prev_scene = SceneManager.GetActiveScene().buildIndex;
            yield return null;
        }
    }

    public void back_to_stage_selection()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        // Unlike the other handlers, this check does not include the colour slider.
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy)
        {

        }
        else
        {
            // StartCoroutine runs up to the first yield at once, so the scene load is requested
            // before the save is written in the same call.
            StartCoroutine("back_to_stage_selection_scene");
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
            sounds[5].PlayOneShot(sounds[5].clip);
        }
    }
    public IEnumerator back_to_stage_selection_scene()
    {
        
        // Build index 0 is the stage selection scene.
        AsyncOperation operation = SceneManager.LoadSceneAsync(0);
        if (loading_bar != null)
        {
            Debug.Log("loading_bar_active");
            loading_bar.SetActive(true);
            GameObject loading_images = loading_bar.transform.Find("loading_images").gameObject;
            int loading_image_index = Random.Range(0, loading_images.transform.childCount);
            loading_images.transform.GetChild(loading_image_index).gameObject.SetActive(true);
        }
        while (!operation.isDone)
        {
            if (loading_bar != null)
            {
                loading_bar.transform.Find("slider").gameObject.GetComponent<Slider>().value = operation.progress / 0.9f;
            }
            static_class.prev_scene = SceneManager.GetActiveScene().buildIndex;
            yield return null;
        }
    }
    public void load_game()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
        // Builds a fresh save: stage and star grids of 3 difficulties by stages per difficulty,
        // and 8 car slots. Car 0 is owned, cars 1 to 7 are unlocked but not bought, there are
        // 100000 coins, and only stage [0,0] is open. The save is then written, read back, and the
        // screen redrawn.
        l_d = new save_game();
        l_d.unlocked_stages = new bool[3,static_class.no_of_stages_for_each_difficulty];
        l_d.stars_taken = new int[3, static_class.no_of_stages_for_each_difficulty];
        // The save holds exactly 8 car slots, and index must stay inside them.
        l_d.unlocked_cars = new bool[8];
        l_d.purchased_cars = new bool[8];
        for(int i=1;i<8;i++)
        {
            l_d.unlocked_cars[i] = true;
            l_d.purchased_cars[i] = false;
        }
        l_d.unlocked_cars[0] = true;
        l_d.purchased_cars[0] = true;
        l_d.unlocked_cars[1] = true;
        l_d.car_selected = 0;
        l_d.coins = 100000;
        for (int i=0;i< static_class.no_of_stages_for_each_difficulty;i++)
        {
            for(int j = 0; j < 3;j++)
            {
                l_d.unlocked_stages[j, i] = false;
                l_d.stars_taken[j, i] = 0;
            }
            
        }

        l_d.unlocked_stages[0, 0] = true;
        Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
        l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        coin_t.text = l_d.coins.ToString();
        done = false;
    }

    public void play_button_sound()
    {
        sounds[5].PlayOneShot(sounds[5].clip);
    }

    public void select_car_()
    {
        play_button_sound();
        if (l_d != null)
        {
        // Only an owned, unlocked car can become the saved choice. The redraw then hides its
        // select button.
        if (l_d.purchased_cars[index] == true && l_d.unlocked_cars[index] == true)
        {
            l_d.car_selected = index;
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
            done = false;
        }
        }
    }

    public void buy_car_()
    {
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy)
        {

        }

        else
        {
            // Example: 500 coins and a price of 300 leave 200, and the car is marked purchased and
            // saved. With too few coins, only the popup appears.
            if (l_d.coins >= car_prices[index])
            {
                l_d.coins-= car_prices[index];
                coin_t.text = l_d.coins.ToString();
                l_d.purchased_cars[index] = true;
                done = false;
                Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
                l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
            }

            else
            {
                not_enough_money.SetActive(true);
            }
        }

    }

    public void settings()
    {
        play_button_sound();
        if (car_locked.activeInHierarchy || car_not_purchased.activeInHierarchy || not_enough_money.activeInHierarchy || color_slider_g.activeInHierarchy)
        {

        }

        else
        {
            // Toggles the settings panel open or closed.
            if (settings_p.activeInHierarchy)
            {
                settings_p.SetActive(false);
            }
            else
            {
                settings_p.SetActive(true);
            }
        }
    }
    public void steering_change()
    {
        // Converts the slider fraction back to torque. Example: 0.5 with a maximum of 40 gives 20.
        static_class.turning_torque =(GameObject.Find("turning_senstivity").GetComponent<Slider>().value * static_class.max_turning_torque); 
        turn_t.text = static_class.turning_torque.ToString();
    }

    public void velocity_effect_change()
    {
        static_class.velocity_effect_over_turning = GameObject.Find("velocity_effect").GetComponent<Slider>().value;
        velocity_t.text = static_class.velocity_effect_over_turning.ToString();
    }

    public void mobile()
    {
        // Toggles the mobile flag each time the control is used.
        static_class.mobile =! static_class.mobile;
    }
    public void save_game()
    {
        if (l_d != null)
        {
            Serializer.Save<save_game>(Application.persistentDataPath + "/car_game.gd", l_d);
            l_d = Serializer.Load<save_game>(Application.persistentDataPath + "/car_game.gd");
        }
        else
        {

        }
    }

    public void color_car()
    {
        // Writes the picker's colour into the material for the car on show. Every renderer sharing
        // that material changes with it.
        car_material_colors[index].color = colr.img.color; 
    }

    public void color_slider()
    {
        // While the slider is open, next, prev, drive, start_race and settings ignore input.
        if(color_slider_g.activeInHierarchy==false)
        {
            color_slider_g.SetActive(true);
        }
        else
        {
            color_slider_g.SetActive(false);
        }
    }
}
