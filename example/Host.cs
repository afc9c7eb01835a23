/*
 * Runs the game without a screen. The constructor resets the engine's static state, builds the
 * assets and loads the main scene. After that, Execute turns each text command into one action: a
 * scene load, pointer events, input-field text, a tap, a joystick push, a wait or a text dump of
 * the scene. Every command that acts on the game ends by stepping the engine through
 * EnginePlayer.RunFrame, so its effect is processed before the next command arrives. Objects are
 * found by name through Find, which only sees objects active in the hierarchy. Bad input is
 * reported as a line on the output writer rather than thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine player's part: builds the scenes, runs the frames and is the device, taking the player's
/// input as typed commands and printing the screen.
/// </summary>
public class Host
{
    /// <summary>The least time between two taps, as a person taps; InputManager ignores faster ones.</summary>
    static readonly TimeSpan TapInterval = TimeSpan.FromMilliseconds(310);

    /// <summary>
    /// Receives usage errors, lookup failures, the quit notice and everything that show prints.
    /// </summary>
    readonly TextWriter _output;
    /// <summary>
    /// Wall-clock time at which the last tap ended. MinValue makes the gap before the first tap
    /// huge, so that tap never waits.
    /// </summary>
    DateTime _lastTap = DateTime.MinValue;

    /// <summary>
    /// Time, Application, Input and PlayerPrefs are static, so they are reset here to known values
    /// before anything runs. Assets are built before the scene builder is assigned and the first
    /// scene is loaded, because Scenes reads the fields of Prefabs while it lays out a scene.
    /// </summary>
    public Host(string playerPrefsPath, TextWriter output)
    {
        _output = output;
        PlayerPrefs.FilePath = playerPrefsPath;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        Application.QuitRequested = false;
        Input.HeldButtons.Clear();
        // Prefabs.Build returns at once after its first complete run, so a second Host in the same
        // process reuses the same assets.
        Prefabs.Build();
        EnginePlayer.SceneBuilder = Scenes.Build;
        Load(Consts.Scenes.MainScene);
    }

    public bool HasQuit
    {
        get { return Application.QuitRequested; }
    }

    static void Load(string sceneName)
    {
        // One frame is run right after loading, so the new scene has been stepped once before the
        // next command.
        SceneManager.LoadScene(sceneName);
        EnginePlayer.RunFrame();
    }

    static GameObject Find(string name)
    {
        // When several active objects share a name, the first in EnginePlayer.SceneObjects wins.
        // Inactive ones are skipped, so an object under a hidden panel cannot be targeted.
        return EnginePlayer.SceneObjects.FirstOrDefault(x => x.name == name && x.activeInHierarchy);
    }

    public void Execute(string line)
    {
        // Splitting into at most three words keeps everything after the second word together. For
        // example, "type Field hello world" gives words[2] = "hello world", and "stick
        // MoveJoystick 0.5 -1" gives words[2] = "0.5 -1", which the stick case splits again. A
        // blank line returns without running a frame.
        var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        var argument = words.Length > 1 ? words[1] : string.Empty;
        float x, z, seconds;
        switch (words[0])
        {
            case "load":
                if (Scenes.Exists(argument))
                    Load(argument);
                else
                    _output.WriteLine("unknown scene: " + argument);
                break;
            case "click":
                Pointer<IPointerClickHandler>(argument, handler => handler.OnPointerClick(new PointerEventData(EventSystem.current)));
                break;
            case "hold":
                Pointer<IPointerDownHandler>(argument, handler => handler.OnPointerDown(new PointerEventData(EventSystem.current)));
                break;
            case "release":
                Pointer<IPointerUpHandler>(argument, handler => handler.OnPointerUp(new PointerEventData(EventSystem.current)));
                break;
            case "type":
                var target = Find(argument);
                var field = target == null ? null : target.GetComponent<InputField>();
                if (field == null)
                {
                    _output.WriteLine("no active input field named " + argument);
                    break;
                }
                // The whole rest of the line becomes the field's text. With no third word, the
                // field is emptied.
                field.text = words.Length > 2 ? words[2] : string.Empty;
                EnginePlayer.RunFrame();
                break;
            case "tap":
                // Tap reads its numbers from words[1] and words[2]. Extra words stay in words[2]
                // and make its parse fail, so "tap 1 2 3" prints the usage line.
                if (words.Length < 3 || !TryNumber(words[1], out x) || !TryNumber(words[2], out z))
                    _output.WriteLine("usage: tap X Z");
                else
                    Tap(x, z);
                break;
            case "stick":
                target = Find(argument);
                var joystick = target == null ? null : target.GetComponent<UltimateJoystick>();
                // A missing third word gives an empty array, so the usage line is printed. Pushes
                // outside -1..1 are clamped: "stick MoveJoystick 2 -0.5" sets (1, -0.5).
                var axes = words.Length > 2 ? words[2].Split(' ') : new string[0];
                if (joystick == null)
                    _output.WriteLine("no active joystick named " + argument);
                else if (axes.Length != 2 || !TryNumber(axes[0], out x) || !TryNumber(axes[1], out z))
                    _output.WriteLine("usage: stick NAME X Y");
                else
                {
                    // The stick stays where it is pushed until the next stick command for it.
                    joystick.position = new Vector2(Mathf.Clamp(x, -1, 1), Mathf.Clamp(z, -1, 1));
                    EnginePlayer.RunFrame();
                }
                break;
            case "wait":
                // A failed parse leaves seconds at 0, so no frames run after the usage line.
                // Otherwise the frame count is seconds divided by FrameLength, rounded, and the
                // loop stops early once the game quits.
                if (!TryNumber(argument, out seconds))
                    _output.WriteLine("usage: wait SECONDS");
                for (var i = 0; i < Math.Round(seconds / EnginePlayer.FrameLength) && !HasQuit; i++)
                    EnginePlayer.RunFrame();
                break;
            case "show":
                Show();
                break;
            default:
                _output.WriteLine("unknown command: " + words[0]);
                break;
        }
        // This runs after every command, including unknown ones, so the quit notice follows the
        // command that caused it. Program then stops reading input.
        if (HasQuit)
            _output.WriteLine("the game quit");
    }

    static bool TryNumber(string text, out float value)
    {
        // The invariant culture makes "0.5" parse the same way on every machine. Exponent forms
        // such as "1e-1" are accepted as well.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    void Pointer<T>(string name, Action<T> send)
    {
        var target = Find(name);
        // T is unconstrained, so the Behaviour check goes through object. Components that are not
        // Behaviours are always kept; Behaviours are kept only when enabled.
        var handlers = target == null ? new T[0] : target.GetComponents<T>().Where(x => !(x is Behaviour) || ((Behaviour)(object)x).enabled).ToArray();
        if (handlers.Length == 0)
        {
            _output.WriteLine("no active object named " + name + " takes that");
            return;
        }
        // The flag stays true through every handler and the single frame run after them, then it
        // is cleared.
        EventSystem.PointerOverUI = true;
        foreach (var handler in handlers)
        {
            try
            {
                send(handler);
            }
            catch (Exception ex)
            {
                // As the engine's event system does, an exception in a handler is logged and play goes on.
                Debug.LogError(ex);
            }
        }
        EnginePlayer.RunFrame();
        EventSystem.PointerOverUI = false;
    }

    /// <summary>
    /// Fire1 down for one frame with the mouse where the world point (x, 0, z) is on the screen, then a
    /// frame with it up again.
    /// </summary>
    void Tap(float x, float z)
    {
        // For example, if the last tap ended 100 ms ago, the thread sleeps 210 ms before pressing.
        var sinceLastTap = DateTime.Now - _lastTap;
        if (sinceLastTap < TapInterval)
            Thread.Sleep(TapInterval - sinceLastTap);
        // The mouse goes to the screen point of the ground-plane point (x, 0, z) as seen by the
        // main camera, so the loaded scene needs one.
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
        Input.HeldButtons.Add("Fire1");
        EnginePlayer.RunFrame();
        Input.HeldButtons.Remove("Fire1");
        EnginePlayer.RunFrame();
        // The time is taken after both frames, so the interval counts from the release.
        _lastTap = DateTime.Now;
    }

    static string Number(float value)
    {
        // Whole values print without decimals and others with two: 3 gives "3", 2.5 gives "2.50"
        // and 1.234 gives "1.23".
        return value == Math.Floor(value) ? ((long)value).ToString(CultureInfo.InvariantCulture) : value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static string Numbers(Vector3 value)
    {
        return Number(value.x) + " " + Number(value.y) + " " + Number(value.z);
    }

    public void Show()
    {
        // Only objects active in the hierarchy are listed. Texts and images also need their
        // component enabled, while units, walkers and drivers are listed whenever their object is
        // active. Output always follows this order: scene, camera, texts, images, units, walkers,
        // drivers.
        var objects = EnginePlayer.SceneObjects.Where(x => x.activeInHierarchy).ToList();
        _output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        var camera = Camera.main;
        if (camera != null)
            _output.WriteLine("camera at {0} angles {1}", Numbers(camera.transform.position), Numbers(camera.transform.eulerAngles));
        foreach (var text in objects.SelectMany(x => x.GetComponents<Text>()).Where(x => x.enabled))
            _output.WriteLine("text {0}: {1}", text.name, text.text);
        foreach (var image in objects.SelectMany(x => x.GetComponents<Image>()).Where(x => x.enabled))
            _output.WriteLine("image {0}: {1} {2} {3} {4}{5}", image.name, Number(image.color.r), Number(image.color.g), Number(image.color.b), Number(image.color.a),
                image.sprite == null ? string.Empty : " " + image.sprite.name);
        foreach (var unit in objects.SelectMany(x => x.GetComponents<UnitMark>()))
            _output.WriteLine("unit {0} side {1} hp {2} at {3}", unit.name, unit.Side, unit.UnitBase.Health.Hp, Numbers(unit.transform.position));
        foreach (var walker in objects.SelectMany(x => x.GetComponents<Gravity>()))
            _output.WriteLine("walker at {0} up {1}", Numbers(walker.transform.position), Numbers(walker.transform.up));
        foreach (var driver in objects.SelectMany(x => x.GetComponents<TabsAIMelee>()))
            _output.WriteLine("driver at {0} move {1} action {2}", Numbers(driver.transform.position), Numbers(driver.state.move), driver.state.actionIndex);
    }
}
