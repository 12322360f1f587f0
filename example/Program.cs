using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game from typed commands, one a line:
///   click OBJECT METHOD   what a UI Button does: calls that public method on the named object
///   key KEYCODE down|up   mouse X Y down|up   touch X Y   untouch
///   slider NAME VALUE     drag NAME X Y         what a finger does to a slider or a UI object
///   net off|on            fill unity|admob|applovin on|off   the network and the ad networks
///   look NAME             where the named objects are and which way they face (NAME: the rest of the line)
///   frames N              quit
/// A # starts a comment that runs to the end of the line.
/// Every command but frames and look runs one frame; after each, the text of every active Text
/// and the value of every active Slider are shown, the names of the images that show, the colour
/// of painted meshes, and where the player's car is and which way it faces. It starts in scene 0,
/// or with the argument puzzle (puzzle 2) in the road puzzle's scene 29 (30).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SceneManager.sceneLoaded += Scenes.Load;
        SceneManager.LoadScene(args.Length > 0 && args[0] == "puzzle" ? (args.Length > 1 && args[1] == "2" ? 30 : 29) : 0);
        Engine.Frame();
        Screen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            int frames = 1;
            try
            {
                if (w[0] == "click") Click(w[1], w[2]);
                else if (w[0] == "key") Input.SetKey(Enum.Parse<KeyCode>(w[1], true), w[2] == "down");
                else if (w[0] == "mouse")
                {
                    Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                    Input.SetMouseButton(0, w[3] == "down");
                }
                else if (w[0] == "touch") Input.SetTouches(new Vector2(float.Parse(w[1]), float.Parse(w[2])));
                else if (w[0] == "untouch") Input.SetTouches();
                else if (w[0] == "slider") (Named(w[1]).GetComponent<Slider>() ?? throw new ArgumentException(w[1] + " is no slider")).value = float.Parse(w[2]);
                else if (w[0] == "drag") Named(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0);
                else if (w[0] == "net") Application.internetReachability = On(w[1]) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                else if (w[0] == "fill" && w[1] == "unity") UnityEngine.Advertisements.Advertisement.fill = On(w[2]);
                else if (w[0] == "fill" && w[1] == "admob") GoogleMobileAds.Api.MobileAds.fill = On(w[2]);
                else if (w[0] == "fill" && w[1] == "applovin") AppLovin.fill = On(w[2]);
                else if (w[0] == "look") frames = Look(string.Join(" ", w.Skip(1)));
                else if (w[0] == "frames") frames = int.Parse(w[1]);
                else throw new ArgumentException("unknown command");
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is MissingMethodException)
            {
                Console.WriteLine("? " + line + ": " + e.Message);
                continue;
            }
            Engine.RunFrames(frames);
            Screen();
        }
    }

    /// <summary>What a look at the named objects shows: where each is and which way it faces.</summary>
    static int Look(string objectName)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == objectName))
            Console.WriteLine(objectName + " at " + t.position + " facing " + t.forward);
        return 0;
    }

    static GameObject Named(string objectName) => GameObject.Find(objectName) ?? throw new ArgumentException("no active object " + objectName);

    static bool On(string word) => word == "on" || (word == "off" ? false : throw new ArgumentException("on or off"));

    static void Click(string objectName, string method)
    {
        GameObject target = Named(objectName);
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            if (m == null) continue;
            try { m.Invoke(script, null); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
            return;
        }
        throw new MissingMethodException(objectName + " has no public " + method + "()");
    }

    static void Screen()
    {
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => t.name + "=" + t.text)
            .Concat(UnityEngine.Object.FindObjectsOfType<Slider>().Select(s => s.name + "=" + s.value.ToString("0.##")));
        var images = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled).GroupBy(i => i.name).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
        var painted = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.enabled && !r.material.color.Equals(Color.white)).Select(r => r.name + " painted " + r.material.color);
        Transform car = GameObject.Find("player")?.transform;
        var view = car == null ? new string[0] : new[] { "player at " + car.position + " facing " + car.forward };
        Console.WriteLine("[scene " + SceneManager.GetActiveScene().buildIndex + "] " + string.Join(" | ", texts.Concat(images.Any() ? new[] { "shown: " + string.Join(", ", images) } : new string[0]).Concat(painted).Concat(view)));
    }
}
