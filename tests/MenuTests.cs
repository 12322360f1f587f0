/*
 * Drives the stage-selection menu through its public button methods and checks what they change:
 * the save, the scene objects and the shared static_class fields. Each test builds the menu scene,
 * either on a first-start save or on one shaped with default_save and edit_save. It then runs two
 * frames before the first check or button call. The checks read the written save back through
 * saved, look objects up by name, and step the engine to watch timed effects such as the camera
 * easing or a scene load.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Walks a slash-separated path. The first name goes through GameObject.Find, which finds only
    /// active objects, and each later name through Transform.Find, which also reaches inactive
    /// children. The result is the last object's own active flag, so a shown child under a hidden
    /// parent still counts as shown. A missing object throws instead of returning false.
    /// </summary>
    static bool shown(string path)
    {
        Transform t = null;
        foreach (string part in path.Split('/')) t = t == null ? GameObject.Find(part).transform : t.Find(part);
        return t.gameObject.activeSelf;
    }

    [Fact]
    public void J01_first_start_writes_the_default_save_and_shows_the_easy_stages()
    {
        // No save is written beforehand, so the assertions below describe what the menu writes on
        // first start.
        MenuScene.Build();
        Engine.RunFrames(2);

        save_game s = saved;
        Assert.Equal(100, s.coins);
        Assert.True(s.purchased_cars[0] && s.unlocked_cars[0] && s.unlocked_cars[7]);
        Assert.False(s.unlocked_cars[1] || s.purchased_cars[1]);
        Assert.True(s.unlocked_stages[0, 0]);
        Assert.False(s.unlocked_stages[0, 1] || s.unlocked_stages[1, 0]);
        // The coin label must agree with the 100 coins written to the save.
        Assert.Equal("100", GameObject.Find("coin_t").GetComponent<Text>().text);

        // Only the easy group is active on first start; Find returns null for the inactive medium
        // group.
        Assert.NotNull(GameObject.Find("easy_stages"));
        Assert.Null(GameObject.Find("medium_stages"));
        // Stage 0 is unlocked, so its lock is hidden while stage 1 keeps its lock. Only stage 0's
        // star row shows, and it has no filled star yet.
        Assert.False(shown("easy_stages/badges/locked_images/lock_0"));
        Assert.True(shown("easy_stages/badges/locked_images/lock_1"));
        Assert.True(shown("star_images/stars_0"));
        Assert.False(shown("star_images/stars_1"));
        Assert.False(shown("star_images/stars_0/star_0/filled_star"));
        // The image on the difficulty buttons is enabled only for the chosen group.
        Assert.True(GameObject.Find("easy_button").GetComponent<Image>().enabled);
        Assert.False(GameObject.Find("hard_button").GetComponent<Image>().enabled);
    }

    [Fact]
    public void J02_a_difficulty_button_shows_its_group_and_badges_and_no_button_works_under_an_open_panel()
    {
        default_save();
        // Medium stage 1 is unlocked with 2 stars. After switching to medium, its lock hides while
        // stage 0 keeps one, and the star row fills star_1 but not star_2.
        edit_save(s => { s.unlocked_stages[1, 1] = true; s.stars_taken[1, 1] = 2; });
        stage_selection_manager menu = MenuScene.Build();
        Engine.RunFrames(2);

        menu.medium();
        Assert.Null(GameObject.Find("easy_stages"));
        Assert.True(shown("medium_stages/badges/locked_images/lock_0"));
        Assert.False(shown("medium_stages/badges/locked_images/lock_1"));
        Assert.True(shown("star_images/stars_1/star_1/filled_star"));
        Assert.False(shown("star_images/stars_1/star_2/filled_star"));
        Assert.True(GameObject.Find("medium_button").GetComponent<Image>().enabled);
        Assert.False(GameObject.Find("easy_button").GetComponent<Image>().enabled);

        // Each blocking panel is opened in turn and every menu button is pressed under it. The
        // asserts after the loop show none had an effect: medium stays chosen, the stage stays 0
        // and race_locked never opened.
        foreach (string name in new[] { "race_locked", "rate_us", "r_u_sure", "no_net" })
        {
            // Transform.Find is used because the panels start inactive and GameObject.Find would
            // miss them.
            GameObject panel = GameObject.Find("canvas").transform.Find(name).gameObject;
            panel.SetActive(true);
            menu.hard();
            menu.next_stage();
            menu.car_selection_scene();
            panel.SetActive(false);
        }
        Assert.True(shown("medium_stages"));
        Assert.Equal(0, static_class.selected_scene);
        Assert.False(shown("canvas/race_locked"));
    }

    [Fact]
    public void J03_browsing_keeps_the_stage_in_bounds_and_eases_the_camera_to_it()
    {
        stage_selection_manager menu = MenuScene.Build();
        Engine.RunFrames(2);
        Transform cam = Camera.main.transform;

        // Twelve presses go past the last stage, so the index stops at 8; the prev loop below
        // stops at 0 the same way.
        for (int i = 0; i < 12; i++) menu.next_stage();
        Assert.Equal(8, static_class.selected_scene);
        // One frame in, the camera is still short of its target, so it eases rather than jumps.
        // After 200 frames it rests at z 160 for stage 8 and at z 0 for stage 0, at height 5 both
        // times.
        Engine.Frame();
        Assert.True(cam.position.z < 150);
        Engine.RunFrames(200);
        Assert.Equal(160, cam.position.z, 3);
        Assert.Equal(5, cam.position.y, 3);

        for (int i = 0; i < 12; i++) menu.prev_stage();
        Assert.Equal(0, static_class.selected_scene);
        Engine.RunFrames(200);
        Assert.Equal(0, cam.position.z, 3);
        Assert.Equal(5, cam.position.y, 3);
    }

    [Fact]
    public void J04_an_open_stage_loads_the_garage_behind_the_bar_and_a_locked_one_opens_race_locked()
    {
        // Loads build index 0 through the scene loader, unlike the tests that build the menu
        // directly.
        load(0);
        var menu = find<stage_selection_manager>("stage_selection_manager");

        // Stage 1 is locked on the default save, so play opens race_locked and no loading bar
        // appears. The panel must be closed before the next button works.
        menu.next_stage();
        menu.car_selection_scene();
        Assert.True(shown("canvas/race_locked"));
        Assert.Null(GameObject.Find("loading_bar"));
        GameObject.Find("race_locked").GetComponent<deactive_parent>().deactive_p();

        // Stage 0 is open. The next race becomes stage 1 of difficulty 0 and the loading slider is
        // already full; one frame later build index 1 has replaced the menu.
        menu.prev_stage();
        menu.car_selection_scene();
        Assert.Equal(1, static_class.next_race_index);
        Assert.Equal(0, static_class.next_dificulty);
        Assert.Equal(1, find<Slider>("slider").value);
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("vehicle_selection_manager"));
        Assert.Null(GameObject.Find("stage_selection_manager"));
    }

    [Fact]
    public void J04_past_stage_8_the_next_race_is_stage_0_of_the_next_difficulty_and_hard_wraps_to_easy()
    {
        stage_selection_manager menu = MenuScene.Build();
        Engine.RunFrames(2);
        GameObject race_locked = GameObject.Find("canvas").transform.Find("race_locked").gameObject;
        (int, int) next_after(Action difficulty, int stage)
        {
            // Chooses the group, then rewinds eight times to stage 0 so that the walk always
            // starts from the same stage before advancing to the wanted one.
            difficulty();
            for (int i = 0; i < 8; i++) menu.prev_stage();
            for (int i = 0; i < stage; i++) menu.next_stage();
            menu.car_selection_scene();
            // Closes race_locked in case the stage was locked, since an open panel would block the
            // buttons on the next call.
            race_locked.SetActive(false);
            return (static_class.next_race_index, static_class.next_dificulty);
        }

        // Easy stage 7 leads to easy stage 8. Past stage 8, medium leads to stage 0 of difficulty
        // 2, and hard wraps back to stage 0 of easy.
        Assert.Equal((8, 0), next_after(menu.easy, 7));
        Assert.Equal((0, 2), next_after(menu.medium, 8));
        Assert.Equal((0, 0), next_after(menu.hard, 8));
    }

    [Fact]
    public void J05_after_three_unrated_plays_rate_us_opens_and_rating_resets_the_count_then_opens_the_store()
    {
        default_save();
        edit_save(s => s.played_with_out_rating = 3);
        // Difficulty 1 makes the menu open on the medium group instead of easy.
        static_class.selected_difficulty = 1;
        stage_selection_manager menu = MenuScene.Build();
        Engine.RunFrames(2);
        // Three plays without rating, on a save that is not rated, open the prompt on start.
        Assert.True(menu.rate_us.activeSelf);
        Assert.True(shown("medium_stages") && GameObject.Find("easy_stages") == null);

        // Offline, the first rating step shows no_net instead of the confirm panel, yet the
        // unrated count is still reset to 0.
        Application.internetReachability = NetworkReachability.NotReachable;
        menu.rate_five_stars_1();
        Assert.True(menu.no_net.activeSelf);
        Assert.False(menu.r_u_sure.activeSelf);
        Assert.Equal(0, saved.played_with_out_rating);

        menu.no_net.SetActive(false);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Online, the confirm panel opens. The second step opens the store page, marks the save as
        // rated and closes both panels.
        menu.rate_five_stars_1();
        Assert.True(menu.r_u_sure.activeSelf);
        menu.rate_five_stars_2();
        Assert.Equal("market://details?id=com.DefaultCompany.Game", Application.openedURL);
        Assert.True(saved.rated);
        Assert.False(menu.rate_us.activeSelf || menu.r_u_sure.activeSelf);
    }

    [Fact]
    public void J05_the_prompt_needs_three_plays_unrated_and_no_resets_the_count()
    {
        stage_selection_manager menu_after(int plays, bool rated)
        {
            // Resets the engine so that each call starts from a fresh scene and save.
            Engine.Reset();
            default_save();
            edit_save(s => { s.played_with_out_rating = plays; s.rated = rated; });
            stage_selection_manager menu = MenuScene.Build();
            Engine.RunFrames(2);
            return menu;
        }

        // Two plays are too few, and a rated save gets no prompt; declining with no() resets the
        // count.
        Assert.False(menu_after(2, false).rate_us.activeSelf);
        Assert.False(menu_after(3, true).rate_us.activeSelf);
        menu_after(3, false).no();
        Assert.Equal(0, saved.played_with_out_rating);
    }

    [Fact]
    public void J06_reset_progress_rewrites_the_first_save_and_sensitivity_steps_a_tenth_down_to_zero()
    {
        default_save();
        edit_save(s => { s.coins = 5000; s.unlocked_stages[0, 1] = s.unlocked_cars[3] = true; s.stars_taken[0, 0] = 3; });
        stage_selection_manager menu = MenuScene.Build();
        Engine.RunFrames(2);

        // load_game rewrites the save to the first-start values: 100 coins, only stage 0 and car 7
        // unlocked, car 0 bought and stars cleared. That is why stage 1 is locked again below.
        menu.load_game();
        save_game reset = saved;
        Assert.Equal(100, reset.coins);
        Assert.False(reset.unlocked_stages[0, 1] || reset.unlocked_cars[3]);
        Assert.True(reset.unlocked_stages[0, 0] && reset.unlocked_cars[7] && reset.purchased_cars[0]);
        Assert.Equal(0, reset.stars_taken[0, 0]);
        menu.next_stage();
        menu.car_selection_scene();
        Assert.True(shown("canvas/race_locked"));

        // One step up gives 0.6. Ten steps down end at exactly 0, not below it.
        menu.inc_sentivity();
        Assert.Equal(0.6f, static_class.steering_sensetivity, 4);
        for (int i = 0; i < 10; i++) menu.dec_sentivity();
        Assert.Equal(0, static_class.steering_sensetivity);
    }
}
