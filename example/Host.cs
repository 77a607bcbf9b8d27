// The host's part: runs the frames and turns typed commands into the player's input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Each step the host hands to Engine is this long, 1/60 s, so "wait 2" runs as Engine.Play(2,
    /// FrameTime).
    /// </summary>
    public const float FrameTime = 1f / 60f;
    readonly GameScene scene;
    protected readonly TextWriter output;

    public Host(GameScene _scene, TextWriter _output)
    {
        scene = _scene;
        output = _output;
    }

    /// <summary>Reads commands, one a line, until the input ends or the game quits.</summary>
    public void Run(TextReader input)
    {
        Engine.Frame(FrameTime);
        string line;
        // quitRequested is tested before each read, so once the game asks to quit, the remaining
        // lines go unread and "quit" is printed.
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            // Blank lines and lines whose first non-space character is # are skipped without an
            // echo; all other lines are passed on trimmed.
            if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Command(line.Trim());
        }
        if (Application.quitRequested) output.WriteLine("quit");
    }

    public virtual void Command(string line)
    {
        // Words are split on single spaces, so two spaces in a row make an empty word. Number
        // parses with the invariant culture, so "0.5" reads the same in any locale, and a missing
        // or malformed number throws.
        string[] words = line.Split(' ');
        float Number(int i) { return float.Parse(words[i], CultureInfo.InvariantCulture); }
        output.WriteLine("> " + line);
        switch (words[0])
        {
            case "wait": Engine.Play(Number(1), FrameTime); break;
            case "click": if (!Click(words[1])) output.WriteLine("refused: " + words[1] + " is not shown"); break;
            // Everything after the path is the text: "type UI/menu/playerNameInput Ice Bear" sets
            // the field to "Ice Bear".
            case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
            // Enum.Parse here is case-sensitive and throws on a name that KeyCode does not have.
            case "key": Key(Enum.Parse<KeyCode>(words[1])); break;
            case "fire": Key(KeyCode.LeftControl); break;
            case "drag": Drag(Number(1), Number(2), Number(3)); break;
            case "show": output.Write(Show()); break;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
    }

    /// <summary>Invokes the button's onClick if it is shown: active, enabled and under no disabled Canvas.</summary>
    public bool Click(string path)
    {
        var t = scene.Find(path);
        var button = t ? t.GetComponent<Button>() : null;
        // A missing path gives a null Transform and no button, so the method returns false before
        // anything is invoked or any frame runs.
        if (!button || !Shown(t) || !button.enabled) return false;
        button.onClick.Invoke();
        Engine.Frame(FrameTime);
        return true;
    }

    static bool Shown(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) return false;
        // Walks from the object up to its root, so a button under UI/menu counts as hidden
        // whenever menu's Canvas is disabled, even if the button itself is active.
        for (; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas && !canvas.enabled) return false;
        }
        return true;
    }

    public void Type(string path, string text)
    {
        var field = scene.Find(path).GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(text);
        Engine.Frame(FrameTime);
    }

    public void Key(KeyCode key)
    {
        // The key is held for one frame and released for the next, two frames in all.
        Input.SetKey(key, true);
        Engine.Frame(FrameTime);
        Input.SetKey(key, false);
        Engine.Frame(FrameTime);
    }

    public void Drag(float dx, float dy, float seconds)
    {
        // For "drag 100 0 1", the press starts at the screen centre for one frame, then stays 100
        // pixels to the right for one second, and is released there.
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f);
        Input.SetMouse(true, centre);
        Engine.Frame(FrameTime);
        Input.SetMouse(true, centre + new Vector3(dx, dy));
        Engine.Play(seconds, FrameTime);
        Input.SetMouse(false, centre + new Vector3(dx, dy));
        Engine.Frame(FrameTime);
    }

    /// <summary>What a screen would show: the shown canvases' texts, buttons and sliders, the popups that are up, the fighters and the floe.</summary>
    public string Show()
    {
        var text = new StringBuilder();
        // A child of UI with an enabled Canvas prints as one block, and one with a disabled Canvas
        // prints nothing. A child with no Canvas, such as popup, prints a block for each of its
        // active children.
        foreach (Transform canvas in Children(scene.Find("UI")))
        {
            var c = canvas.GetComponent<Canvas>();
            if (c && c.enabled)
            {
                text.AppendLine("[" + canvas.name + "]");
                foreach (var line in Lines(canvas, "")) text.AppendLine(line);
            }
            else if (!c)
            {
                foreach (var up in Children(canvas).Where(p => p.gameObject.activeSelf))
                {
                    text.AppendLine("[" + canvas.name + "/" + up.name + "]");
                    foreach (var line in Lines(up, "")) text.AppendLine(line);
                }
            }
        }
        var game = GameManager.Instance;
        text.AppendLine("[fighters] floe scale " + scene.Find("GameManager/Map/iceMap").localScale.x.ToString("F2", CultureInfo.InvariantCulture));
        text.AppendLine("  " + Fighter(DataManager.Instance.playerName, game.player.transform, game.player.isDead));
        // Where(r => r) uses Unity's object test, so rivals that were destroyed but are still in
        // the list are skipped.
        foreach (var rival in game.enemySpawner.enemyList.Where(r => r))
        {
            var ctrl = rival.GetComponent<EnemyCtrl>();
            text.AppendLine("  " + Fighter(ctrl.GetUserName(), rival.transform, ctrl.isDead));
        }
        return text.ToString();
    }

    static string Fighter(string name, Transform t, bool dead)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0} at ({1:F2}, {2:F2}) scale {3:F2} {4}", name, t.position.x, t.position.y, t.localScale.x, dead ? "dead" : "alive");
    }

    protected static Transform[] Children(Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
    }

    static System.Collections.Generic.IEnumerable<string> Lines(Transform t, string path)
    {
        // Only active children are read, so an inactive subtree is left out entirely. The path
        // grows as "/row0/name/txt_name", and images are listed only at the first level, while
        // path is still empty.
        foreach (var child in Children(t).Where(c => c.gameObject.activeSelf))
        {
            string p = path + "/" + child.name;
            var txt = child.GetComponent<Text>();
            if (txt && txt.text.Length > 0) yield return "  " + p + ": " + txt.text;
            var button = child.GetComponent<Button>();
            if (button) yield return "  " + p + (button.enabled ? " (button)" : " (button, greyed)");
            if (path.Length == 0 && child.name.StartsWith("img_") && child.GetComponent<Image>()) yield return "  " + p + " (image)";
            var slider = child.GetComponent<Slider>();
            if (slider) yield return "  " + p + string.Format(CultureInfo.InvariantCulture, " (slider {0:F2})", slider.value);
            foreach (var line in Lines(child, p)) yield return line;
        }
    }
}
