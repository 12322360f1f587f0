/*
 * Builds the stage menu and returns its stage_selection_manager. For each of three difficulties it
 * makes a group of nine stage objects, nine lock images and nine rows of three stars. It stores
 * the group and a background button image in the manager's arrays at the same index d.
 */
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Scene 0, the stage menu: three stage groups of nine stages, each group ending with its badges
/// (its locked_images and star_images rows), the panels, sound_obj, coin_t and loading_bar.
/// </summary>
public static class MenuScene
{
    public static stage_selection_manager Build()
    {
        MainCamera(new Vector3(0, 5, -10));
        Sounds(6);
        GameObject canvas = Ui("canvas", null, 640, 360, typeof(Canvas));

        var manager = Make("stage_selection_manager").AddComponent<stage_selection_manager>();
        manager.stages = new GameObject[3];
        manager.back_ground_button_image = new GameObject[3];
        string[] groups = { "easy", "medium", "hard" };
        for (int d = 0; d < 3; d++)
        {
            GameObject group = Make(groups[d] + "_stages");
            // Stages sit 20 apart along z, with stage 8 at z = 160.
            for (int i = 0; i < 9; i++) Make("stage_" + i, group).transform.position = new Vector3(0, 0, 20 * i);
            GameObject badges = Make("badges", group), locks = Make("locked_images", badges);
            for (int i = 0; i < 9; i++) Ui("lock_" + i, locks, 100 + 120 * i, 300, typeof(Image));
            GameObject stars = Ui("star_images", badges, 640, 250);
            for (int i = 0; i < 9; i++)
            {
                GameObject stage = Ui("stars_" + i, stars, 100 + 120 * i, 250);
                // Stars step 30 apart around their stage's x, so stage 0 has them at 70, 100 and
                // 130.
                for (int j = 0; j < 3; j++) Panel("filled_star", Ui("star_" + j, stage, 70 + 120 * i + 30 * j, 250, typeof(Image)), false);
            }
            manager.stages[d] = group;
            // The buttons sit at x = 400, 640 and 880 for easy, medium and hard.
            manager.back_ground_button_image[d] = Ui(groups[d] + "_button", canvas, 400 + 240 * d, 650, typeof(Image));
        }
        Panel("race_locked", canvas, true, true);
        manager.rate_us = Panel("rate_us", canvas, false, true);
        manager.r_u_sure = Panel("r_u_sure", canvas, false, true);
        manager.no_net = Panel("no_net", canvas, false, true);
        Label("coin_t", canvas, 1200, 680);
        LoadingBar(canvas);
        return manager;
    }
}
