/*
 * Checks that a save_game written by Serializer.Save reads back through saved with its values, and
 * that no file, plain text or another serialized type reads back as null without running that
 * type's deserialization callback.
 */
using System.IO;
using System.Runtime.Serialization;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void J38_a_save_round_trips()
    {
        var s = new save_game { coins = 250, car_selected = 3, unlocked_stages = new bool[3, 9], stars_taken = new int[3, 9] };
        // One nonzero cell shows the two-dimensional array's contents survive, not just its size.
        s.stars_taken[1, 4] = 2;
        Serializer.Save(save_path, s);

        save_game back = saved;
        Assert.Equal(250, back.coins);
        Assert.Equal(3, back.car_selected);
        Assert.Equal(2, back.stars_taken[1, 4]);
    }

    [System.Serializable]
    public class other_data
    {
        public static bool built;
        /// <summary>
        /// Set only if an other_data object finishes deserializing, which the last test expects
        /// never happens.
        /// </summary>
        [OnDeserialized] void on_built(StreamingContext c) => built = true;
    }

    [Fact]
    public void J38_no_file_or_a_file_that_is_not_a_save_loads_as_null_and_builds_nothing()
    {
        Assert.Null(saved);
        File.WriteAllText(save_path, "not a save");
        Assert.Null(saved);
        File.Delete(save_path);
        Serializer.Save(save_path, new other_data());
        Assert.Null(saved);
        Assert.False(other_data.built);
    }
}
