using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Scenes 29 and 30, the road-puzzle prototype; two, as T toggles hand editing in the one and leaves
/// for scene 0 (refrence_keeper) in the other. 29, the level editor: level_creater1 on "level_tool"
/// (with its hint) lays a 2 x 3 grid of "center" blocks, each labelled with its type, and hands over
/// to "play_camera" and "car"; "fit" (level_creater) scales "level" to the ground the camera sees.
/// 30, the road seen from above (4 units are 249 pixels, (0, 0) at the centre): pieces under "level",
/// two "block"s, path_finder on "finder" and traffic, rotation on "tiles" with the puzzle car it
/// starts, a clickable "image", and the wheel-collider car on its own road at x = 100.
/// </summary>
public static class PuzzleScene
{
    public static void Build(int index)
    {
        if (index == 29) Editor();
        else Road();
    }

    static void Editor()
    {
        MainCamera(new Vector3(0, 20, -5));
        GameObject.Find("Main Camera").transform.rotation = Quaternion.Euler(90, 0, 0);
        Box("ground", null, new Vector3(0, -1.5f, 0), new Vector3(200, 1, 200));
        var tool = Make("level_tool", null, null, typeof(level_creater1)).GetComponent<level_creater1>();
        tool.blocks = new[] { "a", "b", "c" }.Select(type =>
        {
            GameObject b = Make("block_" + type, null, "center", typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer)).AsPrefab();
            Label("tile", b, 0, 0, type);
            b.transform.localScale = new Vector3(8, 1, 8);
            return b;
        }).ToArray();
        (tool.rows, tool.coloumns, tool.scale, tool.total_process_time) = (2, 3, 10, 0.6f);
        (tool.parent, tool.camera1, tool.car) = (Make("grid").transform, Make("play_camera"), Make("car"));
        tool.camera1.SetActive(false);
        tool.car.SetActive(false);
        Label("hint", tool.gameObject, 640, 40, "W type, T hand, G grid, P drop, S play");
        var fit = Make("fit", null, null, typeof(level_creater)).GetComponent<level_creater>();
        (fit.level, fit.indicator, fit.no_of_rows, fit.no_of_coloumns) = (Make("level"), Make("corner").AsPrefab(), 2, 3);
    }

    static void Road()
    {
        MainCamera(new Vector3(0, 10, 0), typeof(refrence_keeper));
        GameObject.Find("Main Camera").transform.rotation = Quaternion.Euler(90, 0, 0);
        GameObject canvas = Ui("canvas", null, 640, 360, typeof(Canvas));
        GameObject level = Make("level");
        foreach (var (x, z) in new[] { (0, 0), (0, 4), (4, 4), (8, 4), (20, 20) }) Piece(level, x, z);
        foreach (var (x, z) in new[] { (0, -4), (-8, 4) }) Box("block_" + x + "_" + z, "block", new Vector3(x, -0.5f, z), new Vector3(4, 1, 4)).AddComponent<rotated>();
        var finder = Make("finder", null, null, typeof(MeshRenderer), typeof(path_finder)).GetComponent<path_finder>();
        Make("start", finder.gameObject).transform.position = Vector3.up;
        (finder.level, finder.indicator) = (level, Make("indicator"));
        GameObject car = Make("traffic_car", null, null, typeof(Rigidbody), typeof(traffic_car)).AsPrefab();
        car.transform.position = new Vector3(0, 0.5f, 0);
        car.transform.localScale = new Vector3(1, 1, 2);
        for (int m = 0; m < 2; m++) Make("model_" + m, car).SetActive(false);
        var spawner = Make("traffic", null, null, typeof(traffic)).GetComponent<traffic>();
        (spawner.traffic_creator, spawner.traffic_car) = (finder.gameObject, car);
        Make("tiles", null, null, typeof(rotation)).GetComponent<rotation>().car = PuzzleCar(canvas);
        Box("image", null, new Vector3(-6, 0, 0), new Vector3(2, 0.2f, 2)).AddComponent<image_detect>();
        WheelCar(canvas);
    }

    static GameObject Box(string name, string tag, Vector3 position, Vector3 scale)
    {
        GameObject g = Make(name, null, tag, typeof(BoxCollider));
        g.transform.position = position;
        g.transform.localScale = scale;
        return g;
    }

    /// <summary>A road piece that turns: a 4 x 4 "road" box under a parent, and four "sensors" facing
    /// out, 3.5 from its centre, so each stands over the neighbouring piece's road (or a "block").</summary>
    static void Piece(GameObject level, float x, float z)
    {
        GameObject p = Make("piece_" + x + "_" + z, level, null, typeof(rotated));
        p.transform.position = new Vector3(x, 0, z);
        GameObject road = Make("road", p, "road", typeof(BoxCollider), typeof(MeshRenderer));
        road.transform.localPosition = new Vector3(0, -0.5f, 0);
        road.transform.localScale = new Vector3(4, 1, 4);
        for (int yaw = 0; yaw < 360; yaw += 90)
        {
            GameObject sensor = Make("sensor", p, "sensors", typeof(MeshRenderer));
            sensor.transform.localEulerAngles = new Vector3(0, yaw, 0);
            sensor.transform.position = p.transform.position + Vector3.up + sensor.transform.forward * 3.5f;
        }
    }

    /// <summary>The puzzle car on the start piece, off until "tiles" drive: its countdown ("digits",
    /// the light first) and a steering wheel of radius 100 at the bottom right.</summary>
    static GameObject PuzzleCar(GameObject canvas)
    {
        GameObject car = Make("puzzle_car", null, null, typeof(Rigidbody), typeof(puzzle_car_movement));
        car.transform.position = new Vector3(0, 0.5f, 0);
        var drive = car.GetComponent<puzzle_car_movement>();
        (drive.speed, drive.turn_speed, drive.time_to_start, drive.radius) = (6, 90, 3, 100);
        drive.steering_wheel = Ui("steering_wheel", canvas, 1100, 150, typeof(Image)).transform;
        drive.digits = Ui("digits", canvas, 640, 600);
        Ui("light", drive.digits, 640, 600, typeof(Image));
        Label("countdown", drive.digits, 640, 560, "3 2 1");
        drive.digits.SetActive(false);
        car.SetActive(false);
        return car;
    }

    /// <summary>A wheel-collider car at x = 100 on a long road that A/D turn (untagged, as
    /// traffic_car takes a "road" for a piece with a parent), with a "block" strip
    /// from z = 60 on the road's right half, just right of the car's middle: body box first, a
    /// front and a back wheel with their tyre meshes, three sounds (a 3 s count clip, then 1 s
    /// clips), the countdown ring and numbers, and three lives.</summary>
    static void WheelCar(GameObject canvas)
    {
        Box("road", null, new Vector3(100, -0.5f, 0), new Vector3(20, 1, 4000)).AddComponent<rotate_the_road>().rotation_speed = 30;
        Box("block_strip", "block", new Vector3(105.1f, 0.1f, 530), new Vector3(9.8f, 0.2f, 940));
        GameObject car = Make("wheel_car", null, null, typeof(Rigidbody), typeof(RearWheelDrive), typeof(life_bar_and_score), typeof(EasySuspension),
            typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(car_audio_manager), typeof(initial_count_sequence));
        car.transform.position = new Vector3(100, 0.5f, 0);
        car.GetComponent<Rigidbody>().mass = 400;
        Make("body", car, null, typeof(BoxCollider)).transform.localScale = new Vector3(2, 1, 4);
        foreach (float z in new[] { 1.5f, -1.5f })
        {
            GameObject wheel = Make(z > 0 ? "front_wheel" : "back_wheel", car, null, typeof(WheelCollider));
            wheel.transform.localPosition = new Vector3(1, 0, z);
            Make("tyre", wheel, null, z > 0 ? typeof(front_tyre_movements) : typeof(back_tyre_movements));
        }
        var drive = car.GetComponent<RearWheelDrive>();
        (drive.indic, drive.place_ob, drive.life_bar, drive.rotational_speed) = (Make("indic"), Make("place"), Ui("lives", canvas, 100, 600), 10);
        for (int i = 0; i < 3; i++) Ui("life_" + i, drive.life_bar, 60 + 40 * i, 600, typeof(Image));
        GameObject ring = Ui("ring_and_numbers", canvas, 640, 360);
        car.GetComponent<initial_count_sequence>().ring_and_numbers = new[] { Ui("ring", ring, 640, 360, typeof(Image)) }.Concat(Enumerable.Range(1, 3).Select(n =>
        {
            GameObject number = Label("number_" + n, ring, 640, 360, (4 - n).ToString()).gameObject;
            number.SetActive(n == 1);
            return number;
        })).ToArray();
        AudioSource[] sounds = car.GetComponents<AudioSource>();
        sounds[0].clip = AudioClip.Create("count", 3 * 44100, 1, 44100, false);
        sounds[1].clip = sounds[2].clip = AudioClip.Create("engine", 44100, 1, 44100, false);
    }
}
