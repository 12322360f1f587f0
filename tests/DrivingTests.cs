/*
 * Drives the race scenes through the test engine by setting keys, touches or mouse state,
 * advancing a counted number of frames, and checking positions, velocities, rotations and UI state
 * against expected numbers. Tests that use started_race begin with the player car, chaser and
 * camera already placed after the countdown. The rest build their objects with Make and Ui and
 * wire fields by hand before the first frame. Frame counts are part of each expectation, so
 * changing a speed, rate or step in the game changes how long a test must wait or the value it
 * compares.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class DrivingTests : GameTest
{
    /// <summary>
    /// Cosine of the angle between two directions. A result of 1 to four places means they point
    /// the same way, which is how these tests check that velocity follows the car's nose or a
    /// camera faces its target.
    /// </summary>
    static float along(Vector3 a, Vector3 b) => Vector3.Dot(a.normalized, b.normalized);

    [Fact]
    public void J27_keyboard_drives_and_steers_the_car_without_sideways_slip()
    {
        started_race();
        GameObject car = GameObject.Find("player");
        // Set to false so that the keys held below are what drive the car.
        car.GetComponent<car_controller_2>().moblie = false;
        Rigidbody body = car.GetComponent<Rigidbody>();

        Input.SetKey(KeyCode.W, true);
        Engine.RunFrames(50);
        // Fifty frames of W must bring the car to 20 along +z, with no sideways or vertical part,
        // within the helper's 0.05.
        near(new Vector3(0, 0, 20), body.velocity);
        Input.SetKey(KeyCode.D, true);
        Engine.RunFrames(50);
        Assert.True(car.transform.forward.x > 0.3f);
        // Velocity matching the new heading to four places is the no-slip check: the body's motion
        // turns with the car instead of keeping its old direction.
        Assert.Equal(1, along(body.velocity, car.transform.forward), 4);
        // The invisible_obj must stay within one unit of the car while it turns.
        near(car.transform.position, GameObject.Find("invisible_obj").transform.position, 1);

        Input.SetKey(KeyCode.D, false);
        Input.SetKey(KeyCode.A, true);
        float right = car.transform.forward.x;
        Engine.RunFrames(30);
        // Holding A instead of D must swing the nose back by more than 0.1 in x within 30 frames.
        Assert.True(car.transform.forward.x < right - 0.1f);
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.S, true);
        float speed = body.velocity.magnitude;
        Engine.RunFrames(10);
        // Ten frames of S must cut speed by more than 3, and the car must still move along its
        // heading while braking.
        Assert.True(body.velocity.magnitude < speed - 3);
        Assert.Equal(1, along(body.velocity, car.transform.forward), 4);
    }

    [Fact]
    public void J27_touch_brake_lights_the_back_lights_and_reverses_below_speed_1_and_the_side_buttons_turn_until_released()
    {
        started_race();
        GameObject car = GameObject.Find("player");
        Rigidbody body = car.GetComponent<Rigidbody>();
        GameObject lights = car.transform.Find("back_lights").gameObject;

        // Touch points are screen positions, and the assertions fix which ones accelerate, brake
        // and steer. Twenty frames at this point must pass 7 along z with the back lights still
        // off.
        Input.SetTouches(new Vector2(1240, 130));
        Engine.RunFrames(20);
        Assert.True(body.velocity.z > 7);
        Assert.False(lights.activeSelf);
        Input.SetTouches(new Vector2(1100, 170));
        Engine.RunFrames(10);
        // The second point lights the back lights and slows the car within ten frames while it
        // still moves forward.
        Assert.True(lights.activeSelf);
        Assert.True(body.velocity.z > 0 && body.velocity.z < 7);
        Engine.RunFrames(20);
        // Twenty more frames of braking take z velocity below -5, so braking turns into reversing
        // once the car has slowed.
        Assert.True(body.velocity.z < -5);
        Input.SetTouches();
        Engine.Frame();
        // Lifting every touch turns the back lights off on the next frame.
        Assert.False(lights.activeSelf);

        Input.SetTouches(new Vector2(250, 100));
        Engine.RunFrames(50);
        Assert.True(car.transform.forward.x > 0.05f);
        Input.SetTouches();
        Engine.RunFrames(50);
        float released = car.transform.forward.x;
        Engine.RunFrames(50);
        // After 50 frames to settle, another 50 with no touch must leave the heading within 0.01,
        // so turning does not continue after release.
        Assert.True(Mathf.Abs(car.transform.forward.x - released) < 0.01f, "a released turn stops");
        Input.SetTouches(new Vector2(100, 100));
        Engine.RunFrames(50);
        // The point further left turns the nose back toward -x by more than 0.05.
        Assert.True(car.transform.forward.x < released - 0.05f);
    }

    [Fact]
    public void J27_tuning_buttons_clamp_turning_steering_and_brake_force()
    {
        default_save();
        load(2);
        Engine.Frame();
        var car = find<car_controller_2>("player");
        car.inc_brake_force();
        // One increment from this scene's starting value gives 4,000,000.
        Assert.Equal(4000000, car.brake_senstivity);
        // Three hundred calls of each step reach every upper bound: 70 for turning speed, 5 for
        // steer factor and 50,000,000 for brake force.
        for (int i = 0; i < 300; i++) { car.inc_turning_speed(); car.inc_steer_factor(); car.inc_brake_force(); }
        Assert.Equal(70, car.rotational_speed);
        Assert.Equal(5, car.steering_sensitivity_factor);
        Assert.Equal(50000000, car.brake_senstivity);
        for (int i = 0; i < 300; i++) { car.dec_turning_speed(); car.dec_steer_factor(); car.dec_brake_force(); }
        // The decrements stop at 0, -5 and 0, so the steer factor is the only one of the three
        // allowed below zero.
        Assert.Equal(0, car.rotational_speed);
        Assert.Equal(-5, car.steering_sensitivity_factor);
        Assert.Equal(0, car.brake_senstivity);
    }

    [Fact]
    public void J28_touches_on_the_tagged_buttons_steer_the_basic_input()
    {
        GameObject car = Make("rvp_car", null, null, typeof(RVP.BasicInput), typeof(check_button));
        var steer = car.GetComponent<check_button>();
        string[] tags = { "left_b", "right_b", "brake_b", "accelerate_b" };
        // The four buttons take the tags in order at x = 100, 250, 400 and 550, each at y = 100.
        // Sensitivity 0.5 is the size of input.value the test expects.
        steer.buttons = tags.Select((t, i) => { GameObject b = Ui(t, null, 100 + 150 * i, 100); b.tag = t; return (RectTransform)b.transform; }).ToArray();
        steer.sensitivity = 0.5f;
        var input = car.GetComponent<RVP.BasicInput>();

        // (160, 130) lands on left_b alone, so input.value is minus the sensitivity.
        Input.SetTouches(new Vector2(160, 130));
        Engine.Frame();
        Assert.Equal(-0.5f, input.value);
        // (310, 70) lands on right_b, giving plus the sensitivity.
        Input.SetTouches(new Vector2(310, 70));
        Engine.Frame();
        Assert.Equal(0.5f, input.value);
        // With left_b and right_b touched together, the value matches right_b alone.
        Input.SetTouches(new Vector2(100, 100), new Vector2(250, 100));
        Engine.Frame();
        Assert.Equal(0.5f, input.value);
        // (100, 181) is expected to miss left_b, and (400, 100) hits brake_b, which does not
        // steer, so the value returns to 0.
        Input.SetTouches(new Vector2(100, 181), new Vector2(400, 100));
        Engine.Frame();
        Assert.Equal(0, input.value);
    }

    [Fact]
    public void J28_graphic_ray_finds_the_direction_tagged_element_under_a_touch_or_the_mouse()
    {
        // The canvas carries the GraphicRaycaster used by graphic_ray. The four direction-tagged
        // Images sit 150 apart on y = 100.
        GameObject canvas = Make("canvas", null, null, typeof(GraphicRaycaster), typeof(graphic_ray));
        string[] tags = { "up", "down", "left", "right" };
        for (int i = 0; i < 4; i++) Ui(tags[i], canvas, 100 + 150 * i, 100, typeof(Image)).tag = tags[i];
        // pressed is private and is read by reflection, so renaming that field breaks this test.
        bool pressed() => (bool)typeof(graphic_ray).GetField("pressed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(canvas.GetComponent<graphic_ray>());

        for (int i = 0; i < 4; i++)
        {
            Input.SetTouches(new Vector2(100 + 150 * i, 100));
            Engine.Frame();
            Assert.True(pressed(), tags[i]);
        }
        // x = 700 is past the last image at 550 and hits nothing, which clears pressed.
        Input.SetTouches(new Vector2(700, 100));
        Engine.Frame();
        Assert.False(pressed());

        // With no touches the mouse path is used, and button 0 stays held for every frame.
        Input.SetTouches();
        Input.SetMouseButton(0, true);
        for (int i = 0; i < 4; i++)
        {
            var output = log();
            Input.mousePosition = new Vector3(100 + 150 * i, 100, 0);
            Engine.Frame();
            Assert.Equal(i < 2, pressed());
            // On the mouse path only up and down set pressed. Left and right leave it false and
            // print their tag, which is what remains once "hel" is removed from the captured
            // output.
            Assert.Equal(i < 2 ? "" : tags[i], output.ToString().Replace("hel", "").Trim());
        }
    }

    [Fact]
    public void J29_runners_head_on_and_record_while_unpaused_and_the_follower_walks_their_record()
    {
        default_save();
        load(2);
        GameObject chaser = GameObject.Find("chaser(Clone)");
        GameObject traffic = Make("traffic_runner", null, null, typeof(NavMeshAgent), typeof(destroyable_traffic_ai));
        traffic.transform.position = new Vector3(10, 0.5f, 0);
        traffic.GetComponent<NavMeshAgent>().speed = 20;
        var traffic_ai = traffic.GetComponent<destroyable_traffic_ai>();
        // With record_pos on, the traffic car fills its own ts record, as the last assertion
        // checks through index_pos.
        traffic_ai.record_pos = true;
        traffic_ai.traffic_car_to_follow = Make("lead");
        traffic_ai.traffic_car_to_follow.transform.position = new Vector3(10, 0.5f, 60);
        // The follower starts on the chaser, so the maker's dummy cube begins at the chaser's
        // place.
        GameObject follower = Make("follower", null, null, typeof(RVP.FollowAI), typeof(car_follow_point_maker));
        follower.transform.position = chaser.transform.position;
        var maker = follower.GetComponent<car_follow_point_maker>();
        maker.runner = chaser;
        maker.dummy_cube = Make("follow_point");
        maker.dummy_cube.transform.position = follower.transform.position;

        // Before start_race, fifty frames must leave the chaser at z 60 and the traffic car at its
        // start: nothing runs while the race waits.
        Engine.RunFrames(50);
        near(new Vector3(0, 0.5f, 60), chaser.transform.position);
        near(new Vector3(10, 0.5f, 0), traffic.transform.position);
        find<destruction_race_ui_manager>("level_manager").start_race();
        Engine.RunFrames(400);

        var ai = chaser.GetComponent<straight_chase_car_Ai>();
        // After 400 frames the chaser has recorded more than ten points with none null, and its
        // first point was taken near its start.
        Assert.True(ai.index_pos > 10 && ai.ts.Take(ai.index_pos).All(t => t != null));
        Assert.True(ai.ts[0].position.z < 61 && traffic_ai.ts[0].position.z < 1);
        // The chaser has advanced past z 60 by at most 50 units.
        Assert.True(chaser.transform.position.z > 60 && chaser.transform.position.z <= 110, chaser.transform.position.ToString());
        // The maker points the follower's FollowAI at its dummy cube, and the cube ends 20 to 23
        // units past the chaser's start.
        Assert.Same(maker.dummy_cube.transform, follower.GetComponent<RVP.FollowAI>().target);
        float ahead = maker.dummy_cube.transform.position.z - 60;
        Assert.True(ahead >= 20 && ahead < 23, ahead.ToString());
        // The traffic car stops at z 40, 20 short of its lead at z 60.
        near(new Vector3(10, 0.5f, 40), traffic.transform.position);
        Assert.True(traffic_ai.index_pos > 10);
    }

    [Fact]
    public void J30_cameras_follow_look_and_switch_and_ui_eases_sizes_and_pulses()
    {
        started_race();
        Transform cam = Camera.main.transform, player = GameObject.Find("player").transform;
        // After the countdown the main camera sits 3 above and 8 behind the player and faces
        // look_point exactly.
        near(player.position + new Vector3(0, 3, -8), cam.position);
        Assert.Equal(1, along(cam.forward, GameObject.Find("look_point").transform.position - cam.position), 4);
        Transform chaser = GameObject.Find("chaser(Clone)").transform, indicator = chaser.Find("indicator");
        // The indicator's scale is one tenth of the chaser-to-player distance, and its height is 2
        // plus half that scale. For example, cars 30 apart give scale 3 at height 3.5.
        float size = (chaser.position - player.position).magnitude * 0.1f;
        near(Vector3.one * size, indicator.localScale);
        near(new Vector3(chaser.position.x, 2 + size / 2, chaser.position.z), indicator.position);
        near(new Vector3(640, 360, 0), GameObject.Find("canvas").transform.Find("countdown").position, 1);

        // The movie camera is disabled so that the car chaser's placement is the one the later
        // position check sees.
        Camera.main.GetComponent<movie_chaser_cam>().enabled = false;
        GameObject car = Make("ai_car", null, null, typeof(Camera), typeof(cam_chaser_for_car));
        car.transform.position = new Vector3(30, 0, 0);
        var chase = car.GetComponent<cam_chaser_for_car>();
        (chase.invisible_object, chase.lokky, chase.cam_x, chase.cam_y) = (Make("car_point"), Make("car_look"), -5, 2);
        chase.lokky.transform.position = new Vector3(30, 0, 10);
        var stand = Make("stand", null, null, typeof(standing_lookat_cam)).GetComponent<standing_lookat_cam>();
        stand.target = car;
        var switcher = Make("switcher", null, null, typeof(cam_switcher_distance_based)).GetComponent<cam_switcher_distance_based>();
        switcher.distance = 10;
        // Three inactive cameras sit at z 8, 3 and 20, and the switcher is expected to keep only
        // the nearest one active.
        switcher.cams = new[] { 8, 3, 20 }.Select(z => { GameObject c = Make("cam_" + z); c.transform.position = new Vector3(0, 0, z); c.SetActive(false); return c; }).ToArray();
        Text pulse = Label("pulse_text", GameObject.Find("canvas"), 640, 500);
        pulse.gameObject.AddComponent<text_shrinking>();
        GameObject hint = Ui("hint", null, 640, 0, typeof(initial_movement));
        hint.GetComponent<initial_movement>().final_pos = (RectTransform)Ui("hint_place", null, 640, 360).transform;
        Engine.RunFrames(5);
        // The pulse scale is sin(2π·3·t) + 1.25, a 3 Hz wave around 1.25, and these five frames
        // count as t = 0.1.
        Assert.Equal(Mathf.Sin(2 * Mathf.PI * 3 * 0.1f) + 1.25f, pulse.transform.localScale.x, 3);
        Engine.RunFrames(95);

        near(new Vector3(30, 2, -5), cam.position);
        Assert.Equal(1, along(cam.forward, chase.lokky.transform.position - cam.position), 4);
        Assert.Equal(1, along(stand.transform.forward, car.transform.position), 4);
        // From the origin the distances are 8, 3 and 20, so the camera at z 3 is on.
        Assert.Equal(new[] { false, true, false }, switcher.cams.Select(c => c.activeSelf));
        switcher.transform.position = new Vector3(0, 0, 10);
        Engine.Frame();
        // At z 10 the distances are 2, 7 and 10, so the camera at z 8 is on.
        Assert.Equal(new[] { true, false, false }, switcher.cams.Select(c => c.activeSelf));
        switcher.transform.position = new Vector3(0, 0, 15);
        Engine.Frame();
        // At z 15 the distances are 7, 12 and 5, so the camera at z 20 is on.
        Assert.Equal(new[] { false, false, true }, switcher.cams.Select(c => c.activeSelf));
        // The hint has moved from y 0 to its final place at (640, 360) within the hundred frames.
        near(new Vector3(640, 360, 0), hint.transform.position, 1);
    }

    [Fact]
    public void J31_the_count_sequence_starts_the_engine_sound_and_the_wheel_car_drives_and_steers()
    {
        load(30);
        var drive = find<RearWheelDrive>("wheel_car");
        Transform car = drive.transform, front = car.Find("front_wheel"), back = car.Find("back_wheel"), ring = GameObject.Find("ring_and_numbers").transform;
        AudioSource[] sounds = car.GetComponents<AudioSource>();

        Engine.RunFrames(74);
        // At 74 frames the ring is half filled and shows number 2, while the car still waits at
        // its start.
        Assert.Equal(0.5f, ring.Find("ring").GetComponent<Image>().fillAmount, 2);
        Assert.True(ring.Find("number_2").gameObject.activeSelf && !ring.Find("number_1").gameObject.activeSelf);
        near(new Vector3(100, 0.5f, 0), car.position);
        Engine.RunFrames(80);
        Assert.False(ring.gameObject.activeSelf);
        // After the ring closes, the second AudioSource plays. Sixty frames later the third takes
        // over, and the car rolls at 12.4 along z.
        Assert.True(sounds[1].enabled && !sounds[2].enabled);
        Engine.RunFrames(60);
        Assert.True(!sounds[1].enabled && sounds[2].enabled);
        near(new Vector3(0, 0, 12.4f), car.GetComponent<Rigidbody>().velocity);

        Input.SetKey(KeyCode.D, true);
        Engine.Frame();
        // D steers the front collider to -30 while the rear stays at 0. The tyre mesh shows +30
        // about y and more than 30 about x.
        Assert.Equal(-30, front.GetComponent<WheelCollider>().steerAngle);
        Assert.Equal(0, back.GetComponent<WheelCollider>().steerAngle);
        Assert.Equal(30, front.Find("tyre").localEulerAngles.y, 2);
        Assert.True(front.Find("tyre").localEulerAngles.x > 30);
        // The suspension must be spring 10000, damper 1600 and a travel of 100·9.81 / (0.5·10000)
        // ≈ 0.1962.
        Assert.Equal(10000, front.GetComponent<WheelCollider>().suspensionSpring.spring, 1);
        Assert.Equal(1600, front.GetComponent<WheelCollider>().suspensionSpring.damper, 1);
        Assert.Equal(100 * 9.81f / (0.5f * 10000), front.GetComponent<WheelCollider>().suspensionDistance, 4);

        // check_ground is called directly, and at this point life_bar child 2 is shown.
        drive.check_ground();
        Assert.True(drive.life_bar.transform.GetChild(2).gameObject.activeSelf);
        Engine.RunFrames(120);
        // After 120 more frames the velocity is (0, 0, 30), and check_ground then shows child 1
        // instead of child 2.
        near(new Vector3(0, 0, 30), car.GetComponent<Rigidbody>().velocity);
        drive.check_ground();
        Assert.False(drive.life_bar.transform.GetChild(2).gameObject.activeSelf);
        Assert.True(drive.life_bar.transform.GetChild(1).gameObject.activeSelf);
    }
}
