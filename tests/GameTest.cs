using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, fresh static_class values and its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    static readonly (FieldInfo, object)[] static_start =
        typeof(static_class).GetFields(BindingFlags.Static | BindingFlags.Public).Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        Engine.Reset();
        foreach (var (field, value) in static_start) field.SetValue(null, value);
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
    }

    protected static string save_path => Path.Combine(Application.persistentDataPath, "car_game.gd");
    protected static save_game saved => Serializer.Load<save_game>(save_path);

    /// <summary>Loads a scene as the example builds it, with what <paramref name="extra"/> adds to
    /// it before its first frame, and runs that frame.</summary>
    protected static void load(int scene, Action extra = null)
    {
        SceneManager.sceneLoaded += Scenes.Load;
        if (extra != null) SceneManager.sceneLoaded += (s, m) => extra();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>The save a new game starts from, written by the menu's own reset.</summary>
    protected static void default_save() => new GameObject("save").AsPrefab().AddComponent<stage_selection_manager>().load_game();

    protected static void edit_save(Action<save_game> change)
    {
        save_game s = saved;
        change(s);
        Serializer.Save(save_path, s);
    }

    /// <summary>A race scene (2, the chaser race, unless told) on the default save, after start_race
    /// and the countdown.</summary>
    protected static destruction_race_ui_manager started_race(int scene = 2, Action extra = null)
    {
        default_save();
        load(scene, extra);
        var race = find<destruction_race_ui_manager>("level_manager");
        race.start_race();
        Engine.RunFrames(220);
        return race;
    }

    protected static void near(Vector3 expected, Vector3 actual, float within = 0.05f) =>
        Assert.True((expected - actual).magnitude < within, $"expected {expected}, was {actual}");

    protected static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string text(string name) => find<UnityEngine.UI.Text>(name).text;

    static readonly TextWriter stdout = Console.Out;
    /// <summary>From here on, what the game and the stand-ins print goes to the returned writer.</summary>
    protected static StringWriter log()
    {
        var w = new StringWriter();
        Console.SetOut(w);
        return w;
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
