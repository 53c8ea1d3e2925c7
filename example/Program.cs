using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Loads the game's scene (or, with --vibration-test, the TestVibration scene), runs its first frame, then
    /// reads commands from standard input and prints the log.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            var isVibrationTest = false;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length)
                    seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--vibration-test")
                    isVibrationTest = true;
                else
                {
                    Console.Error.WriteLine("usage: Example [--seed N] [--vibration-test]");
                    return 2;
                }
            }

            var commands = isVibrationTest ? Commands.LoadVibrationTest() : new Commands(GameScene.Load(seed));
            Engine.Step();
            Console.WriteLine(Commands.Help);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line.Trim());
                if (!commands.Execute(line))
                    break;
            }
            Engine.Reset();
            return 0;
        }
    }
}
