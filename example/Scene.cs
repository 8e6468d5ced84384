// The host's part, which the Unity engine plays in the app: builds one scene of the scripts, calls
// their handlers as button clicks would, runs frames and reports each property that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Keeps every object and component it builds so that Snapshot can read their visible properties,
/// and keeps scripts apart so that commands can name them and frames can call them.
/// </summary>
public class Scene
{
    private readonly List<GameObject> objects = new List<GameObject>();
    private readonly List<Component> components = new List<Component>();
    /// <summary>
    /// Keyed by class name, which is the part before the dot in each command target. A second
    /// script of the same class would replace the first in this lookup.
    /// </summary>
    private readonly Dictionary<string, MonoBehaviour> scripts = new Dictionary<string, MonoBehaviour>();
    /// <summary>
    /// Holds the scripts whose Start has run. HashSet.Add returns true only the first time, so
    /// Start runs once, in the first frame where the script is enabled and its object is active.
    /// </summary>
    private readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    /// <summary>
    /// Property values as they stood after the previous command; Run compares against them.
    /// </summary>
    private Dictionary<string, string> shown;
    /// <summary>
    /// Time.time is worked out from this count rather than added up from steps, so 180 frames give
    /// exactly 3 seconds.
    /// </summary>
    private int frames;

    public bool Quit { get; private set; }

    public Scene()
    {
        // Time is static, so each new scene resets the clock that earlier scenes moved forward.
        Time.time = 0;
        // Only Login starts active. Obj makes the helper objects active unless told otherwise.
        GameObject login = Obj("Login"), menu = Obj("Menu", false), chooser = Obj("Chooser", false);
        GameObject danxiang = Obj("Danxiang", false), kaohe = Obj("Kaohe", false);
        GameObject zaixian = Obj("Zaixian", false), zixue = Obj("Zixue", false);

        LoginControl_M loginControl = Script<LoginControl_M>(login);
        loginControl.usernameInput = Add<InputField>(Obj("LoginControl_M.usernameInput"));
        loginControl.passwordInput = Add<InputField>(Obj("LoginControl_M.passwordInput"));
        loginControl.nextUiObj = menu;

        SecondPanel_M second = Script<SecondPanel_M>(menu);
        // A 0.2 s clip, so after about 12 frames of waiting the click no longer counts as playing.
        second.myAudio = Audio("SecondPanel_M.myAudio", new AudioClip("click", 0.2f));
        second.myPanel = menu;
        second.nextPanel = chooser;
        Script<ExitScene_M>(menu);

        Script<ThreePanel_M>(chooser).myObjs = new[] { danxiang, kaohe, zaixian, zixue };
        ReturnButton_M back = Script<ReturnButton_M>(chooser);
        back.lastObj = menu;
        back.myObj = chooser;

        DanxiangPanel_M single = Script<DanxiangPanel_M>(danxiang);
        // Starts with no clip; the tests expect the handler to set one of myClip on it.
        single.myAudio = Audio("DanxiangPanel_M.myAudio", null);
        single.myClip = new[] { new AudioClip("topic0", 3), new AudioClip("topic1", 3), new AudioClip("topic2", 3) };
        single.myVideoClip = new[] { Named<VideoClip>("video0"), Named<VideoClip>("video1"), Named<VideoClip>("video2") };
        single.myObj = Character("DanxiangPanel_M.myObj");
        // Two hidden image objects, named "DanxiangPanel_M.imageObj[0]" and "[1]".
        single.imageObj = Objs("DanxiangPanel_M.imageObj", false, false);
        single.fromObj = Obj("DanxiangPanel_M.fromObj", false);
        single.playerObj = Obj("DanxiangPanel_M.playerObj");
        single.videoObj = Obj("DanxiangPanel_M.videoObj", false);
        // The player sits on videoObj, so its clip and playing state are reported under that
        // object's name.
        single.myVideo = Add<VideoPlayer>(single.videoObj);
        single.myRender = new RenderTexture();

        KaohePanel_M assessment = Script<KaohePanel_M>(kaohe);
        assessment.myAudio = Audio("KaohePanel_M.myAudio", new AudioClip("assessment", 3));
        // All three buttons start out not interactable, which is the baseline the first snapshot
        // records.
        assessment.myButtonS = new[] { Locked("KaohePanel_M.myButtonS[0]"), Locked("KaohePanel_M.myButtonS[1]"), Locked("KaohePanel_M.myButtonS[2]") };
        assessment.myObj = Character("KaohePanel_M.myObj");
        assessment.fromObj = Obj("KaohePanel_M.fromObj", false);
        assessment.playerObj = Obj("KaohePanel_M.playerObj");
        assessment.movObj = Obj("KaohePanel_M.movObj", false);
        assessment.myVideo = Add<VideoPlayer>(assessment.movObj);
        assessment.myVideo.clip = Named<VideoClip>("assessmentVideo");
        assessment.myRender = new RenderTexture();

        ZaixianPanel_M chat = Script<ZaixianPanel_M>(zaixian);
        chat.myObj = Obj("ZaixianPanel_M.myObj", false);
        chat.myInput = Add<InputField>(Obj("ZaixianPanel_M.myInput"));
        chat.myText = Add<Text>(Obj("ZaixianPanel_M.myText"));
        chat.myButton = Add<Button>(Obj("ZaixianPanel_M.myButton"));
        chat.teacherSprite = Named<Sprite>("teacher");
        chat.studentSprite = Named<Sprite>("student");
        // The Image is on the button's object, so its sprite is reported as
        // "ZaixianPanel_M.myButton sprite". It starts on the teacher sprite.
        Add<Image>(chat.myButton.gameObject).sprite = chat.teacherSprite;

        ZixuePanel_M selfStudy = Script<ZixuePanel_M>(zixue);
        selfStudy.myAudio = Audio("ZixuePanel_M.myAudio", null);
        selfStudy.myClip = new[] { new AudioClip("lesson1", 3), new AudioClip("lesson2", 3), new AudioClip("lesson3", 3) };
        selfStudy.myButton01 = Locked("ZixuePanel_M.myButton01");
        selfStudy.myButton02 = Locked("ZixuePanel_M.myButton02");
        selfStudy.myObj01 = Character("ZixuePanel_M.myObj01");
        selfStudy.myObj02 = Character("ZixuePanel_M.myObj02");
        // Active flags for objs[0] to objs[3]: true, false, false, true.
        selfStudy.objs = Objs("ZixuePanel_M.objs", true, false, false, true);

        // Taken after setup, so the first command reports only its own changes.
        shown = Snapshot();
    }

    /// <summary>Runs one command and returns a line for each property that changed.</summary>
    public List<string> Run(string line)
    {
        List<string> output = new List<string>();
        // Kept in a local so that the same delegate can be removed in finally. Subscribing only
        // while a command runs means Application.Quit marks only the scene that is running.
        Action quitting = () => Quit = true;
        Application.quitting += quitting;
        try
        {
            // Split into at most three parts, so typed text keeps its spaces: "type
            // ZaixianPanel_M.myInput a b" gives words[2] = "a b".
            Command(line.Split(' ', 3));
        }
        catch (TargetInvocationException e)
        {
            // MethodInfo.Invoke wraps an exception thrown inside a handler, so the inner one is
            // reported by its type name and message.
            output.Add(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        catch (Exception e)
        {
            // Lookup and parse failures end up here, such as an unknown script, a bad number, or
            // "wait" with no number.
            output.Add("error: " + e.Message);
        }
        finally
        {
            Application.quitting -= quitting;
        }
        // The diff runs after the try, so changes a handler made before it threw are still
        // reported.
        Dictionary<string, string> now = Snapshot();
        foreach (KeyValuePair<string, string> property in now)
        {
            // A key missing from the earlier snapshot counts as changed.
            if (!shown.TryGetValue(property.Key, out string before) || before != property.Value)
            {
                output.Add(property.Key + " = " + property.Value);
            }
        }
        shown = now;
        // The quit notice comes after all property lines.
        if (Quit) output.Add("Application quit");
        return output;
    }

    private void Command(string[] words)
    {
        // A blank line does nothing, and Run then reports no changes.
        if (words[0] == "") return;
        if (words[0] == "wait")
        {
            // Seconds become frames at 60 per second, rounded. "wait 2.9" runs 174 frames and
            // reaches 2.9 s; a further "wait 0.2" adds 12 frames and reaches 3.1 s. Zero or a
            // negative number runs no frame.
            for (int n = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); n > 0; n--) Frame();
        }
        else if (words[0] == "type")
        {
            string[] target = words[1].Split('.', 2);
            MonoBehaviour script = Find(target[0]);
            // Accepts only a public field that holds an InputField. A target with no dot, such as
            // "type LoginControl_M", is rejected too.
            InputField input = (target.Length > 1 ? script.GetType().GetField(target[1])?.GetValue(script) : null) as InputField
                ?? throw new FormatException("no InputField " + words[1]);
            // With no text after the target, the field is cleared.
            input.text = words.Length > 2 ? words[2] : "";
        }
        else
        {
            string[] target = words[0].Split('.', 2);
            MonoBehaviour script = Find(target[0]);
            // Only public methods are found. Any word after the target is parsed as one int
            // argument, so "ThreePanel_M.OnClickButton 2" passes 2. Handlers run whether or not
            // their object is active.
            MethodInfo handler = (target.Length > 1 ? script.GetType().GetMethod(target[1]) : null)
                ?? throw new FormatException("no handler " + words[0]);
            handler.Invoke(script, words.Length > 1 ? new object[] { int.Parse(words[1]) } : null);
        }
    }

    private void Frame()
    {
        frames++;
        // Every frame is a fixed step of 1/60 s.
        Time.deltaTime = 1f / 60;
        Time.time = frames / 60f;
        // Only scripts registered through Script get Start and Update. Components added with Add,
        // including the UI ones, get no calls.
        foreach (MonoBehaviour script in scripts.Values)
        {
            // A script on a hidden object neither starts nor updates. Its Start waits for the
            // first frame in which it is active.
            if (!script.enabled || !script.gameObject.activeSelf) continue;
            if (started.Add(script)) Call(script, "Start");
            Call(script, "Update");
        }
    }

    private static void Call(MonoBehaviour script, string name)
    {
        // Also finds non-public Start and Update methods. A script without the method is skipped.
        script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
    }

    private MonoBehaviour Find(string name)
    {
        return scripts.TryGetValue(name, out MonoBehaviour script) ? script : throw new FormatException("no script " + name);
    }

    private Dictionary<string, string> Snapshot()
    {
        Dictionary<string, string> properties = new Dictionary<string, string>();
        // Object active flags go in first, then component properties in the order the components
        // were created.
        foreach (GameObject obj in objects) properties[obj.name + " active"] = obj.activeSelf.ToString();
        foreach (Component part in components)
        {
            string key = part.gameObject.name + " ";
            // Scripts match no case and report nothing themselves; only their helper components
            // show up.
            switch (part)
            {
                case Animator animator:
                    properties[key + "state"] = animator.state ?? "none";
                    // One key for each bool parameter set so far. SortedDictionary puts them in
                    // name order, so Bool00 comes before Bool01.
                    foreach (KeyValuePair<string, bool> p in animator.parameters) properties[key + p.Key] = p.Value.ToString();
                    break;
                case AudioSource audio:
                    properties[key + "audio clip"] = audio.clip?.name ?? "none";
                    properties[key + "audio playing"] = audio.isPlaying.ToString();
                    break;
                case VideoPlayer video:
                    properties[key + "video clip"] = video.clip?.name ?? "none";
                    properties[key + "video playing"] = video.isPlaying.ToString();
                    break;
                case InputField input:
                    // Escaped so that text with line breaks still fits on one output line.
                    properties[key + "text"] = Escape(input.text);
                    break;
                case Text text:
                    properties[key + "text"] = Escape(text.text);
                    break;
                case Button button:
                    properties[key + "interactable"] = button.interactable.ToString();
                    break;
                case Image image:
                    properties[key + "sprite"] = image.sprite?.name ?? "none";
                    break;
            }
        }
        return properties;
    }

    /// <summary>
    /// Backslashes are doubled first, so a typed backslash followed by n prints as three characters
    /// and stays distinct from a newline, which prints as \n.
    /// </summary>
    private static string Escape(string text) => text.Replace("\\", "\\\\").Replace("\n", "\\n");

    /// <summary>
    /// Gives an asset only a name, which is all Snapshot reports for clips and sprites.
    /// </summary>
    private static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// Registered objects are reported from the next snapshot on.
    /// </summary>
    private GameObject Obj(string name, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(active);
        objects.Add(obj);
        return obj;
    }

    private GameObject[] Objs(string name, params bool[] active)
    {
        GameObject[] objs = new GameObject[active.Length];
        // One object per flag: Objs("x", true, false) makes "x[0]" active and "x[1]" hidden.
        for (int i = 0; i < objs.Length; i++) objs[i] = Obj(name + "[" + i + "]", active[i]);
        return objs;
    }

    private T Add<T>(GameObject obj) where T : Component, new()
    {
        T part = obj.AddComponent<T>();
        // Registration is what makes the component's properties show up in snapshots.
        components.Add(part);
        return part;
    }

    private T Script<T>(GameObject obj) where T : MonoBehaviour, new()
    {
        T script = Add<T>(obj);
        // A script ends up in both lists: in components through Add, and in scripts under its
        // class name.
        scripts[typeof(T).Name] = script;
        return script;
    }

    private AudioSource Audio(string name, AudioClip clip)
    {
        AudioSource audio = Add<AudioSource>(Obj(name));
        audio.clip = clip;
        return audio;
    }

    private GameObject Character(string name)
    {
        GameObject obj = Obj(name);
        // The Animator starts with no state, so it is reported as "none" until a script plays one.
        Add<Animator>(obj);
        return obj;
    }

    private Button Locked(string name)
    {
        Button button = Add<Button>(Obj(name));
        // Starts locked, so a later unlock is reported as "interactable = True".
        button.interactable = false;
        return button;
    }
}
