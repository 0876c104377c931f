using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as Unity's player would, with the first scene of the build, and runs it from
/// the commands on standard input until they end or the game quits.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        Game.Setup(args.Contains("--low-fps"));
        SceneManager.LoadScene("Logo");
        var host = new Host(Console.Out);
        Engine.Step();
        host.Report();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
            host.Execute(line);
    }
}
