// The start: does the engine player's part. It registers the scenes, loads scene 0 (MainMenu),
// runs frames of 1/30 s and reads one command a line (see README). With a file named, PlayerPrefs
// are loaded from it and written back after each command.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CryptoApp;
using UnityEngine;

/// <summary>
/// All world state lives in Engine's statics, and the constructor calls Engine.Reset, so making a
/// second Host wipes whatever the first one had. Only the prefs file path belongs to each instance.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame is 1/30 s, so "wait 1" runs 30 frames.
    /// </summary>
    public const float FrameLength = 1 / 30f;
    readonly string prefsFile;

    public Host(string prefsFile = null)
    {
        this.prefsFile = prefsFile;
        // Reset must come first because it clears scenes, prefs and web handlers. Registering
        // scenes, installing the stats handler and loading saved prefs all have to follow it.
        Engine.Reset();
        Scenes.Register();
        // Reads the private static statsURL of ZALVORIXStats by reflection and routes WWW requests
        // for that URL's host to StatsServer.Receive.
        string statsURL = (string)typeof(ZALVORIXStats).GetField("statsURL", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        WWW.handlers[new Uri(statsURL).Host] = StatsServer.Receive;
        // Each prefs line is key, type and value separated by tabs. Lines without exactly three
        // fields are skipped; type "int" is parsed with the invariant culture, and any other type
        // is stored as a string.
        if (prefsFile != null && File.Exists(prefsFile))
            foreach (string[] f in File.ReadAllLines(prefsFile).Select(l => l.Split('\t')).Where(f => f.Length == 3))
            {
                if (f[1] == "int") PlayerPrefs.SetInt(f[0], int.Parse(f[2], CultureInfo.InvariantCulture));
                else PlayerPrefs.SetString(f[0], f[2]);
            }
        // Pending loads take effect at a frame's end, where the new scene is built and woken. The
        // second frame gives its scripts Start and a first Update.
        Application.LoadLevel(0);
        Engine.Frame(FrameLength);
        Engine.Frame(FrameLength);
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A live object by name (a clone's "(Clone)" may be left off) or tag; NAME#K is the
    /// K-th of them.</summary>
    public static GameObject Find(string name)
    {
        // k is the number after '#' and defaults to 1, so "Coin#2" skips one match and gives the
        // second, in creation order. A non-number after '#' throws FormatException, which Main
        // reports as a bad command. A k of 0 or less gives the first match.
        string[] parts = name.Split('#');
        int k = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return Engine.Objects.Where(go => go.activeInHierarchy
                && (go.name == parts[0] || go.name == parts[0] + "(Clone)" || go.tag == parts[0]))
            .Skip(k - 1).FirstOrDefault();
    }

    public void Command(string line)
    {
        // Splits on single spaces with empty entries dropped, so a run of spaces acts as one.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Only send, touch and enter name an object. If that object is not found, the command
        // stops here, before any frame runs or prefs are written.
        GameObject target = w.Length > 1 && (w[0] == "send" || w[0] == "touch" || w[0] == "enter") ? Find(w[1]) : null;
        if (target == null && w.Length > 1 && (w[0] == "send" || w[0] == "touch" || w[0] == "enter"))
        {
            Console.WriteLine("no active object " + w[1]);
            return;
        }
        switch (w[0])
        {
            // The remaining words are rejoined with single spaces, because level scene names
            // contain one.
            case "scene": Application.LoadLevel(string.Join(" ", w.Skip(1))); break;
            case "wait": Engine.Run(Number(w[1]), FrameLength); break;
            case "key":
                // The key is held down for w[2] seconds of frames, then released; the frame after
                // the switch sees the release.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                Input.SetKey(key, true);
                Engine.Run(Number(w[2]), FrameLength);
                Input.SetKey(key, false);
                break;
            case "tap": Input.Tap(); break;
            case "tilt": Input.acceleration = new Vector3(Number(w[1]), Number(w[2]), Number(w[3])); break;
            // Everything after the method name becomes one string argument, or null when there is
            // none.
            case "send": target.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "touch":
                // A touch is one start frame, then a drag frame every 1/30 s for w[3] seconds,
                // each moving w[2] in x. "touch Jauge 0.1 0.5" gives 15 drag frames, and the
                // TouchUp is seen in the frame after the switch.
                Engine.Broadcast("On_TouchStart", new Gesture { pickObject = target });
                Engine.Frame(FrameLength);
                var drag = new Gesture { pickObject = target, deltaPosition = new Vector2(Number(w[2]), 0) };
                for (double t = 0; t < Number(w[3]) - 1e-6; t += FrameLength)
                {
                    Engine.Broadcast("On_TouchDown", drag);
                    Engine.Frame(FrameLength);
                }
                Engine.Broadcast("On_TouchUp", new Gesture { pickObject = target });
                break;
            // The entering object defaults to the live Player.
            case "enter": Engine.Trigger(target, Find(w.Length > 2 ? w[2] : "Player")); break;
            case "look": Look(); break;
            case "prefs":
                foreach (var p in PlayerPrefs.values) Console.WriteLine(p.Key + " = " + p.Value);
                break;
            default: Console.WriteLine("unknown command: " + w[0]); return;
        }
        // Every accepted command ends with one frame. If that frame loaded a scene, one more frame
        // lets the new scene's scripts Start and Update before the next command.
        int loads = Engine.SceneLoads;
        Engine.Frame(FrameLength);
        if (Engine.SceneLoads != loads) Engine.Frame(FrameLength);
        // The whole prefs table is rewritten after every accepted command, in the same three
        // tab-separated fields the constructor reads back.
        if (prefsFile != null)
            File.WriteAllLines(prefsFile, PlayerPrefs.values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));
    }

    /// <summary>The screen and the speakers: each active object with its position, what it shows
    /// and the sounds it played since the last look; the level's state and the top's values.</summary>
    static void Look()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            string shows = "";
            if (go.GetComponent<TextMesh>() != null) shows += " text \"" + go.GetComponent<TextMesh>().text + "\"";
            if (go.GetComponent<tk2dTextMesh>() != null) shows += " text \"" + go.GetComponent<tk2dTextMesh>().shown + "\"";
            if (go.GetComponent<GUIText>() != null) shows += " text \"" + go.GetComponent<GUIText>().text + "\"";
            tk2dSprite sprite = go.GetComponent<tk2dSprite>();
            // Sprite ids below 0 are left out.
            if (sprite != null && sprite.spriteId >= 0) shows += " sprite " + tk2dSprite.names[sprite.spriteId];
            if (go.GetComponent<tk2dUIToggleButton>() != null) shows += go.GetComponent<tk2dUIToggleButton>().IsOn ? " on" : " off";
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying) shows += " playing " + audio.clip.name;
            if (audio != null && audio.played.Count > 0) shows += " sounds " + string.Join(",", audio.played.Select(c => c.name));
            audio?.played.Clear();
            if (go.GetComponent<GameManager>() != null) shows += " state " + go.GetComponent<GameManager>().GetState();
            PlayerManager top = go.GetComponent<PlayerManager>();
            // Numbers print with up to three decimals in the invariant culture: a mass of 2.5
            // prints as 2.5 and 1/3 as 0.333.
            if (top != null) shows += string.Format(CultureInfo.InvariantCulture, " speed {0:0.###} mass {1:0.###} Bounce {2} Magnet {3} Fall {4}",
                top.defaultSpeed, top.rigidbody.mass, top.Bounce, top.Magnet, top.Fall);
            if (go.renderer != null && go.renderer.material != null) shows += " material " + go.renderer.material.name;
            if (go.renderer != null && !go.renderer.enabled) shows += " (hidden)";
            if (go.collider != null && !go.collider.enabled) shows += " (collider off)";
            Console.WriteLine("  " + go.name + " " + go.transform.position + shows);
        }
    }

    /// <summary>
    /// An optional first argument names the prefs file; commands are read until input ends.
    /// </summary>
    static void Main(string[] args)
    {
        var host = new Host(args.Length > 0 ? args[0] : null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Parse errors, unknown key names and missing arguments print "bad command" and the
            // loop goes on; any other exception ends the program.
            try { host.Command(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
    }
}
