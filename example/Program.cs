// The example host's console: loads the Garage, then turns typed commands into clicks, pointer presses, keys and time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.Start();
            // The loop stops when input ends, when a line trims to "quit", or when the engine sets
            // QuitRequested after a command. A quit line never reaches Execute, so it runs no
            // frame.
            for (string line; !EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
            {
                // Empty output means a successful command that logged no errors, or a blank line.
                // It prints nothing, so quiet commands leave no blank lines behind.
                if (Host.Execute(line) is var output && output.Length > 0)
                {
                    Console.WriteLine(output);
                }
            }
        }
    }

    public class Host
    {
        // Registers the scenes and loads the Garage (one frame).
        public static void Start()
        {
            Scenes.Register();
            SceneManager.LoadScene("Garage");
            // LoadScene only records the request. This frame is what builds the Garage and wakes
            // its scripts, so the first command already sees the scene.
            EngineHost.Frame();
        }

        // Runs one command line; returns what it prints. Commands that act run one frame after.
        public static string Execute(string line)
        {
            // Repeated spaces do not produce empty words. A blank or all-space line returns before
            // any frame runs.
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0)
            {
                return "";
            }
            // Counts the errors logged so far, so that only errors raised by this command and its
            // frame are appended below its result.
            int errors = Debug.Errors.Count;
            string result = Run(a);
            // show only reads, and wait has already run its own frames, so neither adds a frame. A
            // command whose result starts with "error" leaves time where it was.
            if (a[0] != "show" && a[0] != "wait" && !result.StartsWith("error"))
            {
                EngineHost.Frame();
            }
            // Result and new errors become one line each. For example, a click whose listener
            // throws gives its own result followed by "error: NullReferenceException: ...". Empty
            // parts are dropped, so a silent success returns "".
            return string.Join("\n", new[] { result }.Concat(Debug.Errors.Skip(errors).Select(e => "error: " + e.GetType().Name + ": " + e.Message)).Where(s => s.Length > 0));
        }

        static string Run(string[] a)
        {
            string cmd = a[0], name = a.Length > 1 ? a[1] : "";
            // The third word is parsed with the invariant culture, so "0.5" means one half on any
            // machine. If it is missing or not a number, value is NaN, and the key and slide
            // guards below then fail.
            float value = a.Length > 2 && float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN;
            switch (cmd)
            {
                case "show": return Show();
                // The seconds come from the second word. EngineHost.Run turns them into a rounded
                // count of fixed steps. A non-number falls through to the unknown-command error.
                case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out var s):
                    EngineHost.Run(s);
                    return "";
                case "key" when !float.IsNaN(value):
                    InputSystem.SetControl(name, value);
                    return "";
                case "slide" when !float.IsNaN(value):
                    var slider = Find<Slider>(name);
                    // A slider that is hidden, disabled or not interactable counts as absent, so
                    // the command reports an error instead of moving it.
                    if (slider == null || !slider.interactable)
                    {
                        return "error: no active slider " + name;
                    }
                    // The Slider value setter notifies onValueChanged listeners, such as the
                    // volume callbacks that Ui.Settings wires up.
                    slider.value = value;
                    return "";
                // Buttons are looked up first, so when a Button and a Toggle share a name the
                // Button wins. A Button that is found but not interactable gives an error; there
                // is no fallback to a Toggle.
                case "click":
                    var button = Find<Button>(name);
                    if (button != null)
                    {
                        if (!button.interactable)
                        {
                            return "error: " + name + " is not interactable";
                        }
                        // The listeners are called directly, without any pointer event, so only
                        // what was added to onClick runs.
                        button.onClick.Invoke();
                        return "";
                    }
                    var toggle = Find<Toggle>(name);
                    if (toggle == null || !toggle.interactable)
                    {
                        return "error: no active button or toggle " + name;
                    }
                    // A click only ever switches a toggle on, never off. The quality toggles
                    // switch their siblings off themselves.
                    toggle.isOn = true;
                    return "";
                case "press":
                case "release":
                    // Takes every shown script on an object with that name that handles the
                    // matching pointer event, so all such handlers receive it. Each gets a fresh
                    // PointerEventData with default fields.
                    var hits = Live<MonoBehaviour>().Where(m => m.name == name && (cmd == "press" ? m is IPointerDownHandler : m is IPointerUpHandler)).ToList();
                    if (hits.Count == 0)
                    {
                        return "error: no active on-screen button " + name;
                    }
                    foreach (var h in hits)
                    {
                        // The command check matters because one script may implement both
                        // interfaces. On release it must get OnPointerUp, which the filter above
                        // guarantees it has.
                        if (h is IPointerDownHandler d && cmd == "press")
                        {
                            d.OnPointerDown(new PointerEventData());
                        }
                        else
                        {
                            ((IPointerUpHandler)h).OnPointerUp(new PointerEventData());
                        }
                    }
                    return "";
            }
            // Reached for unknown words, and also for key, slide or wait whose number failed to
            // parse, since their case guards did not match.
            return "error: unknown command: " + string.Join(" ", a);
        }

        static string Show()
        {
            // The output order is fixed: scene, then texts, sliders, buttons and toggles, each in
            // the order EngineHost.Live lists them.
            var lines = new List<string> { "scene " + SceneManager.GetActiveScene().name };
            // Texts get a parent prefix because panels can reuse a text name. Controls show the
            // bare name, which is the name click and slide look up.
            lines.AddRange(Live<Text>().Select(t => "text " + Label(t) + ": " + t.text));
            lines.AddRange(Live<Slider>().Select(s => "slider " + s.name + ": " + s.value.ToString(CultureInfo.InvariantCulture)));
            lines.AddRange(Live<Button>().Select(b => "button " + b.name + (b.interactable ? "" : " (not interactable)")));
            lines.AddRange(Live<Toggle>().Select(t => "toggle " + t.name + (t.isOn ? " (on)" : "")));
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Only one parent level is added. A Text named T under panel P shows as "P/T"; a root Text
        /// shows as "T".
        /// </summary>
        static string Label(Component c) => (c.transform.parent != null ? c.transform.parent.name + "/" : "") + c.name;

        // Live components on active objects that no disabled Canvas hides (nothing there is drawn or clickable).
        static IEnumerable<T> Live<T>() where T : Component => EngineHost.Live<T>().Where(Shown);
        /// <summary>
        /// When names repeat, the first match wins. Matching is exact and case-sensitive.
        /// </summary>
        static T Find<T>(string name) where T : Component => Live<T>().FirstOrDefault(c => c.name == name);

        static bool Shown(Component c)
        {
            // A disabled component counts as hidden even on an active object. A component that is
            // not a Behaviour is never excluded by this check.
            if (c is Behaviour b && !b.enabled)
            {
                return false;
            }
            // Walks from the component's own object up to the root, so a disabled Canvas on the
            // object itself or on any ancestor hides it.
            for (var t = c.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
