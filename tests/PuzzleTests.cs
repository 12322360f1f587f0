/*
 * Plays the puzzle level (build index 30) and the level editor (index 29) through mouse clicks,
 * key presses and direct calls. The checks cover rotations, the set of pieces linked to the start,
 * the traffic that drives through them, and the car's countdown and death. Input is simulated:
 * click holds the button for one frame and then waits two, while press holds a key for one frame.
 * Helpers find loose blocks at a spot and bodies moving down, so the editor's drops can be
 * checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : GameTest
{
    /// <summary>
    /// Holds the left button for exactly one frame and lets two more pass, so each call is one
    /// separate click whose effects have run.
    /// </summary>
    static void click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.RunFrames(2);
    }

    [Fact]
    public void J34_a_click_turns_a_tile_or_the_image_A_turns_the_road_and_the_car_counts_down_drives_steers_and_dies_over_a_block()
    {
        load(30);
        Transform start = GameObject.Find("piece_0_0").transform;
        var output = log();
        // A click on the left image logs pressed and turns the image a quarter turn, so its up
        // points along -x.
        click(266, 360);
        Assert.Contains("pressed", output.ToString());
        near(-Vector3.right, GameObject.Find("image").transform.up);
        // Clicks at screen centre turn piece_0_0 by 90 degrees each, to 90 and then 180; a click
        // lower down turns block_0_-4.
        click(640, 360);
        Assert.Equal(90, start.localEulerAngles.y, 2);
        click(640, 360);
        Assert.Equal(180, start.localEulerAngles.y, 2);
        click(640, 110);
        Assert.Equal(90, GameObject.Find("block_0_-4").transform.localEulerAngles.y, 2);

        // drive() starts the countdown. At 75 frames the first light is yellow and half filled; 80
        // frames later the digits are gone and the car moves at 6 along z.
        find<rotation>("tiles").drive();
        var car = find<puzzle_car_movement>("puzzle_car");
        Image light = car.digits.transform.GetChild(0).GetComponent<Image>();
        Engine.RunFrames(75);
        Assert.Equal(Color.yellow, light.color);
        Assert.Equal(0.5f, light.fillAmount, 1);
        Engine.RunFrames(80);
        Assert.False(car.digits.activeSelf);
        near(new Vector3(0, 0, 6), car.GetComponent<Rigidbody>().velocity);
        output = log();
        // Holding A for 50 frames turns the road to 330 degrees, 30 back from 0, with no death
        // logged yet. The death is logged within the next 20 frames.
        Input.SetKey(KeyCode.A, true);
        Engine.RunFrames(50);
        Input.SetKey(KeyCode.A, false);
        Assert.Equal(330, Object.FindObjectsOfType<rotate_the_road>().Single().transform.localEulerAngles.y, 1);
        Assert.DoesNotContain("die", output.ToString());
        Engine.RunFrames(20);
        Assert.Contains("die", output.ToString());
    }

    /// <summary>
    /// Holds the key for one frame only, so each call counts as a single press.
    /// </summary>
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

    /// <summary>
    /// Bodies with any downward velocity, used to watch the editor's blocks drop one by one.
    /// </summary>
    static Rigidbody[] falling() => Object.FindObjectsOfType<Rigidbody>().Where(r => r.velocity.y < 0).ToArray();

    [Fact]
    public void J32_the_editor_builds_a_grid_edits_a_selected_tile_drops_blocks_and_starts_play()
    {
        load(29);
        var tool = find<level_creater1>("level_tool");
        var fit = find<level_creater>("fit");

        // The grid is 3 by 2: x at -10, 0 and 10 for rows at z -5 and 5.
        Assert.Equal(new[] { -10f, 0, 10, -10, 0, 10 }, Enumerable.Range(0, 6).Select(i => tool.parent.GetChild(i).position.x));
        Assert.Equal(new[] { -5f, -5, -5, 5, 5, 5 }, Enumerable.Range(0, 6).Select(i => tool.parent.GetChild(i).position.z));
        // Expected scale is 21 × tan 30° × 16/9 / 9 ≈ 2.39 across and 21 × tan 30° / 6 ≈ 2.02
        // deep.
        Assert.Equal(21 * Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6) * 16 / 9 / 9, fit.level.transform.localScale.x, 3);
        Assert.Equal(21 * Mathf.Sin(Mathf.PI / 6) / Mathf.Cos(Mathf.PI / 6) / 6, fit.level.transform.localScale.z, 3);

        // Clicking the centre selects tile 1 at (0, -5) and tints it green. W then drops block_a
        // there, and a second W leaves only block_b at that spot.
        click(640, 360);
        Assert.Equal(Color.green, tool.parent.GetChild(1).GetComponent<MeshRenderer>().material.color);
        press(KeyCode.W);
        Assert.Equal(new[] { "block_a(Clone)" }, loose_at(0, -5));
        press(KeyCode.W);
        Assert.Equal(new[] { "block_b(Clone)" }, loose_at(0, -5));

        // G alone keeps the old tile. After T, G destroys it and the grid still holds 6 tiles.
        Transform old = tool.parent.GetChild(0);
        press(KeyCode.G);
        Assert.True(old != null);
        press(KeyCode.T);
        press(KeyCode.G);
        Assert.True(old == null);
        Assert.Equal(6, tool.parent.childCount);

        // After P, no block falls for 3 frames; the first, at (-10, -5), is falling by frame 7,
        // and all 6 are falling by frame 67.
        press(KeyCode.P);
        Engine.RunFrames(3);
        Assert.Empty(falling());
        Engine.RunFrames(4);
        Transform first = Assert.Single(falling()).transform;
        Assert.Equal((-10f, -5f), (first.position.x, first.position.z));
        Engine.RunFrames(60);
        Assert.Equal(6, falling().Length);
        // S switches to play: camera1 and the car turn on and the editor tool turns off.
        press(KeyCode.S);
        Assert.True(tool.camera1.activeSelf && tool.car.activeSelf && !tool.gameObject.activeSelf);
    }

    [Fact]
    public void J33_the_pieces_linked_to_the_start_are_found_and_cars_from_the_dead_end_turn_through_them()
    {
        load(30);
        var finder = find<path_finder>("finder");
        GameObject start = GameObject.Find("piece_0_0"), lone = GameObject.Find("piece_20_20");

        // Only four pieces link to the start piece.
        Assert.Equal(new[] { "piece_0_0", "piece_0_4", "piece_4_4", "piece_8_4" }, finder.already_connected_obj.Select(p => p.name).OrderBy(n => n));
        // vanish() hides every renderer under the unlinked piece_20_20 and keeps the start piece
        // drawn.
        finder.vanish();
        Assert.True(lone.transform.GetComponentsInChildren<MeshRenderer>().All(r => !r.enabled));
        Assert.True(start.transform.GetComponentsInChildren<MeshRenderer>().All(r => r.enabled));
        // Thirty traffic cars start together at (-1, 0.5, -3.5) facing +z, each with exactly one
        // child. Skip(1) drops the car's own transform, which GetComponentsInChildren includes.
        GameObject[] cars = Object.FindObjectsOfType<traffic_car>().Select(t => t.gameObject).ToArray();
        Assert.Equal(30, cars.Length);
        Assert.All(cars, t => near(new Vector3(-1, 0.5f, -3.5f), t.transform.position));
        Assert.All(cars, t => near(Vector3.forward, t.transform.forward));
        Assert.All(cars, t => Assert.Single(t.transform.GetComponentsInChildren<Transform>().Skip(1)));

        // After 150 frames every car has turned to +x and runs past x 2, between z 2 and 6.
        Engine.RunFrames(150);
        Assert.All(cars, t => near(Vector3.right, t.transform.forward, 0.001f));
        Assert.All(cars, t => Assert.True(t.transform.position.x > 2 && t.transform.position.z > 2 && t.transform.position.z < 6, t.transform.position.ToString()));

        // Moving the lone piece next to the path and pressing Space links it and adds one car;
        // create_traffic adds one more.
        lone.transform.position = new Vector3(0, 0, 8);
        press(KeyCode.Space);
        Assert.Contains(lone, finder.already_connected_obj);
        Assert.Equal(31, Object.FindObjectsOfType<traffic_car>().Length);

        find<traffic>("traffic").create_traffic(start, 3, 0);
        Assert.Equal(32, Object.FindObjectsOfType<traffic_car>().Length);
    }

    [Fact]
    public void J33_a_car_turns_around_once_at_a_dead_end_and_not_again_over_a_block()
    {
        load(30);
        // a block past piece_8_4 makes it a dead end, another lies on the cars' way back
        GameObject.Find("block_-8_4").transform.position = new Vector3(12, -0.5f, 4);
        GameObject.Find("block_0_-4").transform.position = new Vector3(4, -0.5f, 0);
        Transform car = Object.FindObjectsOfType<traffic_car>()[0].transform;
        // By frame 105 the first car has turned to -x. For the next 20 frames it stays in the same
        // lane while x drops below 6.
        Engine.RunFrames(105);
        near(-Vector3.right, car.forward);
        float lane = car.position.z;
        Engine.RunFrames(20);
        Assert.True(car.position.x < 6);
        Assert.Equal(lane, car.position.z, 2);
    }
}
