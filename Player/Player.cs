// The start: does the Unity player's part (see README.md): loads LoginScene, starts the KBEngine client,
// runs frames and reads the player's typed lines (click NAME [N], key CODE, wait SECONDS, show, quit) and the host's
// (touch TAG [NAME [RACER]], type TEXT, drag NAME VALUE, pause SECONDS).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Player
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Boot();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Execute(line));
        }
        if (!Engine.Quit)
        {
            Application.Quit();
            Engine.RunFrame();
        }
    }

    /// <summary>Starts the game afresh: the scene set-ups, then LoginScene.</summary>
    public static void Boot()
    {
        Engine.Reset();
        SceneSetups.Register();
        Application.LoadLevel("LoginScene");
        Engine.RunFrame();
        Engine.RunFrame();
    }

    /// <summary>One typed line; returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] p = line.Trim().Split(new[] { ' ' }, 2);
        string arg = p.Length > 1 ? p[1].Trim() : "";
        switch (p[0])
        {
            case "click":
                string[] c = arg.Split(' ');
                tk2dUIItem item = Find(c[0], c.Length > 1 ? int.Parse(c[1]) : 1);
                try
                {
                    if (item == null || !item.SimulateClick())
                    {
                        return "no active button " + arg + "\n";
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                Engine.RunFrame();
                return "";
            case "key":
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                Engine.RunFrame();
                Engine.RunFrame();
                return "";
            case "touch":
                string[] t = arg.Split(' ');
                return Touch(t[0], t[Math.Min(1, t.Length - 1)], t.Length > 2 ? t[2] : null);
            case "type":
                if (!TouchScreenKeyboard.Type(arg))
                {
                    return "no keyboard open\n";
                }
                Engine.RunFrame();
                return "";
            case "drag":
                string[] d = arg.Split(' ');
                foreach (tk2dUIScrollbar bar in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIScrollbar)))
                {
                    if (bar.name == d[0] && bar.thumbBtn.enabled)
                    {
                        bar.Value = float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture);
                        Engine.RunFrame();
                        return "";
                    }
                }
                return "no active slider " + d[0] + "\n";
            case "pause":
                Engine.Pause(true);
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)));
                Engine.Pause(false);
                Engine.RunFrame();
                return "";
            case "wait":
                Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                return "";
            case "show":
                return Show();
            case "":
                return "";
        }
        return "unknown command " + p[0] + "\n";
    }

    /// <summary>
    /// What Unity's physics reports when a racer (the one the race names RACER, else the player's) enters a trigger collider
    /// tagged TAG and named NAME, or TAG: an enabled one so tagged and named in the scene, else a new bare one. OnTriggerEnter
    /// to the scripts on the racer and on its children with the object's collider, and to those on the object and its children
    /// with the racer's.
    /// </summary>
    static string Touch(string tag, string name, string racerName)
    {
        CharacterAttributeOfMainPlayer race = CharacterAttributeOfMainPlayer.instance;
        Transform racer = race == null ? null : racerName == null ? race.mainPlayer
            : CharacterMessage.intance.character.Find(r => r.GetComponent<CharacterAttribute>().playerName == racerName);
        if (racer == null)
        {
            return "no racer " + racerName + "\n";
        }
        Collider collider = null;
        foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
        {
            if (collider == null && c.enabled && c.name == name && c.CompareTag(tag))
            {
                collider = c;
            }
        }
        if (collider == null)
        {
            GameObject thing = new GameObject(name);
            thing.tag = tag;
            thing.AddComponent<tk2dSprite>();
            collider = thing.AddComponent<BoxCollider>();
        }
        Enter(racer, collider);
        Enter(collider.transform, racer.GetComponent<Collider>());
        Engine.RunFrame();
        return "";
    }

    static void Enter(Transform into, Collider other)
    {
        foreach (Transform t in into.GetComponentsInChildren<Transform>())
        {
            t.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The scene name and every active text as "path: text".</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
        {
            sb.Append(PathOf(t.transform) + ": " + t.text + "\n");
        }
        foreach (tk2dTextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
        {
            sb.Append(PathOf(t.transform) + ": " + t.text + "\n");
        }
        return sb.ToString();
    }

    /// <summary>The Nth (from 1) active tk2dUIItem named NAME, or at the path a/b/c, in the order the scene holds them.</summary>
    public static tk2dUIItem Find(string name, int n)
    {
        foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem)))
        {
            if ((item.name == name || ("/" + PathOf(item.transform)).EndsWith("/" + name)) && --n == 0)
            {
                return item;
            }
        }
        return null;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
