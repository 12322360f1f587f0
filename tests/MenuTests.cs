using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static bool shown(string path)
    {
        Transform t = null;
        foreach (string part in path.Split('/')) t = t == null ? GameObject.Find(part).transform : t.Find(part);
        return t.gameObject.activeSelf;
    }

    [Fact]
    public void J01_first_start_writes_the_default_save_and_shows_the_easy_stages()
    {
        MenuScene.Build();
        Engine.RunFrames(2);

        save_game s = saved;
        Assert.Equal(100, s.coins);
        Assert.True(s.purchased_cars[0] && s.unlocked_cars[0] && s.unlocked_cars[7]);
        Assert.False(s.unlocked_cars[1] || s.purchased_cars[1]);
        Assert.True(s.unlocked_stages[0, 0]);
        Assert.False(s.unlocked_stages[0, 1] || s.unlocked_stages[1, 0]);
        Assert.Equal("100", GameObject.Find("coin_t").GetComponent<Text>().text);

        Assert.NotNull(GameObject.Find("easy_stages"));
        Assert.Null(GameObject.Find("medium_stages"));
        Assert.False(shown("easy_stages/locked_images/lock_0"));
        Assert.True(shown("easy_stages/locked_images/lock_1"));
        Assert.True(shown("star_images/stars_0"));
        Assert.False(shown("star_images/stars_1"));
        Assert.False(shown("star_images/stars_0/star_0/filled_star"));
        Assert.True(GameObject.Find("easy_button").GetComponent<Image>().enabled);
        Assert.False(GameObject.Find("hard_button").GetComponent<Image>().enabled);
    }
}
