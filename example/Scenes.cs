/*
 * Builds each loaded scene's objects in code. Load is hooked to scene loading and passes the build
 * index to the menu, garage, puzzle or race builder, and those builders call the helpers here.
 * Make creates, tags and parents objects; Ui, Label, Panel and LoadingBar build on it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: on each scene load, builds that scene's objects in code, as the designer
/// placed them. Scene 0 is the stage menu, 1 the garage, 2 to 28 the races, 29 and 30 the road puzzle.
/// </summary>
public static class Scenes
{
    public static void Load(Scene scene, LoadSceneMode mode)
    {
        // Every index above 28 goes to the puzzle builder, which builds the editor only for 29;
        // indices 2 to 28 are races.
        if (scene.buildIndex == 0) MenuScene.Build();
        else if (scene.buildIndex == 1) GarageScene.Build();
        else if (scene.buildIndex > 28) PuzzleScene.Build(scene.buildIndex);
        else RaceScene.Build(scene.buildIndex);
    }

    public static GameObject Make(string name, GameObject parent = null, string tag = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (tag != null) g.tag = tag;
        if (parent != null)
        {
            // SetParent keeps the world pose, so the local reset below puts a child at its
            // parent's origin with no turn and unit scale.
            g.transform.SetParent(parent.transform);
            g.transform.localPosition = Vector3.zero;
            g.transform.localEulerAngles = Vector3.zero;
            g.transform.localScale = Vector3.one;
        }
        return g;
    }

    /// <summary>A UI element at a screen position.</summary>
    public static GameObject Ui(string name, GameObject parent, float x, float y, params Type[] components)
    {
        // RectTransform comes first so the object is a UI element; its world position is then set
        // to (x, y, 0).
        GameObject g = Make(name, parent, null, components.Prepend(typeof(RectTransform)).ToArray());
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    public static Text Label(string name, GameObject parent, float x, float y, string text = "")
    {
        Text t = Ui(name, parent, x, y, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A panel; closable ones carry deactive_parent for their close button.</summary>
    public static GameObject Panel(string name, GameObject parent, bool active, bool closable = false)
    {
        GameObject g = Ui(name, parent, 640, 360, typeof(Image));
        if (closable) g.AddComponent<deactive_parent>();
        // The active state is set last, so inactive panels still carry deactive_parent.
        g.SetActive(active);
        return g;
    }

    public static void MainCamera(Vector3 position, params Type[] components) =>
        Make("Main Camera", null, "MainCamera", components.Prepend(typeof(AudioListener)).Prepend(typeof(Camera)).ToArray()).transform.position = position;

    public static void Sounds(int count) => Make("sound_obj", null, null, Enumerable.Repeat(typeof(AudioSource), count).ToArray());

    public static void LoadingBar(GameObject canvas)
    {
        GameObject bar = Ui("loading_bar", canvas, 640, 100);
        GameObject pictures = Ui("loading_images", bar, 640, 360);
        for (int i = 0; i < 3; i++) Panel("loading_image_" + i, pictures, false);
        Ui("slider", bar, 640, 100, typeof(Slider));
    }
}
