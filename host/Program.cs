using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start: registers the scenes and the project context (made by the first scene with a
    /// SceneContext), loads "PreLoader" (or the scene named on the command line) and runs frames,
    /// in real time while the user types nothing. Each line typed (or piped) is one of the user's
    /// actions, done between two frames (see Help). Application.Quit, "quit" or the end of the
    /// input ends it.
    /// </summary>
    public static class Program
    {
        private const string Help =
            "press NAME      press a UI object (its button or click handler)\n" +
            "down NAME       press the mouse on a scene object (a match-3 or editor cell)\n" +
            "rdown NAME      the same with the right button (the editor's rubber)\n" +
            "drag NAME       move the (pressed) mouse onto another object (0.1 s; UI objects get enter/exit and drags)\n" +
            "up              release the mouse\n" +
            "tap X,Y [X,Y]   tap the screen at those points in turn (pixels from the bottom left)\n" +
            "pinch A B A' B' move two fingers from the points A, B to A', B' (X,Y each) over 10 frames\n" +
            "slide NAME N    drag a slider's handle to the value N\n" +
            "type NAME TEXT  type the text into an input field (no text empties it)\n" +
            "copy TEXT       put the text (the rest of the line) on the clipboard, as a user copies it\n" +
            "pick NAME TEXT  open a dropdown and tap its option with that text\n" +
            "key KEY[+KEY]   press keys together for a frame (Escape, W, LeftAlt+Alpha7 ...)\n" +
            "wait N | Ns     let N frames or N seconds pass\n" +
            "wait NAME       run until an object of that name is shown and started (at most 60 s)\n" +
            "screen [NAME]   print the shown objects (under NAME) with their texts, and the open popups\n" +
            "quit            end the program\n" +
            "NAME is an object's name or the end of its path (Parent/Child); Name#2 is the second of that name.";

        public static int Main(string[] args)
        {
            // The first argument names the scene to start; without one the game starts at the
            // PreLoader.
            var scene = args.Length > 0 ? args[0] : Scenes.PreLoader;
            // The editor tools' content server: the stand-in, on this machine, unless the setting
            // names one.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CONTENT_SERVER_URL")))
            {
                Environment.SetEnvironmentVariable("CONTENT_SERVER_URL", new StandIns.ContentServer(System.IO.Path.Combine(Application.persistentDataPath, "content")).Url);
            }

            Scenes.RegisterAll();
            // LevelTestMap is not loaded by its own name: LevelTestMapAsMain gives the name loaded
            // in its place.
            if (scene == Scenes.LevelTestMap)
            {
                scene = Scenes.LevelTestMapAsMain();
            }
            else if (scene == Scenes.Main || scene == Scenes.Loading)
            {
                // They read the managers the PreLoader readies, so a game reaches them through it.
                scene = Scenes.PreLoader;
            }

            // Before LoadScene: the project context is made by the first scene with a
            // SceneContext, and this load starts that scene.
            Project.Register();
            SceneManager.LoadScene(scene);

            // Console.ReadLine blocks, so lines are read on their own thread. The frame loop takes
            // them without waiting, which keeps frames running in real time while nothing is
            // typed.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = System.Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }

                // The end of the input (ReadLine gives null when a pipe closes) completes the
                // collection. The loop still runs the lines already queued before it stops.
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            System.Console.WriteLine("Started " + scene + ". Type help for the commands.");
            while (!EngineLoop.QuitRequested)
            {
                // Every queued line runs before the next idle frame. An action that needs frames
                // runs them itself.
                if (lines.TryTake(out var line))
                {
                    if (!Run(line.Trim()))
                    {
                        break;
                    }

                    continue;
                }

                // IsCompleted is only true once adding is complete and the queue is empty, so
                // every piped line has run.
                if (lines.IsCompleted)
                {
                    break;
                }

                EngineLoop.Frame();
                // The sleep does not subtract the time the frame itself took, so idle frames come
                // a little slower than FrameTime.
                Thread.Sleep(TimeSpan.FromSeconds(EngineLoop.FrameTime));
            }

            return 0;
        }

        /// <summary>
        /// Does one typed action; false when it ends the program.
        /// </summary>
        public static bool Run(string line)
        {
            var space = line.IndexOf(' ');
            // Only the command is lowercased. The argument keeps its case.
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                // A blank line is empty here because the caller trims it.
                case "":
                    return true;
                case "quit":
                case "exit":
                    // false ends the loop at once, with no further frame after the quit.
                    Application.Quit();
                    return false;
                case "help":
                    System.Console.WriteLine(Help);
                    return true;
                case "screen":
                    System.Console.Write(Display.Print(argument));
                    return true;
                case "up":
                    EngineLoop.MouseUp();
                    return true;
                case "key":
                    var keys = argument.Split('+');
                    // Every key is parsed before any is pressed, so one unknown name presses none
                    // of them.
                    if (keys.All(k => Enum.TryParse<KeyCode>(k, true, out _)))
                    {
                        foreach (var k in keys) EngineLoop.PressKey(Enum.Parse<KeyCode>(k, true));
                        EngineLoop.Frame();
                    }
                    else
                    {
                        System.Console.WriteLine("No key " + argument);
                    }

                    return true;
                case "wait":
                    Wait(argument);
                    return !EngineLoop.QuitRequested;
                case "type":
                    // The field name ends at the first space. With no space the text is empty, so
                    // the field is emptied. For example, "type Name hello world" writes "hello
                    // world" into Name.
                    var cut = argument.IndexOf(' ') is var at && at > 0 ? at : argument.Length;
                    var field = Display.Find(argument.Substring(0, cut))?.GetComponents<UnityEngine.UI.InputField>();
                    if (field == null || field.Length == 0)
                    {
                        System.Console.WriteLine("No input field shown is called " + argument.Substring(0, cut));
                        return true;
                    }

                    // Math.Min keeps Substring in range when no text follows the name.
                    field[0].text = argument.Substring(Math.Min(cut + 1, argument.Length));
                    // onEndEdit is invoked by hand, as when a user leaves the field after typing.
                    field[0].onEndEdit.Invoke(field[0].text);
                    return true;
                case "copy":
                    GUIUtility.systemCopyBuffer = argument;
                    return true;
                case "pick":
                    Pick(argument);
                    return true;
                case "slide":
                    Slide(argument);
                    return true;
                case "pinch":
                    var fingers = Points(argument);
                    // The points in order: finger A's start, finger B's start, A's end, B's end.
                    if (fingers == null || fingers.Length != 4)
                    {
                        System.Console.WriteLine("pinch takes four screen points X,Y: two fingers from and to (the screen is " + Screen.width + "x" + Screen.height + ")");
                        return true;
                    }

                    // i runs from 0 to 10 inclusive: 11 frames that start exactly at the first
                    // points and end exactly at the last. At i = 5 each finger is halfway.
                    for (var i = 0; i <= 10; i++)
                    {
                        EngineLoop.Touch(fingers[0] + (fingers[2] - fingers[0]) * (i / 10f), fingers[1] + (fingers[3] - fingers[1]) * (i / 10f));
                        EngineLoop.Frame();
                    }

                    EngineLoop.Touch();
                    EngineLoop.Frame();
                    return true;
                case "tap":
                    var points = Points(argument);
                    if (points == null)
                    {
                        System.Console.WriteLine("tap takes screen points X,Y (the screen is " + Screen.width + "x" + Screen.height + ")");
                        return true;
                    }

                    // The press and the release of a tap each get their own frame, so both are
                    // seen.
                    foreach (var p in points)
                    {
                        EngineLoop.MouseMove(p);
                        EngineLoop.MouseDown(null);
                        EngineLoop.Frame();
                        EngineLoop.MouseUp();
                        EngineLoop.Frame();
                    }

                    return true;
            }

            // Every other command takes an object name. When nothing matches, the message tells an
            // unknown command apart from a known one aimed at nothing.
            var target = Display.Find(argument);
            if (target == null)
            {
                System.Console.WriteLine(command is "press" or "down" or "rdown" or "drag" ? "Nothing shown is called " + argument : "Unknown command " + command + " (help lists them)");
                return true;
            }

            switch (command)
            {
                case "press":
                    EngineLoop.Click(target);
                    break;
                case "down":
                case "rdown":
                    // 0 is the left mouse button, 1 the right, as Unity numbers them.
                    EngineLoop.MouseDown(target, command == "down" ? 0 : 1);
                    break;
                case "drag":
                    EngineLoop.MouseOver(target);
                    // The 0.1 s of frames lets UI objects get their enter, exit and drag events.
                    EngineLoop.RunSeconds(0.1f);
                    break;
                default:
                    System.Console.WriteLine("Unknown command " + command + " (help lists them)");
                    return true;
            }

            System.Console.WriteLine(command + " " + Display.PathOf(target));
            return true;
        }

        /// <summary>
        /// The screen points X,Y of the argument; null when there are none or one is not a point.
        /// </summary>
        private static Vector2[] Points(string argument)
        {
            // The invariant culture makes "1.5,2" read the same in every locale. The comma parts X
            // from Y, so "10,20 30.5,40" gives (10,20) and (30.5,40), while "1,2,3" gives null.
            var points = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',')).ToList();
            if (points.Count == 0 || points.Any(p => p.Length != 2 || !p.All(c => float.TryParse(c, NumberStyles.Float, CultureInfo.InvariantCulture, out _))))
            {
                return null;
            }

            return points.Select(p => new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))).ToArray();
        }

        /// <summary>
        /// Drags a slider's handle to the value: the slider takes it (within its range) and tells
        /// its listeners, unless it is not interactable.
        /// </summary>
        private static void Slide(string argument)
        {
            // The last space is used, so the slider's name may contain spaces and the value is the
            // last word. With no space cut is -1 and no slider is looked up.
            var cut = argument.LastIndexOf(' ');
            var slider = cut > 0 ? Display.Find(argument.Substring(0, cut))?.GetComponents<UnityEngine.UI.Slider>().FirstOrDefault() : null;
            if (slider == null || !float.TryParse(argument.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                System.Console.WriteLine(slider == null ? "No slider shown is called " + (cut > 0 ? argument.Substring(0, cut) : argument) : "slide takes a slider and a value");
                return;
            }

            if (!slider.IsInteractable())
            {
                System.Console.WriteLine("The slider is off");
                return;
            }

            // The slider clamps the value to its range. Printing slider.value afterwards shows
            // what it kept: 150 on a 0..100 slider prints 100.
            slider.value = value;
            System.Console.WriteLine("slide " + Display.PathOf(slider.gameObject) + " " + slider.value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Taps a dropdown, which opens its list, then the option of that text, as a finger does.
        /// </summary>
        private static void Pick(string argument)
        {
            // The first space is used: the dropdown's name has no spaces, and the option text may
            // have some.
            var cut = argument.IndexOf(' ');
            var list = cut > 0 ? Display.Find(argument.Substring(0, cut))?.GetComponents<UnityEngine.UI.Dropdown>().FirstOrDefault() : null;
            var option = list == null ? -1 : list.options.FindIndex(o => Display.Option(o) == argument.Substring(cut + 1));
            if (option < 0)
            {
                System.Console.WriteLine(list == null ? "No dropdown shown is called " + argument.Split(' ')[0] : "The dropdown has no option " + argument.Substring(cut + 1) + " (" + string.Join(", ", list.options.Select(Display.Option)) + ")");
                return;
            }

            list.Show();
            if (!list.IsExpanded)
            {
                System.Console.WriteLine("The dropdown does not open");
                return;
            }

            // Dropdown.value fires onValueChanged only when the option differs from the current
            // one.
            list.value = option;
            // The list is closed again, as a tap on an option closes it.
            list.Hide();
            System.Console.WriteLine("pick " + Display.PathOf(list.gameObject) + " " + Display.Option(list.options[option]));
        }

        private static void Wait(string argument)
        {
            // Both clocks are read before any frame runs, so the two elapsed times cover the same
            // wait.
            var machineStart = DateTime.UtcNow;
            var engineStart = Time.realtimeSinceStartup;
            if (argument.Length == 0)
            {
                EngineLoop.Frame();
            }
            else if (int.TryParse(argument, out var frames))
            {
                // Stops early once the game asks to quit; Run then returns false.
                for (var i = 0; i < frames && !EngineLoop.QuitRequested; i++) EngineLoop.Frame();
            }
            else if (argument.EndsWith("s") && float.TryParse(argument.TrimEnd('s'), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                EngineLoop.RunUntil(() => EngineLoop.QuitRequested, seconds);
            }
            else if (!EngineLoop.RunUntil(() => EngineLoop.QuitRequested || Display.Find(argument) is GameObject shown && EngineLoop.Started(shown), 60))
            {
                System.Console.WriteLine("Still nothing shown called " + argument);
            }

            // The time let pass runs faster than the machine's clock, which the game server keeps:
            // the server's clock moves on as far, else a timer the game starts now reads longer
            // than its length at the next start.
            var ahead = Time.realtimeSinceStartup - engineStart - (DateTime.UtcNow - machineStart).TotalSeconds;
            // Example: 10 s of engine time in 1 s of machine time puts the server 9 s ahead. Only
            // a positive gap moves it. Because the offset is built from GameServer.Now, the gaps
            // of successive waits add up.
            if (ahead > 0)
            {
                Backend.GameServer.SetTimeOffset(Backend.GameServer.Now.AddSeconds(ahead) - DateTime.UtcNow);
            }
        }
    }
}
