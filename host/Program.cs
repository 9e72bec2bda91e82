// The start: `--data DIR`, then the Bootstrap scene and one command a line on stdin
// (wait S, call Type.Method args, enter Type [Who], exit Type [Who], hit Type N, drag X Y DX DY, load NAME,
// show, quit).
using System;
using System.Linq;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Reads `--data DIR`, loads Bootstrap, then runs one command per stdin line. The loop ends
        /// on quit, at end of input, or when game.Quit is set.
        /// </summary>
        public static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "--data");
            // The flag needs a following word. {"--data","x"} gives i=0 and data "x". {"--data"}
            // fails i + 1 < Length, so "data" is used.
            string data = i >= 0 && i + 1 < args.Length ? args[i + 1] : "data";
            Game game = new Game(data);
            game.Load("Bootstrap");
            string line;
            // game.Quit is tested before reading, so a command that sets it stops the loop without
            // consuming another line.
            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries lets runs of spaces separate words. A blank line gives zero
                // words and is skipped.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                try
                {
                    switch (words[0])
                    {
                        case "wait": game.Wait(Number(words[1])); break;
                        case "call":
                            object result = game.Call(words[1], words.Skip(2).ToArray());
                            // A returned coroutine (IEnumerator) is not printed; any other
                            // non-null result is written through ToString.
                            if (result != null && !(result is System.Collections.IEnumerator)) Console.WriteLine(result);
                            break;
                        case "drag": game.Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
                        case "enter": game.Enter(words[1], words.Length > 2 ? words[2] : null); break;
                        case "exit": game.Exit(words[1], words.Length > 2 ? words[2] : null); break;
                        case "hit": game.Hit(words[1], int.Parse(words[2])); break;
                        case "load": game.Load(words[1]); break;
                        case "show": Console.WriteLine(game.Screen()); break;
                        case "quit": return 0;
                        default: Console.WriteLine("unknown command: " + words[0]); break;
                    }
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException)
                {
                    // A missing argument (IndexOutOfRange) or an unparsable number
                    // (FormatException) prints an error and the loop goes on. Other exception
                    // types are not caught here and leave Main.
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse the same whatever the machine's locale.
        /// </summary>
        static float Number(string word) { return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture); }
    }
}
