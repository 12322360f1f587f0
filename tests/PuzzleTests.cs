using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class PuzzleTests : GameTest
{
    static void click()
    {
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.RunFrames(2);
    }

    [Fact]
    public void J34_a_click_turns_a_block_or_road_piece_a_quarter_turn_each_time()
    {
        MainCamera(new Vector3(0, 10, 0));
        GameObject.Find("Main Camera").transform.rotation = Quaternion.Euler(90, 0, 0);
        Make("tiles", null, null, typeof(rotation));
        GameObject block = Make("block", null, "block", typeof(BoxCollider), typeof(rotated));
        GameObject piece = Make("piece", null, null, typeof(rotated));
        Make("road", piece, "road", typeof(BoxCollider));
        piece.transform.position = new Vector3(3, 0, 0);
        Engine.Frame();

        Input.mousePosition = new Vector3(640, 360, 0);
        click();
        Assert.Equal(90, block.transform.localEulerAngles.y, 2);
        click();
        Assert.Equal(180, block.transform.localEulerAngles.y, 2);

        Camera.main.transform.position = new Vector3(3, 10, 0);
        click();
        Assert.Equal(90, piece.transform.localEulerAngles.y, 2);
    }

    static void press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    /// <summary>Loose blocks (not in the grid) standing at that spot or dropped onto it.</summary>
    static string[] loose_at(float x, float z) => Object.FindObjectsOfType<Rigidbody>()
        .Where(r => r.transform.parent == null && Mathf.Abs(r.transform.position.x - x) < 0.01f && Mathf.Abs(r.transform.position.z - z) < 0.01f)
        .Select(r => r.name).ToArray();

    static Rigidbody[] falling() => Object.FindObjectsOfType<Rigidbody>().Where(r => r.velocity.y < 0).ToArray();

    [Fact]
    public void J32_the_editor_builds_a_grid_edits_a_selected_tile_drops_blocks_and_starts_play()
    {
        MainCamera(new Vector3(0, 20, -5));
        Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
        Make("ground", null, null, typeof(BoxCollider)).transform.position = new Vector3(0, -1.5f, 0);
        GameObject.Find("ground").transform.localScale = new Vector3(200, 1, 200);
        GameObject[] blocks = new[] { "block_a", "block_b", "block_c" }.Select(n => Make(n, null, "center", typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer)).AsPrefab()).ToArray();
        foreach (GameObject b in blocks) b.transform.localScale = new Vector3(8, 1, 8);
        var tool = Make("level_tool", null, null, typeof(level_creater1)).GetComponent<level_creater1>();
        (tool.blocks, tool.rows, tool.coloumns, tool.scale, tool.total_process_time) = (blocks, 2, 3, 10, 0.6f);
        (tool.parent, tool.camera1, tool.car) = (Make("grid").transform, Make("play_camera"), Make("car"));
        tool.camera1.SetActive(false);
        tool.car.SetActive(false);
        var fit = Make("fit", null, null, typeof(level_creater)).GetComponent<level_creater>();
        (fit.level, fit.indicator, fit.no_of_rows, fit.no_of_coloumns) = (Make("level"), Make("corner").AsPrefab(), 2, 3);
        Engine.Frame();

        Assert.Equal(new[] { -10f, 0, 10, -10, 0, 10 }, Enumerable.Range(0, 6).Select(i => tool.parent.GetChild(i).position.x));
        Assert.Equal(new[] { -5f, -5, -5, 5, 5, 5 }, Enumerable.Range(0, 6).Select(i => tool.parent.GetChild(i).position.z));
        Assert.Equal(21 * Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6) * 16 / 9 / 9, fit.level.transform.localScale.x, 3);
        Assert.Equal(21 * Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6) / 6, fit.level.transform.localScale.z, 3);

        Input.mousePosition = new Vector3(640, 360, 0);
        click();
        Assert.Equal(Color.green, tool.parent.GetChild(1).GetComponent<MeshRenderer>().material.color);
        press(KeyCode.W);
        Assert.Equal(new[] { "block_a(Clone)" }, loose_at(0, -5));
        press(KeyCode.W);
        Assert.Equal(new[] { "block_b(Clone)" }, loose_at(0, -5));

        Transform old = tool.parent.GetChild(0);
        press(KeyCode.G);
        Assert.True(old != null);
        press(KeyCode.T);
        press(KeyCode.G);
        Assert.True(old == null);
        Assert.Equal(6, tool.parent.childCount);

        press(KeyCode.P);
        Engine.RunFrames(3);
        Assert.Empty(falling());
        Engine.RunFrames(4);
        Transform first = Assert.Single(falling()).transform;
        Assert.Equal((-10f, -5f), (first.position.x, first.position.z));
        Engine.RunFrames(60);
        Assert.Equal(6, falling().Length);
        press(KeyCode.S);
        Assert.True(tool.camera1.activeSelf && tool.car.activeSelf && !tool.gameObject.activeSelf);
    }

    /// <summary>A road piece: a 4 x 4 "road" box under a parent, and four "sensors" facing out, 3.5
    /// from its centre, so each stands over the neighbouring piece's road (or a "block").</summary>
    static GameObject piece(GameObject level, float x, float z)
    {
        GameObject p = Make("piece_" + x + "_" + z, level);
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
        return p;
    }

    [Fact]
    public void J33_the_pieces_linked_to_the_start_are_found_and_cars_from_the_dead_end_turn_through_them()
    {
        MainCamera(new Vector3(0, 30, 0), typeof(refrence_keeper));
        GameObject level = Make("level");
        GameObject a = piece(level, 0, 0), b = piece(level, 0, 4), c = piece(level, 4, 4), d = piece(level, 8, 4), lone = piece(level, 20, 20);
        GameObject block = Make("block", null, "block", typeof(BoxCollider));
        block.transform.position = new Vector3(0, -0.5f, -4);
        block.transform.localScale = new Vector3(4, 1, 4);
        var finder = Make("finder", null, null, typeof(MeshRenderer), typeof(path_finder)).GetComponent<path_finder>();
        Make("start", finder.gameObject).transform.position = Vector3.up;
        (finder.level, finder.indicator) = (level, Make("indicator"));
        GameObject car = Make("traffic_car", null, null, typeof(Rigidbody), typeof(traffic_car)).AsPrefab();
        car.transform.position = new Vector3(0, 0.5f, 0);
        car.transform.localScale = new Vector3(1, 1, 2);
        for (int m = 0; m < 2; m++) Make("model_" + m, car).SetActive(false);
        var spawner = Make("traffic", null, null, typeof(traffic)).GetComponent<traffic>();
        (spawner.traffic_creator, spawner.traffic_car) = (finder.gameObject, car);
        Engine.Frame();

        Assert.Equal(new[] { a, b, c, d }.OrderBy(p => p.name), finder.already_connected_obj.OrderBy(p => p.name));
        finder.vanish();
        Assert.True(lone.transform.GetComponentsInChildren<MeshRenderer>().All(r => !r.enabled));
        Assert.True(a.transform.GetComponentsInChildren<MeshRenderer>().All(r => r.enabled));
        GameObject[] cars = Object.FindObjectsOfType<traffic_car>().Select(t => t.gameObject).ToArray();
        Assert.Equal(30, cars.Length);
        Assert.All(cars, t => near(new Vector3(-1, 0.5f, -3.5f), t.transform.position));
        Assert.All(cars, t => near(Vector3.forward, t.transform.forward));
        Assert.All(cars, t => Assert.Single(t.transform.GetComponentsInChildren<Transform>().Skip(1)));

        Engine.RunFrames(150);
        Assert.All(cars, t => near(Vector3.right, t.transform.forward, 0.001f));
        Assert.All(cars, t => Assert.True(t.transform.position.x > 2 && t.transform.position.z > 2 && t.transform.position.z < 6, t.transform.position.ToString()));

        GameObject e = piece(level, 0, 8);
        press(KeyCode.Space);
        Assert.Contains(e, finder.already_connected_obj);
        Assert.Equal(31, Object.FindObjectsOfType<traffic_car>().Length);
    }
}
