/*
 * Builds the garage scene and hands its vehicle_switch back to the caller. Build first lays out
 * the camera, sounds, canvas, the settings panel with two sliders and the colour panel, whose
 * gradient reads a generated 256 x 1 texture. It then creates vehicle_switch and fills in its
 * labels, prices, spec and price rows and the eight cars, whose arrays share one index. The car
 * stand with its camera icons comes last.
 */
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Scene 1, the garage: eight cars on a stand with their specs and prices, the buy, select and
/// lock controls, the settings and colour panels, and the orbiting camera.
/// </summary>
public static class GarageScene
{
    /// <summary>
    /// Price of car i at index i: car 0 costs 0, cars 1 to 6 climb by 2000 to 12000, and car 7
    /// costs 100. vehicle_switch gets this same array, not a copy.
    /// </summary>
    public static readonly int[] car_prices = { 0, 2000, 4000, 6000, 8000, 10000, 12000, 100 };

    public static vehicle_switch Build()
    {
        MainCamera(new Vector3(0, 33, -8));
        Sounds(6);
        GameObject canvas = Ui("canvas", null, 640, 360, typeof(Canvas));
        Label("coin_t", canvas, 1200, 680);

        GameObject settings = Panel("settings_p", canvas, true);
        Ui("turning_senstivity", settings, 640, 400, typeof(Slider));
        Ui("velocity_effect", settings, 640, 300, typeof(Slider));

        GameObject colours = Panel("color_slider", canvas, true);
        var gradient = Ui("color_line", colours, 640, 100, typeof(color_gradient)).GetComponent<color_gradient>();
        gradient.img = Ui("color_preview", colours, 640, 200, typeof(Image)).GetComponent<Image>();
        gradient.g = Ui("color_marker", colours, 640, 100, typeof(Image));
        gradient.t = new Texture2D(256, 1);
        // Red falls and green rises along the strip while blue stays 0.5: x = 0 gives (1, 0, 0.5)
        // and x = 255 gives (0, 1, 0.5).
        for (int x = 0; x < 256; x++) gradient.t.SetPixel(x, 0, new Color(1 - x / 255f, x / 255f, 0.5f));
        gradient.multiplier = 0.2f;

        foreach (string name in new[] { "car_locked", "car_not_purchased", "not_enough_money" }) Panel(name, canvas, true, true);
        foreach (string name in new[] { "buy_car", "boss_not_defeated", "select_car" }) Panel(name, canvas, true);
        LoadingBar(canvas);

        var garage = Make("vehicle_selection_manager").AddComponent<vehicle_switch>();
        garage.turn_t = Label("turn_t", settings, 800, 400);
        garage.velocity_t = Label("velocity_t", settings, 800, 300);
        garage.color_line = gradient.gameObject;
        garage.car_prices = car_prices;
        garage.specs = Ui("specs", canvas, 200, 400);
        garage.prices = Ui("prices", canvas, 640, 150);
        garage.cars = new GameObject[8];
        garage.car_material_colors = new Material[8];
        for (int i = 0; i < 8; i++)
        {
            // Top speed climbs 20 a car, from 100 for car 0 to 240 for car 7.
            Label("spec_" + i, garage.specs, 200, 400, "car " + i + ": top speed " + (100 + 20 * i));
            Label("locked_price_text", Ui("price_" + i, garage.prices, 640, 150), 640, 150);
            GameObject car = Make("car_" + i, null, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(vehicle_color_selection_manager));
            car.GetComponent<MeshFilter>().mesh = new Mesh { uv = new Vector2[4] };
            garage.car_material_colors[i] = car.GetComponent<MeshRenderer>().material;
            garage.cars[i] = car;
        }

        var stand = Make("car_stand").AddComponent<cam_rotation>();
        stand.transform.position = new Vector3(0, 30, 0);
        stand.cam_images = new[] { Panel("orbit_icon", canvas, false), Panel("fixed_icon", canvas, true) };
        return garage;
    }
}
