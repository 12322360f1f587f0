using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage menu as the scene holds it: three stage groups of nine stages, each with its
/// locked_images, one star_images row, the panels, sound_obj, coin_t and loading_bar.
/// </summary>
public static class MenuScene
{
    public static GameObject Make(string name, GameObject parent = null, string tag = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (tag != null) g.tag = tag;
        if (parent != null) g.transform.SetParent(parent.transform);
        return g;
    }

    static GameObject Ui(string name, GameObject parent, params Type[] components) =>
        Make(name, parent, null, components.Prepend(typeof(RectTransform)).ToArray());

    static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject g = Ui(name, parent, typeof(Image));
        g.SetActive(active);
        return g;
    }

    public static stage_selection_manager Build()
    {
        Make("Main Camera", null, "MainCamera", typeof(Camera), typeof(AudioListener)).transform.position = new Vector3(0, 5, -10);
        Make("sound_obj", null, null, Enumerable.Repeat(typeof(AudioSource), 6).ToArray());
        GameObject canvas = Ui("canvas", null, typeof(Canvas));

        var manager = Make("stage_selection_manager").AddComponent<stage_selection_manager>();
        manager.stages = new GameObject[3];
        manager.back_ground_button_image = new GameObject[3];
        string[] groups = { "easy", "medium", "hard" };
        for (int d = 0; d < 3; d++)
        {
            GameObject group = Make(groups[d] + "_stages");
            for (int i = 0; i < 9; i++) Make("stage_" + i, group).transform.position = new Vector3(0, 0, 20 * i);
            GameObject locks = Make("locked_images", group);
            for (int i = 0; i < 9; i++) Ui("lock_" + i, locks, typeof(Image));
            manager.stages[d] = group;
            manager.back_ground_button_image[d] = Ui(groups[d] + "_button", canvas, typeof(Image));
        }
        GameObject stars = Ui("star_images", canvas);
        for (int i = 0; i < 9; i++)
        {
            GameObject stage = Ui("stars_" + i, stars);
            for (int j = 0; j < 3; j++) Panel("filled_star", Ui("star_" + j, stage, typeof(Image)), false);
        }
        Panel("race_locked", canvas, true);
        manager.rate_us = Panel("rate_us", canvas, false);
        manager.r_u_sure = Panel("r_u_sure", canvas, false);
        manager.no_net = Panel("no_net", canvas, false);
        Ui("coin_t", canvas, typeof(Text));
        GameObject loading = Ui("loading_bar", canvas);
        GameObject pictures = Ui("loading_images", loading);
        for (int i = 0; i < 3; i++) Panel("loading_image_" + i, pictures, false);
        Ui("slider", loading, typeof(Slider));
        return manager;
    }
}
