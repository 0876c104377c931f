/*
 * Turns one line of text at a time into engine calls: stepping time, clicking named buttons,
 * holding and releasing keys, turning the view. After each line it prints the lines the engine has
 * added to Engine.Output since the last print. Program builds one Host over the console and feeds
 * it standard input. The reported counter is the only state kept between calls.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game from typed commands and prints what the game reports as it runs.
/// </summary>
public class Host
{
    readonly TextWriter output;
    /// <summary>
    /// The index of the next Engine.Output line to print. It only grows, so each line is printed
    /// exactly once.
    /// </summary>
    int reported;

    public Host(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Prints the lines the game reported since the last call.
    /// </summary>
    public void Report()
    {
        while (reported < Engine.Output.Count)
            output.WriteLine(Engine.Output[reported++]);
    }

    public void Execute(string line)
    {
        // A null separator splits on whitespace, and the limit of 2 keeps the rest as one
        // argument; for example, "look 10 -5" gives "look" and "10 -5".
        var words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        var argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length == 0 ? "" : words[0].ToLowerInvariant())
        {
            case "":
                break;
            case "wait":
                // Seconds times 60, rounded to whole steps, so "wait 1.5" gives 90 steps. A
                // missing or non-numeric argument makes float.Parse throw FormatException.
                Engine.Step((int)Math.Round(Number(argument) * 60));
                break;
            case "click":
                if (!Engine.HasButton(argument))
                {
                    output.WriteLine("no button " + argument);
                    break;
                }
                Engine.Click(argument);
                Engine.Step();
                break;
            case "press":
                // The key is held for exactly one step.
                Engine.Hold(Key(argument));
                Engine.Step();
                Engine.Release(Key(argument));
                break;
            case "hold":
                Engine.Hold(Key(argument));
                break;
            case "release":
                Engine.Release(Key(argument));
                break;
            case "look":
                var angles = argument.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // This needs two numbers; with fewer, angles[1] throws IndexOutOfRangeException.
                Engine.Look(Number(angles[0]), Number(angles[1]));
                Engine.Step();
                break;
            case "screen":
                foreach (var drawing in Engine.Drawn)
                    output.WriteLine(drawing);
                break;
            case "where":
                Where();
                break;
            default:
                output.WriteLine("unknown command " + line.Trim());
                break;
        }
        // Runs after every command, unknown ones included.
        Report();
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" parse the same under any locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static KeyCode Key(string name)
    {
        // Case-insensitive, so "w" gives KeyCode.W; an unknown name throws ArgumentException.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    /// <summary>
    /// The main camera's position and heading, and what its centre ray hits first.
    /// </summary>
    void Where()
    {
        var camera = Camera.main;
        if (camera == null)
        {
            output.WriteLine("no camera");
            return;
        }
        var view = camera.transform;
        var angles = view.eulerAngles;
        // Euler x lies in [0, 360) and positive values tip the view down. So x 350 prints pitch 10
        // (looking up) and x 20 prints -20 (looking down).
        var pitch = angles.x > 180 ? 360 - angles.x : -angles.x;
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "at {0} heading {1:F0} pitch {2:F0}", view.position, angles.y, pitch));
        RaycastHit hit;
        // The default mask skips layer 2, so trigger volumes Game puts there never show up.
        if (Physics.Raycast(new Ray(view.position, view.forward), out hit))
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "sees {0} at {1:F1} m", hit.collider.name, hit.distance));
        else
            output.WriteLine("sees nothing");
    }
}
