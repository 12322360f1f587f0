using System;
using System.IO;
using UnityEngine;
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

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
