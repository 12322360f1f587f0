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
///   frames N              quit
/// Every command but frames runs one frame; after each, the text of every active Text is shown.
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
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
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

    static void Click(string objectName, string method)
    {
        GameObject target = GameObject.Find(objectName) ?? throw new ArgumentException("no active object " + objectName);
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
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled);
        Console.WriteLine("[scene " + SceneManager.GetActiveScene().buildIndex + "] " + string.Join(" | ", texts.Select(t => t.name + "=" + t.text)));
    }
}
