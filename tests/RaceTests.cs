using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
    [Fact]
    public void J22_a_collected_pickup_fills_the_bar_and_a_new_one_appears_100_ahead()
    {
        started_race();
        Transform player = GameObject.Find("player").transform;
        GameObject pickup = GameObject.Find("nitro_pickup(Clone)");
        pickup.transform.position = player.position;
        Engine.RunFrames(2);

        Assert.True(pickup == null);
        Assert.Equal(1, find<Slider>("nitro_bar").value);
        Assert.Equal(player.position.z + 100, GameObject.Find("nitro_pickup(Clone)").transform.position.z, 2);
    }

    [Fact]
    public void J25_offline_the_ad_button_shows_the_no_net_notice()
    {
        load(2);
        Application.internetReachability = NetworkReachability.NotReachable;
        find<destruction_race_ui_manager>("level_manager").watch_video_ad();
        Assert.NotNull(GameObject.Find("net"));
    }
}
