// The start: builds the scene, opens the bubble game and runs one typed command a line until the
// end of input, when every object is destroyed and the game saved, as at the end of a Unity run.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bubble-game"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            bool done = true;
            switch (words[0])
            {
                case "wait":
                    float seconds = 0;
                    done = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
                    if (done) Engine.Run(seconds);
                    break;
                case "send":
                    done = words.Length > 2 && Scene.Send(words[1], words[2].Split(' ')[0], words[2].Contains(" ") ? words[2].Substring(words[2].IndexOf(' ') + 1) : null);
                    break;
                case "type":
                    done = words.Length > 2 && Scene.Type(words[1], words[2]);
                    break;
                case "show":
                    Console.Write(Scene.Show());
                    break;
                default:
                    done = false;
                    break;
            }
            if (!done) Console.WriteLine("? " + line);
        }
        Engine.Quit();
    }
}
