/*
 * Covers small standalone behaviours by building objects by hand with Make, Label, Ui and Panel
 * and stepping frames. The behaviours are numbered and keyed screenshots, the race clock, score
 * and runner gap, timed tips, simple movers, a closing panel, and the play button that loads the
 * next scene. Checks read files on disk, label texts and transforms; one reads a private score
 * field through reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class OtherTests : GameTest
{
    /// <summary>
    /// Lists the PNG file names in the persistent data folder, sorted so the numbered captures
    /// compare in order.
    /// </summary>
    static string[] shots() => Directory.GetFiles(Application.persistentDataPath, "*.png").Select(Path.GetFileName).OrderBy(n => n).ToArray();

    [Fact]
    public void J35_numbered_captures_every_time_to_take_while_under_total_time()
    {
        var camera = Make("capture", null, null, typeof(screen_shots)).GetComponent<screen_shots>();
        (camera.time_to_take, camera.total_time) = (0.5f, 1.9f);
        // With a capture interval of 0.5 and a limit of 1.9, the first capture is on disk after 30
        // frames. After 150 frames exactly three exist, named by their count.
        Engine.RunFrames(30);
        Assert.Equal(new[] { "0.png" }, shots());
        Engine.RunFrames(120);
        Assert.Equal(new[] { "0.png", "1.png", "2.png" }, shots());

        // Keyed and manual high-resolution shots go to a screenshots folder under the data path,
        // named with the 640x360 size and a date-time stamp. The folder is deleted before each
        // shot so that Assert.Single sees only the new file.
        string folder = Application.dataPath + "/screenshots", name = "^" + folder + @"/screen_640x360_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$";
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        // Holding K writes a shot on the next frame; TakeHiResShot below does the same when called
        // directly.
        Input.SetKey(KeyCode.K, true);
        Engine.Frame();
        Assert.Matches(name, Assert.Single(Directory.GetFiles(folder)));
        Directory.Delete(folder, true);
        camera.TakeHiResShot();
        Engine.Frame();
        Assert.Matches(name, Assert.Single(Directory.GetFiles(folder)));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void J36_the_clock_counts_down_the_score_up_the_gap_to_the_runner_shows_and_tips_hide()
    {
        var clock = Make("clock", null, null, typeof(Time_counter)).GetComponent<Time_counter>();
        (clock.minutes, clock.seconds, clock.time_to_go, clock.seconds_to_go) = (Label("minutes", null, 600, 680), Label("seconds", null, 680, 680), 1, 2);
        // Runners stand at z -10, 50 and 120 with the player at 0, so the gap shown is 50, to the
        // nearest runner ahead. Once the player moves to -200 it becomes 190, the gap to the
        // runner at -10.
        Text distance = Label("distance_text", null, 640, 600);
        Transform player = Make("player").transform;
        foreach (float z in new[] { -10f, 50, 120 }) Make("runner", null, "runner").transform.position = new Vector3(0, 0, z);
        var score = Make("score", null, null, typeof(score_increment_acript)).GetComponent<score_increment_acript>();
        (score.hurry_text, score.text_of_far_dis, score.score_unit_inc_time) = (Ui("hurry", null, 640, 500), Label("far_count", null, 640, 450), 0.25f);
        var tip = Make("tip", null, null, typeof(show_tip)).GetComponent<show_tip>();
        GameObject tip_text = Make("tip_text", tip.gameObject);
        string time() => clock.minutes.text + ":" + clock.seconds.text;

        // The minutes label is not padded but the seconds label is, which gives 1:02.
        Engine.Frame();
        Assert.Equal("1:02", time());
        Assert.Equal("50", distance.text);
        Assert.False(score.hurry_text.activeSelf || score.text_of_far_dis.gameObject.activeSelf);
        // Increments of 3 and 2 add up to a score of 5.
        score.inc_score(3);
        score.inc_score(2);
        Engine.RunFrames(74);
        Assert.Equal("1:01", time());
        Assert.False(tip_text.activeSelf);
        Engine.RunFrames(104);
        Assert.Equal("0:59", time());
        // The score field is private, so reflection reads it.
        Assert.Equal(5, (int)typeof(score_increment_acript).GetField("score", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(score));

        // Far behind the runner, the hurry text shows with a count of 4 and a scale other than 1.
        // Moving close again hides both labels.
        player.position = new Vector3(0, 0, -200);
        Engine.RunFrames(60);
        Assert.Equal("190", distance.text);
        Assert.True(score.hurry_text.activeSelf);
        Assert.Equal("4", score.text_of_far_dis.text);
        Assert.NotEqual(1, score.hurry_text.transform.localScale.x);
        player.position = new Vector3(0, 0, 40);
        Engine.Frame();
        Assert.False(score.hurry_text.activeSelf || score.text_of_far_dis.gameObject.activeSelf);

        // With seconds set to 2, the tip text is still up after 98 frames and hidden 4 frames
        // later.
        tip.seconds = 2;
        tip.StartCoroutine(tip.show_tip_());
        Engine.RunFrames(98);
        Assert.True(tip_text.activeSelf);
        Engine.RunFrames(4);
        Assert.False(tip_text.activeSelf);
    }

    [Fact]
    public void J37_small_movers_hop_grow_circle_follow_waypoints_and_the_panel_and_play_buttons_work()
    {
        default_save();
        // Scenes.Load is hooked onto sceneLoaded before play(), so the scene load at the end goes
        // through it.
        SceneManager.sceneLoaded += Scenes.Load;
        Transform hopper = Make("hopper", null, null, typeof(jump_and_translation)).transform;
        Transform grower = Make("grower", null, null, typeof(scaling_by_time)).transform;
        Transform circler = Make("circler", null, null, typeof(Rigidbody), typeof(car_on_different_paths)).transform;
        var mover = Make("mover", null, null, typeof(Rigidbody), typeof(scripted_movement)).GetComponent<scripted_movement>();
        mover.speed = 10;
        (mover.looker, mover.looker2, mover.car_dir, mover.way_points) = (Make("looker", mover.gameObject), Make("looker2", mover.gameObject), Make("car_dir", mover.gameObject), Make("way_points"));
        // Two waypoints, at x 0 and x 60, both at z 40.
        foreach (float x in new[] { 0f, 60 }) Make("point", mover.way_points).transform.position = new Vector3(x, 0, 40);

        // After 50 frames the hopper sits at (0, 0.2, 0.05), the grower is scaled to 1.5, and the
        // mover at speed 10 has gone 10 along z.
        Engine.RunFrames(50);
        near(new Vector3(0, 0.2f, 0.05f), hopper.position, 0.001f);
        near(Vector3.one * 1.5f, grower.localScale, 0.001f);
        near(new Vector3(0, 0, 10), mover.transform.position);
        Engine.RunFrames(107);
        // By frame 157 the circler is at (2, 0, 0), facing back along -z.
        near(new Vector3(2, 0, 0), circler.position);
        near(-Vector3.forward, circler.forward);
        Engine.RunFrames(100);
        // The mover first heads toward +x, then after 200 more frames faces -x.
        Assert.True(mover.transform.position.x > 15 && mover.transform.forward.x > 0.9f);
        Engine.RunFrames(200);
        Assert.True(mover.transform.forward.x < -0.9f);

        GameObject notice = Panel("notice", null, true, true);
        // Called on the panel's own component, it leaves the panel inactive.
        notice.GetComponent<deactive_parent>().deactive_p();
        Assert.False(notice.activeSelf);
        // play() loads build index 1 on the next frame, replacing the menu object with the vehicle
        // selection scene.
        Make("menu", null, null, typeof(first_scene)).GetComponent<first_scene>().play();
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("menu"));
        Assert.NotNull(GameObject.Find("vehicle_selection_manager"));
    }
}
