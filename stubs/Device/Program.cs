// The host's part of the Android stand-in: starts the app's MainLauncher activity with a data folder, then reads typed
// commands from standard input (a text "touch screen"), one a line. After each it runs the UI thread until quiet and
// prints what changed on the screen, then "ok" (or "error: ..." for a command the screen cannot carry out). A fault of
// the app ends the process as on a phone: "crash: ..." and exit code 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Host;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var data = Array.IndexOf(args, "--data");
            Phone.Boot(data >= 0 && data + 1 < args.Length ? args[data + 1] : Path.Combine(Path.GetTempPath(), "quaratia-device"));
            string screen;
            try
            {
                Phone.Launch();
                screen = Phone.Screen();
            }
            catch (Exception e)
            {
                return Crash(e);
            }
            Console.Write(screen);
            Console.WriteLine("ok");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ');
                if (words[0] == "")
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Execute(line.Trim(), words);
                    Phone.Run();
                    var now = Phone.Screen();
                    Console.Write(words[0] == "screen" ? now : Changes(screen, now));
                    screen = now;
                    Console.WriteLine("ok");
                }
                catch (CommandException e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                catch (Exception e)
                {
                    return Crash(e);
                }
            }
            return 0;
        }

        private static void Execute(string line, string[] words)
        {
            string Word(int i) => i < words.Length ? words[i] : throw new CommandException($"{words[0]}: missing argument {i}");
            int Number(int i) => int.TryParse(Word(i), out var n) ? n : throw new CommandException($"{words[0]}: {Word(i)} is not a number");
            string Rest(int i) => string.Join(" ", words.Skip(i));
            if (words[0] != "screen" && words[0] != "wait")
            {
                Phone.ClearToasts();
            }
            switch (words[0])
            {
                case "screen":
                    break;
                case "type":
                    Phone.Type(Word(1), Rest(2));
                    break;
                case "click":
                    Phone.Click(Word(1));
                    break;
                case "item":
                    Phone.Item(Word(1), Number(2));
                    break;
                case "check":
                    Phone.Check(Word(1), Word(2) == "on");
                    break;
                case "dialog":
                    Phone.DialogButton(Word(1));
                    break;
                case "back":
                    Phone.Back();
                    break;
                case "menu":
                    Phone.Menu(Word(1));
                    break;
                case "refresh":
                    Phone.Refresh(Word(1));
                    break;
                case "swipe":
                    Phone.Swipe(Word(1), Number(2));
                    break;
                case "tap":
                    Phone.Tap(Word(1), Number(2));
                    break;
                case "js":
                    Phone.Js(Word(1), Word(2), Rest(3));
                    break;
                case "navigate":
                    Phone.Navigate(Word(1));
                    break;
                case "filechooser":
                    Phone.FileChooser();
                    break;
                case "result":
                    Phone.Result(Word(1) == "ok", words.Length > 2 ? words[2] : null);
                    break;
                case "wait":
                    Phone.Wait(double.Parse(Word(1), CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new CommandException($"unknown command {words[0]}");
            }
        }

        /// <summary>The whole screen when another activity is on top, else the lines that are new, then those gone ("- ").</summary>
        private static string Changes(string before, string after)
        {
            var gone = before.Split('\n').Where(l => l != "").ToList();
            var fresh = after.Split('\n').Where(l => l != "").ToList();
            if (gone[0] != fresh[0])
            {
                return after;
            }
            var changed = new List<string>();
            foreach (var line in fresh)
            {
                if (!gone.Remove(line))
                {
                    changed.Add(line + "\n");
                }
            }
            return string.Concat(changed) + string.Concat(gone.Select(l => "- " + l + "\n"));
        }

        private static int Crash(Exception e)
        {
            Console.WriteLine($"crash: {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
            return 1;
        }
    }
}
