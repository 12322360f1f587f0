/*
 * Drives the garage scene through vehicle_switch. Each test writes the menu's default save,
 * optionally edits it, loads scene 1, calls the manager's button methods, and checks which car,
 * spec, price and button objects are active, what the save file holds and which panels are open.
 * An open panel blocks most actions, so tests close it with deactive_p or SetActive before going
 * on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// Every name the display can show: model, spec and price for each of eight cars, then the
    /// three action buttons.
    /// </summary>
    static readonly string[] display = Enumerable.Range(0, 8).SelectMany(i => new[] { "car_" + i, "spec_" + i, "price_" + i })
        .Concat(new[] { "buy_car", "select_car", "boss_not_defeated" }).ToArray();

    /// <summary>
    /// Returns the names GameObject.Find locates, which are only active objects, in this array's
    /// order, so assertions compare ordered arrays.
    /// </summary>
    static string[] showing() => display.Where(name => GameObject.Find(name) != null).ToArray();

    /// <summary>
    /// Transform.Find also reaches inactive children, which GameObject.Find cannot, so closed
    /// panels can still be checked.
    /// </summary>
    static GameObject panel(string name) => GameObject.Find("canvas").transform.Find(name).gameObject;

    /// <summary>
    /// The edit goes into the save file before the scene loads, so the garage reads it on its first
    /// frame.
    /// </summary>
    static vehicle_switch garage(Action<save_game> change = null)
    {
        default_save();
        if (change != null) edit_save(change);
        load(1);
        return find<vehicle_switch>("vehicle_selection_manager");
    }

    [Fact]
    public void J07_next_and_prev_wrap_and_show_each_cars_specs_price_and_control_from_the_save()
    {
        vehicle_switch g = garage(s => s.unlocked_cars[1] = s.purchased_cars[1] = true);
        // Car 0 shows only its model and spec.
        Assert.Equal(new[] { "car_0", "spec_0" }, showing());

        // prev from car 0 wraps to car 7, which is not bought, so its price and buy button show,
        // and its locked price reads 100.
        g.prev();
        Engine.Frame();
        Assert.Equal(new[] { "car_7", "spec_7", "price_7", "buy_car" }, showing());
        Assert.Equal("100", find<Text>("locked_price_text").text);

        // Two nexts wrap 7 → 0 → 1. Car 1 is unlocked and bought in the edit, so select shows.
        g.next();
        g.next();
        Engine.Frame();
        Assert.Equal(new[] { "car_1", "spec_1", "select_car" }, showing());

        // Car 2 is not unlocked, so only boss_not_defeated is offered.
        g.next();
        Engine.Frame();
        Assert.Equal(new[] { "car_2", "spec_2", "boss_not_defeated" }, showing());
    }

    [Fact]
    public void J08_buying_takes_the_price_and_saves_the_car_and_too_few_coins_open_not_enough_money()
    {
        vehicle_switch g = garage(s => s.unlocked_cars[1] = true);
        g.prev();
        Engine.Frame();
        g.buy_car_();
        Engine.Frame();
        // Buying car 7 leaves 0 coins, marks the car bought in the save file, updates coin_t and
        // swaps buy for select.
        Assert.Equal(0, saved.coins);
        Assert.True(saved.purchased_cars[7]);
        Assert.Equal("0", find<Text>("coin_t").text);
        Assert.Equal(new[] { "car_7", "spec_7", "select_car" }, showing());

        // Car 1 is unlocked but not bought. With no coins left, buying opens not_enough_money and
        // leaves the save unchanged.
        g.next();
        g.next();
        Engine.Frame();
        g.buy_car_();
        Assert.True(panel("not_enough_money").activeSelf);
        Assert.False(saved.purchased_cars[1]);
        // The open panel blocks prev, so car 1 stays shown.
        g.prev();
        Engine.Frame();
        Assert.Equal("car_1", showing()[0]);
    }

    [Fact]
    public void J09_select_saves_the_choice_drive_loads_the_stages_race_and_locked_or_unbought_cars_are_refused()
    {
        vehicle_switch g = garage(s => { s.unlocked_cars[6] = true; s.purchased_cars[7] = true; });
        // These statics pick the stage that drive loads.
        static_class.selected_difficulty = 1;
        static_class.selected_scene = 2;

        // Car 1 is locked in this save, so drive opens car_locked, and deactive_p closes it before
        // the test goes on.
        g.next();
        g.drive();
        Assert.True(panel("car_locked").activeSelf);
        panel("car_locked").GetComponent<deactive_parent>().deactive_p();
        // Three prevs go 1 → 0 → 7 → 6. Car 6 is unlocked but not bought, so start_race opens
        // car_not_purchased.
        for (int i = 0; i < 3; i++) g.prev();
        g.start_race();
        Assert.True(panel("car_not_purchased").activeSelf);
        panel("car_not_purchased").GetComponent<deactive_parent>().deactive_p();

        // Car 7 is bought, so select writes 7 to the save.
        g.next();
        g.select_car_();
        Assert.Equal(7, saved.car_selected);
        // Wrapping to car 0 and driving stores 0 in static_class and the save and shows the
        // loading bar. On the next frame it loads build index 2 + 9·1 + 2 = 13 for scene 2 and
        // difficulty 1.
        g.next();
        g.drive();
        Assert.Equal(0, static_class.selected_car);
        Assert.Equal(0, saved.car_selected);
        Assert.NotNull(GameObject.Find("loading_bar"));
        Engine.Frame();
        Assert.Equal(2 + 9 * 1 + 2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J09_an_open_panel_blocks_next_prev_drive_start_race_and_buy_but_the_colour_panel_lets_buy_through()
    {
        vehicle_switch g = garage();
        // The garage's own load_game gives enough coins for buying car 1 to succeed when no panel
        // blocks it.
        g.load_game();
        // color_slider must stay last: the purchase it lets through stays in the save and would
        // break the false expected for any panel after it.
        foreach (string name in new[] { "car_locked", "car_not_purchased", "not_enough_money", "color_slider" })
        {
            GameObject open = panel(name);
            open.SetActive(true);
            g.next();
            Engine.Frame();
            g.prev();
            Engine.Frame();
            // With a panel open, next and prev leave car 0 shown, and neither drive nor start_race
            // loads anything.
            Assert.Equal("car_0", showing()[0]);
            g.drive();
            g.start_race();
            Assert.Null(GameObject.Find("loading_bar"));

            // Move to car 1 with the panel closed, then reopen the panel before buying.
            open.SetActive(false);
            g.next();
            open.SetActive(true);
            g.buy_car_();
            Assert.Equal(name == "color_slider", saved.purchased_cars[1]);
            open.SetActive(false);
            // Close the panel and step back to car 0 so the next panel starts from the same place.
            g.prev();
        }
    }

    [Fact]
    public void J10_settings_show_the_sliders_and_labels_and_the_garage_resets_and_saves_its_game()
    {
        vehicle_switch g = garage();
        g.settings();
        Slider turning = find<Slider>("turning_senstivity"), velocity = find<Slider>("velocity_effect");
        // Opening settings fills the sliders and labels: turning 0.1 shows 1000, and velocity 0.05
        // shows 0.05.
        Assert.Equal(0.1f, turning.value, 4);
        Assert.Equal(0.05f, velocity.value, 4);
        Assert.Equal("1000", g.turn_t.text);
        Assert.Equal("0.05", g.velocity_t.text);

        // The turning label and static_class.turning_torque are the slider value times 10000, so
        // 0.5 gives 5000. The velocity value is copied as it is.
        turning.value = 0.5f;
        g.steering_change();
        velocity.value = 0.2f;
        g.velocity_effect_change();
        Assert.Equal(5000, static_class.turning_torque);
        Assert.Equal("5000", g.turn_t.text);
        Assert.Equal(0.2f, static_class.velocity_effect_over_turning);
        Assert.Equal("0.2", g.velocity_t.text);
        // A second settings call closes the panel, and mobile turns static_class.mobile false.
        g.settings();
        Assert.False(panel("settings_p").activeSelf);
        g.mobile();
        Assert.False(static_class.mobile);

        // After load_game and deleting the file, save_game writes 100000 coins, every car unlocked
        // and only car 0 bought.
        g.load_game();
        File.Delete(save_path);
        g.save_game();
        save_game s = saved;
        Assert.Equal(100000, s.coins);
        Assert.All(s.unlocked_cars, Assert.True);
        Assert.Equal(new[] { true, false, false, false, false, false, false, false }, s.purchased_cars);
    }

    [Fact]
    public void J11_the_colour_panel_samples_the_gradient_under_its_marker_and_paints_the_shown_car()
    {
        vehicle_switch g = garage();
        // Each car mesh starts with four red vertex colours.
        Assert.All(g.cars, car => Assert.Equal(Enumerable.Repeat(Color.red, 4), car.GetComponent<MeshFilter>().mesh.colors));

        g.next();
        g.color_slider();
        Assert.True(panel("color_slider").activeSelf);
        // Moving color_line to (1000, 100) brings the marker there on the next frame, and the
        // preview takes the colour sampled at that point.
        GameObject.Find("color_line").transform.position = new Vector3(1000, 100, 0);
        Engine.Frame();
        Assert.Equal(new Vector3(1000, 100, 0), GameObject.Find("color_marker").transform.position);
        Color sampled = find<Image>("color_preview").color;
        Assert.Equal(new Color(1 - 200 / 255f, 200 / 255f, 0.5f), sampled);

        // color_car paints only the shown car 1, and car 0's material stays white.
        g.color_car();
        Assert.Equal(sampled, g.cars[1].GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.white, g.cars[0].GetComponent<MeshRenderer>().material.color);
        g.color_slider();
        Assert.False(panel("color_slider").activeSelf);
    }

    [Fact]
    public void J12_switch_cam_orbits_with_wasd_zooms_with_the_arrows_and_eases_back_on_leaving()
    {
        garage();
        var stand = find<cam_rotation>("car_stand");
        Transform cam = Camera.main.transform;
        // switch_cam enters orbit mode and swaps the icons.
        stand.switch_cam();
        Assert.True(panel("orbit_icon").activeSelf && !panel("fixed_icon").activeSelf);

        void hold(int frames, params KeyCode[] keys)
        {
            foreach (KeyCode k in keys) Input.SetKey(k, true);
            Engine.RunFrames(frames);
            foreach (KeyCode k in keys) Input.SetKey(k, false);
        }
        // The camera gets 100 frames of W, D and Up, then 50 of S, A and Down, then 50 idle. It
        // must end 8 from (0, 30, 0) with both angles at 3°, so y = 30 + 8·cos 3° ≈ 37.99, looking
        // at the stand.
        hold(100, KeyCode.W, KeyCode.D, KeyCode.UpArrow);
        hold(50, KeyCode.S, KeyCode.A, KeyCode.DownArrow);
        Engine.RunFrames(50);
        double r = 8, angle = 3 * Math.PI / 180;
        Vector3 expected = new Vector3((float)(r * Math.Sin(angle) * Math.Sin(angle)), 30 + (float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle) * Math.Cos(angle)));
        Assert.Equal(0, (cam.position - expected).magnitude, 3);
        Assert.Equal(0, (cam.forward - (stand.transform.position - cam.position).normalized).magnitude, 3);

        // Leaving orbit eases the camera back within 60 frames to (0, 33, -8), facing +z.
        stand.switch_cam();
        Engine.RunFrames(60);
        Assert.True(panel("fixed_icon").activeSelf && !panel("orbit_icon").activeSelf);
        Assert.Equal(0, (cam.position - new Vector3(0, 33, -8)).magnitude, 3);
        Assert.Equal(0, (cam.forward - Vector3.forward).magnitude, 3);
    }
}
