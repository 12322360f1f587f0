using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Scenes 2 and up, scene 2 + 9 x difficulty + stage, a race on a straight road: "level_manager"
/// with the race, coin, ad and traffic scripts, the eight player cars, the chase camera, a nitro
/// pickup and the HUD with its panels. Traffic runs in three lanes 4.5 apart; the player starts in
/// the middle one. The stage picks the race type: 0, 4 and 8 a chaser to ram, 1 and 5 traffic to
/// destroy, 2 and 6 runners to beat to the finish line, 3 and 7 a speed challenge won by near
/// misses. Stages 4 and 8 of each difficulty unlock a car, cars 1 to 6 in turn.
/// </summary>
public static class RaceScene
{
    public static destruction_race_ui_manager Build(int scene)
    {
        int difficulty = (scene - 2) / 9, stage = (scene - 2) % 9;
        GameObject invisible = Make("invisible_obj");
        GameObject look = Make("look_point", invisible);
        look.transform.localPosition = new Vector3(0, 1, 10);
        MainCamera(new Vector3(0, 4, -30), typeof(movie_chaser_cam), typeof(standing_lookat_cam));
        GameObject cam = GameObject.Find("Main Camera");
        var chase = cam.GetComponent<movie_chaser_cam>();
        chase.target = invisible.transform;
        chase.invisible_object = invisible;
        chase.lokky = look;
        chase.cam_x = -8;
        chase.cam_y = 3;
        cam.GetComponent<standing_lookat_cam>().target = invisible;
        cam.GetComponent<standing_lookat_cam>().enabled = false;
        Sounds(11);
        Make("right_wall").transform.position = new Vector3(7, 0, 0);

        GameObject level = Make("level_manager");
        var race = level.AddComponent<destruction_race_ui_manager>();
        level.AddComponent<inc_coins>();
        level.AddComponent<AdScript>();
        var traffic = level.AddComponent<traffic_creater_straight_Ai_script>();
        race.player_vehicles = PlayerVehicles(stage % 4 == 3 ? 89.62f : 40);
        traffic.traffic = Traffic();
        traffic.road_patch = RoadPatch();
        traffic.no_of_lanes = 3;
        traffic.initial_x = -4.5f;
        race.car_unlock_race = stage % 4 == 0 && stage > 0;
        race.index_of_car_to_unlock = 1 + 2 * difficulty + stage / 8;

        race.nitro = Make("nitro_pickup", null, null, typeof(BoxCollider), typeof(pickup_creater)).AsPrefab();
        Object.Instantiate(race.nitro, new Vector3(0, 0.5f, 150), Quaternion.identity);

        GameObject canvas = Ui("canvas", null, 640, 360, typeof(Canvas));
        race.going_coins = Ui("going_coin", null, 640, 360, typeof(Image), typeof(coin_going_to_corner)).AsPrefab();
        Label("coins", canvas, 1200, 680, "0");
        Label("minutes", canvas, 600, 680);
        Label("seconds", canvas, 680, 680);
        GameObject lives = Ui("life_bar_player", canvas, 100, 600);
        for (int i = 0; i < 3; i++) Ui("life_" + i, lives, 60 + 40 * i, 600, typeof(Image));
        Ui("nitro_bar", canvas, 1200, 360, typeof(Slider));
        Ui("settings_button", canvas, 1200, 500);
        if (stage % 4 == 0)
        {
            race.runner = Chaser();
            Object.Instantiate(race.runner, new Vector3(0, 0.5f, 60), Quaternion.identity);
            Label("cars_destroyed", canvas, 100, 640, "0");
            Label("total_cars_to_destroy", canvas, 160, 640);
            Label("distance_t", canvas, 640, 600);
            race.time_dis = Ui("time_dis", canvas, 640, 500);
            Label("time_dis_count", race.time_dis, 640, 500);
        }
        else if (stage % 4 == 1)
        {
            race.destroy_traffic_scene = true;
            race.destroyable_traffic = DestroyableTraffic();
            Label("traffic_destroyed", canvas, 100, 560, "0");
            Label("traffic_to_destroy", canvas, 160, 560, race.traffic_to_destroy.ToString());
        }
        else if (stage % 4 == 2)
        {
            // The runners are chasers, counted for the places, in a group tagged "runner", whose
            // tag the finish line reads from the root of what crosses it.
            GameObject runners = Make("runners", null, "runner"), runner = Chaser();
            for (int i = 0; i < 2; i++)
            {
                GameObject car = Object.Instantiate(runner, new Vector3(9 * i - 4.5f, 0.5f, 30 + 30 * i), Quaternion.identity);
                car.transform.SetParent(runners.transform);
                car.GetComponent<NavMeshAgent>().speed = 22 + 4 * i;
                Ui("runner_indicator_" + i, canvas, 640, 690 - 20 * i, typeof(Slider)).tag = "runner_indicator";
            }
            Ui("race_completion_indicator", canvas, 640, 650, typeof(Slider));
            Label("total_positions", canvas, 700, 620);
            Label("position_number", canvas, 660, 620);
            GameObject line = Make("finish_line", null, "finish_line", typeof(BoxCollider), typeof(near_miss_check));
            line.GetComponent<BoxCollider>().isTrigger = true;
            line.transform.position = new Vector3(0, 0.5f, race.total_distance_race);
            line.transform.localScale = new Vector3(20, 4, 1);
        }
        else
        {
            Ui("speed_knob", canvas, 640, 60, typeof(Slider));
            Label("maintain_speed", Ui("speed_hint", canvas, 640, 400), 640, 400);
            Label("cars_near_missed", canvas, 100, 680, "0");
        }

        Panel("initial_ui", canvas, true);
        GameObject countdown = Ui("countdown", canvas, 640, 800, typeof(initial_ui_movements));
        countdown.GetComponent<initial_ui_movements>().final_pos = new Vector3(640, 360, 0);
        countdown.GetComponent<initial_ui_movements>().enabled = false;
        Label("initial_number", countdown, 640, 800);
        Panel("net", canvas, true, true);
        Slide(Panel("revive_ui", canvas, true));
        Label("revive_ui_count_down", GameObject.Find("revive_ui"), 640, 360);
        Slide(Panel("pause_ui", canvas, true));
        GameObject sound = Ui("sound_button", canvas, 1200, 600);
        Panel("sound_on", sound, true);
        Panel("sound_off", sound, false);
        Label("coin_less", canvas, 640, 300, "not enough coins");
        Label("get_coins", canvas, 640, 300, "watch an ad for coins");
        GameObject buttons = Ui("buttons", canvas, 640, 100);
        string[] tags = { "left_b", "right_b", "brake_b", "accelerate_b" };
        for (int i = 0; i < 4; i++) Ui(tags[i], buttons, 100 + 150 * i + (i > 1 ? 700 : 0), 100).tag = tags[i];

        GameObject final = Ui("final_ui", canvas, 640, 1100, typeof(initial_ui_movements));
        final.GetComponent<initial_ui_movements>().final_pos = new Vector3(640, 360, 0);
        final.GetComponent<initial_ui_movements>().enabled = false;
        Panel("time_passed", final, false);
        Panel("crashed_image", final, false);
        GameObject win = Panel("wining_image", final, true);
        GameObject stars = Ui("star_images", win, 640, 500);
        for (int i = 0; i < 3; i++) Panel("filled_star", Ui("star_" + i, stars, 560 + 80 * i, 500, typeof(Image)), false);
        Label("multiplier", win, 640, 440);
        Counter("bonus_coins", win, 500, digits_inc_script.type_of_text.minutes_r);
        Counter("near_miss_coins", win, 560, digits_inc_script.type_of_text.coins);
        GameObject totals = Ui("final_coins", win, 640, 300);
        Counter("final_coins_total", totals, 300, digits_inc_script.type_of_text.destroyed_r);
        Counter("final_coins_shadow", totals, 300, digits_inc_script.type_of_text.destroyed_r);
        Panel("double_coins", win, true);
        Panel("inter_net_check", win, true);
        race.final_numbers = Ui("final_numbers", canvas, 640, 200);
        Counter("race_minutes", race.final_numbers, 200, digits_inc_script.type_of_text.minutes_f);
        Counter("race_seconds", race.final_numbers, 200, digits_inc_script.type_of_text.seconds_f);
        LoadingBar(canvas);
        return race;
    }

    static void Slide(GameObject panel) => panel.AddComponent<initial_ui_movements>().final_pos = new Vector3(640, 360, 0);

    static void Counter(string name, GameObject parent, float y, digits_inc_script.type_of_text type) =>
        Ui(name, parent, 640, y, typeof(Text), typeof(digits_inc_script)).GetComponent<digits_inc_script>().text_type = type;

    /// <summary>Eight cars named and tagged "player", all hidden; the race shows the selected one. Their
    /// speed cap is 40, but in the speed challenge 89.62, where its knob (speed / 89.62) is full.</summary>
    static GameObject PlayerVehicles(float max_speed)
    {
        GameObject vehicles = Make("player_vehicles").AsPrefab();
        vehicles.transform.position = new Vector3(0, 0.5f, -20);
        for (int i = 0; i < 8; i++)
        {
            GameObject car = Make("player", vehicles, "player", typeof(Rigidbody), typeof(BoxCollider), typeof(car_controller_2), typeof(player_nitor_and_speed_limit));
            car.transform.localPosition = Vector3.zero;
            car.transform.localScale = new Vector3(2, 1, 4);
            car.GetComponent<Rigidbody>().mass = 1000;
            // The designer's angular drag: a released touch turn dies out within about a second.
            car.GetComponent<Rigidbody>().angularDrag = 4;
            car.GetComponent<car_controller_2>().acceleration = 1000;
            car.GetComponent<player_nitor_and_speed_limit>().nitro_force = 1000000;
            car.GetComponent<player_nitor_and_speed_limit>().max_speed = max_speed;
            foreach (string part in new[] { "model_" + i, "boost_particles", "back_lights", "particle" }) Make(part, car);
            Make("back_tyre", car, null, typeof(back_tyre_movements));
            car.transform.Find("particle").gameObject.SetActive(false);
            car.SetActive(false);
        }
        return vehicles;
    }

    /// <summary>A traffic car: a kinematic body with one box per model, two models each with a
    /// front and a back near-miss zone, and the destroyable marker as its last child.</summary>
    static GameObject Traffic()
    {
        GameObject car = Make("traffic_car", null, "traffic_ai", typeof(Rigidbody), typeof(BoxCollider), typeof(BoxCollider), typeof(traffic_straight_ai), typeof(near_miss_check)).AsPrefab();
        car.transform.position = new Vector3(0, 0.5f, 0);
        car.transform.localScale = new Vector3(2, 1, 4);
        car.GetComponent<Rigidbody>().isKinematic = true;
        foreach (BoxCollider box in car.GetComponents<BoxCollider>()) box.enabled = false;
        for (int m = 0; m < 2; m++)
        {
            GameObject model = Make("model_" + m, car);
            foreach (float z in new[] { 0.5f, -0.5f })
            {
                GameObject zone = Make(z > 0 ? "front_zone" : "back_zone", model, null, typeof(BoxCollider), typeof(collider_assign));
                zone.transform.localPosition = new Vector3(0, 0, z);
                zone.transform.localScale = new Vector3(4, 1, 1);
                zone.GetComponent<BoxCollider>().isTrigger = true;
            }
            model.SetActive(false);
        }
        GameObject marker = Make("destroyable_marker", car);
        Make("indicator", marker);
        marker.SetActive(false);
        return car;
    }

    /// <summary>What a destroyed traffic car turns into: a body with the same models.</summary>
    static GameObject DestroyableTraffic()
    {
        GameObject wreck = Make("destroyed_traffic", null, null, typeof(Rigidbody)).AsPrefab();
        for (int m = 0; m < 2; m++) Make("model_" + m, wreck).SetActive(false);
        return wreck;
    }

    /// <summary>A road patch with four tree sets and, under the road at its far end, the trigger
    /// that sends it to the end of the strip.</summary>
    static GameObject RoadPatch()
    {
        GameObject patch = Make("road_patch").AsPrefab();
        GameObject trees = Make("trees", patch);
        for (int k = 0; k < 4; k++) Make("trees_" + k, trees, "forest_obj_trees");
        GameObject trigger = Make("road_trigger", patch, null, typeof(BoxCollider), typeof(road_patch_movement));
        trigger.transform.localPosition = new Vector3(0, -0.5f, 33.75f);
        trigger.transform.localScale = new Vector3(20, 1.2f, 1);
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        return patch;
    }

    /// <summary>The chaser to ram: it runs ahead on its agent, records its path and carries its
    /// indicator, its life bars, wreck camera and debris box.</summary>
    static GameObject Chaser()
    {
        GameObject chaser = Make("chaser", null, "chaser", typeof(Rigidbody), typeof(BoxCollider), typeof(NavMeshAgent), typeof(straight_chase_car_Ai), typeof(near_miss_check), typeof(scaling_sprite)).AsPrefab();
        chaser.transform.localScale = new Vector3(2, 1, 4);
        chaser.GetComponent<NavMeshAgent>().speed = 20;
        chaser.GetComponent<straight_chase_car_Ai>().record_pos = true;
        Make("indicator", chaser);
        GameObject bars = Make("chaser_life", Make("chaser_life_panel", chaser, null, typeof(RectTransform)), null, typeof(RectTransform));
        bars.transform.localPosition = new Vector3(0, 3, 0);
        chaser.GetComponent<near_miss_check>().life_bar = Enumerable.Range(0, 3).Select(i => Make("chaser_life_" + i, bars, null, typeof(RectTransform), typeof(Image))).ToArray();
        GameObject wreck_cam = Make("camera", chaser, null, typeof(Camera), typeof(standing_lookat_cam));
        wreck_cam.GetComponent<standing_lookat_cam>().target = chaser;
        wreck_cam.SetActive(false);
        GameObject debris = Make("evora_box", chaser, null, typeof(Rigidbody), typeof(BoxCollider));
        debris.GetComponent<Rigidbody>().isKinematic = true;
        debris.GetComponent<BoxCollider>().enabled = false;
        Make("particle", debris).SetActive(false);
        return chaser;
    }
}
