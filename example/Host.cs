using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: starts the game with its scenes and runs the typed commands on it.
public static class Host
{
    public const float FrameTime = 1f / 30;

    public static void Start(string dataDir = null)
    {
        EngineHost.Reset();
        foreach (var type in typeof(GameConst).Assembly.GetTypes())
        {
            if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Evvezo.Utils.Singleton<>))
            {
                foreach (var field in type.BaseType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    field.SetValue(null, null);
                }
            }
        }
        Application.persistentDataPath = dataDir ?? System.IO.Path.Combine(AppContext.BaseDirectory, "save");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scenes.Register();
    }

    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "load":
                SceneManager.LoadScene(words[1]);
                EngineHost.Frame(FrameTime);
                EngineHost.Frame(FrameTime);
                return "scene " + SceneManager.GetActiveScene().name;
            case "wait":
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "waited " + words[1] + " s";
            case "press":
                UnityEngine.Object.FindObjectOfType<PressGesture>().Press();
                EngineHost.Frame(FrameTime);
                return "pressed";
            case "click":
                return Click(words[1], words.Length > 2 ? words[2] : null);
            case "hit":
                return Hit(words[1]);
            case "pass":
                return Pass();
            case "net":
                Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                return "network " + words[1];
            case "background":
                EngineHost.ApplicationPause(true);
                EngineHost.Frame(FrameTime);
                EngineHost.ApplicationPause(false);
                EngineHost.Frame(FrameTime);
                return "back from background";
            case "screen":
                return Screen();
        }
        return "unknown command: " + words[0];
    }

    static string Click(string target, string arg)
    {
        var parts = target.Split('.', '[', ']');
        var type = typeof(GameConst).Assembly.GetType(parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
        var all = UnityEngine.Object.FindObjectsOfType(type, true).OrderBy(c => !((Component)c).gameObject.activeInHierarchy).ToArray();
        int index = parts.Length > 2 ? int.Parse(parts[1]) : 0;
        var component = all.ElementAtOrDefault(index) ?? throw new ArgumentException("no " + parts[0] + " in the scene");
        // A button reaches the game's own methods only, not those inherited from the engine.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == parts[parts.Length - 1] && m.DeclaringType.Namespace != typeof(MonoBehaviour).Namespace) ?? throw new ArgumentException("no method " + target);
        var parameters = method.GetParameters();
        var values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            values[i] = i == 0 && arg != null
                ? Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture)
                : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
        }
        var result = method.Invoke(component, values);
        EngineHost.Frame(FrameTime);
        return "clicked " + target + (result != null ? " -> " + result : "");
    }

    static IEnumerable<GameObject> Pooled(Func<Component, bool> isKind)
    {
        var holder = UnityEngine.Object.FindObjectOfType<InfiniteTrack>().obstaclesHolder;
        foreach (Transform child in holder)
        {
            if (child.gameObject.activeInHierarchy && isKind(child.GetComponent<Collider>()))
            {
                yield return child.gameObject;
            }
        }
    }

    static GameObject NextObstacle()
    {
        return Pooled(c => c is BoxCollider).OrderBy(o => int.Parse(o.name.Split(' ')[1])).FirstOrDefault();
    }

    static GameObject NextDiamond()
    {
        return Pooled(c => c is SphereCollider).OrderBy(o => float.Parse(o.name, CultureInfo.CurrentCulture)).FirstOrDefault();
    }

    static string Hit(string what)
    {
        var ball = UnityEngine.Object.FindObjectOfType<BallController>();
        GameObject target = what == "obstacle" ? NextObstacle() : NextDiamond();
        if (target == null) return "nothing to hit";
        Collider collider = what == "miss" ? target.GetComponentInChildren<BoxCollider>() : target.GetComponent<Collider>();
        var name = target.name;
        ball.SendMessage("OnTriggerEnter", collider);
        EngineHost.Frame(FrameTime);
        return "hit " + what + " " + name;
    }

    static string Pass()
    {
        var scan = UnityEngine.Object.FindObjectOfType<BallLastScan>();
        var diamond = NextDiamond();
        var obstacle = NextObstacle();
        var passed = obstacle != null ? obstacle.name : "nothing";
        if (diamond != null) scan.SendMessage("OnTriggerEnter", diamond.GetComponent<Collider>());
        if (obstacle != null) scan.SendMessage("OnTriggerEnter", obstacle.GetComponent<Collider>());
        EngineHost.Frame(FrameTime);
        return "passed " + passed;
    }

    static string Screen()
    {
        var text = new StringBuilder("scene " + SceneManager.GetActiveScene().name);
        foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>(false))
        {
            if (!string.IsNullOrEmpty(label.text)) text.Append("\n  " + label.name + ": " + label.text);
        }
        foreach (var label in UnityEngine.Object.FindObjectsOfType<TMP_Text>(false))
        {
            if (!string.IsNullOrEmpty(label.text)) text.Append("\n  " + label.name + ": " + label.text);
        }
        if (!string.IsNullOrEmpty(GUI.lastLabel)) text.Append("\n  FPS: " + GUI.lastLabel);
        text.Append("\n  open: " + string.Join(", ", Scenes.OpenLayers()));
        return text.ToString();
    }
}
