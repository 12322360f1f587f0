/*
 * Plays the race scenes and checks the race manager's rules through its public fields and methods,
 * the HUD labels and the player's body. Most tests start from started_race, optionally with a
 * scene index, then move traffic or runners by hand. parked takes a traffic car out of its own
 * control, and hit lays it on the player for one frame. Timers are checked by running set numbers
 * of frames and then reading the clock, life icons, coins, nitro bar, win and time-out flags, and
 * the revive and final screens. Ad tests set the ad networks' fill and result fields and read
 * their log lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class RaceTests : GameTest
{
    static GameObject player => GameObject.Find("player");
    /// <summary>
    /// Shown means active and findable by name, so an inactive object reads as not shown.
    /// </summary>
    static bool shown(string name) => GameObject.Find(name) != null;
    static string clock => text("minutes") + ":" + text("seconds");

    /// <summary>A traffic car held still in a lane, so that a test can place it.</summary>
    static traffic_straight_ai parked(float lane_x)
    {
        // Lanes sit at exact x values, so the float comparison matches. Disabling the script and
        // zeroing speed keep the car where a test puts it.
        traffic_straight_ai car = Object.FindObjectsOfType<traffic_straight_ai>().First(c => c.transform.position.x == lane_x);
        car.enabled = false;
        car.speed = 0;
        return car;
    }

    /// <summary>Puts the car on the player for one physics step, then clears it away.</summary>
    static void hit(traffic_straight_ai car)
    {
        // One frame overlapping the player makes the contact. The car is then moved 500 ahead and
        // another frame passes, so it does not touch again.
        car.transform.position = player.transform.position;
        Engine.Frame();
        car.transform.position = player.transform.position + Vector3.forward * 500;
        Engine.Frame();
    }

    [Fact]
    public void J13_the_selected_car_is_spawned_and_released_after_the_countdown()
    {
        // Car 3 is chosen before the scene loads, and its model is then found under the player.
        static_class.selected_car = 3;
        default_save();
        load(2);
        Assert.NotNull(player.transform.Find("model_3"));
        Assert.Null(player.transform.parent);

        var race = find<destruction_race_ui_manager>("level_manager");
        Text number = find<Text>("initial_number");
        race.start_race();
        // A touch is held through the countdown. The body must stay kinematic on every frame while
        // paused, and the car must still be nearly still at release.
        Input.SetTouches(new Vector2(1250, 100));
        var numbers = new List<string>();
        for (int i = 0; i < 300 && race.paused; i++)
        {
            Engine.Frame();
            Assert.True(player.GetComponent<Rigidbody>().isKinematic || !race.paused);
            // Records each new countdown text, which must begin 3, 2, 1, 0.
            if (numbers.LastOrDefault() != number.text) numbers.Add(number.text);
        }
        Assert.Equal(new[] { "3", "2", "1", "0" }, numbers.Take(4));
        Assert.False(race.paused || player.GetComponent<Rigidbody>().isKinematic);
        Assert.True(player.GetComponent<Rigidbody>().velocity.magnitude < 1);
        // The back tyre is upright at release and has turned within 5 frames.
        Transform tyre = player.transform.Find("back_tyre");
        Assert.Equal(1, tyre.up.y, 4);
        Engine.RunFrames(5);
        Assert.True(tyre.up.y < 0.99f);
        Assert.False(shown("countdown") || shown("initial_ui"));
    }

    [Fact]
    public void J14_the_timer_counts_down_to_a_time_out_then_the_revive_offer_then_the_final_screen()
    {
        var race = started_race();
        GameObject car = player;
        // A 2 second limit counts down from 00:02 to 00:00; the loop stops on the time-out flag.
        race.minutes_m = 0;
        race.seconds_s = 2;
        var seen = new List<string>();
        for (int i = 0; i < 200 && !race.time_passed; i++)
        {
            Engine.Frame();
            if (seen.LastOrDefault() != clock) seen.Add(clock);
        }
        Assert.Equal(new[] { "00:02", "00:01", "00:00" }, seen.Skip(seen.Count - 3));
        // Forty frames later the player is hidden and the revive offer counts from 10. After 100
        // more frames it shows 8, and 410 more close it for the final time-out screen.
        Engine.RunFrames(40);
        Assert.Equal("10", text("revive_ui_count_down"));
        Assert.False(car.activeSelf);
        Engine.RunFrames(100);
        Assert.Equal("8", text("revive_ui_count_down"));
        Engine.RunFrames(410);
        Assert.False(shown("revive_ui"));
        Assert.True(shown("time_passed") && find<initial_ui_movements>("final_ui").enabled);
    }

    [Fact]
    public void J14_a_minute_rolls_over_to_59_seconds_and_the_clock_stops_while_paused()
    {
        var race = started_race();
        // From 01:01 the clock reads 01:00 after 52 frames and 00:59 after 104, borrowing a
        // minute. While paused, 150 frames leave it unchanged.
        race.minutes_m = 1;
        race.seconds_s = 1;
        Engine.RunFrames(52);
        Assert.Equal("01:00", clock);
        Engine.RunFrames(52);
        Assert.Equal("00:59", clock);
        race.pause_gameplay();
        Engine.RunFrames(150);
        Assert.Equal("00:59", clock);
    }

    [Fact]
    public void J15_traffic_fills_three_lanes_for_the_scene_difficulty_drives_on_and_the_road_moves_ahead()
    {
        started_race();
        traffic_straight_ai[] cars = Object.FindObjectsOfType<traffic_straight_ai>();
        // The default scene gives 30 cars in lanes -4.5, 0 and 4.5, with speeds between 5 and 20,
        // spaced 100 apart.
        Assert.Equal(30, cars.Length);
        Assert.Equal(new[] { -4.5f, 0, 4.5f }, cars.Select(c => c.transform.position.x).Distinct().OrderBy(x => x));
        Assert.All(cars, c => Assert.InRange(c.m_speed, 5, 20));
        Assert.All(cars, c => Assert.Equal(100, c.dis_between_cars));
        float z = cars[0].transform.position.z;
        Engine.RunFrames(50);
        Assert.True(cars[0].transform.position.z > z);

        // Each pass takes the rearmost road patch and sets the player on its trigger. The patch
        // then moves ahead to 5 × 67.5 = 337.5, and on the next pass to 6 × 67.5 = 405.
        foreach (int end in new[] { 5, 6 })
        {
            GameObject patch = Object.FindObjectsOfType<road_patch_movement>().OrderBy(r => r.transform.position.z).First().transform.parent.gameObject;
            player.transform.position = patch.transform.Find("road_trigger").position;
            Engine.Frame();
            Assert.Equal(end * 67.5f, patch.transform.position.z, 2);
        }
        var creater = find<traffic_creater_straight_Ai_script>("level_manager");
        // change_car flips which of the two cars is active, starting with the second.
        creater.cars = new[] { Make("car_a"), Make("car_b") };
        creater.change_car();
        Assert.Equal(new[] { false, true }, creater.cars.Select(c => c.activeSelf));
        creater.change_car();
        Assert.Equal(new[] { true, false }, creater.cars.Select(c => c.activeSelf));

        // Scene 20 spaces cars 120 apart at speeds from 10 to 40; scene 10 keeps the 5 to 20
        // range.
        Engine.Reset();
        load(20);
        Assert.All(Object.FindObjectsOfType<traffic_straight_ai>(), c => Assert.Equal(120, c.dis_between_cars));
        Assert.All(Object.FindObjectsOfType<traffic_straight_ai>(), c => Assert.InRange(c.m_speed, 10, 40));
        Engine.Reset();
        load(10);
        Assert.All(Object.FindObjectsOfType<traffic_straight_ai>(), c => Assert.InRange(c.m_speed, 5, 20));
    }

    [Fact]
    public void J15_a_car_brakes_behind_a_slower_one_and_one_30_behind_the_player_goes_to_the_front_of_its_lane()
    {
        started_race();
        // The car ahead is parked 10 in front in the same lane. With a look range of 30, the
        // follower drops below its top speed within 10 frames and stays short of 5006.
        traffic_straight_ai ahead = parked(4.5f);
        traffic_straight_ai car = Object.FindObjectsOfType<traffic_straight_ai>().First(c => c.transform.position.x == 4.5f && c != ahead);
        ahead.transform.position = new Vector3(4.5f, 0.5f, 5010);
        car.transform.position = new Vector3(4.5f, 0.5f, 5000);
        car.range_to_look = 30;
        car.speed = car.m_speed;
        Engine.RunFrames(10);
        Assert.True(car.speed < car.m_speed - 1);
        Engine.RunFrames(30);
        Assert.True(car.transform.position.z < 5006, "it keeps behind the car ahead");

        traffic_straight_ai left = Object.FindObjectsOfType<traffic_straight_ai>().First(c => c.transform.position.x == 0 && c.enabled);
        // A lane-0 car set 31 behind the player becomes last_of_row, and every other car in that
        // lane ends up behind it.
        left.transform.position = new Vector3(0, 0.5f, player.transform.position.z - 31);
        Engine.Frame();
        Assert.True(left.last_of_row);
        Assert.All(Object.FindObjectsOfType<traffic_straight_ai>().Where(c => c.transform.position.x == 0 && c != left),
            c => Assert.True(c.transform.position.z < left.transform.position.z));
    }

    [Fact]
    public void J16_passing_close_to_a_car_counts_a_near_miss_and_pays_a_coin_that_flies_to_the_counter()
    {
        started_race(5);
        traffic_straight_ai car = parked(4.5f);
        // The parked car is one lane over and 3 ahead of a player moving at 20, and one near miss
        // counts at once. Its coin reaches the counter only after the flying coin is gone, about
        // 80 frames later, and adds 0.02 to the nitro bar.
        car.transform.position = player.transform.position + new Vector3(4.5f, 0, 3);
        player.GetComponent<Rigidbody>().velocity = Vector3.forward * 20;
        Engine.Frame();
        Assert.Equal("1", text("cars_near_missed"));
        Assert.Equal("0", text("coins"));
        Engine.RunFrames(20);
        Assert.NotNull(GameObject.Find("going_coin(Clone)"));
        Engine.RunFrames(60);
        Assert.Null(GameObject.Find("going_coin(Clone)"));
        Assert.Equal("1", text("coins"));
        Assert.Equal(0.02f, find<Slider>("nitro_bar").value, 4);
    }

    [Fact]
    public void J16_no_coin_after_a_hit_or_without_3_more_speed_and_the_target_count_wins()
    {
        var race = started_race(5);
        race.cars_to_near_miss = 3;
        traffic_straight_ai hit_car = parked(0), slow_car = parked(4.5f), last_car = parked(-4.5f);
        player.GetComponent<Rigidbody>().velocity = Vector3.forward * 20;
        // Both the hit car and the slow car end up counted, making 2, yet neither pays a coin. One
        // hit the player, and the other was passed by only 2 against the 3 needed.
        hit_car.transform.position = player.transform.position;
        Engine.RunFrames(30);
        slow_car.speed = 18;
        slow_car.transform.position = player.transform.position + new Vector3(4.5f, 0, 3);
        Engine.RunFrames(80);
        Assert.Equal("2", text("cars_near_missed"));
        Assert.Equal("0", text("coins"));
        Assert.False(race.won);

        // The third near miss meets the target, so the race is won and paused on that frame.
        last_car.transform.position = player.transform.position + new Vector3(-4.5f, 0, 3);
        Engine.Frame();
        Assert.True(race.won && race.paused);
    }

    [Fact]
    public void J17_each_hit_hides_a_life_icon_once_a_second_and_the_last_crashes_into_the_revive_offer()
    {
        var race = started_race();
        GameObject own = player;
        traffic_straight_ai car = parked(0);
        // The first hit hides life_2. A hit 25 frames later is ignored, and one 50 frames later
        // hides life_1. The next hides life_0 and pauses the race, and 40 frames later the car is
        // replaced by the revive offer.
        hit(car);
        Assert.False(shown("life_2"));
        Engine.RunFrames(25);
        hit(car);
        Assert.True(shown("life_1"));
        Engine.RunFrames(50);
        hit(car);
        Assert.False(shown("life_1"));
        Engine.RunFrames(50);
        hit(car);
        Assert.False(shown("life_0"));
        Assert.True(race.paused);
        Engine.RunFrames(40);
        Assert.False(own.activeSelf);
        Assert.True(shown("revive_ui"));
    }

    [Fact]
    public void J17_a_life_costs_10_of_the_race_coins_and_with_fewer_coin_less_shows_for_a_second()
    {
        var race = started_race();
        hit(parked(0));
        // With no race coins, the extra life is refused and coin_less shows, gone again after 51
        // frames.
        race.inc_life();
        Assert.True(shown("coin_less"));
        Assert.False(shown("life_2"));
        Engine.RunFrames(51);
        Assert.False(shown("coin_less"));

        var coins = find<inc_coins>("level_manager");
        // With 12 coins the life costs 10, leaving 2, and life_2 returns.
        coins.add_coins(12);
        race.inc_life();
        Assert.Equal(2, coins.present_coins);
        Assert.True(shown("life_2"));
    }

    [Fact]
    public void J22_a_collected_pickup_fills_the_bar_and_a_new_one_appears_100_ahead()
    {
        started_race();
        Transform player = GameObject.Find("player").transform;
        GameObject pickup = GameObject.Find("nitro_pickup(Clone)");
        // Putting the pickup on the player collects it within 2 frames. The bar fills to 1 and the
        // next pickup spawns 100 further along z.
        pickup.transform.position = player.position;
        Engine.RunFrames(2);

        Assert.True(pickup == null);
        Assert.Equal(1, find<Slider>("nitro_bar").value);
        Assert.Equal(player.position.z + 100, GameObject.Find("nitro_pickup(Clone)").transform.position.z, 2);
    }

    [Fact]
    public void J25_offline_the_ad_button_shows_the_no_net_notice()
    {
        load(2);
        // Offline, the ad button opens the net notice instead of an ad.
        Application.internetReachability = NetworkReachability.NotReachable;
        find<destruction_race_ui_manager>("level_manager").watch_video_ad();
        Assert.NotNull(GameObject.Find("net"));
    }

    [Fact]
    public void J18_each_ram_hides_a_bar_of_the_runner_the_last_wrecks_it_and_wrecking_cars_to_destroy_runners_in_turn_wins()
    {
        var race = started_race();
        // Two wrecks win. Each wreck takes three rams spaced 110 frames apart, with only 1 frame
        // after the last, and the player is moved 20 behind before each next frame.
        race.cars_to_destroy = 2;
        GameObject cam = GameObject.Find("Main Camera");
        for (int wreck = 1; wreck <= 2; wreck++)
        {
            GameObject chaser = GameObject.FindGameObjectWithTag("chaser");
            for (int ram = 0; ram < 3; ram++)
            {
                player.transform.position = chaser.transform.position;
                Engine.Frame();
                player.transform.position = chaser.transform.position - Vector3.forward * 20;
                Assert.False(shown("chaser_life_" + ram));
                Engine.RunFrames(ram < 2 ? 110 : 1);
            }
            // The third ram wrecks the runner: the count rises, the main camera gives way to
            // another camera and evora_box is detached, but the race is not won yet. After 160
            // frames the first wrecked runner has been destroyed, while the second still exists
            // once the race is won.
            Assert.Equal(wreck.ToString(), text("cars_destroyed"));
            Assert.False(cam.activeSelf);
            Assert.True(shown("camera"));
            Assert.Null(GameObject.Find("evora_box").transform.parent);
            Assert.False(race.won);
            Engine.RunFrames(160);
            Assert.Equal(wreck == 1, chaser == null);
        }
        Assert.True(race.won);
        Assert.Null(GameObject.Find("chaser(Clone)(Clone)"));
    }

    [Theory]
    [InlineData(150, false)]
    [InlineData(-150, true)]
    public void J18_a_gap_past_dis_after_countdown_start_counts_down_to_a_loss_behind_or_a_win_ahead(float gap, bool win)
    {
        var race = started_race();
        GameObject chaser = GameObject.FindGameObjectWithTag("chaser");
        // The runner is stopped and placed 150 ahead or behind, so the gap stays fixed.
        chaser.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
        chaser.transform.position = new Vector3(0, 0.5f, player.transform.position.z + gap);
        Engine.RunFrames(2);
        // The gap label shows the signed whole gap, and a count starts at 10. After 300 frames it
        // reads 4, and 210 more end the race: a runner 150 ahead means a loss on time, one 150
        // behind a win.
        Assert.Equal(((int)gap).ToString(), text("distance_t"));
        Assert.Equal("10", text("time_dis_count"));
        Engine.RunFrames(300);
        Assert.Equal("4", text("time_dis_count"));
        Engine.RunFrames(210);
        Assert.Equal(win, race.won);
        Assert.Equal(!win, race.time_passed);
    }


    [Fact]
    public void J19_touching_a_destroyable_car_swaps_in_a_wreck_counts_it_and_the_target_wins()
    {
        var race = started_race(3);
        race.traffic_to_destroy = 2;
        // Some but not all of the 30 cars are marked destroyable, and each marked car shows its
        // marker.
        traffic_straight_ai[] marked = Object.FindObjectsOfType<traffic_straight_ai>().Where(c => c.destroyable).ToArray();
        Assert.InRange(marked.Length, 1, 29);
        Assert.All(marked, c => Assert.True(c.transform.Find("destroyable_marker").gameObject.activeSelf));
        // Two marked cars are touched one after the other. Each is disabled first so it stays put,
        // and moved away after the contact frame.
        foreach (traffic_straight_ai car in marked.Take(2))
        {
            car.enabled = false;
            car.transform.position = player.transform.position + new Vector3(4.5f, 0, 3);
            Engine.Frame();
            car.transform.position += Vector3.forward * 500;
        }
        Assert.Equal("2", text("traffic_destroyed"));
        // The wreck has two children, one of which is shown; it is gone after 150 frames.
        GameObject wreck = GameObject.Find("destroyed_traffic(Clone)");
        Assert.Equal(1, Enumerable.Range(0, 2).Count(i => wreck.transform.GetChild(i).gameObject.activeSelf));
        Assert.True(race.won);
        Engine.RunFrames(150);
        Assert.Null(GameObject.Find("destroyed_traffic(Clone)"));
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(1, false)]
    public void J19_at_time_out_enough_destroyed_wins_and_too_few_ends_on_time(int destroyed, bool win)
    {
        var race = started_race(3);
        race.traffic_to_destroy = 2;
        // With a 1 second clock, having 2 of 2 destroyed at time-out wins, while 1 of 2 ends the
        // race on time.
        race.traffic_destroyed_t = destroyed;
        race.minutes_m = 0;
        race.seconds_s = 1;
        Engine.RunFrames(52);
        Assert.Equal(win, race.won);
        Assert.Equal(!win, race.time_passed);
    }

    [Fact]
    public void J20_the_indicators_show_the_runners_progress_and_place_and_the_finish_line_wins()
    {
        var race = started_race(4);
        GameObject[] runners = GameObject.FindGameObjectsWithTag("chaser");
        Slider[] indicators = GameObject.FindGameObjectsWithTag("runner_indicator").Select(i => i.GetComponent<Slider>()).ToArray();
        // There are three positions with the player last, and each indicator's value is its
        // runner's z over the 2000 finish distance.
        Assert.Equal("3", text("total_positions"));
        Assert.Equal("3", text("position_number"));
        Assert.Equal(runners.Select(r => r.transform.position.z / 2000), indicators.Select(i => i.value));
        Assert.False(shown("chaser_life_panel"));

        // Passing one runner lifts the player to second; reaching z 2000 wins.
        player.transform.position = runners[0].transform.position + new Vector3(-5, 0, 10);
        Engine.Frame();
        Assert.Equal("2", text("position_number"));
        player.transform.position = new Vector3(0, 0.5f, 2000);
        Engine.Frame();
        Assert.True(race.won);
    }

    [Fact]
    public void J20_a_runner_over_the_finish_line_ends_the_race_on_time()
    {
        var race = started_race(4);
        // A runner at the finish ends the race on time and pauses it without a win.
        GameObject.FindGameObjectWithTag("chaser").transform.position = new Vector3(0, 0.5f, 2000);
        Engine.Frame();
        Assert.True(race.time_passed && race.paused);
        Assert.False(race.won);
    }

    [Fact]
    public void J21_outside_the_speed_band_after_the_grace_period_the_hint_shows_and_then_the_car_is_destroyed()
    {
        var race = started_race(5);
        GameObject car = player;
        // Keyboard input replaces touch so that W and S drive the car; x 30 lies well outside the
        // lanes at -4.5 to 4.5.
        car.GetComponent<car_controller_2>().moblie = false;
        car.transform.position = new Vector3(30, 0.5f, 0);
        Slider knob = find<Slider>("speed_knob");
        // Too slow after 200 frames shows SPEED UP. After 170 frames of W, the knob (speed divided
        // by 89.62) is above the maximum and the hint reads BRAKE.
        Engine.RunFrames(200);
        Assert.Equal("SPEED UP", text("maintain_speed"));
        Input.SetKey(KeyCode.W, true);
        Engine.RunFrames(170);
        Assert.Equal(car.GetComponent<Rigidbody>().velocity.magnitude / 89.62f, knob.value, 3);
        Assert.True(knob.value > race.maximum_speed);
        Assert.Equal("BRAKE", text("maintain_speed"));
        Input.SetKey(KeyCode.W, false);
        // Twenty-five frames of S bring the knob back into the band and hide the hint.
        Input.SetKey(KeyCode.S, true);
        Engine.RunFrames(25);
        Input.SetKey(KeyCode.S, false);
        Engine.Frame();
        Assert.InRange(knob.value, race.minimum_speed, race.maximum_speed);
        Assert.False(shown("speed_hint"));
        // Staying too fast under W does not end the race within 200 frames, but does within the
        // next 50. Forty frames after that, the car is replaced by the revive offer.
        Input.SetKey(KeyCode.W, true);
        Engine.RunFrames(200);
        Assert.False(race.paused);
        Engine.RunFrames(50);
        Assert.True(race.paused);
        Engine.RunFrames(40);
        Assert.False(car.activeSelf);
        Assert.True(shown("revive_ui"));
    }

    [Fact]
    public void J22_the_boost_spends_the_bar_pushes_the_car_and_moves_the_camera_until_the_bar_is_empty()
    {
        var race = started_race();
        GameObject car = player;
        Slider bar = find<Slider>("nitro_bar");
        var cam = find<movie_chaser_cam>("Main Camera");
        // One coin adds 0.02 to the bar.
        race.add_coins();
        Assert.Equal(0.02f, bar.value, 4);
        // From 0.1, the boost spends half of the bar in 25 frames while it pushes the car past 9
        // along z, shows the particles and sets the camera's x offset to -10. Thirty frames later
        // the bar is empty and the boost is off.
        bar.value = 0.1f;
        race.press_nitro();
        Engine.RunFrames(25);
        Assert.Equal(0.05f, bar.value, 2);
        Assert.True(car.GetComponent<Rigidbody>().velocity.z > 9);
        Assert.True(car.transform.Find("boost_particles").gameObject.activeSelf);
        Assert.Equal(-10, cam.cam_x, 1);
        Engine.RunFrames(30);
        Assert.Equal(0, bar.value);
        Assert.False(car.GetComponent<player_nitor_and_speed_limit>().pressed_nitro_button);
        Assert.False(car.transform.Find("boost_particles").gameObject.activeSelf);
        // A speed of 90 is cut to 40 within one frame.
        car.GetComponent<Rigidbody>().velocity = Vector3.forward * 90;
        Engine.Frame();
        Assert.Equal(40, car.GetComponent<Rigidbody>().velocity.magnitude, 1);
    }

    [Fact]
    public void J23_pause_toggles_only_after_the_countdown_and_outside_ads_and_sound_toggles_the_listener()
    {
        default_save();
        load(2);
        var race = find<destruction_race_ui_manager>("level_manager");
        // Pause does nothing before the race starts. After the countdown it toggles the menu, the
        // paused flag and the kinematic body together, and while an ad runs it does nothing.
        race.pause_gameplay();
        Assert.False(shown("pause_ui"));
        race.start_race();
        Engine.RunFrames(220);
        race.pause_gameplay();
        Assert.True(shown("pause_ui") && race.paused && player.GetComponent<Rigidbody>().isKinematic);
        race.pause_gameplay();
        Assert.False(shown("pause_ui") || race.paused || player.GetComponent<Rigidbody>().isKinematic);
        race.ad_running = true;
        race.pause_gameplay();
        Assert.False(shown("pause_ui"));

        // Sound off disables the camera's listener and swaps the sound icons.
        race.sound_on_off();
        Assert.False(find<AudioListener>("Main Camera").enabled);
        Assert.True(shown("sound_off") && !shown("sound_on"));
    }

    [Fact]
    public void J24_a_win_shows_stars_and_counts_the_coins_and_next_race_saves_them_and_opens_the_next_stage()
    {
        // Difficulty 0, so the win unlocks easy stage 1.
        static_class.next_dificulty = 0;
        var race = started_race(6);
        // Worked total: 3 stars give 3x on a 300 bonus plus 10 near-miss coins, so (300 + 10) × 3
        // = 930. next_race adds this to the 100 saved, for 1030.
        find<inc_coins>("level_manager").add_coins(10);
        race.race_won();
        Engine.RunFrames(40);
        Assert.True(shown("wining_image"));
        Assert.Equal(3, Object.FindObjectsOfType<Image>().Count(i => i.name == "filled_star"));
        Assert.Equal("3x", text("multiplier"));
        Engine.RunFrames(250);
        Assert.Equal("300", text("bonus_coins"));
        Assert.Equal("10", text("near_miss_coins"));
        Assert.Equal("930", text("final_coins_total"));

        race.next_race();
        Engine.RunFrames(2);
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1030, saved.coins);
        // next_race also records the 3 stars for easy stage 0 and unlocks stage 1 and car 1.
        Assert.Equal(3, saved.stars_taken[0, 0]);
        Assert.True(saved.unlocked_stages[0, 1] && saved.unlocked_cars[1]);
        Assert.Equal("1030", text("coin_t"));
    }

    [Theory]
    [InlineData(340, "2x", 2)]
    [InlineData(390, "1x", 1)]
    public void J24_stars_go_by_the_share_of_time_used(int frames, string multiplier, int stars)
    {
        // A 10 second limit. Winning after 340 frames earns 2x and 2 stars, and after 390 frames
        // 1x and 1 star, so the final total is 300 per star.
        var race = started_race(extra: () =>
        {
            find<destruction_race_ui_manager>("level_manager").minutes_m = 0;
            find<destruction_race_ui_manager>("level_manager").seconds_s = 10;
        });
        Engine.RunFrames(frames);
        race.race_won();
        Engine.RunFrames(40);
        Assert.Equal(multiplier, text("multiplier"));
        Assert.Equal(stars, Object.FindObjectsOfType<Image>().Count(i => i.name == "filled_star"));
        Engine.RunFrames(60);
        Assert.Equal(300 * stars, find<inc_coins>("level_manager").final_coins_total);
    }

    [Fact]
    public void J24_retry_and_back_add_the_race_coins_and_load_their_scenes()
    {
        var race = started_race();
        find<inc_coins>("level_manager").add_coins(10);
        // Retry banks the 10 race coins onto the 100 saved, giving 110, and reloads build index 2.
        // Going back banks 5 more, for 115, and loads the menu at index 0.
        race.retry_race();
        Engine.RunFrames(2);
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(110, saved.coins);

        find<inc_coins>("level_manager").add_coins(5);
        find<destruction_race_ui_manager>("level_manager").back_to();
        Engine.RunFrames(2);
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(115, saved.coins);
    }

    /// <summary>Three hits: the last crashes the car; the revive offer is open after that.</summary>
    static GameObject crash()
    {
        GameObject car = player;
        traffic_straight_ai traffic = parked(0);
        // Hits are spaced 50 frames apart so that each counts; three counted hits crash the car.
        for (int i = 0; i < 3; i++)
        {
            hit(traffic);
            Engine.RunFrames(50);
        }
        return car;
    }

    [Fact]
    public void J25_after_a_crash_the_rewarded_ad_gives_a_life_back_and_puts_the_chaser_ahead()
    {
        var race = started_race();
        GameObject chaser = GameObject.FindGameObjectWithTag("chaser");
        // The runner is stopped so its position after the revive can be checked: 10 ahead of the
        // car.
        chaser.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
        GameObject car = crash();
        Assert.True(shown("revive_ui"));
        System.IO.StringWriter output = log();
        // The rewarded ad restores the car, closes the offer, unpauses the race and gives back one
        // life.
        race.watch_video_ad();
        Engine.RunFrames(80);
        Assert.Contains("[Unity Ads] showing", output.ToString());
        Assert.True(car.activeSelf);
        Assert.False(shown("revive_ui") || race.paused);
        Assert.True(shown("life_0"));
        Assert.Equal(car.transform.position.z + 10, chaser.transform.position.z, 2);
    }

    [Theory]
    [InlineData(true, true, ShowResult.Skipped, "[Unity Ads]")]
    [InlineData(true, true, ShowResult.Failed, "[AdMob]")]
    [InlineData(false, true, ShowResult.Finished, "[AdMob]")]
    [InlineData(false, false, ShowResult.Finished, "[AppLovin]")]
    public void J25_the_ad_falls_back_from_unity_ads_to_admob_to_applovin_and_each_revives(bool unity, bool admob, ShowResult result, string shown_by)
    {
        // Unity Ads shows when it has fill and its result is not Failed, and a skip still revives.
        // A failure or no fill falls back to AdMob, and with neither the last network shows. In
        // every case the car is revived.
        Advertisement.fill = unity;
        Advertisement.result = result;
        GoogleMobileAds.Api.MobileAds.fill = admob;
        var race = started_race();
        GameObject car = crash();
        System.IO.StringWriter output = log();
        race.watch_video_ad();
        Engine.RunFrames(200);
        Assert.Contains(shown_by + " showing", output.ToString());
        Assert.True(car.activeSelf && !race.paused);
    }

    [Fact]
    public void J25_in_a_later_race_the_admob_reward_reaches_that_race()
    {
        // Without Unity Ads fill the reward comes from AdMob. After a retry reloads the race, the
        // revive must still reach the new race's manager.
        Advertisement.fill = false;
        started_race().retry_race();
        Engine.RunFrames(2);
        var race = find<destruction_race_ui_manager>("level_manager");
        race.start_race();
        Engine.RunFrames(220);
        GameObject car = crash();
        race.watch_video_ad();
        Engine.RunFrames(200);
        Assert.True(car.activeSelf && !race.paused);
        Assert.True(shown("life_0"));
    }

    [Fact]
    public void J25_a_time_out_revive_adds_30_seconds()
    {
        var race = started_race();
        race.minutes_m = 0;
        race.seconds_s = 1;
        // The 1 second clock runs out within 90 frames and the revive offer opens; watching the ad
        // restarts the clock at 00:30.
        Engine.RunFrames(90);
        Assert.True(shown("revive_ui"));
        race.watch_video_ad();
        Engine.RunFrames(80);
        Assert.False(race.time_passed || race.paused);
        Assert.Equal("00:30", clock);
    }

    [Fact]
    public void J25_the_doubling_ad_doubles_the_final_coins()
    {
        var race = started_race();
        // 1800 is twice 900, the three-star total with no near-miss coins. The doubling ad also
        // hides the offer and the shadow label.
        race.race_won();
        Engine.RunFrames(100);
        find<inc_coins>("level_manager").watch_ad_for_doubling_coin();
        Engine.RunFrames(400);
        Assert.Equal(1800, find<inc_coins>("level_manager").final_coins_total);
        Assert.Equal("1800", text("final_coins_total"));
        Assert.False(shown("double_coins") || shown("final_coins_shadow"));
    }

    [Fact]
    public void J25_after_ad_after_n_turns_plays_without_one_an_ad_plays_and_the_count_restarts()
    {
        default_save();
        // With the count already at the limit, starting the race calls the ad exactly once. It
        // also resets the count, sets one_time_ad, and leaves the race unpaused after 400 frames.
        edit_save(s => s.played_without_ad = static_class.ad_after_n_turns);
        load(2);
        System.IO.StringWriter output = log();
        find<destruction_race_ui_manager>("level_manager").start_race();
        Engine.RunFrames(400);
        Assert.Single(output.ToString().Split('\n'), l => l.StartsWith("ad_show_called"));
        Assert.Contains("[Unity Ads] showing", output.ToString());
        Assert.Equal(0, saved.played_without_ad);
        Assert.True(saved.one_time_ad);
        Assert.False(find<destruction_race_ui_manager>("level_manager").paused);
    }

    [Fact]
    public void J26_the_banner_and_the_interstitial_show_once_loaded()
    {
        load(2);
        System.IO.StringWriter output = log();
        var ads = find<AdScript>("level_manager");
        // Neither ad shows on the call itself; both appear one frame later.
        ads.show_banner();
        ads.show_inter();
        Assert.DoesNotContain("showing", output.ToString());
        Engine.Frame();
        Assert.Contains("[AdMob] showing banner", output.ToString());
        Assert.Contains("[AdMob] showing interstitial", output.ToString());
    }
}
