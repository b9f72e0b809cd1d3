/*
 * Drives the game from text commands. The constructor points PlayerPrefs at a file, registers the
 * scenes, hooks the engine's Played callback and loads scene 0. Do splits each line into words and
 * dispatches on the first word and the word count. Each command becomes pointer, finger, key,
 * button or slider input, usually followed by engine frames. Engine messages, Report and Show all
 * write into a fresh StringWriter per command, which Do returns. The pointer position and pressed
 * state persist between commands and are reapplied every frame, so a press begun with down stays
 * held through later waits.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: loads scene 0, then runs each typed command as frames of 1/60 s and reports what a player
/// would have seen or heard change.
/// </summary>
public class Game
{
    /// <summary>The environment variable that names the PlayerPrefs file.</summary>
    public const string PrefsVariable = "PAPER_PREFS";

    // The scripts whose public handlers the scenes' buttons call.
    static readonly Type[] Buttons = { typeof(MainMenuUI), typeof(ResetButton), typeof(TutorialButton) };

    TextWriter output = TextWriter.Null;
    Vector3 pointer;
    bool pressed;

    public Game(string prefsPath = null)
    {
        // The path comes from the argument first, then the environment variable, then a file
        // beside the program; setting FilePath also loads any values already in that file.
        PlayerPrefs.FilePath = prefsPath ?? Environment.GetEnvironmentVariable(PrefsVariable) ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        Scenes.Register();
        // Report hears of every AudioSource and ParticleSystem that starts playing, so sounds and
        // particles appear in the command's output.
        Engine.Played = Report;
        // The output field is still TextWriter.Null at this point, so the load of scene 0 during
        // Start prints nothing.
        Engine.Output = output;
        Engine.Start();
    }

    public bool Quit { get { return Engine.QuitRequested; } }

    /// <summary>The first live scene object with this name.</summary>
    public GameObject Find(string name) { return Engine.Objects.FirstOrDefault(g => g.name == name); }

    public void Run(TextReader input, TextWriter writer)
    {
        string line;
        while (!Quit && (line = input.ReadLine()) != null) writer.Write(Do(line));
    }

    /// <summary>Runs one command and returns what it printed.</summary>
    public string Do(string line)
    {
        StringWriter writer = new StringWriter();
        // Both writers must point at the same StringWriter: the engine writes through
        // Engine.Output, while Report and Show write through the field.
        output = Engine.Output = writer;
        // A null separator splits on any whitespace. Blank lines and lines starting with # return
        // at once without running a frame.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        try
        {
            Command(words);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            writer.WriteLine("unknown command: " + line.Trim());
        }
        if (Quit) writer.WriteLine("quit");
        return writer.ToString();
    }

    void Command(string[] words)
    {
        // The key joins the verb with the word count, so "down 1 2" becomes "down/3". "up" alone
        // releases at the last position, while "up x y" moves there first.
        switch (words[0] + "/" + words.Length)
        {
            case "down/3": Pointer(words, true); break;
            case "move/3": Pointer(words, true); break;
            case "up/3": Pointer(words, false); break;
            case "up/1": Input.SetPointer(pointer, pressed = false); Frames(1); break;
            case "finger/2":
                Input.SetExtraFingers(words[1] == "on" ? 1 : words[1] == "off" ? 0 : throw new FormatException());
                Frames(1);
                break;
            case "key/2":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Frames(1);
                break;
            // Seconds become frames at 60 per second: "wait 0.5" runs 30 frames, and "wait 0.01"
            // rounds 0.6 up to 1. A zero or negative wait runs none.
            case "wait/2": Frames((int)Math.Round(Number(words[1]) * 60)); break;
            case "button/2": Button(words[1]); Frames(1); break;
            case "slider/3": Slider(words[1], Number(words[2])); Frames(1); break;
            case "show/1": Show(); break;
            default: throw new FormatException();
        }
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>Turns world coordinates into the screen point over them, through the main camera.</summary>
    void Pointer(string[] words, bool down)
    {
        // For example, with the stage camera where it starts, at (-1, 0.5) with size 3 and a
        // half-width of 5.33, world (0, 0) maps to screen (760, 300).
        pointer = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0));
        pressed = down;
        Input.SetPointer(pointer, pressed);
        Frames(1);
    }

    void Frames(int count)
    {
        // The loop stops early once a frame requests quit, so no frames run after
        // Application.Quit.
        for (int i = 0; i < count && !Quit; i++)
        {
            // The pointer is reapplied on every frame of a multi-frame wait, so the commanded
            // position and press state hold throughout.
            Input.SetPointer(pointer, pressed);
            Engine.Step();
        }
    }

    void Button(string handler)
    {
        // The list is snapshotted because a handler may add or remove objects. Active objects are
        // searched in creation order, and only the first behaviour found is invoked.
        foreach (GameObject g in Engine.Objects.Where(o => o.activeInHierarchy).ToList())
            foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
            {
                // Only a public, parameterless instance method matches, and only on the script
                // types listed in Buttons.
                MethodInfo m = b.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
                if (Buttons.Contains(b.GetType()) && m != null)
                {
                    m.Invoke(b, null);
                    return;
                }
            }
        throw new FormatException();
    }

    void Slider(string which, float value)
    {
        // This takes the first MainMenuUI on any live object, active or not. Outside the main menu
        // there is none, and the command is reported as unknown.
        MainMenuUI menu = Engine.Objects.Select(g => g.GetComponent<MainMenuUI>()).FirstOrDefault(m => m != null);
        if (menu == null || (which != "sfx" && which != "music")) throw new FormatException();
        (which == "sfx" ? menu.sfxSlider : menu.musicSlider).GetComponent<Slider>().value = value;
        // Setting the value raises no event, so the menu's volume handler is called explicitly.
        if (which == "sfx") menu.ChangeSFXVolume();
        else menu.ChangeMusicVolume();
    }

    void Report(Component source)
    {
        // Audio is named by its index among the manager's AudioSources, cast to the SFX or Music
        // enum. This matches Scenes, which adds one source per enum value in order. Sources on
        // other objects print nothing.
        if (source is ParticleSystem) output.WriteLine("particles " + source.name);
        else if (source.GetComponent<SFXManager>() != null) output.WriteLine("sfx " + (SFX)Index(source) + Volume(source));
        else if (source.GetComponent<MusicManager>() != null) output.WriteLine("music " + (Music)Index(source) + Volume(source));
    }

    /// <summary>The volume a sound starts at, as a player hears it, after a space.</summary>
    static string Volume(Component source) { return " " + ((AudioSource)source).volume.ToString("F2", CultureInfo.InvariantCulture); }

    static int Index(Component source) { return Array.IndexOf(source.GetComponents<AudioSource>(), source); }

    /// <summary>Each active object with its position and what it shows, then the saved settings.</summary>
    void Show()
    {
        // Only active objects are listed, in creation order, one line each.
        foreach (GameObject g in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string line = g.name + " " + g.transform.position;
            if (g.GetComponent<Text>() is Text text) line += " text \"" + text.text + "\"";
            if (g.GetComponent<Image>() is Image image) line += " alpha " + image.color.a.ToString("F2", CultureInfo.InvariantCulture);
            // Sprites that carry a material are cuttable pieces, whose colour is shown from the
            // material below instead. Disabled sprites show no colour.
            if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.enabled && sprite.material == null) line += " colour " + sprite.color;
            if (g.GetComponent<CuttableObjectBehaviour>() != null)
                line += " points " + string.Join(" ", g.GetComponent<PolygonCollider2D>().points) + " colour " + g.GetComponent<Renderer>().material.GetColor("_Color");
            if (g.GetComponent<Slider>() is Slider slider) line += " value " + slider.value.ToString("F2", CultureInfo.InvariantCulture);
            // This matches only an animated child of the player, which is the Model object. The
            // facing comes from the sign of its local x scale.
            if (g.transform.parent != null && g.transform.parent.GetComponent<PlayerController>() != null && g.GetComponent<Animator>() is Animator animator)
                line += " " + (AnimationState)animator.GetInteger("AnimationState") + (g.transform.localScale.x < 0 ? " facing left" : " facing right");
            output.WriteLine(line);
        }
        // Prefs appear in the dictionary's own order, on one line.
        output.WriteLine("prefs " + string.Join(" ", PlayerPrefs.All.Select(p => p.Key + "=" + p.Value)));
    }
}
