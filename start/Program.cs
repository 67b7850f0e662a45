// The start program: loads a scene, runs frames in real time and plays the commands read from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const float Dt = 1f / 60f;
    /// <summary>
    /// Filled by the reader thread and drained only by the main loop.
    /// </summary>
    static readonly BlockingCollection<string> input = new BlockingCollection<string>();
    /// <summary>
    /// Work for the main loop, where a null entry means run one frame; each command becomes a run
    /// of these entries.
    /// </summary>
    static readonly Queue<Action> steps = new Queue<Action>();
    static readonly Stopwatch clock = new Stopwatch();
    static long frames;
    static bool quit;

    public static int Main(string[] args)
    {
        Scenes.Register();
        string option = args.Length > 0 ? args[0] : "0";
        int scene;
        // Tried as a scene index first, then looked up as a name through Engine.SceneIndex; with
        // no argument scene 0 loads.
        if (!int.TryParse(option, out scene))
        {
            scene = Engine.SceneIndex(option);
        }
        if (Engine.SceneName(scene) == "")
        {
            Console.Error.WriteLine("no scene " + option + "; scenes: 0 startScreen, 1 gameplay, 2 testScene");
            return 1;
        }
        Engine.LoadNow(scene);
        // A background thread, so a blocked ReadLine does not keep the process alive after Main
        // returns.
        new Thread(Read) { IsBackground = true }.Start();
        clock.Start();
        // One frame runs before any command is read, so the loaded scene has started.
        Frame();
        // Queued steps always go first, so a command's presses and frames finish before the next
        // line is taken; idle frames run only when nothing is queued or waiting, and the loop ends
        // once input is closed and drained.
        while (!quit)
        {
            if (steps.Count > 0)
            {
                Action step = steps.Dequeue();
                if (step == null)
                {
                    Frame();
                }
                else
                {
                    try
                    {
                        step();
                    }
                    catch (Exception e)
                    {
                        // A failing step is printed and the loop goes on with the next one.
                        Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
                    }
                }
            }
            else if (input.TryTake(out string line))
            {
                Command(line.Trim());
            }
            else if (input.IsCompleted)
            {
                break;
            }
            else
            {
                Frame();
            }
        }
        return 0;
    }

    static void Read()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            input.Add(line);
        }
        // Lets IsCompleted turn true once the remaining lines are taken, which ends the main loop.
        input.CompleteAdding();
    }

    static void Frame()
    {
        Engine.Step(Dt);
        frames++;
        // How many milliseconds the frames are ahead of real time: after 120 frames 2000 ms should
        // have passed, so at 1990 elapsed it sleeps 10.
        long ahead = frames * 1000 / 60 - clock.ElapsedMilliseconds;
        if (ahead > 0)
        {
            Thread.Sleep((int)ahead);
        }
        else if (ahead < -250)
        {
            // More than a quarter second behind, it restarts the count instead of running unslept
            // frames to catch up.
            clock.Restart();
            frames = 0;
        }
    }

    static void Command(string line)
    {
        // At most three parts, so the third keeps the rest of the line with its spaces; the verb
        // is matched case-insensitively, the arguments are not.
        string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = w.Length > 0 ? w[0].ToLowerInvariant() : "";
        string arg = w.Length > 1 ? w[1] : "";
        switch (verb)
        {
            case "":
                return;
            case "up": Key(KeyCode.UpArrow); return;
            case "down": Key(KeyCode.DownArrow); return;
            case "left": Key(KeyCode.LeftArrow); return;
            case "right": Key(KeyCode.RightArrow); return;
            case "key":
                // The letter test keeps out numeric strings, which Enum.TryParse would otherwise
                // accept as key codes.
                if (arg.Length > 0 && char.IsLetter(arg[0]) && Enum.TryParse(arg, true, out KeyCode k))
                {
                    Key(k);
                    return;
                }
                break;
            case "tap": Touch(new Vector2(0f, 0f)); return;
            case "swipe":
                // The index picks the drag: left gives x -300, right x 300, up y 300, down y -300.
                int d = Array.IndexOf(new[] { "up", "down", "left", "right" }, arg);
                if (d >= 0)
                {
                    Touch(new Vector2(d == 2 ? -300f : d == 3 ? 300f : 0f, d == 0 ? 300f : d == 1 ? -300f : 0f));
                    return;
                }
                break;
            case "click":
                // Takes everything after the first space, so a button name may contain spaces.
                steps.Enqueue(() => Click(line.Substring(line.IndexOf(' ') + 1).Trim()));
                steps.Enqueue(null);
                return;
            case "type":
                if (w.Length == 3)
                {
                    // The field name, then the rest of the line as the text.
                    steps.Enqueue(() => Type(w[1], w[2]));
                    steps.Enqueue(null);
                    return;
                }
                break;
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
                {
                    // Seconds become frames by rounding: wait 0.5 queues 30 frames, and zero or a
                    // negative value queues none.
                    for (int i = Mathf.RoundToInt(s / Dt); i > 0; i--)
                    {
                        steps.Enqueue(null);
                    }
                    return;
                }
                break;
            case "show":
                // Runs at once rather than as a step; lines are only read with the queue empty, so
                // the output reflects every earlier command.
                ScreenPrinter.Print(Console.Out);
                return;
            case "quit":
                quit = true;
                return;
        }
        // Unknown verbs and malformed arguments all break out to this reply.
        Console.WriteLine("? " + line + " (commands: up down left right tap swipe click type key wait show quit)");
    }

    static void Key(KeyCode k)
    {
        // Press and release each get their own frame, so the key is seen down and then up.
        steps.Enqueue(() => Engine.PressKey(k));
        steps.Enqueue(null);
        steps.Enqueue(() => Engine.ReleaseKey(k));
        steps.Enqueue(null);
    }

    static void Touch(Vector2 move)
    {
        // Shared by both steps and found when the first step runs, not when the command is read.
        PointerEvents target = null;
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        steps.Enqueue(() =>
        {
            // Keeps the last active PointerEvents among the live objects, so with several active
            // the later one wins.
            foreach (GameObject go in Engine.Live())
            {
                PointerEvents p = go.GetComponent<PointerEvents>();
                if (p != null && p.isActiveAndEnabled)
                {
                    target = p;
                }
            }
            if (target == null)
            {
                Console.WriteLine("no active control button");
                return;
            }
            // Down at the screen centre, then one frame later up at the centre plus the move,
            // which is zero for a tap.
            Engine.SetPointer(start);
            target.down?.Invoke();
        });
        steps.Enqueue(null);
        steps.Enqueue(() =>
        {
            // With no target found, the release step does nothing.
            if (target != null)
            {
                Engine.SetPointer(start + new Vector3(move.x, move.y, 0f));
                target.up?.Invoke();
            }
        });
        steps.Enqueue(null);
    }

    static void Click(string name)
    {
        foreach (GameObject go in Engine.Live())
        {
            Button b = go.GetComponent<Button>();
            // Only the first live, active Button with exactly this name is clicked.
            if (go.name == name && b != null && b.isActiveAndEnabled)
            {
                b.onClick.Invoke();
                return;
            }
        }
        Console.WriteLine("no active button " + name);
    }

    static void Type(string name, string text)
    {
        foreach (GameObject go in Engine.Live())
        {
            InputField f = go.GetComponent<InputField>();
            if (go.name == name && f != null && f.isActiveAndEnabled)
            {
                foreach (char c in text)
                {
                    // One assignment per character, appended to whatever the field already holds.
                    f.text += c;
                }
                return;
            }
        }
        Console.WriteLine("no active input field " + name);
    }
}
