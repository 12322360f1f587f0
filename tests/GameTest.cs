using System;
using System.IO;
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

    protected GameTest()
    {
        Engine.Reset();
        typeof(static_class).TypeInitializer.Invoke(null, null);
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder + "/";
    }

    protected static string save_path => Application.persistentDataPath + "car_game.gd";
    protected static save_game saved => Serializer.Load<save_game>(save_path);

    /// <summary>Loads a scene as the example builds it and runs its first frame.</summary>
    protected static void load(int scene)
    {
        SceneManager.sceneLoaded += Scenes.Load;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>The save a new game starts from, written by the menu's own reset.</summary>
    protected static void default_save() => new GameObject("save").AsPrefab().AddComponent<stage_selection_manager>().load_game();

    /// <summary>Race scene 2 on the default save, after start_race and the countdown.</summary>
    protected static destruction_race_ui_manager started_race()
    {
        default_save();
        load(2);
        var race = find<destruction_race_ui_manager>("level_manager");
        race.start_race();
        Engine.RunFrames(220);
        return race;
    }

    protected static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
