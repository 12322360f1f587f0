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
}
